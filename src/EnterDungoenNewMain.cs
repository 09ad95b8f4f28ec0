/*
 * Handles entering a dungeon from the menu. It first shows which bosses and runes are done, by
 * checking marker files in the persistent data folder. It then charges food and fades into the
 * scene that matches the chosen dungeon number. Update asks every DungeonButtons to refresh once
 * each time the dungeons menu becomes active again. FoodCost stores the cost, Enter deducts it and
 * sets enterDungeon and foodPaid, and Update runs the fade and the scene load. Dungeons 9, 14 and
 * 20 lead to a boss scene until that boss's marker file exists, then to the ordinary Dungeon
 * scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.IO;

public class EnterDungoenNewMain : MonoBehaviour {
    DevLog devLog;
    public Text devText;
    public Image deadOccto;
    public Image deadFat;
    public Image rune_1;
    public Image rune_2;
    public Image rune_3;
    public GlobalControll globalControll;
    public UpdateTimes updateTimes;
    public Message message;
    /// <summary>
    /// Stored by FoodCost and read by Enter; it is 0 until FoodCost runs.
    /// </summary>
    private int dungeonCost;
    public Fader fader;
    public bool foodPaid;
    public bool enterDungeon;
    public HandleMenus handleMenus;
    private SelectLanguage languageManager;
    public DungeonButtons[] dungeonButtons;
    /// <summary>
    /// Armed while another menu is open and consumed on the first Update inside the dungeons menu,
    /// so buttons refresh once per visit, not every frame. It starts false, so nothing refreshes if
    /// the dungeons menu is already active at the first Update.
    /// </summary>
    bool updateButtons;
    private string persistentDataPath;

    // Use this for initialization
    void Start()
    {
        devLog = GameObject.FindGameObjectWithTag("DevLog").GetComponent<DevLog>();
        persistentDataPath = Application.persistentDataPath;
        
        if (!globalControll)
        {
            if (GameObject.FindGameObjectWithTag("GlobalControll"))
            {
                globalControll = GameObject.FindGameObjectWithTag("GlobalControll").GetComponent<GlobalControll>();
            }
        }
        if (!languageManager)
        {
            if (GameObject.FindGameObjectWithTag("Language"))
            {
                languageManager = GameObject.FindGameObjectWithTag("Language").GetComponent<SelectLanguage>();
            }
        }

        // Each image is enabled exactly when its marker file exists, and file contents are not
        // read. This runs only if a GlobalControll was found.
        if (globalControll)
        {
            if (!File.Exists(persistentDataPath + "/FatKilled"))
            {
                deadFat.enabled = false;
            }
            else
            {
                deadFat.enabled = true;
            }
            if (!File.Exists(persistentDataPath + "/occtoKilled"))
            {
                deadOccto.enabled = false;
            }
            else
            {
                deadOccto.enabled = true;
            }
            if (!File.Exists(persistentDataPath + "/Rune_1"))
            {
                rune_1.enabled = false;
            }
            else
            {
                rune_1.enabled = true;
            }
            if (!File.Exists(persistentDataPath + "/Rune_2"))
            {
                rune_2.enabled = false;
            }
            else
            {
                rune_2.enabled = true;
            }
            if (!File.Exists(persistentDataPath + "/Rune_3"))
            {
                rune_3.enabled = false;
            }
            else
            {
                rune_3.enabled = true;
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (globalControll)
        {
            if (handleMenus.activeMenu == HandleMenus.ACTIVEMENU.dungeons)
            {
                if (updateButtons == true)
                {
                    for (int i = 0; i < dungeonButtons.Length; i++)
                    {
                        dungeonButtons[i].updateButtons = true;
                    }
                    updateButtons = false;
                }
            }
            else if (handleMenus.activeMenu != HandleMenus.ACTIVEMENU.dungeons)
            {
                updateButtons = true;
            }
            // Runs every frame while entering, pushing the fader toward opaque and making sure the
            // caption is visible.
            if (enterDungeon && foodPaid && !globalControll.lockInput)
            {
                fader.fadeIn = false;
                if (!fader.text.enabled)
                {
                    fader.text.enabled = true;
                }
                if (!globalControll.crackDungeon)
                {
                    fader.text.text = languageManager.GetText(250).ToUpper();
                }
                else
                {
                    fader.text.text = languageManager.GetText(540).ToUpper();
                }
                // dungeonNumber is 1-based: dungeon 1 reads dungeonButtons[0], so it must lie
                // between 1 and dungeonButtons.Length. This runs on every fading frame after
                // Enter, so the chosen button's monster type replaces whatever Enter stored.
                globalControll.dungeonMonsterType = (GlobalControll.DUNGEONMONSTERTYPE)dungeonButtons[globalControll.dungeonNumber - 1].dungeonMonsterType;
                // First run takes priority over any dungeon number once alpha reaches 1.
                if (fader.faderImage.color.a >= 1f)
                {
                    if (globalControll.firstRun)
                    {
                        SceneManager.LoadScene("FirstRun1_1");
                    }
                    else if (globalControll.dungeonNumber == 14)
                    {
                        if (!File.Exists(persistentDataPath + "/FatKilled"))
                        {
                            globalControll.boss = true;
                            SceneManager.LoadScene("FatBoss");
                        }
                        else
                        {
                            SceneManager.LoadScene("Dungeon");
                        }
                    }
                    else if (globalControll.dungeonNumber == 9)
                    {
                        if (!File.Exists(persistentDataPath + "/occtoKilled"))
                        {
                            globalControll.boss = true;
                            SceneManager.LoadScene("OcctoBoss");
                        }
                        else
                        {
                            SceneManager.LoadScene("Dungeon");
                        }
                    }
                    else if (globalControll.dungeonNumber == 20)
                    {
                        if (!File.Exists(persistentDataPath + "/endBossDone"))
                        {
                            globalControll.boss = true;
                            SceneManager.LoadScene("EndBoss");
                        }
                        else
                        {
                            SceneManager.LoadScene("Dungeon");
                        }
                    }
                    else
                    {
                        SceneManager.LoadScene("Dungeon");
                    }
                }
            }
        }
    }
    /// <summary>
    /// In the dungeons menu, the cost is stored only once handleMenus.timeOut exceeds 1, so earlier
    /// calls are ignored. An unaffordable cost is still stored and shows message 284. Outside that
    /// menu the cost is stored without checks. foodPaid is not set here; Enter sets it.
    /// </summary>
    public void FoodCost(int cost)
    {
        if(handleMenus.activeMenu == HandleMenus.ACTIVEMENU.dungeons)
        {
            if(handleMenus.timeOut > 1)
            {
                dungeonCost = cost;
                if (cost <= updateTimes.food)
                {
                }
                else
                {
                    message.setMessage(languageManager.GetText(284), false, false);
                }
            }
        }
        else
        {
            dungeonCost = cost;
        }
    }
    /// <summary>
    /// Has two paths. Inside the dungeons menu, after timeOut exceeds 1, it may load a per-dungeon
    /// monster type and charges food only while foodPaid is false. Elsewhere it charges whenever
    /// food covers the cost, without looking at foodPaid.
    /// </summary>
    public void Enter(int dungeonNumber)
    {
        if (handleMenus.activeMenu == HandleMenus.ACTIVEMENU.dungeons)
        {
            if(handleMenus.timeOut > 1)
            {
                if(globalControll && !globalControll.lockInput)
                {

                    // && binds tighter than ||, so this means petDone and either pet_2_Done or
                    // pet_3_Done. Only then is a stored type read; otherwise the type is reset to
                    // none.
                    if(File.Exists(persistentDataPath + "/petDone") && File.Exists(persistentDataPath + "/pet_2_Done") || File.Exists(persistentDataPath + "/petDone") && File.Exists(persistentDataPath + "/pet_3_Done"))
                    {
                        if(File.Exists(persistentDataPath + "/Dungeon_" + dungeonNumber + "_type"))
                        {
                            // The file for dungeon 7 is Dungeon_7_type. Its first four bytes are
                            // read as an int and cast straight to the enum.
                            FileStream dungeonNumFS = File.Open(persistentDataPath + "/Dungeon_" + dungeonNumber + "_type", FileMode.Open);
                            globalControll.dungeonMonsterType = (GlobalControll.DUNGEONMONSTERTYPE)new BinaryReader(dungeonNumFS).ReadInt32();
                            dungeonNumFS.Close();
                        }
                    }
                    else
                    {
                        globalControll.dungeonMonsterType = GlobalControll.DUNGEONMONSTERTYPE.none;
                    }

                    globalControll.dungeonNumber = dungeonNumber;
                    if (dungeonCost <= updateTimes.food && !foodPaid)
                    {
                        enterDungeon = true;
                        updateTimes.food -= dungeonCost;
                        // updateFoodTime is raised with the deduction only on this path.
                        updateTimes.updateFoodTime = true;
                        foodPaid = true;
                    }
                }
            }
        }
        else if (globalControll && !globalControll.lockInput)
        {
            // Outside the dungeons menu, no timeOut or monster type handling applies.
            globalControll.dungeonNumber = dungeonNumber;
            if (dungeonCost <= updateTimes.food)
            {
                enterDungeon = true;
                updateTimes.food -= dungeonCost;
                foodPaid = true;
            }
        }
    }
}
