/*
 * Shows the current quest's goal line and a progress count in two UI text fields, based on a quest
 * state that is saved per object. The saved state is read with BinaryFormatter from a file named
 * after this GameObject in the persistent data folder. Start finds the scene helpers by tag and
 * loads the state. It then schedules DoUpdate_2 once a second, which sets the reload flag. Update
 * re-reads the file only when that flag is set, so disk reads happen about once per second rather
 * than every frame. Each frame it rebuilds the texts, hides them while other UI or a locked player
 * is active, and adds the in-scene counts from GlobalControll to the saved counter.
 */
using System.IO;
using System.Runtime.Serialization.Formatters;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Must sit on a GameObject whose name matches the saved state file, because every load uses name +
/// ".xml".
/// </summary>
public class UIQuestText : MonoBehaviour
{
    /// <summary>
    /// Can be set in the inspector; Start looks it up by the "GameController" tag only when it is
    /// left empty. Its lockPlayer flag hides both texts.
    /// </summary>
    public GameController gameController;
    /// <summary>
    /// Start never looks this up, so it must be assigned in the inspector; when it is missing, the
    /// lockPlayer check is skipped.
    /// </summary>
    public StoryTeller storyTeller;

    /// <summary>
    /// Receives the goal sentence built from a text-id prefix, the amount, a target-name text id
    /// and "!".
    /// </summary>
    public Text questText;
    /// <summary>
    /// Receives the progress as "current/required".
    /// </summary>
    public Text currentStateText;

    /// <summary>
    /// Mirrors whether a "gotQuests" file exists in the persistent data folder; Update refreshes it
    /// every frame once the intro is done. When it is false, both texts are cleared.
    /// </summary>
    private bool gotQuests;
    /// <summary>
    /// Set to true once per second by DoUpdate_2 and cleared by Update after it re-reads the state
    /// file, which limits file reads to that rate.
    /// </summary>
    public bool reload;
    public Quest.REWARDTYPE rewardType;
    public Quest.QUESTTYPE questType;
    /// <summary>
    /// Copied from the loaded state; it is the cap for both counter and tempCounter.
    /// </summary>
    private int requirementAmount;
    /// <summary>
    /// Copied from the loaded state every frame. Update clamps it to requirementAmount only for
    /// display, and the next frame overwrites it again.
    /// </summary>
    public int counter;
    /// <summary>
    /// Progress shown outside NewMain: the saved counter plus this scene's running count from
    /// GlobalControll, capped at requirementAmount.
    /// </summary>
    private int tempCounter;
    /// <summary>
    /// Start sets this when a "quest_Intro" file exists. Until then, Update clears both texts
    /// instead of building them.
    /// </summary>
    public bool questIntroDone;

    /// <summary>
    /// Last state read from disk; Update takes the type, target, amount, counter and collected flag
    /// from it.
    /// </summary>
    public Quest.STATE state;

    public Quest.TARGETTYPE targetType;

    private SelectLanguage languageManager;
    private LootWindow lootWindow;
    private Player player;
    private Message message;
    private MapHandler map;
    private GlobalControll globalControll;
    private HandleMenus handleMenus;
    /// <summary>
    /// Cached copy of Application.persistentDataPath, which Update uses for its file checks.
    /// </summary>
    private string persistentDataPath;

    // Use this for initialization
    void Start()
    {
        // Reads the full path directly because persistentDataPath is not cached until the next
        // line.
        if (File.Exists(Application.persistentDataPath + "/gotQuests"))
        {
            gotQuests = true;
        }

        persistentDataPath = Application.persistentDataPath;
        // HandleMenus is looked up only in the NewMain scene. The NewMain branches in Update read
        // message and handleMenus without a null check, so both must be found there.
        if (SceneManager.GetActiveScene().name == "NewMain" && !handleMenus)
        {
            if (GameObject.FindGameObjectWithTag("HandleMenus"))
            {
                handleMenus = GameObject.FindGameObjectWithTag("HandleMenus").GetComponent<HandleMenus>();
            }
        }
        // Each helper below is looked up by tag only when it is not already assigned; if no object
        // has the tag, it stays null and Update skips the checks that need it.
        if (!message)
        {
            if (GameObject.FindGameObjectWithTag("Message"))
            {
                message = GameObject.FindGameObjectWithTag("Message").GetComponent<Message>();
            }
        }

        if (!map)
        {
            if (GameObject.FindGameObjectWithTag("Map"))
            {
                map = GameObject.FindGameObjectWithTag("Map").GetComponent<MapHandler>();
            }
        }

        if (!lootWindow)
        {
            if (GameObject.FindGameObjectWithTag("LootWindow"))
            {
                lootWindow = GameObject.FindGameObjectWithTag("LootWindow").GetComponent<LootWindow>();
            }
        }

        if (!player)
        {
            if (GameObject.FindGameObjectWithTag("Player"))
            {
                player = GameObject.FindGameObjectWithTag("Player").GetComponent<Player>();
            }
        }

        if (!languageManager)
        {
            if (GameObject.FindGameObjectWithTag("Language"))
            {
                languageManager = GameObject.FindGameObjectWithTag("Language").GetComponent<SelectLanguage>();
            }
        }

        if (!gameController)
        {
            if (GameObject.FindGameObjectWithTag("GameController"))
            {
                gameController = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>();
            }
        }

        if (!globalControll)
        {
            if (GameObject.FindGameObjectWithTag("GlobalControll"))
            {
                globalControll = GameObject.FindGameObjectWithTag("GlobalControll").GetComponent<GlobalControll>();
            }
        }

        // Also copies requirementAmount and counter here, but only when the intro file is present.
        if (File.Exists(persistentDataPath + "/quest_Intro"))
        {
            questIntroDone = true;


            if (File.Exists(persistentDataPath + "/" + name + ".xml"))
            {
                BinaryFormatter bFormatter = new BinaryFormatter();
                FileStream file = File.Open(persistentDataPath + "/" + name + ".xml", FileMode.Open);

                // The file is expected to hold a single serialized Quest.STATE; deserializing
                // anything else makes the cast throw.
                state = (Quest.STATE)bFormatter.Deserialize(file);
                file.Close();

                // Puts the loaded values into the public fields so they are visible before the
                // first Update.
                rewardType = state.rewardType;
                questType = state.questType;
                targetType = state.targetType;
                requirementAmount = state.requirementAmount;
                counter = state.counter;
            }
        }


        // Starts with empty texts so nothing stale appears before Update has built them.
        questText.text = string.Empty;
        currentStateText.text = string.Empty;
        // Makes the first Update re-read the state file.
        reload = true;

        // Loads the state whether or not the intro is done, so the collected check in Update has
        // data even while the quest texts are suppressed.
        if (File.Exists(persistentDataPath + "/" + name + ".xml"))
        {
            BinaryFormatter bFormatter = new BinaryFormatter();
            FileStream file = File.Open(persistentDataPath + "/" + name + ".xml", FileMode.Open);

            state = (Quest.STATE)bFormatter.Deserialize(file);
            file.Close();
        }
        // The method is found by its name string, so renaming DoUpdate_2 silently stops the
        // periodic reload; it first runs after one second.
        InvokeRepeating("DoUpdate_2", 1.0f, 1.0f);
    }

    /// <summary>
    /// Called once a second through InvokeRepeating; it only raises the flag, and Update does the
    /// actual file read.
    /// </summary>
    void DoUpdate_2()
    {
        reload = true;
    }

    // Update is called once per frame
    void Update()
    {
        // In these five scenes both texts are cleared and nothing else runs, including the
        // tempCounter update at the end of Update.
        if (SceneManager.GetActiveScene().name == "OcctoBoss" ||
            SceneManager.GetActiveScene().name == "FatBoss" ||
            SceneManager.GetActiveScene().name == "CowLevel" ||
            SceneManager.GetActiveScene().name == "Pet" ||
            SceneManager.GetActiveScene().name == "EndBoss")
        {
            currentStateText.text = string.Empty;
            questText.text = string.Empty;
        }
        else
        {
            // All text building and hiding needs the language manager. Without it, the texts keep
            // whatever they last held, but the tempCounter update below still runs.
            if (languageManager)
            {
                if (questIntroDone)
                {
                    // Checked every frame, so creating or deleting the file elsewhere shows or
                    // hides the quest texts on the next frame.
                    if (File.Exists(persistentDataPath + "/gotQuests"))
                    {
                        gotQuests = true;
                    }
                    else
                    {
                        gotQuests = false;
                    }

                    // When the file is missing, state keeps its previous value and the flag is
                    // still cleared.
                    if (reload)
                    {
                        if (File.Exists(persistentDataPath + "/" + name + ".xml"))
                        {
                            BinaryFormatter bFormatter = new BinaryFormatter();
                            FileStream file = File.Open(persistentDataPath + "/" + name + ".xml", FileMode.Open);

                            state = (Quest.STATE)bFormatter.Deserialize(file);
                            file.Close();
                        }

                        reload = false;
                    }

                    // Copied every frame, so requirementAmount follows a reloaded state with up to
                    // one second of delay.
                    rewardType = state.rewardType;
                    questType = state.questType;
                    targetType = state.targetType;
                    requirementAmount = state.requirementAmount;
                    counter = state.counter;

                    // An amount of exactly one uses the even target ids 256 to 276; any other
                    // amount takes the else branch, which uses the id one higher for each target.
                    if (requirementAmount == 1)
                    {
                        string s = string.Empty;
                        // A quest type other than COLLECT or KILL adds no prefix, so the text
                        // starts with a space.
                        if (questType == Quest.QUESTTYPE.COLLECT)
                        {
                            s += languageManager.GetText(254);
                        }
                        else if (questType == Quest.QUESTTYPE.KILL)
                        {
                            s += languageManager.GetText(255);
                        }

                        // For example, COLLECT with amount 1 and target KEY gives GetText(254) + "
                        // 1 " + GetText(260) + "!".
                        s += " ";
                        s += requirementAmount;
                        s += " ";

                        // An unlisted target type adds nothing, leaving only the amount followed
                        // by "!".
                        if (targetType == Quest.TARGETTYPE.BAT)
                        {
                            s += languageManager.GetText(256);
                        }
                        else if (targetType == Quest.TARGETTYPE.GOLDCOIN)
                        {
                            s += languageManager.GetText(258);
                        }
                        else if (targetType == Quest.TARGETTYPE.KEY)
                        {
                            s += languageManager.GetText(260);
                        }
                        else if (targetType == Quest.TARGETTYPE.KLICKER)
                        {
                            s += languageManager.GetText(262);
                        }
                        else if (targetType == Quest.TARGETTYPE.MONSTER)
                        {
                            s += languageManager.GetText(264);
                        }
                        else if (targetType == Quest.TARGETTYPE.POTION)
                        {
                            s += languageManager.GetText(266);
                        }
                        else if (targetType == Quest.TARGETTYPE.SKELETT)
                        {
                            s += languageManager.GetText(268);
                        }
                        else if (targetType == Quest.TARGETTYPE.SLIME)
                        {
                            s += languageManager.GetText(270);
                        }
                        else if (targetType == Quest.TARGETTYPE.SPIDER)
                        {
                            s += languageManager.GetText(272);
                        }
                        else if (targetType == Quest.TARGETTYPE.TREASURE)
                        {
                            s += languageManager.GetText(274);
                        }
                        else if (targetType == Quest.TARGETTYPE.ZOMBIE)
                        {
                            s += languageManager.GetText(276);
                        }

                        s += "!";

                        // In NewMain the goal is hidden while a message is shown or any menu is
                        // open.
                        if (SceneManager.GetActiveScene().name == "NewMain")
                        {
                            if (message.show || handleMenus.activeMenu != HandleMenus.ACTIVEMENU.none)
                            {
                                questText.text = string.Empty;
                            }
                            else
                            {
                                questText.text = s;
                            }
                        }
                        else if (SceneManager.GetActiveScene().name != "NewMain")
                        {
                            // Outside NewMain the branch is picked by which helpers were found.
                            // Map and loot window are checked only when present, and if message or
                            // player is missing, no branch runs and the text is left unchanged.
                            if (message && player && map && lootWindow)
                            {
                                // The goal is hidden while a message, a quick-time event, the map
                                // or the loot window is showing, or when the player's health is
                                // zero or less.
                                if (message.show || player.quickTimeRunning || map.show || lootWindow.isOpen || player.health <= 0)
                                {
                                    questText.text = string.Empty;
                                }
                                else
                                {
                                    questText.text = s;
                                }
                            }
                            else if (message && player && map)
                            {
                                if (message.show || player.quickTimeRunning || map.show || player.health <= 0)
                                {
                                    questText.text = string.Empty;
                                }
                                else
                                {
                                    questText.text = s;
                                }
                            }

                            else if (message && player && lootWindow)
                            {
                                if (message.show || player.quickTimeRunning || lootWindow.isOpen || player.health <= 0)
                                {
                                    questText.text = string.Empty;
                                }
                                else
                                {
                                    questText.text = s;
                                }
                            }
                            else if (message && player)
                            {
                                if (message.show || player.quickTimeRunning || player.health <= 0)
                                {
                                    questText.text = string.Empty;
                                }
                                else
                                {
                                    questText.text = s;
                                }
                            }
                        }
                    }
                    else
                    {
                        // Same layout as the single-target branch, using the target ids one
                        // higher. For example, KILL with amount 5 and target SLIME gives
                        // GetText(255) + " 5 " + GetText(271) + "!".
                        string s = string.Empty;
                        if (questType == Quest.QUESTTYPE.COLLECT)
                        {
                            if (languageManager)
                            {
                                s += languageManager.GetText(254);
                            }
                        }
                        else if (questType == Quest.QUESTTYPE.KILL)
                        {
                            if (languageManager)
                            {
                                s += languageManager.GetText(255);
                            }
                        }

                        s += " ";
                        s += requirementAmount;
                        s += " ";

                        if (targetType == Quest.TARGETTYPE.BAT)
                        {
                            s += languageManager.GetText(257);
                        }
                        else if (targetType == Quest.TARGETTYPE.GOLDCOIN)
                        {
                            s += languageManager.GetText(259);
                        }
                        else if (targetType == Quest.TARGETTYPE.KEY)
                        {
                            s += languageManager.GetText(261);
                        }
                        else if (targetType == Quest.TARGETTYPE.KLICKER)
                        {
                            s += languageManager.GetText(263);
                        }
                        else if (targetType == Quest.TARGETTYPE.MONSTER)
                        {
                            s += languageManager.GetText(265);
                        }
                        else if (targetType == Quest.TARGETTYPE.POTION)
                        {
                            s += languageManager.GetText(267);
                        }
                        else if (targetType == Quest.TARGETTYPE.SKELETT)
                        {
                            s += languageManager.GetText(269);
                        }
                        else if (targetType == Quest.TARGETTYPE.SLIME)
                        {
                            s += languageManager.GetText(271);
                        }
                        else if (targetType == Quest.TARGETTYPE.SPIDER)
                        {
                            s += languageManager.GetText(273);
                        }
                        else if (targetType == Quest.TARGETTYPE.TREASURE)
                        {
                            s += languageManager.GetText(275);
                        }
                        else if (targetType == Quest.TARGETTYPE.ZOMBIE)
                        {
                            s += languageManager.GetText(277);
                        }

                        s += "!";

                        // Same hiding rules as the single-target branch.
                        if (SceneManager.GetActiveScene().name == "NewMain")
                        {
                            if (message.show || handleMenus.activeMenu != HandleMenus.ACTIVEMENU.none)
                            {
                                questText.text = string.Empty;
                            }
                            else
                            {
                                questText.text = s;
                            }
                        }
                        else if (SceneManager.GetActiveScene().name != "NewMain")
                        {
                            if (message && player && map && lootWindow)
                            {
                                if (message.show || player.quickTimeRunning || map.show || lootWindow.isOpen || player.health <= 0)
                                {
                                    questText.text = string.Empty;
                                }
                                else
                                {
                                    questText.text = s;
                                }
                            }
                            else if (message && player && map)
                            {
                                if (message.show || player.quickTimeRunning || map.show || player.health <= 0)
                                {
                                    questText.text = string.Empty;
                                }
                                else
                                {
                                    questText.text = s;
                                }
                            }
                            else if (message && player && lootWindow)
                            {
                                if (message.show || player.quickTimeRunning || lootWindow.isOpen || player.health <= 0)
                                {
                                    questText.text = string.Empty;
                                }
                                else
                                {
                                    questText.text = s;
                                }
                            }
                            else if (message && player)
                            {
                                if (message.show || player.quickTimeRunning || player.health <= 0)
                                {
                                    questText.text = string.Empty;
                                }
                                else
                                {
                                    questText.text = s;
                                }
                            }
                        }
                    }

                    // Caps the shown count. For example, a saved counter of 7 with 5 required
                    // shows "5/5"; the cap lasts until the next frame copies counter from state
                    // again.
                    if (counter >= requirementAmount)
                    {
                        counter = requirementAmount;
                    }

                    // NewMain shows the saved counter, while other scenes show tempCounter, which
                    // also includes what was done in the current scene.
                    if (SceneManager.GetActiveScene().name == "NewMain")
                    {
                        if (message.show || handleMenus.activeMenu != HandleMenus.ACTIVEMENU.none)
                        {
                            currentStateText.text = string.Empty;
                        }
                        else
                        {
                            currentStateText.text = counter + "/" + requirementAmount;
                        }
                    }
                    else if (SceneManager.GetActiveScene().name != "NewMain")
                    {
                        // Same helper-dependent branches and hiding rules as the goal text,
                        // applied to the progress text.
                        if (message && player && map && lootWindow)
                        {
                            if (message.show || player.quickTimeRunning || map.show || lootWindow.isOpen || player.health <= 0)
                            {
                                currentStateText.text = string.Empty;
                            }
                            else
                            {
                                // tempCounter is updated further down this same Update, so the
                                // shown value is the one from the previous frame.
                                currentStateText.text = tempCounter + "/" + requirementAmount;
                            }
                        }
                        else if (message && player && map)
                        {
                            if (message.show || player.quickTimeRunning || map.show || player.health <= 0)
                            {
                                currentStateText.text = string.Empty;
                            }
                            else
                            {
                                currentStateText.text = tempCounter + "/" + requirementAmount;
                            }
                        }

                        else if (message && player && lootWindow)
                        {
                            if (message.show || player.quickTimeRunning || lootWindow.isOpen || player.health <= 0)
                            {
                                currentStateText.text = string.Empty;
                            }
                            else
                            {
                                currentStateText.text = tempCounter + "/" + requirementAmount;
                            }
                        }
                        else if (message && player)
                        {
                            if (message.show || player.quickTimeRunning || player.health <= 0)
                            {
                                currentStateText.text = string.Empty;
                            }
                            else
                            {
                                currentStateText.text = tempCounter + "/" + requirementAmount;
                            }
                        }

                    }
                }
                else
                {
                    // Before the intro is done, both texts stay empty.
                    currentStateText.text = string.Empty;
                    questText.text = string.Empty;
                }

                // These clears run after the texts are built, so they win. A collected quest, a
                // missing gotQuests file, or a locked player from either controller hides both
                // texts.
                if (state.collected || !gotQuests)
                {
                    currentStateText.text = string.Empty;
                    questText.text = string.Empty;
                }

                // The null checks allow either controller to be absent without throwing.
                if (storyTeller && storyTeller.lockPlayer)
                {
                    currentStateText.text = string.Empty;
                    questText.text = string.Empty;
                }
                if (gameController && gameController.lockPlayer)
                {
                    currentStateText.text = string.Empty;
                    questText.text = string.Empty;
                }
            }



            // Brings tempCounter back down when a reload lowers requirementAmount below it.
            if (tempCounter > requirementAmount)
            {
                tempCounter = requirementAmount;
            }

            // tempCounter is recomputed only while it is below the requirement; once it reaches
            // the requirement, it stops changing.
            if (tempCounter != requirementAmount)
            {
                if (tempCounter < requirementAmount)
                {
                    // Each target type adds its matching in-scene count from GlobalControll to the
                    // saved counter. Without GlobalControll, tempCounter keeps its previous value.
                    if (targetType == Quest.TARGETTYPE.BAT)
                    {
                        if (globalControll)
                        {
                            // For example, a saved counter of 3 plus 4 bats killed in this scene
                            // with 5 required gives 7, which the next check caps to 5.
                            tempCounter = counter + globalControll.inGameBatKilled;
                        }
                        if (tempCounter > requirementAmount)
                        {
                            tempCounter = requirementAmount;
                        }
                    }
                    else if (targetType == Quest.TARGETTYPE.GOLDCOIN)
                    {
                        if (globalControll)
                        {
                            tempCounter = counter + globalControll.inGameGoldCollectet;
                        }
                        if (tempCounter > requirementAmount)
                        {
                            tempCounter = requirementAmount;
                        }
                    }
                    else if (targetType == Quest.TARGETTYPE.KEY)
                    {
                        if (globalControll)
                        {
                            tempCounter = counter + globalControll.inGameKeysColledcted;
                        }
                        if (tempCounter > requirementAmount)
                        {
                            tempCounter = requirementAmount;
                        }
                    }
                    else if (targetType == Quest.TARGETTYPE.KLICKER)
                    {
                        if (globalControll)
                        {
                            tempCounter = counter + globalControll.inGameKlickerKilled;
                        }
                        if (tempCounter > requirementAmount)
                        {
                            tempCounter = requirementAmount;
                        }
                    }
                    else if (targetType == Quest.TARGETTYPE.MONSTER)
                    {
                        // The MONSTER target uses the general killed-enemies count rather than a
                        // count for a single enemy kind.
                        if (globalControll)
                        {
                            tempCounter = counter + globalControll.inGameKilledEnemys;
                        }
                        if (tempCounter > requirementAmount)
                        {
                            tempCounter = requirementAmount;
                        }
                    }
                    else if (targetType == Quest.TARGETTYPE.POTION)
                    {
                        if (globalControll)
                        {
                            tempCounter = counter + globalControll.inGamePotionCollected;
                        }
                        if (tempCounter > requirementAmount)
                        {
                            tempCounter = requirementAmount;
                        }
                    }
                    else if (targetType == Quest.TARGETTYPE.SKELETT)
                    {
                        if (globalControll)
                        {
                            tempCounter = counter + globalControll.inGameSkelettKilled;
                        }
                        if (tempCounter > requirementAmount)
                        {
                            tempCounter = requirementAmount;
                        }
                    }
                    else if (targetType == Quest.TARGETTYPE.SLIME)
                    {
                        if (globalControll)
                        {
                            tempCounter = counter + globalControll.inGameSlimeKilled;
                        }
                        if (tempCounter > requirementAmount)
                        {
                            tempCounter = requirementAmount;
                        }
                    }
                    else if (targetType == Quest.TARGETTYPE.SPIDER)
                    {
                        if (globalControll)
                        {
                            tempCounter = counter + globalControll.inGameSpiderKilled;
                        }
                        if (tempCounter > requirementAmount)
                        {
                            tempCounter = requirementAmount;
                        }
                    }
                    else if (targetType == Quest.TARGETTYPE.TREASURE)
                    {
                        if (globalControll)
                        {
                            tempCounter = counter + globalControll.inGameTreasureChestCollectet;
                        }
                        if (tempCounter > requirementAmount)
                        {
                            tempCounter = requirementAmount;
                        }
                    }
                    else if (targetType == Quest.TARGETTYPE.ZOMBIE)
                    {
                        if (globalControll)
                        {
                            // Same sum and cap as the other targets. An unlisted target type
                            // leaves tempCounter unchanged.
                            tempCounter = counter + globalControll.inGameZombieKilled;
                        }
                        if (tempCounter > requirementAmount)
                        {
                            tempCounter = requirementAmount;
                        }
                    }
                }
            }
        }
    }
}
