/*
 * Turns a placed loot marker into a concrete pickup, enemy or rune, then handles the player
 * collecting it with a click. Start looks up scene references by tag and reads marker files under
 * Application.persistentDataPath. Update waits until the GameController's room count reaches its
 * maximum, then rolls a TYPE once, gated by init. The roll depends on dungeon number, crack
 * dungeon, poolLoot and saved rune or milk-can files, and the result picks a sprite, spawns an
 * enemy or removes the object. OnMouseOver turns a released left click near the player into gold,
 * gems, cookies, potions or a key, credited to GameController, Player and GlobalControll, with
 * separate rules inside an arena. Small binary counter files limit how often hint messages repeat,
 * and OnTriggerEnter2D clears overlapping objects and enemies during the first second of a level.
 */
using System;
using UnityEngine;
using System.IO;
using UnityEngine.SceneManagement;

/// <summary>
/// Holds the rolled type, potionType and isGem that Update fills in during its single setup pass
/// and OnMouseOver reads at pickup time. The sprite, sound and value fields are never assigned in
/// this class and are looked up by type. Scene references that arrive empty are found by tag in
/// Start and, for the player and GlobalControll, retried in Update.
/// </summary>
public class LootObject : MonoBehaviour
{

    /// <summary>
    /// When true, the first setup pass in Update replaces type with a random roll. When false, the
    /// preset type is kept, but a preset key is still redrawn by the key loop that follows the
    /// roll, because that loop runs for every object entering setup.
    /// </summary>
    public bool randomObject = true;
    /// <summary>
    /// Prefab spawned at the loot's position when a potion is taken. Its PotionToPlayer component
    /// receives a numeric potion code through SetType before this object is destroyed.
    /// </summary>
    public GameObject potionsPickUpGo;
    /// <summary>
    /// Set in Start, and false only when both the firstPotionPickedUp and shop_Intro marker files
    /// exist. While it is true and no big potions were bought, every rolled potion is forced to a
    /// plain heal potion with the small sprite.
    /// </summary>
    public bool firstPotion;
    /// <summary>
    /// Changes several rules at once. Most dungeons roll from the narrow range 7..10 (treasures and
    /// potion), and pickup sounds play already during setup at full volume. The object is never
    /// turned into an enemy, and it is not removed by the coin flip used for other non-dontDestroy
    /// loot. It also cannot remove enemies in OnTriggerEnter2D.
    /// </summary>
    public bool poolLoot;
    /// <summary>
    /// Read only when an enemy type was rolled for non-pool loot. Its startRoom flag prevents an
    /// enemy from spawning in the starting room, so this reference must be set on any loot that can
    /// roll enemy, enemy_1 or enemy_2.
    /// </summary>
    public DungeonRoom dungeonRoom;
    /// <summary>
    /// Enemy prefabs used when an enemy type is rolled. Indices 0 to 5 are addressed directly by
    /// monster type, so at least six entries are required. In dungeons up to 10, random picks leave
    /// out the last three entries, e.g. with six entries only 0..2 can be drawn.
    /// </summary>
    public GameObject[] enemysPrefaps;
    /// <summary>
    /// Replaced in Start by the Player found under the main camera. If that finds nothing, Update
    /// retries with the Player tag before setup may run.
    /// </summary>
    public Player player;
    /// <summary>
    /// Shared run state. currentRooms and maxRooms gate the whole setup, and this script writes
    /// enemys, playerGold, playerGems, playerHaveKey and milkCanSet.
    /// </summary>
    public GameController gameController;
    /// <summary>
    /// May be absent. Without it the roll falls back to the full TYPE range, potions keep their
    /// preset variety, and OnMouseOver ignores every click. When present it supplies dungeonNumber,
    /// crackDungeon, dungeonMonsterType, arena, the per-potion counters with bagBackSize, and the
    /// collected-item statistics.
    /// </summary>
    public GlobalControll globalControll;
    /// <summary>
    /// Its show flag blocks pickups outside the arena while the map is displayed.
    /// </summary>
    public MapHandler map;
    /// <summary>
    /// Localized text source. Hint messages are fetched by numeric id through GetText.
    /// </summary>
    private SelectLanguage languageManager;
    /// <summary>
    /// Rolled once in Update. It decides the sprite, whether the marker becomes an enemy, a rune or
    /// nothing, and what a click collects. Values outside the treasure, cookie, potion and key
    /// cases do nothing on click.
    /// </summary>
    public TYPE type;
    /// <summary>
    /// Chosen during setup for small_potion results. At pickup it selects which GlobalControll
    /// counter is checked and incremented, and which code is passed to PotionToPlayer.
    /// </summary>
    public POTIONTYPE potionType;
    /// <summary>
    /// When true, setup gives treasures, cookies and potions their look without the coin flip that
    /// destroys half of the other non-pool loot, and the object does not remove overlapping objects
    /// or enemies in OnTriggerEnter2D. Empty and enemy results are still removed or converted
    /// afterwards.
    /// </summary>
    public bool dontDestroy;
    /// <summary>
    /// Holds the pooled coin, gem and cookie arrays plus the rune and milk-can objects. Pool
    /// entries are placed with SetObject and skipped while their inUse flag is set.
    /// </summary>
    private PoolObjectsIndex poolObjectsIndex;
    /// <summary>
    /// Set during setup when a treasure shows a gem sprite. At pickup it switches crediting from
    /// gold to gems, with different value math, pooled effects and sound.
    /// </summary>
    public bool isGem;
    private ParticleSystem glitterParSys;
    /// <summary>
    /// Scratch position reused for every pooled effect placement. Its z is set to 10 before use.
    /// </summary>
    private Vector3 instantiatePos;
    /// <summary>
    /// Treasure sprites pair with gem sprites in reverse order: treasure_1 falls back to
    /// gems_3_Sprite, treasure_2 to gems_2_Sprite and treasure_3 to gems_1_Sprite, when the
    /// coin-or-gem flip lands on gems.
    /// </summary>
    public Sprite treasure_1_Sprite;
    public Sprite treasure_2_Sprite;
    public Sprite treasure_3_Sprite;
    public Sprite gems_1_Sprite;
    public Sprite gems_2_Sprite;
    public Sprite gems_3_Sprite;
    public Sprite key;
    public Sprite potion_Sprite;
    public Sprite poison_Sprite;
    public Sprite blurred_Sprite;
    public Sprite weakened_Sprite;
    public Sprite large_potion_Sprite;
    public Sprite cockie_Sprite;
    /// <summary>
    /// Base amounts scaled at pickup by the dungeon number. The scaled result is written back into
    /// the same field before it is credited, so it is computed once per object, which is destroyed
    /// right after.
    /// </summary>
    public int treasure_1_value;
    public int treasure_2_value;
    public int treasure_3_value;
    /// <summary>
    /// Played at the main camera's position through AudioSource.PlayClipAtPoint. Volume is 1 for
    /// setup sounds and potions and 0.3 for coins, gems, cookies and keys at pickup.
    /// </summary>
    public AudioClip potionSound;
    public AudioClip gemsSound;
    public AudioClip coinsSound;
    public AudioClip keySound;
    public AudioClip cookieSound;
    /// <summary>
    /// Order matters because rolls cast integer ranges to these values. With 19 entries:
    /// none..none_6 are 0..6, treasure_1..treasure_3 are 7..9, small_potion is 10, key is 11,
    /// enemy..enemy_2 are 12..14, cockie is 15 and rune_1..rune_3 are 16..18. Adding or reordering
    /// entries shifts every Length-minus-n range in Update, e.g. Length - 3 = 16 currently stops
    /// just after cockie.
    /// </summary>
    public enum TYPE { none,none_1, none_2,none_3,none_4,none_5,none_6, treasure_1, treasure_2, treasure_3, small_potion, key, enemy, enemy_1, enemy_2, cockie,rune_1,rune_2,rune_3 };
    /// <summary>
    /// Rolled with Random.Range(0, 4), which covers all four values with heal at 0. The codes sent
    /// to PotionToPlayer use a different numbering.
    /// </summary>
    public enum POTIONTYPE { heal,weakened, poison, blurred };
    public int trasureChanceRangeStart;
    public int trasureChanceRangeEnd;
    /// <summary>
    /// Cleared at the end of the first setup pass, so the roll happens once per object. Objects
    /// named exactly Key never enter that pass and keep it true.
    /// </summary>
    public bool init = true;
    public GameObject coinsPrefab;
    public GameObject bloodPrefab;
    /// <summary>
    /// Message box. Its show flag blocks pickups while a message is visible, and setMessage
    /// displays the first-time hints.
    /// </summary>
    public Message message;
    /// <summary>
    /// Renderer whose sprite is swapped to match the rolled type and potion. It is flipped
    /// horizontally for roughly one object in three.
    /// </summary>
    public SpriteRenderer sprite;

    // Use this for initialization
    void Start()
    {
        // Read once so that every marker file path in this class is built from the same folder.
        persistentDataPath = Application.persistentDataPath;
        // Each reference is looked up by tag only when nothing was assigned beforehand and a
        // tagged object exists. A missing tag therefore leaves the field empty instead of calling
        // GetComponent on a null result.
        if (!lootWindow && GameObject.FindGameObjectWithTag("LootWindow"))
        {
            lootWindow = GameObject.FindGameObjectWithTag("LootWindow").GetComponent<LootWindow>();
        }
        if (!languageManager && GameObject.FindGameObjectWithTag("Language"))
            languageManager = GameObject.FindGameObjectWithTag("Language").GetComponent<SelectLanguage>();
        if (!map && GameObject.FindGameObjectWithTag("Map"))
            map = GameObject.FindGameObjectWithTag("Map").GetComponent<MapHandler>();
        if (!poolObjectsIndex && GameObject.FindGameObjectWithTag("PoolObjectsIndex"))
            poolObjectsIndex = GameObject.FindGameObjectWithTag("PoolObjectsIndex").GetComponent<PoolObjectsIndex>();
        if (!globalControll && GameObject.FindGameObjectWithTag("GlobalControll"))
            globalControll = GameObject.FindGameObjectWithTag("GlobalControll").GetComponent<GlobalControll>();
        instantiatePos = Vector3.zero;
        glitterParSys = GetComponentInChildren<ParticleSystem>();
        // Unlike the guarded lookups around it, this always overwrites player with the Player
        // component found among the main camera's children, so any earlier value is discarded.
        player = Camera.main.GetComponentInChildren<Player>();
        if (!gameController && GameObject.FindGameObjectWithTag("GameController"))
            gameController = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>();
        if (!message && GameObject.FindGameObjectWithTag("Message"))
        {
            message = GameObject.FindGameObjectWithTag("Message").GetComponent<Message>();
        }
        // Both marker files must exist for firstPotion to become false. If either one is missing,
        // potions rolled without bought big potions are forced to heal.
        if (File.Exists(persistentDataPath + "/firstPotionPickedUp") && File.Exists(persistentDataPath + "/shop_Intro"))
        {
            firstPotion = false;
        }
        else
        {
            firstPotion = true;
        }
        // With the first_weapon marker present, coin treasure picked up outside the arena skips
        // its one-point reduction before scaling.
        if (File.Exists(persistentDataPath + "/first_weapon"))
            afterSword = true;
    }

    /// <summary>
    /// Pickups outside the arena are refused while this window reports isOpen.
    /// </summary>
    public LootWindow lootWindow;
    /// <summary>
    /// Base folder for all marker and counter files, filled in Start.
    /// </summary>
    string persistentDataPath;

    // Update is called once per frame
    void Update()
    {
        // Nothing in this block runs until the room counter equals maxRooms. Until then the loot
        // keeps its preset type and sprite, and clicks still use that preset type.
        if (gameController.currentRooms == gameController.maxRooms)
        {
            // Both references are retried every frame while empty, since setup below needs the
            // player and reads GlobalControll for its ranges.
            if(!globalControll && GameObject.FindGameObjectWithTag("GlobalControll"))
                globalControll = GameObject.FindGameObjectWithTag("GlobalControll").GetComponent<GlobalControll>();
            if (!player && GameObject.FindGameObjectWithTag("Player"))
                player = GameObject.FindGameObjectWithTag("Player").GetComponent<Player>();
            // Setup runs once (init), needs a player, and skips objects named exactly Key. An
            // instance named Key(Clone) does pass this test and is turned back into a key later in
            // this pass.
            if (init && player && name != "Key")
            {
                if(randomObject)
                {
                    // Without GlobalControll, non-pool loot draws from all 19 values (0..18),
                    // runes included. Pool loot draws from Range(7, 11), i.e. treasure_1,
                    // treasure_2, treasure_3 or small_potion.
                    if (!globalControll)
                    {
                        if (!poolLoot)
                            type = (TYPE)UnityEngine.Random.Range(0, Enum.GetValues(typeof(TYPE)).Length);
                        else if (poolLoot)
                            type = (TYPE)UnityEngine.Random.Range(7, Enum.GetValues(typeof(TYPE)).Length - 8);
                    }
                    else if (globalControll)
                    {
                        // Dungeons 5 to 10 outside a crack dungeon: Length - 3 = 16 gives 0..15,
                        // which reaches cockie but never a rune. Pool loot keeps the 7..10 range
                        // in this and the next two branches.
                        if (globalControll.dungeonNumber > 4 && !globalControll.crackDungeon && globalControll.dungeonNumber < 11)
                        {
                            if (!poolLoot)
                                type = (TYPE)UnityEngine.Random.Range(0, Enum.GetValues(typeof(TYPE)).Length - 3);
                            else if (poolLoot)
                                type = (TYPE)UnityEngine.Random.Range(7, Enum.GetValues(typeof(TYPE)).Length - 8);
                        }
                        else if (globalControll.dungeonNumber > 4 && globalControll.crackDungeon && globalControll.dungeonNumber < 11)
                        {
                            // Same dungeons in a crack dungeon: Length - 4 = 15 gives 0..14, so
                            // neither cookies nor runes can appear.
                            if (!poolLoot)
                                type = (TYPE)UnityEngine.Random.Range(0, Enum.GetValues(typeof(TYPE)).Length - 4);
                            else if (poolLoot)
                                type = (TYPE)UnityEngine.Random.Range(7, Enum.GetValues(typeof(TYPE)).Length - 8);
                        }
                        else if (globalControll.dungeonNumber <= 4)
                        {
                            // Dungeons up to 4 use the same 0..14 range as crack dungeons, without
                            // cookies or runes.
                            if (!poolLoot)
                                type = (TYPE)UnityEngine.Random.Range(0, Enum.GetValues(typeof(TYPE)).Length - 4);
                            else if (poolLoot)
                                type = (TYPE)UnityEngine.Random.Range(7, Enum.GetValues(typeof(TYPE)).Length - 8);
                        }
                        else if (globalControll.dungeonNumber == 11)
                        {
                            // Dungeon 11. While the Rune_1 file is absent, Length - 2 = 17 allows
                            // 0..16 and adds rune_1 to the pool; once it exists the range returns
                            // to 0..15. Pool loot here draws from Range(0, 11), which includes the
                            // seven empty types.
                            if (!poolLoot)
                            {
                                if(!File.Exists(persistentDataPath + "/Rune_1"))
                                {
                                    type = (TYPE)UnityEngine.Random.Range(0, Enum.GetValues(typeof(TYPE)).Length - 2);
                                }
                                else
                                    type = (TYPE)UnityEngine.Random.Range(0, Enum.GetValues(typeof(TYPE)).Length - 3);
                            }
                            else if (poolLoot)
                                type = (TYPE)UnityEngine.Random.Range(0, Enum.GetValues(typeof(TYPE)).Length - 8);
                        }
                        else if (globalControll.dungeonNumber == 12)
                        {
                            if (!poolLoot)
                            {
                                // Dungeon 12. Without Rune_2 saved, Length - 1 = 18 gives 0..17,
                                // so rune_1 can also come up. The rune check further down turns
                                // that rune_1 into treasure_1 because the dungeon is not 11.
                                if (!File.Exists(persistentDataPath + "/Rune_2"))
                                {
                                    type = (TYPE)UnityEngine.Random.Range(0, Enum.GetValues(typeof(TYPE)).Length - 1);
                                }
                                else
                                    type = (TYPE)UnityEngine.Random.Range(0, Enum.GetValues(typeof(TYPE)).Length - 3);
                            }
                            else if (poolLoot)
                                type = (TYPE)UnityEngine.Random.Range(0, Enum.GetValues(typeof(TYPE)).Length - 8);
                        }
                        else if(globalControll.dungeonNumber == 13)
                        {
                            if (!poolLoot)
                            {
                                // Dungeon 13. Without Rune_3 saved, the full 0..18 range applies.
                                // A rolled rune_1 or rune_2 is later turned into treasure_1
                                // because only rune_3 matches this dungeon.
                                if (!File.Exists(persistentDataPath + "/Rune_3"))
                                {
                                    type = (TYPE)UnityEngine.Random.Range(0, Enum.GetValues(typeof(TYPE)).Length);
                                }
                                else
                                    type = (TYPE)UnityEngine.Random.Range(0, Enum.GetValues(typeof(TYPE)).Length - 3);
                            }
                            else if (poolLoot)
                                type = (TYPE)UnityEngine.Random.Range(0, Enum.GetValues(typeof(TYPE)).Length - 8);
                        }
                        else if(globalControll.dungeonNumber >= 14)
                        {
                            if (!poolLoot)
                            {
                                // Dungeon 14 and above: until the milkcan marker file exists, each
                                // non-pool object may become the milk can instead of rolling a
                                // type.
                                if (!File.Exists(persistentDataPath + "/milkcan"))
                                {
                                    if (!gameController.milkCanSet)
                                    {
                                        // Value 2 out of 0..9 is one chance in ten per object. The
                                        // first hit raises GameController.milkCanSet, which sends
                                        // later objects straight to the normal roll. The pooled
                                        // milk can is placed at this position and this object is
                                        // destroyed at the end of the frame, so the rest of this
                                        // pass still runs with the type it already had.
                                        int milkRandom = UnityEngine.Random.Range(0, 10);
                                        if (milkRandom == 2)
                                        {
                                            gameController.milkCanSet = true;
                                            poolObjectsIndex.milkCan.SetObject(transform.position);
                                            Destroy(gameObject);
                                        }
                                        else
                                        {
                                            // The normal roll for these dungeons is 0..15, cookies
                                            // included and runes excluded.
                                            type = (TYPE)UnityEngine.Random.Range(0, Enum.GetValues(typeof(TYPE)).Length - 3);
                                        }
                                    }
                                    else
                                    {
                                        type = (TYPE)UnityEngine.Random.Range(0, Enum.GetValues(typeof(TYPE)).Length - 3);
                                    }
                                }
                                else
                                {
                                    type = (TYPE)UnityEngine.Random.Range(0, Enum.GetValues(typeof(TYPE)).Length - 3);
                                }
                            }
                            else if (poolLoot)
                                type = (TYPE)UnityEngine.Random.Range(0, Enum.GetValues(typeof(TYPE)).Length - 8);
                        }
                    }
                }

                // The roll never hands out a key: while the result is key (11) it is drawn again.
                // Every range used here contains non-key values, so the loop ends. For the 0..14
                // range each redraw has a 1 in 15 chance of landing on key again, and the pool
                // range 7..10 never contains it.
                while (type == TYPE.key)
                {
                    if (!globalControll)
                    {
                        // Without GlobalControll the redraw uses all 19 values, so a cookie or
                        // rune can replace the key here.
                        type = (TYPE)UnityEngine.Random.Range(0, Enum.GetValues(typeof(TYPE)).Length);
                    }
                    else if (globalControll)
                    {
                        // From dungeon 6 on, crack dungeons redraw from 0..14, and other dungeons
                        // redraw from 0..15 (pool loot 7..10). Lower dungeons use 0..14.
                        if (globalControll.dungeonNumber > 5 && globalControll.crackDungeon)
                        {
                            type = (TYPE)UnityEngine.Random.Range(0, Enum.GetValues(typeof(TYPE)).Length - 4);
                        }
                        else if (globalControll.dungeonNumber > 5 && !globalControll.crackDungeon)
                        {
                            if (!poolLoot)
                                type = (TYPE)UnityEngine.Random.Range(0, Enum.GetValues(typeof(TYPE)).Length - 3);
                            else if (poolLoot)
                                type = (TYPE)UnityEngine.Random.Range(7, Enum.GetValues(typeof(TYPE)).Length - 8);
                        }
                        else
                            type = (TYPE)UnityEngine.Random.Range(0, Enum.GetValues(typeof(TYPE)).Length - 4);
                    }
                }


                if (!poolLoot)
                {
                    // dontDestroy loot is always kept through this stage and only gets its look;
                    // half of cookies are still removed.
                    if (dontDestroy)
                    {
                        if (type == TYPE.treasure_1)
                        {
                            // Coin or gem is a 50/50 draw. A 1 keeps the treasure sprite, and a 0
                            // swaps in the paired gem sprite and sets isGem, which later changes
                            // the value formula and the pooled effect.
                            int gemRandom = UnityEngine.Random.Range(0, 2);
                            if (gemRandom == 1)
                            {
                                sprite.sprite = treasure_1_Sprite;
                            }
                            else
                            {
                                sprite.sprite = gems_3_Sprite;
                                isGem = true;
                            }
                        }
                        else if (type == TYPE.treasure_2)
                        {
                            int gemRandom = UnityEngine.Random.Range(0, 2);
                            if (gemRandom == 1)
                            {
                                sprite.sprite = treasure_2_Sprite;
                            }
                            else
                            {
                                sprite.sprite = gems_2_Sprite;
                                isGem = true;
                            }
                        }
                        else if (type == TYPE.treasure_3)
                        {
                            int gemRandom = UnityEngine.Random.Range(0, 2);
                            if (gemRandom == 1)
                            {
                                sprite.sprite = treasure_3_Sprite;
                            }
                            else
                            {
                                sprite.sprite = gems_1_Sprite;
                                isGem = true;
                            }
                        }
                        else if (type == TYPE.cockie)
                        {
                            // Half of these cookies are removed at once with DestroyImmediate, and
                            // the rest show the cookie sprite.
                            int cockieRandom = UnityEngine.Random.Range(0, 2);
                            if (cockieRandom == 0)
                            {
                                DestroyImmediate(gameObject);
                            }
                            else
                            {
                                sprite.sprite = cockie_Sprite;
                            }
                        }
                        else if (type == TYPE.small_potion)
                        {
                            // Potion variety needs GlobalControll. Without it, potionType and the
                            // sprite stay as they were before setup.
                            if(globalControll != null)
                            {
                                //big potion buyed
                                if (globalControll.bigPotionsBuyed)
                                {
                                    // A uniform pick among the four potions is followed by a
                                    // one-in-three override to the potion tied to the dungeon's
                                    // monster type. Example for animals: blurred ends up with 1/3
                                    // + 2/3 × 1/4 = 1/2, and each other type with 2/3 × 1/4 = 1/6.
                                    // Other monster types keep the uniform 1/4 each.
                                    potionType = (POTIONTYPE)UnityEngine.Random.Range(0, 4);
                                    if (globalControll.dungeonMonsterType == GlobalControll.DUNGEONMONSTERTYPE.animals)
                                    {
                                        if (UnityEngine.Random.Range(0, 3) == 0)
                                            potionType = POTIONTYPE.blurred;
                                    }
                                    else if (globalControll.dungeonMonsterType == GlobalControll.DUNGEONMONSTERTYPE.monster)
                                    {
                                        if (UnityEngine.Random.Range(0, 3) == 0)
                                            potionType = POTIONTYPE.poison;
                                    }
                                    else if (globalControll.dungeonMonsterType == GlobalControll.DUNGEONMONSTERTYPE.human)
                                    {
                                        if (UnityEngine.Random.Range(0, 3) == 0)
                                            potionType = POTIONTYPE.weakened;
                                    }
                                    // Heal shows the large potion sprite only in this
                                    // bought-big-potions branch. The other two branches use
                                    // potion_Sprite for heal.
                                    if (potionType == POTIONTYPE.heal)
                                        sprite.sprite = large_potion_Sprite;
                                    else if (potionType == POTIONTYPE.poison)
                                        sprite.sprite = poison_Sprite;
                                    else if (potionType == POTIONTYPE.blurred)
                                        sprite.sprite = blurred_Sprite;
                                    else if (potionType == POTIONTYPE.weakened)
                                        sprite.sprite = weakened_Sprite;
                                }
                                //first pot picked up
                                else if (!firstPotion)
                                {
                                    // Same draw and monster-type override as above, used once
                                    // firstPotion is false, but heal shows the small potion
                                    // sprite.
                                    potionType = (POTIONTYPE)UnityEngine.Random.Range(0, 4);
                                    if (globalControll.dungeonMonsterType == GlobalControll.DUNGEONMONSTERTYPE.animals)
                                    {
                                        if (UnityEngine.Random.Range(0, 3) == 0)
                                            potionType = POTIONTYPE.blurred;
                                    }
                                    else if (globalControll.dungeonMonsterType == GlobalControll.DUNGEONMONSTERTYPE.monster)
                                    {
                                        if (UnityEngine.Random.Range(0, 3) == 0)
                                            potionType = POTIONTYPE.poison;
                                    }
                                    else if (globalControll.dungeonMonsterType == GlobalControll.DUNGEONMONSTERTYPE.human)
                                    {
                                        if (UnityEngine.Random.Range(0, 3) == 0)
                                            potionType = POTIONTYPE.weakened;
                                    }
                                    if (potionType == POTIONTYPE.heal)
                                        sprite.sprite = potion_Sprite;
                                    else if (potionType == POTIONTYPE.poison)
                                        sprite.sprite = poison_Sprite;
                                    else if (potionType == POTIONTYPE.blurred)
                                        sprite.sprite = blurred_Sprite;
                                    else if (potionType == POTIONTYPE.weakened)
                                        sprite.sprite = weakened_Sprite;
                                }
                                else
                                {
                                    // Before the first-potion condition is met, every potion is a
                                    // plain heal with the small sprite.
                                    potionType = POTIONTYPE.heal;
                                    sprite.sprite = potion_Sprite;
                                }
                            }
                        }
                    }
                    if (!dontDestroy)
                    {
                        // A rolled rune survives only if its marker file is absent, the dungeon
                        // number matches (11, 12 or 13 for rune 1, 2 or 3) and dungeonLevel is at
                        // least 3. Otherwise it becomes treasure_1. Example: rune_2 in dungeon 12
                        // at level 2 becomes treasure_1. Without GlobalControll the rune is kept
                        // as rolled.
                        if(type == TYPE.rune_1)
                        {
                            if(globalControll)
                            {
                                if (File.Exists(persistentDataPath + "/Rune_1") || globalControll.dungeonNumber != 11 || globalControll.dungeonLevel < 3)
                                {
                                    type = TYPE.treasure_1;
                                }
                            }
                        }
                        if (type == TYPE.rune_2)
                        {
                            if (globalControll)
                            {
                                if (File.Exists(persistentDataPath + "/Rune_2") || globalControll.dungeonNumber != 12 || globalControll.dungeonLevel < 3)
                                {
                                    type = TYPE.treasure_1;
                                }
                            }
                        }
                        if (type == TYPE.rune_3)
                        {
                            if (globalControll)
                            {
                                if (File.Exists(persistentDataPath + "/Rune_3") || globalControll.dungeonNumber != 13 || globalControll.dungeonLevel < 3)
                                {
                                    type = TYPE.treasure_1;
                                }
                            }
                        }
                        // Coin flip for non-dontDestroy loot: a 1 keeps the object and gives it a
                        // look, and a 0 destroys it at the end of the frame whatever its type.
                        // Because Destroy is deferred, the enemy spawn and rune handling further
                        // down still run during this same Update.
                        if (UnityEngine.Random.Range(0, 2) == 1 )
                        {
                            // Treasures use the same 50/50 coin-or-gem choice as the dontDestroy
                            // branch, with the same reversed gem sprite pairing.
                            if (type == TYPE.treasure_1)
                            {
                                int gemRandom = UnityEngine.Random.Range(0, 2);
                                if (gemRandom == 1)
                                {
                                    sprite.sprite = treasure_1_Sprite;
                                }
                                else
                                {
                                    sprite.sprite = gems_3_Sprite;
                                    isGem = true;
                                }
                            }
                            else if (type == TYPE.treasure_2)
                            {
                                int gemRandom = UnityEngine.Random.Range(0, 2);
                                if (gemRandom == 1)
                                {
                                    sprite.sprite = treasure_2_Sprite;
                                }
                                else
                                {
                                    sprite.sprite = gems_2_Sprite;
                                    isGem = true;
                                }
                            }
                            else if (type == TYPE.treasure_3)
                            {
                                int gemRandom = UnityEngine.Random.Range(0, 2);
                                if (gemRandom == 1)
                                {
                                    sprite.sprite = treasure_3_Sprite;
                                }
                                else
                                {
                                    sprite.sprite = gems_1_Sprite;
                                    isGem = true;
                                }
                            }
                            else if (type == TYPE.cockie)
                            {
                                // Here the sprite is set first and then half of the cookies are
                                // removed immediately. A non-dontDestroy cookie therefore survives
                                // setup with a chance of 1/2 × 1/2 = 1/4.
                                int cockieRandom = UnityEngine.Random.Range(0, 2);
                                sprite.sprite = cockie_Sprite;
                                if (cockieRandom == 0)
                                {
                                    DestroyImmediate(gameObject);
                                }

                            }
                            else if (type == TYPE.small_potion)
                            {
                                // Potion choice follows the same three rules as the dontDestroy
                                // branch: bought big potions, then the firstPotion condition, then
                                // forced heal.
                                if (globalControll != null)
                                {
                                    //big potion buyed
                                    if (globalControll.bigPotionsBuyed)
                                    {
                                        potionType = (POTIONTYPE)UnityEngine.Random.Range(0, 4);
                                        if (globalControll.dungeonMonsterType == GlobalControll.DUNGEONMONSTERTYPE.animals)
                                        {
                                            if (UnityEngine.Random.Range(0,3) == 0)
                                                potionType = POTIONTYPE.blurred;
                                        }
                                        else if (globalControll.dungeonMonsterType == GlobalControll.DUNGEONMONSTERTYPE.monster)
                                        {
                                            if (UnityEngine.Random.Range(0, 3) == 0)
                                                potionType = POTIONTYPE.poison;
                                        }
                                        else if (globalControll.dungeonMonsterType == GlobalControll.DUNGEONMONSTERTYPE.human)
                                        {
                                            if (UnityEngine.Random.Range(0, 3) == 0)
                                                potionType = POTIONTYPE.weakened;
                                        }
                                        if (potionType == POTIONTYPE.heal)
                                            sprite.sprite = large_potion_Sprite;
                                        else if (potionType == POTIONTYPE.poison)
                                            sprite.sprite = poison_Sprite;
                                        else if (potionType == POTIONTYPE.blurred)
                                            sprite.sprite = blurred_Sprite;
                                        else if (potionType == POTIONTYPE.weakened)
                                            sprite.sprite = weakened_Sprite;
                                    }
                                    //first pot picked up
                                    else if (!firstPotion)
                                    {
                                        potionType = (POTIONTYPE)UnityEngine.Random.Range(0, 4);
                                        if (globalControll.dungeonMonsterType == GlobalControll.DUNGEONMONSTERTYPE.animals)
                                        {
                                            if (UnityEngine.Random.Range(0, 3) == 0)
                                                potionType = POTIONTYPE.blurred;
                                        }
                                        else if (globalControll.dungeonMonsterType == GlobalControll.DUNGEONMONSTERTYPE.monster)
                                        {
                                            if (UnityEngine.Random.Range(0, 3) == 0)
                                                potionType = POTIONTYPE.poison;
                                        }
                                        else if (globalControll.dungeonMonsterType == GlobalControll.DUNGEONMONSTERTYPE.human)
                                        {
                                            if (UnityEngine.Random.Range(0, 3) == 0)
                                                potionType = POTIONTYPE.weakened;
                                        }
                                        if (potionType == POTIONTYPE.heal)
                                            sprite.sprite = potion_Sprite;
                                        else if (potionType == POTIONTYPE.poison)
                                            sprite.sprite = poison_Sprite;
                                        else if (potionType == POTIONTYPE.blurred)
                                            sprite.sprite = blurred_Sprite;
                                        else if (potionType == POTIONTYPE.weakened)
                                            sprite.sprite = weakened_Sprite;
                                    }
                                    else
                                    {
                                        potionType = POTIONTYPE.heal;
                                        sprite.sprite = potion_Sprite;
                                    }
                                }
                            }
                        }
                        else
                        {
                            Destroy(gameObject);
                        }
                    }
                }
                else if (poolLoot)
                {
                    // Pool loot gets the same coin-or-gem draw, and its sound plays at once at
                    // full volume: coins or gems according to the isGem result just decided.
                    if (type == TYPE.treasure_1)
                    {
                        int gemRandom = UnityEngine.Random.Range(0, 2);
                        if (gemRandom == 1)
                        {
                            sprite.sprite = treasure_1_Sprite;
                        }
                        else
                        {
                            sprite.sprite = gems_3_Sprite;
                            isGem = true;
                        }
                        if (!isGem)
                            AudioSource.PlayClipAtPoint(coinsSound, Camera.main.transform.position, 1f);
                        else
                            AudioSource.PlayClipAtPoint(gemsSound, Camera.main.transform.position, 1f);
                    }
                    else if (type == TYPE.treasure_2)
                    {
                        int gemRandom = UnityEngine.Random.Range(0, 2);
                        if (gemRandom == 1)
                        {
                            sprite.sprite = treasure_2_Sprite;
                        }
                        else
                        {
                            sprite.sprite = gems_2_Sprite;
                            isGem = true;
                        }
                        if (!isGem)
                            AudioSource.PlayClipAtPoint(coinsSound, Camera.main.transform.position, 1f);
                        else
                            AudioSource.PlayClipAtPoint(gemsSound, Camera.main.transform.position, 1f);
                    }
                    else if (type == TYPE.treasure_3)
                    {
                        int gemRandom = UnityEngine.Random.Range(0, 2);
                        if (gemRandom == 1)
                        {
                            sprite.sprite = treasure_3_Sprite;
                        }
                        else
                        {
                            sprite.sprite = gems_1_Sprite;
                            isGem = true;
                        }
                        if (!isGem)
                            AudioSource.PlayClipAtPoint(coinsSound, Camera.main.transform.position, 1f);
                        else
                            AudioSource.PlayClipAtPoint(gemsSound, Camera.main.transform.position, 1f);
                    }
                    else if (type == TYPE.cockie)
                    {
                        // Pool cookies are never removed by a coin flip. They play their sound and
                        // show the cookie sprite.
                        AudioSource.PlayClipAtPoint(cookieSound, Camera.main.transform.position, 1f);
                        sprite.sprite = cockie_Sprite;
                    }
                    else if (type == TYPE.small_potion)
                    {
                        // Same potion rules as the other branches. The potion sound below plays
                        // even when GlobalControll is absent and the potion keeps its preset look.
                        if (globalControll != null)
                        {
                            //big potion buyed
                            if (globalControll.bigPotionsBuyed)
                            {
                                potionType = (POTIONTYPE)UnityEngine.Random.Range(0, 4);
                                if (globalControll.dungeonMonsterType == GlobalControll.DUNGEONMONSTERTYPE.animals)
                                {
                                    if (UnityEngine.Random.Range(0, 3) == 0)
                                        potionType = POTIONTYPE.blurred;
                                }
                                else if (globalControll.dungeonMonsterType == GlobalControll.DUNGEONMONSTERTYPE.monster)
                                {
                                    if (UnityEngine.Random.Range(0, 3) == 0)
                                        potionType = POTIONTYPE.poison;
                                }
                                else if (globalControll.dungeonMonsterType == GlobalControll.DUNGEONMONSTERTYPE.human)
                                {
                                    if (UnityEngine.Random.Range(0, 3) == 0)
                                        potionType = POTIONTYPE.weakened;
                                }
                                if (potionType == POTIONTYPE.heal)
                                    sprite.sprite = large_potion_Sprite;
                                else if (potionType == POTIONTYPE.poison)
                                    sprite.sprite = poison_Sprite;
                                else if (potionType == POTIONTYPE.blurred)
                                    sprite.sprite = blurred_Sprite;
                                else if (potionType == POTIONTYPE.weakened)
                                    sprite.sprite = weakened_Sprite;
                            }
                            //first pot picked up
                            else if (!firstPotion)
                            {
                                potionType = (POTIONTYPE)UnityEngine.Random.Range(0, 4);
                                if (globalControll.dungeonMonsterType == GlobalControll.DUNGEONMONSTERTYPE.animals)
                                {
                                    if (UnityEngine.Random.Range(0, 3) == 0)
                                        potionType = POTIONTYPE.blurred;
                                }
                                else if (globalControll.dungeonMonsterType == GlobalControll.DUNGEONMONSTERTYPE.monster)
                                {
                                    if (UnityEngine.Random.Range(0, 3) == 0)
                                        potionType = POTIONTYPE.poison;
                                }
                                else if (globalControll.dungeonMonsterType == GlobalControll.DUNGEONMONSTERTYPE.human)
                                {
                                    if (UnityEngine.Random.Range(0, 3) == 0)
                                        potionType = POTIONTYPE.weakened;
                                }
                                if (potionType == POTIONTYPE.heal)
                                    sprite.sprite = potion_Sprite;
                                else if (potionType == POTIONTYPE.poison)
                                    sprite.sprite = poison_Sprite;
                                else if (potionType == POTIONTYPE.blurred)
                                    sprite.sprite = blurred_Sprite;
                                else if (potionType == POTIONTYPE.weakened)
                                    sprite.sprite = weakened_Sprite;
                            }
                            else
                            {
                                potionType = POTIONTYPE.heal;
                                sprite.sprite = potion_Sprite;
                            }
                        }
                        AudioSource.PlayClipAtPoint(potionSound, Camera.main.transform.position, 1f);
                    }
                    else if (type == TYPE.none || type == TYPE.none_1 || type == TYPE.none_2 || type == TYPE.none_3 || type == TYPE.none_4 || type == TYPE.none_5 || type == TYPE.none_6 || SceneManager.GetActiveScene().name != "FatBoss" || SceneManager.GetActiveScene().name != "OcctoBoss")
                    {
                        Destroy(gameObject);
                    }
                }
                // Range(0, 3) == 1 flips about one object in three. The sprite test uses Unity's
                // implicit bool, which is false for a renderer that is missing or already
                // destroyed.
                int flipRandom = UnityEngine.Random.Range(0, 3);
                if (flipRandom == 1 && sprite)
                    sprite.flipX = true;

                if (!poolLoot)
                {
                    // Empty and enemy results never stay as pickups. Enemy results outside the
                    // start room become a spawned enemy.
                    if (type == TYPE.none || type == TYPE.none_1 || type == TYPE.none_2 || type == TYPE.none_3 || type == TYPE.none_4 || type == TYPE.none_5 || type == TYPE.none_6 || type == TYPE.enemy || type == TYPE.enemy_1 || type == TYPE.enemy_2)
                    {
                        // Only enemy types outside the start room spawn an enemy here. An enemy
                        // result in the start room falls through like an empty one: objects not
                        // named Key, DropDoor or their (Clone) forms are removed at once with
                        // DestroyImmediate, DropDoor objects stay, and Key(Clone) becomes a key.
                        if ((type == TYPE.enemy && !dungeonRoom.startRoom) || (type == TYPE.enemy_1 && !dungeonRoom.startRoom) || (type == TYPE.enemy_2 && !dungeonRoom.startRoom))
                        {
                            // The enemy is counted in GameController.enemys before it is spawned.
                            // OnTriggerEnter2D subtracts again when it removes an enemy during the
                            // first second of the level.
                            gameController.enemys++;
                            if (globalControll)
                            {
                                // ram chooses the spawn rule: 0 (one chance in four) allows a
                                // random prefab, and 1..3 use the fixed prefabs of the dungeon's
                                // monster type.
                                int ram = UnityEngine.Random.Range(0, 4);
                                if (globalControll.dungeonMonsterType == GlobalControll.DUNGEONMONSTERTYPE.animals)
                                {
                                    // Above dungeon 10, animals spawn any prefab on ram 0 and
                                    // otherwise prefab 1 or 4 with equal odds, so each of those
                                    // two gets at least 3/8.
                                    if (globalControll.dungeonNumber > 10)
                                    {
                                        if (ram == 0)
                                        {
                                            Instantiate(enemysPrefaps[UnityEngine.Random.Range(0, enemysPrefaps.Length)], transform.position, Quaternion.identity);
                                        }
                                        else if (ram == 1 || ram == 2 || ram == 3)
                                        {
                                            int rand2 = UnityEngine.Random.Range(0, 2);
                                            if (rand2 == 0)
                                            {
                                                Instantiate(enemysPrefaps[1], transform.position, Quaternion.identity);
                                            }
                                            else if (rand2 == 1)
                                            {
                                                Instantiate(enemysPrefaps[4], transform.position, Quaternion.identity);
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // Dungeon 10 and below: ram 0 picks among all but the last
                                        // three prefabs (0..2 with six entries), and otherwise
                                        // prefab 1 is used.
                                        if (ram == 0)
                                        {
                                            Instantiate(enemysPrefaps[UnityEngine.Random.Range(0, enemysPrefaps.Length - 3)], transform.position, Quaternion.identity);
                                        }
                                        else
                                        {
                                            Instantiate(enemysPrefaps[1], transform.position, Quaternion.identity);
                                        }
                                    }
                                }
                                else if (globalControll.dungeonMonsterType == GlobalControll.DUNGEONMONSTERTYPE.human)
                                {
                                    // Human dungeons mirror the animal rule with prefabs 0 and 3
                                    // above dungeon 10 and prefab 0 below.
                                    if (globalControll.dungeonNumber > 10)
                                    {
                                        if (ram == 0)
                                        {
                                            Instantiate(enemysPrefaps[UnityEngine.Random.Range(0, enemysPrefaps.Length)], transform.position, Quaternion.identity);
                                        }
                                        else if (ram == 1 || ram == 2 || ram == 3)
                                        {
                                            int rand2 = UnityEngine.Random.Range(0, 2);
                                            if (rand2 == 0)
                                            {
                                                Instantiate(enemysPrefaps[0], transform.position, Quaternion.identity);
                                            }
                                            else if (rand2 == 1)
                                            {
                                                Instantiate(enemysPrefaps[3], transform.position, Quaternion.identity);
                                            }
                                        }
                                    }
                                    else
                                    {
                                        if (ram == 0)
                                        {
                                            Instantiate(enemysPrefaps[UnityEngine.Random.Range(0, enemysPrefaps.Length - 3)], transform.position, Quaternion.identity);
                                        }
                                        else
                                        {
                                            Instantiate(enemysPrefaps[0], transform.position, Quaternion.identity);
                                        }
                                    }
                                }
                                else if (globalControll.dungeonMonsterType == GlobalControll.DUNGEONMONSTERTYPE.monster)
                                {
                                    // Monster dungeons mirror it with prefabs 2 and 5 above
                                    // dungeon 10 and prefab 2 below.
                                    if (globalControll.dungeonNumber > 10)
                                    {
                                        if (ram == 0)
                                        {
                                            Instantiate(enemysPrefaps[UnityEngine.Random.Range(0, enemysPrefaps.Length)], transform.position, Quaternion.identity);
                                        }
                                        else if (ram == 1 || ram == 2 || ram == 3)
                                        {
                                            int rand2 = UnityEngine.Random.Range(0, 2);
                                            if (rand2 == 0)
                                            {
                                                Instantiate(enemysPrefaps[2], transform.position, Quaternion.identity);
                                            }
                                            else if (rand2 == 1)
                                            {
                                                Instantiate(enemysPrefaps[5], transform.position, Quaternion.identity);
                                            }
                                        }
                                    }
                                    else
                                    {
                                        if (ram == 0)
                                        {
                                            Instantiate(enemysPrefaps[UnityEngine.Random.Range(0, enemysPrefaps.Length - 3)], transform.position, Quaternion.identity);
                                        }
                                        else
                                        {
                                            Instantiate(enemysPrefaps[2], transform.position, Quaternion.identity);
                                        }
                                    }
                                }
                                else if (globalControll.dungeonNumber > 10)
                                {
                                    // Any other monster type spawns a fully random prefab above
                                    // dungeon 10, or one excluding the last three below.
                                    Instantiate(enemysPrefaps[UnityEngine.Random.Range(0, enemysPrefaps.Length)], transform.position, Quaternion.identity);
                                }
                                else
                                {
                                    Instantiate(enemysPrefaps[UnityEngine.Random.Range(0, enemysPrefaps.Length - 3)], transform.position, Quaternion.identity);
                                }
                            }
                            else
                            {
                                // Without GlobalControll any prefab in the array can spawn.
                                Instantiate(enemysPrefaps[UnityEngine.Random.Range(0, enemysPrefaps.Length)], transform.position, Quaternion.identity);
                            }
                            // The marker object is removed once its enemy has been instantiated.
                            Destroy(gameObject);
                        }
                        else if (gameObject.name != "Key" && gameObject.name != "DropDoor" && gameObject.name != "DropDoor(Clone)" && gameObject.name != "Key(Clone)")
                            DestroyImmediate(gameObject);
                        else if (gameObject.name == "Key" || gameObject.name == "Key(Clone)")
                            type = TYPE.key;
                    }
                }

                // Clearing init ends setup for this object. Later frames only refresh a key's
                // sprite and handle runes.
                init = false;
            }
            // Keys show the key sprite, which is assigned only when different. In crack dungeons
            // they are deactivated, and an inactive object gets no further Update or OnMouseOver
            // calls.
            if (type == TYPE.key)
            {
                if (sprite.sprite != key)
                    sprite.sprite = key;
                if (globalControll && globalControll.crackDungeon && gameObject.activeSelf)
                    gameObject.SetActive(false);
            }
            timer += Time.deltaTime;
            // A rune that reaches this point is replaced in the same frame. If its marker file is
            // missing, the pooled rune object is placed here first; either way this loot object is
            // removed.
            if (type == TYPE.rune_1)
            {
                if (!File.Exists(persistentDataPath + "/Rune_1"))
                {

                    poolObjectsIndex.rune_1.SetObject(transform.position);
                    DestroyImmediate(gameObject);
                }
                else
                    DestroyImmediate(gameObject);
            }
            else if (type == TYPE.rune_2)
            {
                if (!File.Exists(persistentDataPath + "/Rune_2"))
                {

                    poolObjectsIndex.rune_2.SetObject(transform.position);
                    Destroy(gameObject);
                }
                else
                    DestroyImmediate(gameObject);
            }
            else if (type == TYPE.rune_3)
            {
                if (!File.Exists(persistentDataPath + "/Rune_3"))
                {

                    poolObjectsIndex.rune_3.SetObject(transform.position);
                    Destroy(gameObject);
                }
                else
                    DestroyImmediate(gameObject);
            }
        }

        // This check sits outside the room gate. Once an arena's countDown reaches zero, this
        // object removes itself immediately, whatever its type.
        if (globalControll && globalControll.arena && globalControll.arena.countDown <= 0)
        {
            DestroyImmediate(gameObject);
        }
    }
    float timer;
    bool afterSword;

    /// <summary>
    /// Unity calls this every frame while the cursor is over the collider, and GetMouseButtonUp(0)
    /// narrows it to the frame the left button is released. Outside an arena a click on treasure,
    /// cookie, potion or key credits the player, plays a sound, cancels useSkill and destroys this
    /// object, except a potion when its bag slot is full. Inside an arena similar rules apply with
    /// different value math. A click while an enemy is near shows a limited-count hint.
    /// </summary>
    void OnMouseOver()
    {
        // Without GlobalControll every click is ignored.
        if (globalControll)
        {
            if (!globalControll.arena)
            {
                // Pickups are blocked while the camera is moving or the map is shown.
                if (Input.GetMouseButtonUp(0) && !player.moveCamera.move && !map.show && player && message)
                {
                    // The player must not be attacking or near an enemy, no message may be open,
                    // the loot must be within 1 world unit, and the loot window must be closed.
                    if (!player.attack && !message.show && !player.nearEnemy && Vector2.Distance(transform.position, player.transform.position) < 1 && !lootWindow.isOpen)
                    {
                        if (type == TYPE.treasure_1)
                        {
                            if (globalControll != null)
                            {
                                if (!isGem)
                                {
                                    // Coin value is reduced by one before the first weapon, then
                                    // multiplied by (int)(dungeonNumber × 1.1). Example: base 10
                                    // in dungeon 3 with the weapon gives (int)3.3 = 3, so 30, and
                                    // without it 9 × 3 = 27. In dungeon 1, (int)1.1 = 1 leaves the
                                    // base unchanged.
                                    if(!afterSword)
                                        treasure_1_value--;
                                    treasure_1_value = treasure_1_value * (int)(globalControll.dungeonNumber * 1.1f);
                                    globalControll.inGameGoldCollectet += treasure_1_value;
                                    globalControll.allGoldCollectedConuter += treasure_1_value;
                                    // Only treasure_1 coin pickups add to the treasure chest
                                    // counters. treasure_2 and treasure_3 credit gold alone.
                                    globalControll.inGameTreasureChestCollectet += 1;
                                    globalControll.allTreasuresCollectedConuter += 1;
                                }
                                else
                                {
                                    // Gem value is multiplied by (int)(dungeonNumber × 0.9),
                                    // divided by 5 with integer truncation, and raised to at least
                                    // 5. Example: base 10 in dungeon 10 gives 10 × 9 = 90 and 90 /
                                    // 5 = 18. In dungeon 1, (int)0.9 = 0 gives 0, which is raised
                                    // to 5.
                                    treasure_1_value = treasure_1_value * (int)(globalControll.dungeonNumber * 0.9f);
                                    treasure_1_value = treasure_1_value / 5;
                                    if (treasure_1_value < 5)
                                        treasure_1_value = 5;
                                    globalControll.allGemsCollectedConuter += treasure_1_value;
                                    globalControll.inGameGemsCollectet += treasure_1_value;
                                }
                            }
                            // Five pooled coins or gems burst out within ±0.3 of the loot. Each
                            // one takes the first pool entry that is not inUse and is skipped if
                            // every entry is busy. The credited amount does not depend on how many
                            // appear.
                            for (int i = 0; i < 5; i++)
                            {
                                instantiatePos.x = UnityEngine.Random.Range(transform.position.x - 0.3f, transform.position.x + 0.3f);
                                instantiatePos.y = UnityEngine.Random.Range(transform.position.y - 0.3f, transform.position.y + 0.3f);
                                instantiatePos.z = 10f;
                                for (int j = 0; j < (isGem ? poolObjectsIndex.gems.Length : poolObjectsIndex.coins.Length); j++)
                                {
                                    if (!isGem)
                                    {
                                        if (!poolObjectsIndex.coins[j].inUse)
                                        {
                                            poolObjectsIndex.coins[j].SetObject(instantiatePos);
                                            break;
                                        }
                                    }
                                    else
                                    {
                                        if (!poolObjectsIndex.gems[j].inUse)
                                        {
                                            poolObjectsIndex.gems[j].SetObject(instantiatePos);
                                            break;
                                        }
                                    }
                                }
                            }
                            // The scaled value, not the base, goes to GameController's total and
                            // to Player through GetGold or GetGems.
                            if (!isGem)
                            {
                                gameController.playerGold += treasure_1_value;
                                player.GetGold(treasure_1_value);
                                AudioSource.PlayClipAtPoint(coinsSound, Camera.main.transform.position, 0.3f);
                            }
                            else
                            {
                                gameController.playerGems += treasure_1_value;
                                player.GetGems(treasure_1_value);
                                AudioSource.PlayClipAtPoint(gemsSound, Camera.main.transform.position, 0.3f);
                            }

                            // Taking loot clears the player's useSkill flag.
                            if (player.useSkill)
                            {
                                player.useSkill = false;
                            }
                            Destroy(gameObject);
                        }
                        else if (type == TYPE.treasure_2)
                        {
                            if (globalControll != null)
                            {
                                if (!isGem)
                                {
                                    if (!afterSword)
                                        treasure_2_value--;
                                    treasure_2_value = treasure_2_value * (int)(globalControll.dungeonNumber * 1.1f);
                                    globalControll.inGameGoldCollectet += treasure_2_value;
                                    globalControll.allGoldCollectedConuter += treasure_2_value;
                                }
                                else
                                {
                                    // Same scaling as treasure_1, but gems have a floor of 3 and
                                    // coin pickups do not touch the treasure chest counters.
                                    treasure_2_value = treasure_2_value * (int)(globalControll.dungeonNumber * 0.9f);
                                    treasure_2_value = treasure_2_value / 5;
                                    if (treasure_2_value < 3)
                                        treasure_2_value = 3;
                                    globalControll.allGemsCollectedConuter += treasure_2_value;
                                    globalControll.inGameGemsCollectet += treasure_2_value;
                                }
                            }
                            for (int i = 0; i < 5; i++)
                            {
                                instantiatePos.x = UnityEngine.Random.Range(transform.position.x - 0.3f, transform.position.x + 0.3f);
                                instantiatePos.y = UnityEngine.Random.Range(transform.position.y - 0.3f, transform.position.y + 0.3f);
                                instantiatePos.z = 10f;
                                for (int j = 0; j < (isGem ? poolObjectsIndex.gems.Length : poolObjectsIndex.coins.Length); j++)
                                {
                                    if (!isGem)
                                    {
                                        if (!poolObjectsIndex.coins[j].inUse)
                                        {
                                            poolObjectsIndex.coins[j].SetObject(instantiatePos);
                                            break;
                                        }
                                    }
                                    else
                                    {
                                        if (!poolObjectsIndex.gems[j].inUse)
                                        {
                                            poolObjectsIndex.gems[j].SetObject(instantiatePos);
                                            break;
                                        }
                                    }
                                }
                            }
                            if (!isGem)
                            {
                                gameController.playerGold += treasure_2_value;
                                player.GetGold(treasure_2_value);
                                AudioSource.PlayClipAtPoint(coinsSound, Camera.main.transform.position, 0.3f);
                            }
                            else
                            {
                                gameController.playerGems += treasure_2_value;
                                player.GetGems(treasure_2_value);
                                AudioSource.PlayClipAtPoint(gemsSound, Camera.main.transform.position, 0.3f);
                            }
                            if (player.useSkill)
                            {
                                player.useSkill = false;
                            }
                            Destroy(gameObject);
                        }
                        else if (type == TYPE.treasure_3)
                        {
                            if (globalControll != null)
                            {
                                if (!isGem)
                                {
                                    if (!afterSword)
                                        treasure_3_value--;
                                    treasure_3_value = treasure_3_value * (int)(globalControll.dungeonNumber * 1.1f);
                                    globalControll.inGameGoldCollectet += treasure_3_value;
                                    globalControll.allGoldCollectedConuter += treasure_3_value;

                                }
                                else
                                {
                                    // Same scaling again, with a gem floor of 2.
                                    treasure_3_value = treasure_3_value * (int)(globalControll.dungeonNumber * 0.9f);
                                    treasure_3_value = treasure_3_value / 5;
                                    if (treasure_3_value < 2)
                                        treasure_3_value = 2;
                                    globalControll.allGemsCollectedConuter += treasure_3_value;
                                    globalControll.inGameGemsCollectet += treasure_3_value;
                                }
                            }
                            for (int i = 0; i < 5; i++)
                            {
                                instantiatePos.x = UnityEngine.Random.Range(transform.position.x - 0.3f, transform.position.x + 0.3f);
                                instantiatePos.y = UnityEngine.Random.Range(transform.position.y - 0.3f, transform.position.y + 0.3f);
                                instantiatePos.z = 10f;
                                for (int j = 0; j < (isGem ? poolObjectsIndex.gems.Length : poolObjectsIndex.coins.Length); j++)
                                {
                                    if (!isGem)
                                    {
                                        if (!poolObjectsIndex.coins[j].inUse)
                                        {
                                            poolObjectsIndex.coins[j].SetObject(instantiatePos);
                                            break;
                                        }
                                    }
                                    else
                                    {
                                        if (!poolObjectsIndex.gems[j].inUse)
                                        {
                                            poolObjectsIndex.gems[j].SetObject(instantiatePos);
                                            break;
                                        }
                                    }
                                }
                            }
                            if (!isGem)
                            {
                                gameController.playerGold += treasure_3_value;
                                player.GetGold(treasure_3_value);
                                AudioSource.PlayClipAtPoint(coinsSound, Camera.main.transform.position, 0.3f);
                            }
                            else
                            {
                                gameController.playerGems += treasure_3_value;
                                player.GetGems(treasure_3_value);
                                AudioSource.PlayClipAtPoint(gemsSound, Camera.main.transform.position, 0.3f);
                            }
                            if (player.useSkill)
                            {
                                player.useSkill = false;
                            }
                            Destroy(gameObject);
                        }
                        else if (type == TYPE.cockie)
                        {
                            // The cookie hint shows once, when its marker file is first created.
                            if (!File.Exists(persistentDataPath + "/firstCookie"))
                            {
                                // File.Create returns an open stream, and Dispose releases it at
                                // once so the empty marker file only records that the hint was
                                // shown.
                                File.Create(persistentDataPath + "/firstCookie").Dispose();
                                message.setMessage(languageManager.GetText(280), false, false);
                            }
                            // Adds to GlobalControll's cookie total and to this run's cookie
                            // statistic.
                            globalControll.cookies++;
                            if (globalControll)
                            {
                                globalControll.inGameCookieCollected += 1;
                            }
                            // All cookie effects start at the loot's own position, with z set to
                            // 10.
                            instantiatePos = transform.position;
                            instantiatePos.z = 10f;
                            AudioSource.PlayClipAtPoint(cookieSound, Camera.main.transform.position, 0.3f);
                            // Up to ten pooled cookie effects are placed. As with coins, each
                            // takes the first free entry and is skipped when the pool is
                            // exhausted.
                            for (int i = 0; i < 10; i++)
                            {
                                for (int j = 0; j < poolObjectsIndex.cookies.Length; j++)
                                {
                                    if (!poolObjectsIndex.cookies[j].inUse)
                                    {
                                        poolObjectsIndex.cookies[j].SetObject(instantiatePos);
                                        break;
                                    }
                                }
                            }
                            if (player.useSkill)
                            {
                                player.useSkill = false;
                            }
                            Destroy(gameObject);

                        }
                        else if (type == TYPE.small_potion)
                        {
                            if (potionType == POTIONTYPE.heal)
                            {
                                // A potion is taken only while its own counter is below
                                // bagBackSize. Example: with bagBackSize 3 and healCounter already
                                // 3, the potion stays on the floor and the full-bag hint path
                                // below runs instead.
                                if (globalControll.healCounter < globalControll.bagBackSize)
                                {
                                    globalControll.inGamePotionCollected++;
                                    globalControll.healCounter++;
                                    AudioSource.PlayClipAtPoint(potionSound, Camera.main.transform.position, 1f);
                                    // The flying pickup gets code 0 for heal. The other branches
                                    // pass 1 for poison, 2 for blurred and 3 for weakened, a
                                    // numbering different from POTIONTYPE's own order.
                                    GameObject pick = Instantiate(potionsPickUpGo, transform.position, Quaternion.identity);
                                    pick.GetComponent<PotionToPlayer>().SetType(0);
                                    if (player.useSkill)
                                    {
                                        player.useSkill = false;
                                    }
                                    // Destroy is deferred to the end of the frame, so SavePotions
                                    // still runs after it in this call.
                                    Destroy(gameObject);
                                    globalControll.SavePotions();
                                }
                                else if (!File.Exists(persistentDataPath + "/backBagCount"))
                                {
                                    // Full bag: hint 532 is shown at most twice across sessions,
                                    // counted in the backBagCount file. The first time, the file
                                    // is created holding the Int32 1.
                                    message.setMessage(languageManager.GetText(532), false, false);
                                    FileStream file = File.Create(persistentDataPath + "/backBagCount");
                                    BinaryWriter bw = new BinaryWriter(file);
                                    int a = 1;
                                    bw.Write(a);
                                    file.Close();
                                }
                                else
                                {
                                    // On later full-bag clicks the stored Int32 is read. Below 2,
                                    // the hint shows again and the count is rewritten plus one, so
                                    // the third full-bag click reads 2 and stays silent.
                                    FileStream file = File.Open(persistentDataPath + "/backBagCount", FileMode.Open);
                                    BinaryReader br = new BinaryReader(file);
                                    int a = br.ReadInt32();
                                    if (a < 2)
                                    {
                                        message.setMessage(languageManager.GetText(532), false, false);
                                        // The reading stream is closed before File.Create reopens
                                        // the same path, which truncates it for the new count.
                                        file.Close();
                                        FileStream file1 = File.Create(persistentDataPath + "/backBagCount");
                                        BinaryWriter bw1 = new BinaryWriter(file1);
                                        a++;
                                        bw1.Write(a);
                                        file1.Close();
                                    }
                                    else
                                    {
                                        file.Close();
                                    }

                                }
                            }
                            else if (potionType == POTIONTYPE.blurred)
                            {
                                // Blurred potions follow the same rule with blurredCounter,
                                // sharing the backBagCount hint limit with the other potion types.
                                if (globalControll.blurredCounter < globalControll.bagBackSize)
                                {
                                    globalControll.inGamePotionCollected++;
                                    globalControll.blurredCounter++;
                                    AudioSource.PlayClipAtPoint(potionSound, Camera.main.transform.position, 1f);
                                    GameObject pick = Instantiate(potionsPickUpGo, transform.position, Quaternion.identity);
                                    pick.GetComponent<PotionToPlayer>().SetType(2);
                                    if (player.useSkill)
                                    {
                                        player.useSkill = false;
                                    }
                                    Destroy(gameObject);
                                    globalControll.SavePotions();
                                }
                                else if (!File.Exists(persistentDataPath + "/backBagCount"))
                                {
                                    message.setMessage(languageManager.GetText(532), false, false);
                                    FileStream file = File.Create(persistentDataPath + "/backBagCount");
                                    BinaryWriter bw = new BinaryWriter(file);
                                    int a = 1;
                                    bw.Write(a);
                                    file.Close();
                                }
                                else
                                {
                                    FileStream file = File.Open(persistentDataPath + "/backBagCount", FileMode.Open);
                                    BinaryReader br = new BinaryReader(file);
                                    int a = br.ReadInt32();
                                    if (a < 2)
                                    {
                                        message.setMessage(languageManager.GetText(532), false, false);
                                        file.Close();
                                        FileStream file1 = File.Create(persistentDataPath + "/backBagCount");
                                        BinaryWriter bw1 = new BinaryWriter(file1);
                                        a++;
                                        bw1.Write(a);
                                        file1.Close();
                                    }
                                    else
                                    {
                                        file.Close();
                                    }

                                }
                            }
                            else if (potionType == POTIONTYPE.poison)
                            {
                                // Poison potions use poisonCounter and the same shared full-bag
                                // hint counter.
                                if (globalControll.poisonCounter < globalControll.bagBackSize)
                                {
                                    globalControll.inGamePotionCollected++;
                                    globalControll.poisonCounter++;
                                    AudioSource.PlayClipAtPoint(potionSound, Camera.main.transform.position, 1f);
                                    GameObject pick = Instantiate(potionsPickUpGo, transform.position, Quaternion.identity);
                                    pick.GetComponent<PotionToPlayer>().SetType(1);
                                    if (player.useSkill)
                                    {
                                        player.useSkill = false;
                                    }
                                    Destroy(gameObject);
                                    globalControll.SavePotions();
                                }
                                else if (!File.Exists(persistentDataPath + "/backBagCount"))
                                {
                                    message.setMessage(languageManager.GetText(532), false, false);
                                    FileStream file = File.Create(persistentDataPath + "/backBagCount");
                                    BinaryWriter bw = new BinaryWriter(file);
                                    int a = 1;
                                    bw.Write(a);
                                    file.Close();
                                }
                                else
                                {
                                    FileStream file = File.Open(persistentDataPath + "/backBagCount", FileMode.Open);
                                    BinaryReader br = new BinaryReader(file);
                                    int a = br.ReadInt32();
                                    if (a < 2)
                                    {
                                        message.setMessage(languageManager.GetText(532), false, false);
                                        file.Close();
                                        FileStream file1 = File.Create(persistentDataPath + "/backBagCount");
                                        BinaryWriter bw1 = new BinaryWriter(file1);
                                        a++;
                                        bw1.Write(a);
                                        file1.Close();
                                    }
                                    else
                                    {
                                        file.Close();
                                    }

                                }
                            }
                            // Weakened potions use weakenedCounter. This test runs after the chain
                            // above, but only one potion type can match.
                            if (potionType == POTIONTYPE.weakened)
                            {
                                if (globalControll.weakenedCounter < globalControll.bagBackSize)
                                {
                                    globalControll.inGamePotionCollected++;
                                    globalControll.weakenedCounter++;
                                    AudioSource.PlayClipAtPoint(potionSound, Camera.main.transform.position, 1f);
                                    GameObject pick = Instantiate(potionsPickUpGo, transform.position, Quaternion.identity);
                                    pick.GetComponent<PotionToPlayer>().SetType(3);
                                    if (player.useSkill)
                                    {
                                        player.useSkill = false;
                                    }
                                    Destroy(gameObject);
                                    globalControll.SavePotions();
                                }
                                else if (!File.Exists(persistentDataPath + "/backBagCount"))
                                {
                                    message.setMessage(languageManager.GetText(532), false, false);
                                    FileStream file = File.Create(persistentDataPath + "/backBagCount");
                                    BinaryWriter bw = new BinaryWriter(file);
                                    int a = 1;
                                    bw.Write(a);
                                    file.Close();
                                }
                                else
                                {
                                    FileStream file = File.Open(persistentDataPath + "/backBagCount", FileMode.Open);
                                    BinaryReader br = new BinaryReader(file);
                                    int a = br.ReadInt32();
                                    if (a < 2)
                                    {
                                        message.setMessage(languageManager.GetText(532), false, false);
                                        file.Close();
                                        FileStream file1 = File.Create(persistentDataPath + "/backBagCount");
                                        BinaryWriter bw1 = new BinaryWriter(file1);
                                        a++;
                                        bw1.Write(a);
                                        file1.Close();
                                    }
                                    else
                                    {
                                        file.Close();
                                    }
                                }
                            }
                        }
                        else if (type == TYPE.key)
                        {
                            // The first key ever shows hint 278, once, guarded by the firstKey
                            // marker file.
                            if (!File.Exists(persistentDataPath + "/firstKey"))
                            {
                                File.Create(persistentDataPath + "/firstKey").Dispose();
                                message.setMessage(languageManager.GetText(278), false, false);
                            }
                            if (globalControll)
                            {
                                globalControll.inGameKeysColledcted += 1;
                            }
                            // playerHaveKey is a flag and not a count, so picking up a second key
                            // does not stack in GameController.
                            gameController.playerHaveKey = true;
                            AudioSource.PlayClipAtPoint(keySound, Camera.main.transform.position, 0.3f);
                            if (player.useSkill)
                            {
                                player.useSkill = false;
                            }
                            Destroy(gameObject);
                        }
                    }
                    // This is checked after the type handling. Clicking while an enemy is near
                    // shows hint 279 at most twice, counted in the mustKillInfoCount file with the
                    // same read-increment-rewrite pattern as backBagCount.
                    if (!player.attack && !message.show && player.nearEnemy)
                    {
                        if (!File.Exists(persistentDataPath + "/mustKillInfoCount"))
                        {
                            message.setMessage(languageManager.GetText(279), false, false);
                            FileStream file = File.Create(persistentDataPath + "/mustKillInfoCount");
                            BinaryWriter bw = new BinaryWriter(file);
                            int a = 1;
                            bw.Write(a);
                            file.Close();
                        }
                        else
                        {
                            FileStream file = File.Open(persistentDataPath + "/mustKillInfoCount", FileMode.Open);
                            BinaryReader br = new BinaryReader(file);
                            int a = br.ReadInt32();
                            if (a < 2)
                            {
                                message.setMessage(languageManager.GetText(279), false, false);
                                file.Close();
                                FileStream file1 = File.Create(persistentDataPath + "/mustKillInfoCount");
                                BinaryWriter bw1 = new BinaryWriter(file1);
                                a++;
                                bw1.Write(a);
                                file1.Close();
                            }
                            else
                            {
                                file.Close();
                            }

                        }
                    }
                }
            }
            else
            {
                // Arena pickups reach 2 units instead of 1. They skip the map, loot window and
                // near-enemy checks, and credit larger amounts.
                if (globalControll.arena)
                {
                    if (Input.GetMouseButtonUp(0) && !player.moveCamera.move && player && message)
                    {
                        if (!player.attack && !message.show && Vector2.Distance(transform.position, player.transform.position) < 2)
                        {
                            // Loot can be taken only after all eight arena enemy slots are empty.
                            // Each slot is tested with Unity's implicit bool, so an unset or
                            // destroyed enemy counts as gone, and the enemys array must have at
                            // least eight entries.
                            if(!globalControll.arena.enemys[0] && !globalControll.arena.enemys[1] && !globalControll.arena.enemys[2] && !globalControll.arena.enemys[3] && !globalControll.arena.enemys[4] && !globalControll.arena.enemys[5] && !globalControll.arena.enemys[6] && !globalControll.arena.enemys[7])
                            {
                                if (type == TYPE.treasure_1)
                                {
                                    if (globalControll != null)
                                    {
                                        if (!isGem)
                                        {
                                            // Arena coin value skips the afterSword reduction and
                                            // gets an extra ×5. Example: base 10 in dungeon 3
                                            // gives 10 × 3 = 30, then × 5 = 150.
                                            treasure_1_value = treasure_1_value * (int)(globalControll.dungeonNumber * 1.1f);
                                            treasure_1_value *= 5;
                                            globalControll.inGameGoldCollectet += treasure_1_value;
                                            globalControll.allGoldCollectedConuter += treasure_1_value;
                                            globalControll.inGameTreasureChestCollectet += 1;
                                            globalControll.allTreasuresCollectedConuter += 1;
                                        }
                                        else
                                        {
                                            // Arena gems are not divided by 5 and have a floor of
                                            // 5. Example: base 10 in dungeon 10 gives 90 gems,
                                            // against 18 outside the arena.
                                            treasure_1_value = treasure_1_value * (int)(globalControll.dungeonNumber * 0.9f);
                                            if (treasure_1_value < 5)
                                                treasure_1_value = 5;
                                            globalControll.allGemsCollectedConuter += treasure_1_value;
                                            globalControll.inGameGemsCollectet += treasure_1_value;
                                        }
                                    }
                                    for (int i = 0; i < 5; i++)
                                    {
                                        instantiatePos.x = UnityEngine.Random.Range(transform.position.x - 0.3f, transform.position.x + 0.3f);
                                        instantiatePos.y = UnityEngine.Random.Range(transform.position.y - 0.3f, transform.position.y + 0.3f);
                                        instantiatePos.z = 10f;
                                        for (int j = 0; j < (isGem ? poolObjectsIndex.gems.Length : poolObjectsIndex.coins.Length); j++)
                                        {
                                            if (!isGem)
                                            {
                                                if (!poolObjectsIndex.coins[j].inUse)
                                                {
                                                    poolObjectsIndex.coins[j].SetObject(instantiatePos);
                                                    break;
                                                }
                                            }
                                            else
                                            {
                                                if (!poolObjectsIndex.gems[j].inUse)
                                                {
                                                    poolObjectsIndex.gems[j].SetObject(instantiatePos);
                                                    break;
                                                }
                                            }
                                        }
                                    }
                                    if (!isGem)
                                    {
                                        gameController.playerGold += treasure_1_value;
                                        player.GetGold(treasure_1_value);
                                        AudioSource.PlayClipAtPoint(coinsSound, Camera.main.transform.position, 0.3f);
                                    }
                                    else
                                    {
                                        gameController.playerGems += treasure_1_value;
                                        player.GetGems(treasure_1_value);
                                        AudioSource.PlayClipAtPoint(gemsSound, Camera.main.transform.position, 0.3f);
                                    }
                                    if (player.useSkill)
                                    {
                                        player.useSkill = false;
                                    }
                                    Destroy(gameObject);
                                }
                                else if (type == TYPE.treasure_2)
                                {
                                    if (globalControll != null)
                                    {
                                        if (!isGem)
                                        {
                                            treasure_2_value = treasure_2_value * (int)(globalControll.dungeonNumber * 1.1f);
                                            treasure_2_value *= 5;
                                            globalControll.inGameGoldCollectet += treasure_2_value;
                                            globalControll.allGoldCollectedConuter += treasure_2_value;
                                        }
                                        else
                                        {
                                            // Same arena formula with a gem floor of 3.
                                            treasure_2_value = treasure_2_value * (int)(globalControll.dungeonNumber * 0.9f);
                                            if (treasure_2_value < 3)
                                                treasure_2_value = 3;
                                            globalControll.allGemsCollectedConuter += treasure_2_value;
                                            globalControll.inGameGemsCollectet += treasure_2_value;
                                        }
                                    }
                                    for (int i = 0; i < 5; i++)
                                    {
                                        instantiatePos.x = UnityEngine.Random.Range(transform.position.x - 0.3f, transform.position.x + 0.3f);
                                        instantiatePos.y = UnityEngine.Random.Range(transform.position.y - 0.3f, transform.position.y + 0.3f);
                                        instantiatePos.z = 10f;
                                        for (int j = 0; j < (isGem ? poolObjectsIndex.gems.Length : poolObjectsIndex.coins.Length); j++)
                                        {
                                            if (!isGem)
                                            {
                                                if (!poolObjectsIndex.coins[j].inUse)
                                                {
                                                    poolObjectsIndex.coins[j].SetObject(instantiatePos);
                                                    break;
                                                }
                                            }
                                            else
                                            {
                                                if (!poolObjectsIndex.gems[j].inUse)
                                                {
                                                    poolObjectsIndex.gems[j].SetObject(instantiatePos);
                                                    break;
                                                }
                                            }
                                        }
                                    }
                                    if (!isGem)
                                    {
                                        gameController.playerGold += treasure_2_value;
                                        player.GetGold(treasure_2_value);
                                        AudioSource.PlayClipAtPoint(coinsSound, Camera.main.transform.position, 0.3f);
                                    }
                                    else
                                    {
                                        gameController.playerGems += treasure_2_value;
                                        player.GetGems(treasure_2_value);
                                        AudioSource.PlayClipAtPoint(gemsSound, Camera.main.transform.position, 0.3f);
                                    }
                                    if (player.useSkill)
                                    {
                                        player.useSkill = false;
                                    }
                                    Destroy(gameObject);
                                }
                                else if (type == TYPE.treasure_3)
                                {
                                    if (globalControll != null)
                                    {
                                        if (!isGem)
                                        {
                                            treasure_3_value = treasure_3_value * (int)(globalControll.dungeonNumber * 1.1f);
                                            treasure_3_value *= 5;
                                            globalControll.inGameGoldCollectet += treasure_3_value;
                                            globalControll.allGoldCollectedConuter += treasure_3_value;
                                        }
                                        else
                                        {
                                            // Same arena formula with a gem floor of 2.
                                            treasure_3_value = treasure_3_value * (int)(globalControll.dungeonNumber * 0.9f);
                                            if (treasure_3_value < 2)
                                                treasure_3_value = 2;
                                            globalControll.allGemsCollectedConuter += treasure_3_value;
                                            globalControll.inGameGemsCollectet += treasure_3_value;
                                        }
                                    }
                                    for (int i = 0; i < 5; i++)
                                    {
                                        instantiatePos.x = UnityEngine.Random.Range(transform.position.x - 0.3f, transform.position.x + 0.3f);
                                        instantiatePos.y = UnityEngine.Random.Range(transform.position.y - 0.3f, transform.position.y + 0.3f);
                                        instantiatePos.z = 10f;
                                        for (int j = 0; j < (isGem ? poolObjectsIndex.gems.Length : poolObjectsIndex.coins.Length); j++)
                                        {
                                            if (!isGem)
                                            {
                                                if (!poolObjectsIndex.coins[j].inUse)
                                                {
                                                    poolObjectsIndex.coins[j].SetObject(instantiatePos);
                                                    break;
                                                }
                                            }
                                            else
                                            {
                                                if (!poolObjectsIndex.gems[j].inUse)
                                                {
                                                    poolObjectsIndex.gems[j].SetObject(instantiatePos);
                                                    break;
                                                }
                                            }
                                        }
                                    }
                                    if (!isGem)
                                    {
                                        gameController.playerGold += treasure_3_value;
                                        player.GetGold(treasure_3_value);
                                        AudioSource.PlayClipAtPoint(coinsSound, Camera.main.transform.position, 0.3f);
                                    }
                                    else
                                    {
                                        gameController.playerGems += treasure_3_value;
                                        player.GetGems(treasure_3_value);
                                        AudioSource.PlayClipAtPoint(gemsSound, Camera.main.transform.position, 0.3f);
                                    }
                                    if (player.useSkill)
                                    {
                                        player.useSkill = false;
                                    }
                                    Destroy(gameObject);
                                }
                                else if (type == TYPE.cockie)
                                {
                                    if (!File.Exists(persistentDataPath + "/firstCookie"))
                                    {
                                        File.Create(persistentDataPath + "/firstCookie").Dispose();
                                        message.setMessage(languageManager.GetText(280), false, false);
                                    }
                                    globalControll.cookies++;
                                    if (globalControll)
                                    {
                                        globalControll.inGameCookieCollected += 1;
                                    }
                                    instantiatePos = transform.position;
                                    instantiatePos.z = 10f;
                                    AudioSource.PlayClipAtPoint(cookieSound, Camera.main.transform.position, 0.3f);
                                    for (int i = 0; i < 10; i++)
                                    {
                                        for (int j = 0; j < poolObjectsIndex.cookies.Length; j++)
                                        {
                                            if (!poolObjectsIndex.cookies[j].inUse)
                                            {
                                                poolObjectsIndex.cookies[j].SetObject(instantiatePos);
                                                break;
                                            }
                                        }
                                    }

                                    if (player.useSkill)
                                    {
                                        player.useSkill = false;
                                    }
                                    Destroy(gameObject);

                                }
                                else if (type == TYPE.small_potion)
                                {
                                    // Potion pickup in the arena follows the same counter,
                                    // bagBackSize and full-bag hint rules as outside it.
                                    if (potionType == POTIONTYPE.heal)
                                    {
                                        if (globalControll.healCounter < globalControll.bagBackSize)
                                        {
                                            globalControll.inGamePotionCollected++;
                                            globalControll.healCounter++;
                                            AudioSource.PlayClipAtPoint(potionSound, Camera.main.transform.position, 1f);
                                            GameObject pick = Instantiate(potionsPickUpGo, transform.position, Quaternion.identity);
                                            pick.GetComponent<PotionToPlayer>().SetType(0);
                                            if (player.useSkill)
                                            {
                                                player.useSkill = false;
                                            }
                                            Destroy(gameObject);
                                            globalControll.SavePotions();
                                        }
                                        else if (!File.Exists(persistentDataPath + "/backBagCount"))
                                        {
                                            message.setMessage(languageManager.GetText(532), false, false);
                                            FileStream file = File.Create(persistentDataPath + "/backBagCount");
                                            BinaryWriter bw = new BinaryWriter(file);
                                            int a = 1;
                                            bw.Write(a);
                                            file.Close();
                                        }
                                        else
                                        {
                                            FileStream file = File.Open(persistentDataPath + "/backBagCount", FileMode.Open);
                                            BinaryReader br = new BinaryReader(file);
                                            int a = br.ReadInt32();
                                            if (a < 2)
                                            {
                                                message.setMessage(languageManager.GetText(532), false, false);
                                                file.Close();
                                                FileStream file1 = File.Create(persistentDataPath + "/backBagCount");
                                                BinaryWriter bw1 = new BinaryWriter(file1);
                                                a++;
                                                bw1.Write(a);
                                                file1.Close();
                                            }
                                            else
                                            {
                                                file.Close();
                                            }

                                        }
                                    }
                                    else if (potionType == POTIONTYPE.blurred)
                                    {
                                        if (globalControll.blurredCounter < globalControll.bagBackSize)
                                        {
                                            globalControll.inGamePotionCollected++;
                                            globalControll.blurredCounter++;
                                            AudioSource.PlayClipAtPoint(potionSound, Camera.main.transform.position, 1f);
                                            GameObject pick = Instantiate(potionsPickUpGo, transform.position, Quaternion.identity);
                                            pick.GetComponent<PotionToPlayer>().SetType(2);
                                            if (player.useSkill)
                                            {
                                                player.useSkill = false;
                                            }
                                            Destroy(gameObject);
                                            globalControll.SavePotions();
                                        }
                                        else if (!File.Exists(persistentDataPath + "/backBagCount"))
                                        {
                                            message.setMessage(languageManager.GetText(532), false, false);
                                            FileStream file = File.Create(persistentDataPath + "/backBagCount");
                                            BinaryWriter bw = new BinaryWriter(file);
                                            int a = 1;
                                            bw.Write(a);
                                            file.Close();
                                        }
                                        else
                                        {
                                            FileStream file = File.Open(persistentDataPath + "/backBagCount", FileMode.Open);
                                            BinaryReader br = new BinaryReader(file);
                                            int a = br.ReadInt32();
                                            if (a < 2)
                                            {
                                                message.setMessage(languageManager.GetText(532), false, false);
                                                file.Close();
                                                FileStream file1 = File.Create(persistentDataPath + "/backBagCount");
                                                BinaryWriter bw1 = new BinaryWriter(file1);
                                                a++;
                                                bw1.Write(a);
                                                file1.Close();
                                            }
                                            else
                                            {
                                                file.Close();
                                            }

                                        }
                                    }
                                    else if (potionType == POTIONTYPE.poison)
                                    {
                                        if (globalControll.poisonCounter < globalControll.bagBackSize)
                                        {
                                            globalControll.inGamePotionCollected++;
                                            globalControll.poisonCounter++;
                                            AudioSource.PlayClipAtPoint(potionSound, Camera.main.transform.position, 1f);
                                            GameObject pick = Instantiate(potionsPickUpGo, transform.position, Quaternion.identity);
                                            pick.GetComponent<PotionToPlayer>().SetType(1);
                                            if (player.useSkill)
                                            {
                                                player.useSkill = false;
                                            }
                                            Destroy(gameObject);
                                            globalControll.SavePotions();
                                        }
                                        else if (!File.Exists(persistentDataPath + "/backBagCount"))
                                        {
                                            message.setMessage(languageManager.GetText(532), false, false);
                                            FileStream file = File.Create(persistentDataPath + "/backBagCount");
                                            BinaryWriter bw = new BinaryWriter(file);
                                            int a = 1;
                                            bw.Write(a);
                                            file.Close();
                                        }
                                        else
                                        {
                                            FileStream file = File.Open(persistentDataPath + "/backBagCount", FileMode.Open);
                                            BinaryReader br = new BinaryReader(file);
                                            int a = br.ReadInt32();
                                            if (a < 2)
                                            {
                                                message.setMessage(languageManager.GetText(532), false, false);
                                                file.Close();
                                                FileStream file1 = File.Create(persistentDataPath + "/backBagCount");
                                                BinaryWriter bw1 = new BinaryWriter(file1);
                                                a++;
                                                bw1.Write(a);
                                                file1.Close();
                                            }
                                            else
                                            {
                                                file.Close();
                                            }

                                        }
                                    }
                                    if (potionType == POTIONTYPE.weakened)
                                    {
                                        if (globalControll.weakenedCounter < globalControll.bagBackSize)
                                        {
                                            globalControll.inGamePotionCollected++;
                                            globalControll.weakenedCounter++;
                                            AudioSource.PlayClipAtPoint(potionSound, Camera.main.transform.position, 1f);
                                            GameObject pick = Instantiate(potionsPickUpGo, transform.position, Quaternion.identity);
                                            pick.GetComponent<PotionToPlayer>().SetType(3);
                                            if (player.useSkill)
                                            {
                                                player.useSkill = false;
                                            }
                                            Destroy(gameObject);
                                            globalControll.SavePotions();
                                        }
                                        else if (!File.Exists(persistentDataPath + "/backBagCount"))
                                        {
                                            message.setMessage(languageManager.GetText(532), false, false);
                                            FileStream file = File.Create(persistentDataPath + "/backBagCount");
                                            BinaryWriter bw = new BinaryWriter(file);
                                            int a = 1;
                                            bw.Write(a);
                                            file.Close();
                                        }
                                        else
                                        {
                                            FileStream file = File.Open(persistentDataPath + "/backBagCount", FileMode.Open);
                                            BinaryReader br = new BinaryReader(file);
                                            int a = br.ReadInt32();
                                            if (a < 2)
                                            {
                                                message.setMessage(languageManager.GetText(532), false, false);
                                                file.Close();
                                                FileStream file1 = File.Create(persistentDataPath + "/backBagCount");
                                                BinaryWriter bw1 = new BinaryWriter(file1);
                                                a++;
                                                bw1.Write(a);
                                                file1.Close();
                                            }
                                            else
                                            {
                                                file.Close();
                                            }
                                        }
                                    }
                                }
                                else if (type == TYPE.key)
                                {
                                    // Key pickup in the arena matches the normal branch: one-time
                                    // hint, key statistic, and the playerHaveKey flag.
                                    if (!File.Exists(persistentDataPath + "/firstKey"))
                                    {
                                        File.Create(persistentDataPath + "/firstKey").Dispose();
                                        message.setMessage(languageManager.GetText(278), false, false);
                                    }
                                    if (globalControll)
                                    {
                                        globalControll.inGameKeysColledcted += 1;
                                    }
                                    gameController.playerHaveKey = true;
                                    AudioSource.PlayClipAtPoint(keySound, Camera.main.transform.position, 0.3f);
                                    if (player.useSkill)
                                    {
                                        player.useSkill = false;
                                    }
                                    Destroy(gameObject);
                                }
                            }
                            // Same hint text as outside the arena, but limited through its own
                            // file, lootInfoCount, so the two twice-only limits are counted
                            // separately.
                            if (!player.attack && !message.show && player.nearEnemy)
                            {
                                if (!File.Exists(persistentDataPath + "/lootInfoCount"))
                                {
                                    message.setMessage(languageManager.GetText(279), false, false);
                                    FileStream file = File.Create(persistentDataPath + "/lootInfoCount");
                                    BinaryWriter bw = new BinaryWriter(file);
                                    int a = 1;
                                    bw.Write(a);
                                    file.Close();
                                }
                                else
                                {
                                    FileStream file = File.Open(persistentDataPath + "/lootInfoCount", FileMode.Open);
                                    BinaryReader br = new BinaryReader(file);
                                    int a = br.ReadInt32();
                                    if (a < 2)
                                    {
                                        message.setMessage(languageManager.GetText(279), false, false);
                                        file.Close();
                                        FileStream file1 = File.Create(persistentDataPath + "/lootInfoCount");
                                        BinaryWriter bw1 = new BinaryWriter(file1);
                                        a++;
                                        bw1.Write(a);
                                        file1.Close();
                                    }
                                    else
                                    {
                                        file.Close();
                                    }

                                }
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// During the first second after the level loads, loot that overlaps an Object-tagged collider
    /// removes it. Non-pool loot also removes an overlapping enemy and lowers
    /// GameController.enemys, and dontDestroy loot removes neither. After that second, overlaps are
    /// ignored.
    /// </summary>
    private void OnTriggerEnter2D(Collider2D other)
    {
        if(Time.timeSinceLevelLoad < 1)
        {
            if (other.tag == "Object" && !dontDestroy)
            {
                Destroy(other.gameObject);
            }
            if (other.tag == "Enemy" && !dontDestroy && !poolLoot)
            {
                gameController.enemys--;
                // The enemy's parent is destroyed, so an Enemy-tagged collider needs a parent
                // object for this to work.
                Destroy(other.transform.parent.gameObject);
            }
        }
    }
}
