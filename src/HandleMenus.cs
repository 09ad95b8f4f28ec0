/*
 * Keeps exactly one of four menu panels visible to match activeMenu, toggles the options screen
 * and the bank's open or closed props, and gates which menus can open by story progress. OpenPanel
 * picks a menu from a name when nothing blocks it and shows its panel. ClosePanels resets
 * activeMenu to none and leaves the actual hiding to Update. Update does nothing for the first
 * second. After that, each frame it hides every panel and shows the options screen while no menu
 * is active, or hides the options screen, handles Escape and counts open time while one is. Marker
 * files in the persistent data folder carry the bank and quest unlocks across sessions.
 */
using UnityEngine;
using System.IO;

public class HandleMenus : MonoBehaviour
{
    /// <summary>
    /// When false, ClosePanels only clears the tap flags and the click target and leaves the open
    /// menu as it is.
    /// </summary>
    public bool closeButtonEnable = true;
    public UIQuestPossition uiQuestPos;
    public FastTravel fastTravel;


    public GameObject optionsScreenGo;
    OptionsScreen optionsScreen;
    public PlayerMenuMovement player;

    public GameObject dungeonsGo;
    public GameObject questsGo;
    public GameObject characterGo;
    public GameObject shopGo;
    /// <summary>
    /// The tap flags record which character opened the shared character panel. Each open path sets
    /// at most one of them, and every close path clears them all.
    /// </summary>
    public bool tapFather = false;
    public bool tapSmith = false;
    public bool tapShaman = false;
    public bool tapBest = false;
    public bool bankEnabled = false;
    public bool bankGuyEnabled = false;
    GlobalControll globalControll;
    public GameObject bankGuy;
    public GameObject closedSign;
    public GameObject ecOn;
    public GameObject ecOff;
    public GameObject questSign;
    public Message message;

    /// <summary>
    /// Counts the seconds the current menu has been open, after the startup delay, and resets to 0
    /// while no menu is active.
    /// </summary>
    public float timeOut = 0f;

    public ACTIVEMENU activeMenu;
    /// <summary>
    /// This is the startup delay. Update skips all panel handling until it passes one second.
    /// </summary>
    float delay = 0f;
    public StoryTeller storyTeller;
    /// <summary>
    /// Set from a marker file in Start, so the bank opens without the intro check in later
    /// sessions.
    /// </summary>
    bool bankGuyDone;

    public enum ACTIVEMENU{
        none,
        dungeons,
        quests,
        character,
        shop

    };
    // Start is called before the first frame update
    void Start()
    {
        // If no object carries the tag, the field stays null and the quest unlock below skips it.
        if(!globalControll)
        {
            if(GameObject.FindGameObjectWithTag("GlobalControll"))
            {
                globalControll = GameObject.FindGameObjectWithTag("GlobalControll").GetComponent<GlobalControll>();
            }
        }
        // Only the file's existence matters, not its contents.
        if(File.Exists(Application.persistentDataPath + "/BankGuy"))
        {
            bankGuyDone = true;
        }
        optionsScreen = optionsScreenGo.GetComponent<OptionsScreen>(); 
    }

    // Update is called once per frame
    void Update()
    {
        // Counting stops once the delay is past one second, so the branch below then runs every
        // frame.
        if(delay < 1.0f)
        {
            delay = delay + Time.deltaTime;
        }
        else if(delay > 1.0f)
        {
            // With no menu active, every panel is hidden here each frame. This is what actually
            // removes a panel after ClosePanels or Escape sets the menu to none.
            if(activeMenu == ACTIVEMENU.none)
            {
                if(optionsScreenGo.activeSelf == false)
                {
                    optionsScreenGo.SetActive(true);
                }
                if(dungeonsGo.activeSelf == true)
                {
                    dungeonsGo.SetActive(false);
                }

                if(characterGo.activeSelf == true)
                {
                    characterGo.SetActive(false);
                }

                if(questsGo.activeSelf == true)
                {
                    questsGo.SetActive(false);
                }     

                if(shopGo.activeSelf == true)
                {
                    shopGo.SetActive(false);
                }         
            }
            if(activeMenu != ACTIVEMENU.none)
            {
                if(optionsScreenGo.activeSelf == true)
                {
                    optionsScreenGo.SetActive(false);
                }

                // From story step 40 on, the quest sign is hidden whenever a menu is open.
                if(storyTeller.storyStep > 39 && questSign.activeSelf == true)
                {
                    questSign.SetActive(false);
                }
                // Escape closes the menu only while the story does not lock the player. The panel
                // itself disappears on the next frame through the branch above.
                if(Input.GetKeyDown(KeyCode.Escape) && storyTeller.lockPlayer == false)
                {
                    activeMenu = ACTIVEMENU.none;
                    message.timer = 0;
                    tapBest = false;
                    tapFather = false;
                    tapShaman = false;
                    tapSmith = false;
                }
            }
            // The bank props follow bankGuyEnabled alone each frame. The bank guy and ecOn show
            // when it is true, and the closed sign and ecOff show when it is false.
            if(bankGuyEnabled == true)
            {
                if(closedSign.activeSelf == true)
                {
                    closedSign.SetActive(false);
                }     
                if(bankGuy.activeSelf == false)
                {
                    bankGuy.SetActive(true);
                }
                if(ecOn.activeSelf == false)
                {
                    ecOn.SetActive(true);
                }
                if(ecOff.activeSelf == true)
                {
                    ecOff.SetActive(false);
                }
            }   
            else
            {
                if(closedSign.activeSelf == false)
                {
                    closedSign.SetActive(true);
                }     
                if(bankGuy.activeSelf == true)
                {
                    bankGuy.SetActive(false);
                }
                if(ecOn.activeSelf == true)
                {
                    ecOn.SetActive(false);
                }
                if(ecOff.activeSelf == false)
                {
                    ecOff.SetActive(true);
                }
            }
            if(activeMenu != ACTIVEMENU.none)
            {
                timeOut = timeOut + Time.deltaTime;
            }
            else
            {
                timeOut = 0;
            }
        }
    }

    public void OpenPanel(string name)
    {
        // The click target is reset to the player's own position on every call, even when no menu
        // opens.
        player.mouseClickPos = player.transform.position;
        // A new menu opens only when no message is shown, the options screen is closed, the
        // pointer is off the travel button and no menu is active. Otherwise the current activeMenu
        // is kept and just re-synced below.
        if(message.show == false && optionsScreen.isOpen == false && fastTravel.mouseOverTravelButton == false && activeMenu == ACTIVEMENU.none)
        {
            // Each name has its own story gate, and an unknown name or an unmet gate leaves
            // activeMenu at none.
            if(name == "Dungeons")
            {
                if(storyTeller.cryptActive == true)
                {
                    activeMenu = ACTIVEMENU.dungeons;
                }
            }
            if(name == "Quests")
            {
                // First opening of quests from step 37 on leaves a marker file so the unlock
                // survives restarts.
                if(storyTeller.storyStep >= 37)
                {
                    // The marker is created only once, so later openings skip both the file
                    // creation and the GlobalControll flag.
                    if(!File.Exists(Application.persistentDataPath + "/gotQuests"))
                    {
                        // Dispose closes the stream that File.Create returns and leaves an empty
                        // marker file behind.
                        File.Create(Application.persistentDataPath + "/gotQuests").Dispose();
                        if(globalControll)
                        {
                            globalControll.gotQuests = true;
                        }
                    }
                    activeMenu = ACTIVEMENU.quests;
                }
            }
            // Smith, PotionShop, Priest and Father all open the shared character panel. They
            // differ only in the tap flag they set and the story step they need: 76, 47, 16 and
            // 100. For example, Smith at step 80 passes the check, sets tapSmith and shows the
            // character panel.
            if(name == "Smith")
            {
                if(storyTeller.storyStep >= 76)
                {
                    tapSmith = true;
                    activeMenu = ACTIVEMENU.character;
                }
            }
            if(name == "PotionShop")
            {
                if(storyTeller.storyStep >= 47)
                {
                    tapBest = true;
                    activeMenu = ACTIVEMENU.character;
                }
            }
            if(name == "Priest")
            {
                if(storyTeller.storyStep >= 16)
                {
                    tapShaman = true;
                    activeMenu = ACTIVEMENU.character;
                }
            }
            if(name == "Father")
            {
                if(storyTeller.storyStep >= 100)
                {
                    tapFather = true;
                    activeMenu = ACTIVEMENU.character;
                }
            }
            // Character has no story gate.
            if(name == "Character")
            {
                activeMenu = ACTIVEMENU.character;
            }
            if(name == "Bank")
            {
                // The bank opens once the intro counter reaches 5, or when the BankGuy marker file
                // was found at startup.
                if(storyTeller.bankGuyIntro >= 5 || bankGuyDone == true)
                {
                    activeMenu = ACTIVEMENU.shop;
                }
            }
        }

        // The chain below shows only the panel for activeMenu and hides the other three, changing
        // an object only when its active state differs.
        if(activeMenu == ACTIVEMENU.none)
        {
            // The none case also clears any tap flags left from an earlier open.
            tapBest = false;
            tapFather = false;
            tapShaman = false;
            tapSmith = false;
            if(dungeonsGo.activeSelf == true)
            {
                dungeonsGo.SetActive(false);
            }

            if(characterGo.activeSelf == true)
            {
                characterGo.SetActive(false);
            }

            if(questsGo.activeSelf == true)
            {
                questsGo.SetActive(false);
            }     

            if(shopGo.activeSelf == true)
            {
                shopGo.SetActive(false);
            }           
        }
        else if(activeMenu == ACTIVEMENU.dungeons)
        {
            if(dungeonsGo.activeSelf == false)
            {
                dungeonsGo.SetActive(true);
            }

            if(characterGo.activeSelf == true)
            {
                characterGo.SetActive(false);
            }

            if(questsGo.activeSelf == true)
            {
                questsGo.SetActive(false);
            }     

            if(shopGo.activeSelf == true)
            {
                shopGo.SetActive(false);
            }         
        }
        else if(activeMenu == ACTIVEMENU.quests)
        {
            if(dungeonsGo.activeSelf == true)
            {
                dungeonsGo.SetActive(false);
            }

            if(characterGo.activeSelf == true)
            {
                characterGo.SetActive(false);
            }

            if(questsGo.activeSelf == false)
            {
                questsGo.SetActive(true);
            }   

            if(shopGo.activeSelf == true)
            {
                shopGo.SetActive(false);
            }         
        }
        else if(activeMenu == ACTIVEMENU.shop)
        {
            if(dungeonsGo.activeSelf == true)
            {
                dungeonsGo.SetActive(false);
            }

            if(characterGo.activeSelf == true)
            {
                characterGo.SetActive(false);
            }

            if(questsGo.activeSelf == true)
            {
                questsGo.SetActive(false);
            }     

            if(shopGo.activeSelf == false)
            {
                shopGo.SetActive(true);
            }         
        }       
        else if(activeMenu == ACTIVEMENU.character)
        {
            if(dungeonsGo.activeSelf == true)
            {
                dungeonsGo.SetActive(false);
            }

            if(characterGo.activeSelf == false)
            {
                characterGo.SetActive(true);
            }

            if(questsGo.activeSelf == true)
            {
                questsGo.SetActive(false);
            }     

            if(shopGo.activeSelf == true)
            {
                shopGo.SetActive(false);
            }         
        }              
    }
    public void ClosePanels()
    {
        // Closing always resets the click target and clears the tap flags, even when the close
        // button is disabled.
        player.mouseClickPos = player.transform.position;
        tapBest = false;
        tapFather = false;
        tapShaman = false;
        tapSmith = false;
        if(closeButtonEnable == true)
        {
            // This chain re-syncs the panels to the menu being closed, so that panel stays on
            // screen until Update hides it after activeMenu becomes none below.
            if(activeMenu == ACTIVEMENU.none)
            {
                if(dungeonsGo.activeSelf == true)
                {
                    dungeonsGo.SetActive(false);
                }

                if(characterGo.activeSelf == true)
                {
                    characterGo.SetActive(false);
                }

                if(questsGo.activeSelf == true)
                {
                    questsGo.SetActive(false);
                }     

                if(shopGo.activeSelf == true)
                {
                    shopGo.SetActive(false);
                }           
            }
            else if(activeMenu == ACTIVEMENU.dungeons)
            {
                if(dungeonsGo.activeSelf == false)
                {
                    dungeonsGo.SetActive(true);
                }

                if(characterGo.activeSelf == true)
                {
                    characterGo.SetActive(false);
                }

                if(questsGo.activeSelf == true)
                {
                    questsGo.SetActive(false);
                }     

                if(shopGo.activeSelf == true)
                {
                    shopGo.SetActive(false);
                }         
            }
            else if(activeMenu == ACTIVEMENU.quests)
            {
                // Closing the quests menu raises setPos on the quest position helper.
                uiQuestPos.setPos = true;
                if(dungeonsGo.activeSelf == true)
                {
                    dungeonsGo.SetActive(false);
                }

                if(characterGo.activeSelf == true)
                {
                    characterGo.SetActive(false);
                }

                if(questsGo.activeSelf == false)
                {
                    questsGo.SetActive(true);
                }      

                if(shopGo.activeSelf == true)
                {
                    shopGo.SetActive(false);
                }         
            }
            else if(activeMenu == ACTIVEMENU.shop)
            {
                if(dungeonsGo.activeSelf == true)
                {
                    dungeonsGo.SetActive(false);
                }

                if(characterGo.activeSelf == true)
                {
                    characterGo.SetActive(false);
                }

                if(questsGo.activeSelf == true)
                {
                    questsGo.SetActive(false);
                }     

                if(shopGo.activeSelf == false)
                {
                    shopGo.SetActive(true);
                }         
            }       
            else if(activeMenu == ACTIVEMENU.character)
            {
                if(dungeonsGo.activeSelf == true)
                {
                    dungeonsGo.SetActive(false);
                }

                if(characterGo.activeSelf == false)
                {
                    characterGo.SetActive(true);
                }

                if(questsGo.activeSelf == true)
                {
                    questsGo.SetActive(false);
                }     

                if(shopGo.activeSelf == true)
                {
                    shopGo.SetActive(false);
                }         
            }    

            // Setting activeMenu to none here is what ends the menu. The panel vanishes through
            // Update's none branch on a later frame.
            activeMenu = ACTIVEMENU.none;
            storyTeller.mouseOverCharButton = false;
        }
    }  
}
