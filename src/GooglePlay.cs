/*
 * Holds the string keys for game achievements and one arena leaderboard as constants, so calling
 * code refers to them by name instead of repeating the literals. Each value is the upper-case form
 * of its constant's name with an ID marker added after the prefix.
 */
using UnityEngine;



/// <summary>
/// Static class with only const fields. C# copies const values into the code that uses them, so
/// changing a value here means that code has to be rebuilt too.
/// </summary>
public static class GooglePlay
{
    /// <summary>
    /// Dungeon clear keys cover 1, 10, 15 and 20 dungeons spread across this list. The constants
    /// are not in threshold order, so always look them up by name.
    /// </summary>
    public const string achievement_clear_dungeon_10 = "ACHIEVEMENT_ID_CLEAR_DUNGEON_10";
    public const string achievement_clear_dungeon_15 = "ACHIEVEMENT_ID_CLEAR_DUNGEON_15";
    public const string achievement_dungeon_cleaner = "ACHIEVEMENT_ID_DUNGEON_CLEANER";
    /// <summary>
    /// Gem collection keys cover 100, 250, 500, 1000, 2000 and 5000 gems.
    /// </summary>
    public const string achievement_collect_5000_gems = "ACHIEVEMENT_ID_COLLECT_5000_GEMS";
    public const string achievement_saved_tramtris = "ACHIEVEMENT_ID_SAVED_TRAMTRIS";
    public const string achievement_reach_player_level_5 = "ACHIEVEMENT_ID_REACH_PLAYER_LEVEL_5";
    /// <summary>
    /// Gold collection keys cover 250, 1000, 2000, 5000 and 1000000 gold.
    /// </summary>
    public const string achievement_collect_1000000_gold = "ACHIEVEMENT_ID_COLLECT_1000000_GOLD";
    /// <summary>
    /// The swamp attack has two separate keys, one for defeating it and one for failing to.
    /// </summary>
    public const string achievement_defeated_the_swamp_attack = "ACHIEVEMENT_ID_DEFEATED_THE_SWAMP_ATTACK";
    /// <summary>
    /// Enemy kill keys cover 100, 500 and 1000 kills.
    /// </summary>
    public const string achievement_kill_1000_enemies = "ACHIEVEMENT_ID_KILL_1000_ENEMIES";
    public const string achievement_kill_500_enemies = "ACHIEVEMENT_ID_KILL_500_ENEMIES";
    public const string achievement_get_a_free_potion = "ACHIEVEMENT_ID_GET_A_FREE_POTION";
    public const string achievement_collect_250_gold = "ACHIEVEMENT_ID_COLLECT_250_GOLD";
    public const string achievement_save_the_carriage = "ACHIEVEMENT_ID_SAVE_THE_CARRIAGE";
    public const string achievement_clear_dungeon_1 = "ACHIEVEMENT_ID_CLEAR_DUNGEON_1";
    /// <summary>
    /// Arena wave keys cover 5, 10, 20, 30 and 50 defeated waves.
    /// </summary>
    public const string achievement_defeat_50_waves_in_the_arena = "ACHIEVEMENT_ID_DEFEAT_50_WAVES_IN_THE_ARENA";
    /// <summary>
    /// Quest keys cover 5, 25, 50 and 100 completed quests, and player level keys cover levels 5,
    /// 10 and 20.
    /// </summary>
    public const string achievement_complete_25_quests = "ACHIEVEMENT_ID_COMPLETE_25_QUESTS";
    public const string achievement_collect_100_gems = "ACHIEVEMENT_ID_COLLECT_100_GEMS";
    public const string achievement_complete_50_quests = "ACHIEVEMENT_ID_COMPLETE_50_QUESTS";
    public const string achievement_collect_1000_gold = "ACHIEVEMENT_ID_COLLECT_1000_GOLD";
    public const string achievement_reach_player_level_10 = "ACHIEVEMENT_ID_REACH_PLAYER_LEVEL_10";
    public const string achievement_collect_500_gems = "ACHIEVEMENT_ID_COLLECT_500_GEMS";
    public const string achievement_defeat_5_waves_in_the_arena = "ACHIEVEMENT_ID_DEFEAT_5_WAVES_IN_THE_ARENA";
    /// <summary>
    /// Pet keys cover the first, second and third pet, and the constant names keep the spellings
    /// 1st, 2nd and 3th.
    /// </summary>
    public const string achievement_get_your_1st_pet = "ACHIEVEMENT_ID_GET_YOUR_1ST_PET";
    public const string achievement_godlike = "ACHIEVEMENT_ID_GODLIKE";
    public const string achievement_defeat_30_waves_in_the_arena = "ACHIEVEMENT_ID_DEFEAT_30_WAVES_IN_THE_ARENA";
    public const string achievement_collect_2000_gold = "ACHIEVEMENT_ID_COLLECT_2000_GOLD";
    public const string achievement_defeat_20_waves_in_the_arena = "ACHIEVEMENT_ID_DEFEAT_20_WAVES_IN_THE_ARENA";
    public const string achievement_collect_250_gems = "ACHIEVEMENT_ID_COLLECT_250_GEMS";
    public const string achievement_get_your_2nd_pet = "ACHIEVEMENT_ID_GET_YOUR_2ND_PET";
    public const string achievement_get_your_3th_pet = "ACHIEVEMENT_ID_GET_YOUR_3TH_PET";
    public const string achievement_clear_dungeon_20 = "ACHIEVEMENT_ID_CLEAR_DUNGEON_20";
    /// <summary>
    /// Some keys name single feats rather than counts, such as the two named kills, the hidden cow
    /// level, godlike and treasure hunter.
    /// </summary>
    public const string achievement_treasure_hunter = "ACHIEVEMENT_ID_TREASURE_HUNTER";
    public const string achievement_kill_occtosquid = "ACHIEVEMENT_ID_KILL_OCCTOSQUID";
    public const string achievement_collect_1000_gems = "ACHIEVEMENT_ID_COLLECT_1000_GEMS";
    public const string achievement_reach_player_level_20 = "ACHIEVEMENT_ID_REACH_PLAYER_LEVEL_20";
    public const string achievement_complete_100_quests = "ACHIEVEMENT_ID_COMPLETE_100_QUESTS";
    public const string achievement_defeat_10_waves_in_the_arena = "ACHIEVEMENT_ID_DEFEAT_10_WAVES_IN_THE_ARENA";
    public const string achievement_find_the_hidden_cow_level = "ACHIEVEMENT_ID_FIND_THE_HIDDEN_COW_LEVEL";
    public const string achievement_complete_5_quests = "ACHIEVEMENT_ID_COMPLETE_5_QUESTS";
    public const string achievement_collect_5000_gold = "ACHIEVEMENT_ID_COLLECT_5000_GOLD";
    public const string achievement_kill_100_enemies = "ACHIEVEMENT_ID_KILL_100_ENEMIES";
    public const string achievement_failed_to_defeat_the_swamp_attack = "ACHIEVEMENT_ID_FAILED_TO_DEFEAT_THE_SWAMP_ATTACK";
    public const string achievement_collect_2000_gems = "ACHIEVEMENT_ID_COLLECT_2000_GEMS";
    public const string achievement_kill_gromnag = "ACHIEVEMENT_ID_KILL_GROMNAG";
    /// <summary>
    /// This is the only leaderboard key, and its prefix differs from the achievement keys.
    /// </summary>
    public const string leaderboard_gods_of_the_arena = "LEADERBOARD_ID_GODS_OF_THE_ARENA";
}
