/*
 * Runs one daily quest slot: a randomly rolled kill or collect goal with a gold or diamond reward,
 * its progress, its on-screen text and progress bar, and a one-time payout once the player
 * collects it. Start finds scene objects by tag, loads the slot's saved STATE and sets up the
 * reward visuals. After that, Update does its work only once the quest_Intro file exists. It
 * drains matching per-run counters from GlobalControll into counter through HandleQuest, rolls a
 * new quest through RandomizeQuests in the NewMain scene, and writes the slot through Save when
 * the save flag is set. Three slots cooperate through q_1 and q_2: rolls keep targets distinct
 * across them, and an 8-hour slot change rerolls all three.
 */
using UnityEngine;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Store;
using UnityEngine.SocialPlatforms;

/// <summary>
/// Each instance saves to a file named after its GameObject, so slot objects in one scene need
/// distinct names or they overwrite each other's save.
/// </summary>
public class Quest : MonoBehaviour {

	private static string[] _persistentDataPaths;



	/// <summary>
	/// Random.Range over 0 and the member count picks either member with equal chance, since the
	/// integer overload excludes its upper bound.
	/// </summary>
	public enum QUESTTYPE{KILL,COLLECT};
	public enum REWARDTYPE{Gold,Diamonds};
	/// <summary>
	/// Roll code picks targets by integer range over this order: 0–3 (MONSTER to BAT) for kill
	/// quests, 4–7 (TREASURE to KEY) for collect quests, and 8–10 (SPIDER to SKELETT) as extra kill
	/// targets. The formatter stores enum values by their underlying integers, so reordering or
	/// inserting members changes both what each range yields and what old saves load as.
	/// </summary>
	public enum TARGETTYPE{MONSTER,SLIME,ZOMBIE,BAT,TREASURE,GOLDCOIN,POTION,KEY,SPIDER,KLICKER,SKELETT};

	[Header("QUEST")]
	public bool randomQuest;
	/// <summary>
	/// Its reload flag is raised after a roll and on every frame after collection.
	/// </summary>
	public UIQuestText uiQuest;
    /// <summary>
    /// Set in Start from the quest_Intro file; Update does nothing until it is true.
    /// </summary>
    bool questIntroDone;


    /// <summary>
    /// Serializable snapshot mirroring the component's quest fields. Save and InitQuests copy the
    /// fields in and Load copies them back out, with paid standing for rewardPaid.
    /// </summary>
    [System.Serializable]
	public class STATE
	{
		
		public REWARDTYPE rewardType;
		public QUESTTYPE questType;
		public TARGETTYPE targetType;
		public int reward;
		public bool paid;
		public int requirementAmount;
		public bool questDone;
		public bool collected;
		public int counter;
		/// <summary>
		/// Day of the month of the last roll, compared against today's day of the month.
		/// </summary>
		public int lastDay;

	}

	/// <summary>
	/// Restricts what Load's formatter may build from a save file. Only STATE and its three enum
	/// types resolve, matched by full type name with assemblyName ignored. Any other type name in
	/// the stream throws SerializationException, which Load does not catch.
	/// </summary>
	sealed class StateBinder : SerializationBinder
	{
		public override System.Type BindToType (string assemblyName, string typeName)
		{
			if (typeName == typeof(STATE).FullName) {
				return typeof(STATE);
			}
			if (typeName == typeof(REWARDTYPE).FullName) {
				return typeof(REWARDTYPE);
			}
			if (typeName == typeof(QUESTTYPE).FullName) {
				return typeof(QUESTTYPE);
			}
			if (typeName == typeof(TARGETTYPE).FullName) {
				return typeof(TARGETTYPE);
			}
			throw new SerializationException ("Unexpected type in quest save: " + typeName);
		}
	}

    [Header("OTHER QUESTS")]
    public Quest q_1;
	public Quest q_2;


	Message message;
	MapHandler map;


	/// <summary>
	/// Marks the instance on the quest screen. Only then does RandomizeQuests roll anything, and in
	/// NewMain it keeps the text visible even while a message or menu is open.
	/// </summary>
	public bool questScreen;

	[Header("Reward")]
	public REWARDTYPE rewardType;

	[Header("Quest Type")]
	public QUESTTYPE questType;

	[Header("Target")]
	public TARGETTYPE targetType;
	/// <summary>
	/// Count needed to finish; counter is clamped to it and the progress bar divides by it.
	/// </summary>
	public int requirementAmount;
	/// <summary>
	/// Amount credited to gold or diamonds on payout; a tenth of it, truncated, sets how many
	/// pooled coins or gems fly out.
	/// </summary>
	public int reward;



	Player player;
	PoolObjectsIndex poolObjectsIndex;
	HandleMenus handleMenus;

	/// <summary>
	/// Set in Start when the gotQuests file exists; without it HandleQuest never moves counter.
	/// </summary>
	bool gotQuests;


	/// <summary>
	/// Reused as the write buffer by Save and InitQuests and replaced wholesale by Load.
	/// </summary>
	public STATE state;


	public AudioClip coinSound;
	public AudioClip diamondClip;


	/// <summary>
	/// RandomizeQuests reads timeLoadDone and the quest slot time from this; each roll sets
	/// updateQuestsTime.
	/// </summary>
	public UpdateTimes updateTimes;

	public Text rewardText;
	public Text questText;
	public Text currentStateText;
	/// <summary>
	/// Day of month of the last roll, saved and loaded with the state.
	/// </summary>
	public int lastDay;

	public StoryTeller storyTeller;
	public Sprite goldSprite;

	public Sprite diamondsSprite;

	public Image rewardImage, doneImage;
	public GameObject collectButton;
	public Image maskImage;

	/// <summary>
	/// Set once counter reaches requirementAmount; only a roll clears it.
	/// </summary>
	public bool questDone;
	/// <summary>
	/// Scratch position reused for every spawned coin or gem, with z kept at 0.
	/// </summary>
	private Vector3 instantiatePos;

	/// <summary>
	/// Set by Collect; while true, Update hides the collect button, shows doneImage and marks the
	/// slot for saving each frame.
	/// </summary>
	public bool collected;

	SelectLanguage languageManager;
	/// <summary>
	/// Guards the payout so the reward is credited once even though collected stays true across
	/// frames.
	/// </summary>
	private bool rewardPaid;

	/// <summary>
	/// Dirty flag: Save writes only while it is true and clears it after writing.
	/// </summary>
	public bool save;

	GlobalControll globalControll;

	/// <summary>
	/// Full bar width taken from maskImage in Start; onePercentSize is one hundredth of it.
	/// </summary>
	public float maskSizeX;
	public Vector2 maskSize;
	private float onePercentSize;

	Color goldColor,gemsColor;

	LootWindow lootWindow;

	/// <summary>
	/// Progress toward requirementAmount, fed by HandleQuest and reset to 0 on each roll.
	/// </summary>
	public int counter;


	/// <summary>
	/// Cached in Start before Load runs, because Load and Save build their paths from it.
	/// </summary>
	private string persistentDataPath;

	void Start ()
	{
	
		// Checked once here, so a gotQuests file created later takes effect only when the
		// component starts again.
		if (File.Exists (Application.persistentDataPath + "/gotQuests")) {
			
			gotQuests = true;

		}


		// Must be assigned before the Load call below; Load would otherwise build paths from a
		// null string.
		persistentDataPath = Application.persistentDataPath;

	

		if (!message && GameObject.FindGameObjectWithTag ("Message")) {
			
			message = GameObject.FindGameObjectWithTag ("Message").GetComponent<Message> ();
		
		}

		if (!map && GameObject.FindGameObjectWithTag ("Map")) {
			
			map = GameObject.FindGameObjectWithTag ("Map").GetComponent<MapHandler> ();
		
		}

		if (!lootWindow && GameObject.FindGameObjectWithTag ("LootWindow")) {
			
			lootWindow = GameObject.FindGameObjectWithTag ("LootWindow").GetComponent<LootWindow> ();
		
		}

		// handleMenus is looked up only in NewMain and player only in other scenes, matching which
		// of the two Update and the roll code read in each scene.
		if (SceneManager.GetActiveScene ().name == "NewMain") {
			
			if (!handleMenus && GameObject.FindGameObjectWithTag ("HandleMenus")) {
				
				handleMenus = GameObject.FindGameObjectWithTag ("HandleMenus").GetComponent<HandleMenus> ();
			
			}
		
		}

		goldColor = new Color (255, 209, 0, 255);
		gemsColor = new Color (0, 202, 255, 255);

		// Runs before the zero check below so that a loaded quest keeps randomQuest from being
		// set.
		Load ();




		// Zero reward or requirement means no usable quest was loaded or set in the inspector, so
		// the next RandomizeQuests call on the quest screen rolls one.
		if (reward == 0 || requirementAmount == 0) {
			
			randomQuest = true;
		
		}

		if (!poolObjectsIndex && GameObject.FindGameObjectWithTag ("PoolObjectsIndex")) {
			
			poolObjectsIndex = GameObject.FindGameObjectWithTag ("PoolObjectsIndex").GetComponent<PoolObjectsIndex> ();
		
		}


		if (SceneManager.GetActiveScene ().name != "NewMain" && !player && GameObject.FindGameObjectWithTag ("Player")) {
			player = GameObject.FindGameObjectWithTag ("Player").GetComponent<Player> ();
		
		}

		if (!languageManager && GameObject.FindGameObjectWithTag ("Language")) {
			
			languageManager = GameObject.FindGameObjectWithTag ("Language").GetComponent<SelectLanguage> ();
		
		}




		instantiatePos = Vector3.zero;

		if (!globalControll && GameObject.FindGameObjectWithTag ("GlobalControll")) {
			
			globalControll = GameObject.FindGameObjectWithTag ("GlobalControll").GetComponent<GlobalControll> ();
		
		}

		if (doneImage) {
			
			doneImage.enabled = false;
		
		}
		if (collectButton) {
			
			collectButton.SetActive (false);
		}
		if (rewardType == REWARDTYPE.Gold) {
			
			if (rewardImage) {
				
				rewardImage.sprite = goldSprite;
			}

			if (rewardText) {
				
				rewardText.color = goldColor;

			}
		
		} else if (rewardType == REWARDTYPE.Diamonds) {
			
			if (rewardImage) {
				
				rewardImage.sprite = diamondsSprite;
			}

			if (rewardText) {
				
				rewardText.color = gemsColor;

			}
		
		}

	
		// Without maskImage, maskSize keeps its inspector value and the bar width comes from that.
		if (maskImage) {
			
			maskSize = maskImage.rectTransform.rect.size;

		}

		maskSizeX = maskSize.x;

		// Initial progress text uses spaced slashes; Update rewrites it as "counter/requirement"
		// once the intro is done.
		currentStateText.text = counter.ToString () + " / " + requirementAmount.ToString ();
		// Example: a 200-unit-wide mask gives onePercentSize 2, so each percent of progress is 2
		// units of width.
		onePercentSize = maskSizeX / 100;

		if (rewardText) {
			
			rewardText.text = reward.ToString ();

		}

        // Without the quest_Intro file, Update stays idle, so no progress, roll, payout or save
        // happens.
        if (File.Exists(persistentDataPath + "/quest_Intro"))
        {
            questIntroDone = true;
        }


    }

	








	/// <summary>
	/// Restores the slot from persistentDataPath/name.xml only when the intro has been seen. If the
	/// intro file is missing, it blanks the quest and progress texts instead. If the intro file
	/// exists but the save does not, the inspector values stay as they are.
	/// </summary>
	public void Load ()
	{
        if(File.Exists(persistentDataPath + "/quest_Intro"))
        {
            if (File.Exists(persistentDataPath + "/" + name + ".xml"))
            {
                
                BinaryFormatter bf = new BinaryFormatter();
                bf.Binder = new StateBinder();
                FileStream file = File.Open(persistentDataPath + "/" + name + ".xml", FileMode.Open);
                

                // Uses StateBinder, so a file holding any type other than STATE and its enums
                // throws here.
                state = (STATE)bf.Deserialize(file);
          
                file.Close();
               
                // Copies every saved field back onto the component, including paid into
                // rewardPaid, so an already paid reward is not paid again.
                rewardType = state.rewardType;
                questType = state.questType;
                targetType = state.targetType;
                reward = state.reward;
                requirementAmount = state.requirementAmount;
                questDone = state.questDone;
                collected = state.collected;
                counter = state.counter;
                rewardPaid = state.paid;
                lastDay = state.lastDay;

                if (rewardType == REWARDTYPE.Gold)
                {

                    if (rewardImage)
                    {

                        rewardImage.sprite = goldSprite;
                    }

                    if (rewardText)
                    {

                        rewardText.color = goldColor;

                    }

                }
                else if (rewardType == REWARDTYPE.Diamonds)
                {

                    if (rewardImage)
                    {

                        rewardImage.sprite = diamondsSprite;
                    }

                    if (rewardText)
                    {

                        rewardText.color = gemsColor;

                    }

                }

                // Marks the slot dirty, so the next Update's Save rewrites the file it just read.
                save = true;
            }
        }
        else
        {
            questText.text = "";
            currentStateText.text = "";
        }

    }

	/// <summary>
	/// Copies the component fields into state and overwrites name.xml with a binary serialization,
	/// only when the save flag is set, then clears the flag.
	/// </summary>
	void Save ()
	{

		
		if (save)
		{
       
            
            
			state.rewardType = rewardType;
			state.questType = questType;
			state.targetType = targetType;
			state.reward = reward;
			state.requirementAmount = requirementAmount;
			state.questDone = questDone;
			state.collected = collected;
			state.counter = counter;
			state.paid = rewardPaid;
            state.lastDay = lastDay;

            		BinaryFormatter bf = new BinaryFormatter();
			// File.Create truncates any existing save, so the file holds only the latest state.
			FileStream file = File.Create(persistentDataPath + "/" + name + ".xml");

			
			bf.Serialize(file, state);
			file.Close();
			save = false;
		}
	}

	/// <summary>
	/// Each frame after the intro: refresh reward visuals, rebuild the localized quest text, update
	/// progress, handle the done and collected display and payout, drain counters, roll in NewMain,
	/// then save.
	/// </summary>
	void Update ()
	{
		// Reward sprite and colour are reapplied each frame so they follow rewardType after a roll
		// or load.
		if (rewardType == REWARDTYPE.Gold) {
			
			if (rewardImage) {
				
				rewardImage.sprite = goldSprite;
			}

			if (rewardText) {
				
				rewardText.color = goldColor;

			}

		} else if (rewardType == REWARDTYPE.Diamonds) {
			
			if (rewardImage) {
				
				rewardImage.sprite = diamondsSprite;
			}

			if (rewardText) {
				
				rewardText.color = gemsColor;

			}

		}


        // Until the intro is done nothing below runs, including the save and any roll.
        if (questIntroDone)
        {

            // Without a languageManager, the quest and progress texts are blanked instead.
            // Counters are not drained, no roll or payout happens and nothing is saved.
            if (languageManager)
            {

                // A requirement of exactly 1 uses the first text id of each target's pair, for
                // example 256 for BAT. Any other amount uses the next id, 257. The verb ids 254
                // and 255 are the same in both cases.
                if (requirementAmount == 1)
                {

                    // Text is assembled as verb text, a space, the amount, a space, the target
                    // text and "!"; a target with no matching branch contributes nothing.
                    string allText = "";

                    if (questType == QUESTTYPE.COLLECT)
                    {

                        allText += languageManager.GetText(254);

                    }
                    else if (questType == QUESTTYPE.KILL)
                    {

                        allText += languageManager.GetText(255);

                    }

                    allText += " ";
                    allText += requirementAmount;
                    allText += " ";

                    if (targetType == TARGETTYPE.BAT)
                    {

                        allText += languageManager.GetText(256);

                    }
                    else if (targetType == TARGETTYPE.GOLDCOIN)
                    {

                        allText += languageManager.GetText(258);

                    }
                    else if (targetType == TARGETTYPE.KEY)
                    {

                        allText += languageManager.GetText(260);

                    }
                    else if (targetType == TARGETTYPE.KLICKER)
                    {

                        allText += languageManager.GetText(262);

                    }
                    else if (targetType == TARGETTYPE.MONSTER)
                    {

                        allText += languageManager.GetText(264);

                    }
                    else if (targetType == TARGETTYPE.POTION)
                    {

                        allText += languageManager.GetText(266);

                    }
                    else if (targetType == TARGETTYPE.SKELETT)
                    {

                        allText += languageManager.GetText(268);

                    }
                    else if (targetType == TARGETTYPE.SLIME)
                    {

                        allText += languageManager.GetText(270);

                    }
                    else if (targetType == TARGETTYPE.SPIDER)
                    {

                        allText += languageManager.GetText(272);

                    }
                    else if (targetType == TARGETTYPE.TREASURE)
                    {

                        allText += languageManager.GetText(274);

                    }
                    else if (targetType == TARGETTYPE.ZOMBIE)
                    {

                        allText += languageManager.GetText(276);

                    }

                    allText += "!";

                    // In NewMain the quest-screen slot always shows its text; other slots hide it
                    // while a message is shown or any menu is active.
                    if (SceneManager.GetActiveScene().name == "NewMain")
                    {

                        if (questScreen)
                        {

                            questText.text = allText;
                        }
                        else
                        {

                            if (message.show || handleMenus.activeMenu != HandleMenus.ACTIVEMENU.none)
                            {

                                questText.text = "";

                            }
                            else
                            {

                                questText.text = allText;

                            }

                        }

                    }
                    else if (SceneManager.GetActiveScene().name != "NewMain")
                    {

                        if (message.show || player.quickTimeRunning || map.show || lootWindow.isOpen)
                        {

                            questText.text = "";

                        }
                        else
                        {

                            questText.text = allText;

                        }

                    }


                }
                else
                {

                    string allText = "";

                    if (questType == QUESTTYPE.COLLECT)
                    {

                        if (languageManager)
                        {

                            allText += languageManager.GetText(254);

                        }
                    }
                    else if (questType == QUESTTYPE.KILL)
                    {

                        if (languageManager)
                        {

                            allText += languageManager.GetText(255);

                        }


                    }

                    allText += " ";
                    allText += requirementAmount;
                    allText += " ";

                    if (targetType == TARGETTYPE.BAT)
                    {

                        allText += languageManager.GetText(257);

                    }
                    else if (targetType == TARGETTYPE.GOLDCOIN)
                    {

                        allText += languageManager.GetText(259);

                    }
                    else if (targetType == TARGETTYPE.KEY)
                    {

                        allText += languageManager.GetText(261);

                    }
                    else if (targetType == TARGETTYPE.KLICKER)
                    {

                        allText += languageManager.GetText(263);

                    }
                    else if (targetType == TARGETTYPE.MONSTER)
                    {

                        allText += languageManager.GetText(265);

                    }
                    else if (targetType == TARGETTYPE.POTION)
                    {

                        allText += languageManager.GetText(267);

                    }
                    else if (targetType == TARGETTYPE.SKELETT)
                    {

                        allText += languageManager.GetText(269);

                    }
                    else if (targetType == TARGETTYPE.SLIME)
                    {

                        allText += languageManager.GetText(271);

                    }
                    else if (targetType == TARGETTYPE.SPIDER)
                    {

                        allText += languageManager.GetText(273);

                    }
                    else if (targetType == TARGETTYPE.TREASURE)
                    {

                        allText += languageManager.GetText(275);

                    }
                    else if (targetType == TARGETTYPE.ZOMBIE)
                    {

                        allText += languageManager.GetText(277);

                    }

                    allText += "!";

                    if (SceneManager.GetActiveScene().name == "NewMain")
                    {

                        if (questScreen)
                        {

                            questText.text = allText;
                        }
                        else
                        {

                            if (message.show || handleMenus.activeMenu != HandleMenus.ACTIVEMENU.none)
                            {

                                questText.text = "";

                            }
                            else
                            {

                                questText.text = allText;

                            }

                        }

                    }
                    else if (SceneManager.GetActiveScene().name != "NewMain")
                    {

                        if (message.show || player.quickTimeRunning || map.show || lootWindow.isOpen)
                        {

                            questText.text = "";

                        }
                        else
                        {

                            questText.text = allText;

                        }

                    }

                }

                // Clamps overshoot and marks the quest done. Example: requirement 10, counter 8,
                // then a batch of 4 kills arrives; counter becomes 12, is clamped to 10, and
                // questDone is set.
                if (counter >= requirementAmount)
                {

                    counter = requirementAmount;
                    questDone = true;

                }

                // Progress text follows the same visibility rules as the quest text.
                if (SceneManager.GetActiveScene().name == "NewMain")
                {

                    if (questScreen)
                    {

                        currentStateText.text = counter + "/" + requirementAmount;
                    }
                    else
                    {

                        if (message.show || handleMenus.activeMenu != HandleMenus.ACTIVEMENU.none)
                        {

                            currentStateText.text = "";

                        }
                        else
                        {

                            currentStateText.text = counter + "/" + requirementAmount;

                        }

                    }

                }
                else if (SceneManager.GetActiveScene().name != "NewMain")
                {

                    if (message.show || player.quickTimeRunning || map.show || lootWindow.isOpen)
                    {

                        currentStateText.text = "";

                    }
                    else
                    {

                        currentStateText.text = counter + "/" + requirementAmount;

                    }

                }


                if (maskImage)
                {

                    // Bar width is counter/requirement of the full width. Example: width 200, so
                    // onePercentSize is 2; requirement 4 and counter 1 give 25 × 1 × 2 = 50.
                    maskSize.x = (100f / (float)requirementAmount) * (float)counter * onePercentSize;

                    maskImage.rectTransform.sizeDelta = maskSize;
                }


           


                    // A finished quest shows the collect button; doneImage stays hidden until the
                    // reward is actually collected.
                    if (questDone)
                    {


                        if (doneImage)
                        {

                            doneImage.enabled = false;

                        }
                        if (collectButton)
                        {

                                collectButton.SetActive(true);
                        }

                    }
                    else if (!questDone)
                    {

                        if (collectButton)
                        {

                            collectButton.SetActive(false);

                        }


                        if (doneImage)
                        {

                            doneImage.enabled = false;
                        }


                    }
                

                // Payout happens here rather than in Collect, so the reward is applied on the
                // frame after Collect sets collected.
                if (collected)
                {


                    if (!rewardPaid)
                    {

                        // Credits both the spendable balance and the lifetime total for the chosen
                        // currency.
                        if (rewardType == REWARDTYPE.Gold)
                        {

                            globalControll.playerGold += reward;
                            globalControll.allGoldCollectedConuter += reward;

                        }
                        else if (rewardType == REWARDTYPE.Diamonds)
                        {

                            globalControll.allGemsCollectedConuter += reward;
                            globalControll.diamonds += reward;

                        }


                        // Spawns reward/10 pickups, truncated: a reward of 55 spawns 5 coins, and
                        // under 10 spawns none. The credited amount above does not depend on how
                        // many spawn.
                        for (int i = 0; i < reward / 10; i++)
                        {

                            if (rewardType == REWARDTYPE.Gold)
                            {

                                // Each pickup lands at a random point within 0.2 units of the
                                // reward icon on x and y.
                                instantiatePos.x = Random.Range(rewardImage.transform.position.x - 0.2f, rewardImage.transform.position.x + 0.2f);
                                instantiatePos.y = Random.Range(rewardImage.transform.position.y - 0.2f, rewardImage.transform.position.y + 0.2f);
                                instantiatePos.z = 0;

                                // Takes the first pooled coin not in use; if all are busy, that
                                // pickup is skipped.
                                for (int c = 0; c < poolObjectsIndex.coins.Length; c++)
                                {

                                    if (!poolObjectsIndex.coins[c].inUse)
                                    {

                                        poolObjectsIndex.coins[c].SetObject(instantiatePos);
                                        break;

                                    }

                                }


                            }

                            if (rewardType == REWARDTYPE.Diamonds)
                            {

                                instantiatePos.x = Random.Range(rewardImage.transform.position.x - 0.2f, rewardImage.transform.position.x + 0.2f);
                                instantiatePos.y = Random.Range(rewardImage.transform.position.y - 0.2f, rewardImage.transform.position.y + 0.2f);
                                instantiatePos.z = 0;

                                for (int g = 0; g < poolObjectsIndex.gems.Length; g++)
                                {

                                    if (!poolObjectsIndex.gems[g].inUse)
                                    {

                                        poolObjectsIndex.gems[g].SetObject(instantiatePos);
                                        break;

                                    }

                                }
                            }


                        }

                        if (rewardType == REWARDTYPE.Diamonds)
                        {

                            AudioSource.PlayClipAtPoint(diamondClip, Camera.main.transform.position, 1);

                        }

                        if (rewardType == REWARDTYPE.Gold)
                        {

                            AudioSource.PlayClipAtPoint(coinSound, Camera.main.transform.position, 1);

                        }

                        // Set after crediting, so later frames with collected still true skip the
                        // payout.
                        rewardPaid = true;

                    }



                    // These run on every frame while collected is true, and save = true makes Save
                    // rewrite the file each of those frames.
                    collectButton.SetActive(false);


                    doneImage.enabled = true;

                    uiQuest.reload = true;

                    save = true;

                }

                // Progress is drained first, then a roll may reset counter and the shared
                // counters, then Save persists whatever the frame produced.
                HandleQuest();

                if (SceneManager.GetActiveScene().name == "NewMain")
                {

                    RandomizeQuests();

                }


                Save();

            }
            else
            {

                questText.text = "";
                currentStateText.text = "";

            }

        }
	}




	/// <summary>
	/// Moves the per-run counter matching targetType from GlobalControll into counter and zeroes
	/// it, so each kill or pickup is counted once. It runs only with globalControll present and the
	/// gotQuests file seen at Start. Counters for other targets stay untouched for whichever slot
	/// tracks them.
	/// </summary>
	void HandleQuest ()
	{

		if (globalControll && gotQuests) {


			if (targetType == TARGETTYPE.GOLDCOIN) {


				if (globalControll.inGameGoldCollectet > 0) {

					// Example: counter 3 and 5 gold picked up since the last frame give counter 8,
					// and the global count goes back to 0.
					counter += globalControll.inGameGoldCollectet;
					globalControll.inGameGoldCollectet = 0;

					save = true;

				}


			} else if (targetType == TARGETTYPE.TREASURE) {


				if (globalControll.inGameTreasureChestCollectet > 0) {

					counter += globalControll.inGameTreasureChestCollectet;
					globalControll.inGameTreasureChestCollectet = 0;

					save = true;


				}


			} else if (targetType == TARGETTYPE.POTION) {

				if (globalControll.inGamePotionCollected > 0) {

					counter += globalControll.inGamePotionCollected;
					globalControll.inGamePotionCollected = 0;

					save = true;
				}


			} else if (targetType == TARGETTYPE.KEY) {

				if (globalControll.inGameKeysColledcted > 0) {

					counter += globalControll.inGameKeysColledcted;
					globalControll.inGameKeysColledcted = 0;

					save = true;
				}

			} else if (targetType == TARGETTYPE.BAT) {

				if (globalControll.inGameBatKilled > 0) {

					counter += globalControll.inGameBatKilled;
					globalControll.inGameBatKilled = 0;

					save = true;
				}


			} else if (targetType == TARGETTYPE.SLIME) {

				if (globalControll.inGameSlimeKilled > 0) {

					counter += globalControll.inGameSlimeKilled;
					globalControll.inGameSlimeKilled = 0;

					save = true;
				}

			} else if (targetType == TARGETTYPE.ZOMBIE) {

				if (globalControll.inGameZombieKilled > 0) {

					counter += globalControll.inGameZombieKilled;
					globalControll.inGameZombieKilled = 0;

					save = true;
				}


			} else if (targetType == TARGETTYPE.KLICKER) {

				if (globalControll.inGameKlickerKilled > 0) {

					counter += globalControll.inGameKlickerKilled;
					globalControll. inGameKlickerKilled = 0;

					save = true;
				}

			} else if (targetType == TARGETTYPE.SKELETT) {

				if (globalControll.inGameSkelettKilled > 0) {

					counter += globalControll.inGameSkelettKilled;
					globalControll.inGameSkelettKilled = 0;

					save = true;
				}


			} else if (targetType == TARGETTYPE.SPIDER) {

				if (globalControll.inGameSpiderKilled > 0) {

					counter += globalControll.inGameSpiderKilled;
					globalControll.inGameSpiderKilled = 0;

					save = true;
				}

			} else if (targetType == TARGETTYPE.MONSTER) {

				if (globalControll.inGameKilledEnemys > 0) {

					counter += globalControll.inGameKilledEnemys;
					globalControll.inGameKilledEnemys = 0;

					save = true;
				}
			}


		}
	}

	/// <summary>
	/// Rolls a new quest and writes it straight to the save file, regardless of the save flag.
	/// Needs rewardImage, rewardText, questText, state, q_1, q_2 and updateTimes assigned, and a
	/// languageManager when the requirement is 1.
	/// </summary>
	public void InitQuests ()
	{
		
		// Stores the day of month and raises updateQuestsTime so RandomizeQuests treats this as a
		// fresh roll.
		lastDay = System.DateTime.Now.Day;
		updateTimes.updateQuestsTime = true;

		counter = 0;
		questDone = false;

		rewardType = (REWARDTYPE)Random.Range (0, System.Enum.GetValues (typeof(REWARDTYPE)).Length);
		questType = (QUESTTYPE)Random.Range (0, System.Enum.GetValues (typeof(QUESTTYPE)).Length);



		if (rewardType == REWARDTYPE.Diamonds) {
			
			rewardImage.sprite = diamondsSprite;

		} else if (rewardType == REWARDTYPE.Gold) {
			
			rewardImage.sprite = goldSprite;
		
		}

		if (questType == QUESTTYPE.COLLECT) {

			// The integer range 4–8 excludes 8, so collect targets are TREASURE, GOLDCOIN, POTION
			// or KEY.
			targetType = (TARGETTYPE)Random.Range (4, 8);

			if (globalControll) {

				if (targetType == TARGETTYPE.BAT || targetType == TARGETTYPE.ZOMBIE || targetType == TARGETTYPE.MONSTER || targetType == TARGETTYPE.SLIME || targetType == TARGETTYPE.SPIDER || targetType == TARGETTYPE.KLICKER || targetType == TARGETTYPE.SKELETT) {

					requirementAmount = (int)(globalControll.playerLevel * Random.Range (0.5f, 1f));

				} else {

					// Collect amounts scale with level: level 10 gives (int)(10 × 1.5–2), so 15 to
					// 20.
					requirementAmount = (int)(globalControll.playerLevel * Random.Range (1.5f, 2f));

				}

			} else {

				// Without globalControll, fixed ranges are used: 10 to 19 here, 2 to 4 for kills
				// and 10 to 19 for the reward.
				requirementAmount = Random.Range (10, 20);

			}

			// Rerolls until the target differs from both other slots. Two slots can take at most
			// two of the four collect targets, so a free one always remains.
			while (targetType == q_1.targetType || targetType == q_2.targetType) {
				
				targetType = (TARGETTYPE)Random.Range (4, 8);
			
			}

		} else if (questType == QUESTTYPE.KILL) {
			
			// Kill targets here come only from MONSTER, SLIME, ZOMBIE and BAT.
			targetType = (TARGETTYPE)Random.Range (0, 4);


			if (globalControll) {
				
				// Example: level 5 times 1–3 truncates to 5 through 15.
				requirementAmount = (int)(globalControll.playerLevel * Random.Range (1f, 3f));

			} else {

				requirementAmount = Random.Range (2, 5);

			}

			while (targetType == q_1.targetType || targetType == q_2.targetType) {

				targetType = (TARGETTYPE)Random.Range (0, 4);

			}
		
		}


		if (globalControll) {


			if (targetType == TARGETTYPE.BAT || targetType == TARGETTYPE.ZOMBIE || targetType == TARGETTYPE.MONSTER || targetType == TARGETTYPE.SLIME || targetType == TARGETTYPE.SPIDER || targetType == TARGETTYPE.KLICKER || targetType == TARGETTYPE.SKELETT) {
				// Kill targets pay level × (int)Range(req×5, req×8.44). Example: level 5 and req
				// 10 draw from 50–84.4; a draw of 60.7 truncates to 60, giving a reward of 300.
				reward = globalControll.playerLevel * (int)Random.Range (requirementAmount * 5, requirementAmount * 8.44f);

			} else {

				// Other targets use req×2.33 to req×3.44. Example: level 5 and req 10 draw from
				// 23.3–34.4; a draw of 30 gives a reward of 150.
				reward = globalControll.playerLevel * (int)Random.Range (requirementAmount * 2.33f, requirementAmount * 3.44f);

			}

		} else {

			reward = Random.Range (10, 20);

		}


		if (rewardType == REWARDTYPE.Diamonds) {

			// Diamond rewards are integer-divided by 13 and floored to 7–14 when under 10.
			// Example: 350 becomes 26.
			reward = reward / 13;

			if (reward < 10) {

				reward = Random.Range (7, 15);

			}

		}


		// Sets a plain enum-name text such as "KILL 3 BAT'S!", which the localized text built
		// below replaces.
		if (requirementAmount == 1) {
			
			if (SceneManager.GetActiveScene ().name == "NewMain") {
				
				questText.text = questType + " " + requirementAmount + " " + targetType + "!";
			
			} else if (!globalControll.message.show) {
				
				questText.text = questType + " " + requirementAmount + " " + targetType + "!";
			
			} else if (globalControll.message.show || player.quickTimeRunning) {
				
				questText.text = "";
			
			}
		
		} else {

			if (SceneManager.GetActiveScene ().name == "NewMain") {
				
				questText.text = questType + " " + requirementAmount + " " + targetType + "'S!";
			
			} else if (!globalControll.message.show) {
				
				questText.text = questType + " " + requirementAmount + " " + targetType + "'S!";

			} else if (globalControll.message.show || player.quickTimeRunning) {
				
				questText.text = "";
			
			}

		}



		// A fresh roll starts uncollected and unpaid, so the new reward can be paid once.
		collected = false;
		rewardPaid = false;
		rewardText.text = reward.ToString ();

		state.rewardType = rewardType;
		state.questType = questType;
		state.targetType = targetType;
		state.reward = reward;
		state.requirementAmount = requirementAmount;
		state.questDone = questDone;
		state.collected = collected;
		state.counter = counter;
		state.paid = rewardPaid;
        state.lastDay = lastDay;

        // Writes the file directly and leaves the save flag as it was.
        BinaryFormatter bf = new BinaryFormatter();
		FileStream file = File.Create(persistentDataPath + "/" + name + ".xml");


		bf.Serialize(file, state);
		file.Close ();



		// Builds the same localized text as Update so the slot reads correctly at once, without
		// waiting a frame.
		if (requirementAmount == 1) {

			string allText = "";

			if (questType == QUESTTYPE.COLLECT) {

				allText += languageManager.GetText (254);

			} else if (questType == QUESTTYPE.KILL) {

				allText += languageManager.GetText (255);

			}

			allText += " ";
			allText += requirementAmount;
			allText += " ";

			if (targetType == TARGETTYPE.BAT) {

				allText += languageManager.GetText (256);

			} else if (targetType == TARGETTYPE.GOLDCOIN) {

				allText += languageManager.GetText (258);

			} else if (targetType == TARGETTYPE.KEY) {

				allText += languageManager.GetText (260);

			} else if (targetType == TARGETTYPE.KLICKER) {

				allText += languageManager.GetText (262);

			} else if (targetType == TARGETTYPE.MONSTER) {

				allText += languageManager.GetText (264);

			} else if (targetType == TARGETTYPE.POTION) {

				allText += languageManager.GetText (266);

			} else if (targetType == TARGETTYPE.SKELETT) {

				allText += languageManager.GetText (268);

			} else if (targetType == TARGETTYPE.SLIME) {

				allText += languageManager.GetText (270);

			} else if (targetType == TARGETTYPE.SPIDER) {

				allText += languageManager.GetText (272);

			} else if (targetType == TARGETTYPE.TREASURE) {

				allText += languageManager.GetText (274);

			} else if (targetType == TARGETTYPE.ZOMBIE) {

				allText += languageManager.GetText (276);

			}

			allText += "!";

			if (SceneManager.GetActiveScene ().name == "NewMain") {

				if (questScreen) {

					questText.text = allText;
				} else {

					if (message.show || handleMenus.activeMenu != HandleMenus.ACTIVEMENU.none) {

						questText.text = "";

					} else {

						questText.text = allText;

					}

				}

			} else if (SceneManager.GetActiveScene ().name != "NewMain") {

				if (message.show || player.quickTimeRunning || map.show || lootWindow.isOpen) {

					questText.text = "";

				} else {

					questText.text = allText;

				}

			}


		} else {

			
			string allText = "";

			if (questType == QUESTTYPE.COLLECT) {
				
				if (languageManager) {
					
					allText += languageManager.GetText (254);

				}
			} else if (questType == QUESTTYPE.KILL) {
				
				if (languageManager) {
					
					allText += languageManager.GetText (255);

				}
					

			}

			allText += " ";
			allText += requirementAmount;
			allText += " ";

			if (targetType == TARGETTYPE.BAT) {
				
				allText += languageManager.GetText (257);

			} else if (targetType == TARGETTYPE.GOLDCOIN) {
				
				allText += languageManager.GetText (259);

			} else if (targetType == TARGETTYPE.KEY) {
				
				allText += languageManager.GetText (261);

			} else if (targetType == TARGETTYPE.KLICKER) {
				
				allText += languageManager.GetText (263);

			} else if (targetType == TARGETTYPE.MONSTER) {
				
				allText += languageManager.GetText (265);

			} else if (targetType == TARGETTYPE.POTION) {
				
				allText += languageManager.GetText (267);
	
			} else if (targetType == TARGETTYPE.SKELETT) {
				
				allText += languageManager.GetText (269);

			} else if (targetType == TARGETTYPE.SLIME) {
				
				allText += languageManager.GetText (271);
	
			} else if (targetType == TARGETTYPE.SPIDER) {
				
				allText += languageManager.GetText (273);

			} else if (targetType == TARGETTYPE.TREASURE) {
				
				allText += languageManager.GetText (275);

			} else if (targetType == TARGETTYPE.ZOMBIE) {
				
				allText += languageManager.GetText (277);
	
			}

			allText += "!";

			if (SceneManager.GetActiveScene ().name == "NewMain") {
				
				if (questScreen) {

					questText.text = allText;
				} else {

					if (message.show || handleMenus.activeMenu != HandleMenus.ACTIVEMENU.none) {

						questText.text = "";

					} else {

						questText.text = allText;

					}


				}


			} else if (SceneManager.GetActiveScene ().name != "NewMain") {

				if (message.show || player.quickTimeRunning || map.show || lootWindow.isOpen) {

					questText.text = "";

				} else {

					questText.text = allText;

				}

			}

		}
		// Counter was just zeroed, so this marks the quest done only for a zero requirement.
		if (counter >= requirementAmount) {

			counter = requirementAmount;
			questDone = true;

		}

		if (SceneManager.GetActiveScene ().name == "NewMain") {
			
			if (questScreen) {
				
				currentStateText.text = counter + "/" + requirementAmount;
			} else {
				
				if (message.show || handleMenus.activeMenu != HandleMenus.ACTIVEMENU.none) {
					
					currentStateText.text = "";
				
				} else {
					
					currentStateText.text = counter + "/" + requirementAmount;
				
				}

			}


		} else if (SceneManager.GetActiveScene ().name != "NewMain") {
			
			if (message.show || player.quickTimeRunning || map.show || lootWindow.isOpen) {
				
				currentStateText.text = "";
			
			} else {
				
				currentStateText.text = counter + "/" + requirementAmount;
			
			}

		}


		// Same width formula as Update; with counter 0 the bar starts empty.
		if (maskImage) {

			maskSize.x = (100f / (float)requirementAmount) * (float)counter * onePercentSize;

			maskImage.rectTransform.sizeDelta = maskSize;
		}



		if (questDone) {
			

			if (doneImage) {

				doneImage.enabled = false;

			}
			if (collectButton) {

					collectButton.SetActive (true);

			}

		} else if (!questDone) {

			if (collectButton) {

				collectButton.SetActive (false);

			}

			if (doneImage) {

				doneImage.enabled = false;
			}


		}

		if (collected) {

			
			if (!rewardPaid) {
				
				if (rewardType == REWARDTYPE.Gold) {

					globalControll.playerGold += reward;
					globalControll.allGoldCollectedConuter += reward;
				
				} 


				else if (rewardType == REWARDTYPE.Diamonds) {
					
					globalControll.allGemsCollectedConuter += reward;
					globalControll.diamonds += reward;

				}
				

				for (int i = 0; i < reward / 10; i++) {
					
					if (rewardType == REWARDTYPE.Gold) {
						
						instantiatePos.x = Random.Range (rewardImage.transform.position.x - 0.2f, rewardImage.transform.position.x + 0.2f);
						instantiatePos.y = Random.Range (rewardImage.transform.position.y - 0.2f, rewardImage.transform.position.y + 0.2f);
						instantiatePos.z = 0;

						for (int c = 0; c < poolObjectsIndex.coins.Length; c++) {
							
							if (!poolObjectsIndex.coins [c].inUse) {

								poolObjectsIndex.coins [c].SetObject (instantiatePos);
								break;

							}

						}

					
					}
					
					if (rewardType == REWARDTYPE.Diamonds) {
						
						instantiatePos.x = Random.Range (rewardImage.transform.position.x - 0.2f, rewardImage.transform.position.x + 0.2f);
						instantiatePos.y = Random.Range (rewardImage.transform.position.y - 0.2f, rewardImage.transform.position.y + 0.2f);
						instantiatePos.z = 0;

						for (int g = 0; g < poolObjectsIndex.gems.Length; g++) {
							
							if (!poolObjectsIndex.gems [g].inUse) {

								poolObjectsIndex.gems [g].SetObject (instantiatePos);
								break;

							}

						}
					}


				}

				if (rewardType == REWARDTYPE.Diamonds) {

					AudioSource.PlayClipAtPoint(diamondClip, Camera.main.transform.position, 1);

				}

				if (rewardType == REWARDTYPE.Gold) {

					AudioSource.PlayClipAtPoint(coinSound, Camera.main.transform.position, 1);
				
				}

				rewardPaid = true;
			
			}

			

			collectButton.SetActive (false);


			doneImage.enabled = true;

			uiQuest.reload = true;
			
		}


	}

	/// <summary>
	/// Rolls a new quest for the quest-screen slot when randomQuest is set by the day or slot
	/// checks, or earlier by Start. It zeroes all shared GlobalControll counters, picks type,
	/// target, amount and reward, and refreshes the texts and sprite. It then raises
	/// updateQuestsTime and the save flag so Update's Save persists the roll.
	/// </summary>
	private void RandomizeQuests ()
	{

		if (questScreen) {

		

			// The time checks wait until UpdateTimes has finished loading, so a stale difference
			// is not acted on.
			if (updateTimes.timeLoadDone) {

				// Compares day of month only; any change, including across months, forces a roll
				// of this slot alone.
				if (System.DateTime.Now.Day != lastDay) {
					randomQuest = true;
				}

				// A new 8-hour slot (0, 8, 16 o'clock) since the last roll rolls all three slots.
				if (updateTimes.lastTimUpdateDifferenceQuests.differneceInSeconds >= 28800 && !updateTimes.updateQuestsTime) {
					randomQuest = q_1.randomQuest = q_2.randomQuest = true;
				}

			}





			if (randomQuest) {

				


				lastDay = System.DateTime.Now.Day;

				// Clears both the live fields and the snapshot, so a save between now and the next
				// Save cannot carry the old progress.
				counter = 0;
				requirementAmount = 0;
				state.counter = 0;
				state.collected = false;
				state.paid = false;
				state.questDone = false;

				// These counters are shared with q_1 and q_2, so counts they have not yet drained
				// are dropped as well, and nothing earned before the roll counts toward the new
				// quest.
				globalControll.inGameBatKilled = 0;

				globalControll.inGameCookieCollected = 0;

				globalControll.inGameGemsCollectet = 0;


				globalControll.inGameGoldCollectet = 0;


				globalControll.inGameKeysColledcted = 0;


				globalControll.inGameKilledEnemys = 0;


				globalControll.inGameKilledEnemysDeeds = 0;


				globalControll.inGameKlickerKilled = 0;


				globalControll.inGamePotionCollected = 0;


				globalControll.inGameSkelettKilled = 0;


				globalControll.inGameSlimeKilled = 0;


				globalControll.inGameSpiderKilled = 0;

				globalControll.inGameTreasureChestCollectet = 0;

				globalControll.inGameZombieKilled = 0;

				questDone = false;
				questType = (QUESTTYPE)Random.Range (0, System.Enum.GetValues (typeof(QUESTTYPE)).Length);
				rewardType = (REWARDTYPE)Random.Range (0, System.Enum.GetValues (typeof(REWARDTYPE)).Length);

				if (questType == QUESTTYPE.COLLECT) {

					// Collect targets are TREASURE, GOLDCOIN, POTION or KEY; GOLDCOIN, TREASURE
					// and POTION force a diamond reward.
					targetType = (TARGETTYPE)Random.Range (4, 8);

					if (globalControll) {

						if (targetType == TARGETTYPE.BAT || targetType == TARGETTYPE.ZOMBIE || targetType == TARGETTYPE.MONSTER || targetType == TARGETTYPE.SLIME || targetType == TARGETTYPE.SPIDER || targetType == TARGETTYPE.KLICKER || targetType == TARGETTYPE.SKELETT) {

							requirementAmount = (int)(globalControll.playerLevel * Random.Range (0.8f, 1.2f));

						}

						// Keys scale more slowly. Example: level 12 gives 6 to 18, and level 6
						// gives 1 to 4, which the floor below lifts to 3 to 14.
						if (targetType == TARGETTYPE.KEY) {

							if (globalControll.playerLevel > 10) {

								requirementAmount = (int)(globalControll.playerLevel * Random.Range (0.5f, 1.5f));

							} else {

								requirementAmount = (int)(globalControll.playerLevel * Random.Range (0.3f, 0.8f));

							}

						} else {

							

							requirementAmount = (int)(globalControll.playerLevel * Random.Range (1.5f, 2f));

							if (targetType == TARGETTYPE.GOLDCOIN) {

								// Gold coins need far more. Example: level 4 gives (int)(4 ×
								// 75.5–150), so 302 to 600.
								requirementAmount = (int)(globalControll.playerLevel * Random.Range (75.5f, 150f));
								rewardType = REWARDTYPE.Diamonds;

							} else if (targetType == TARGETTYPE.TREASURE) {

								requirementAmount = (int)(globalControll.playerLevel * Random.Range (0.7f, 1.25f));
								rewardType = REWARDTYPE.Diamonds;

                            } else if (targetType == TARGETTYPE.POTION) {

								requirementAmount = (int)(globalControll.playerLevel * Random.Range (0.7f, 1.25f));
								rewardType = REWARDTYPE.Diamonds;

							}

						}

					} else {

						requirementAmount = Random.Range (10, 20);

					}

					// On a clash with another slot the target is rerolled and its amount
					// recomputed with slightly lower key ranges, and potions are floored at 5
					// here.
					while (targetType == q_1.targetType || targetType == q_2.targetType) {

						targetType = (TARGETTYPE)Random.Range (4, 8);

						if (targetType == TARGETTYPE.KEY) {

							if (globalControll.playerLevel > 10) {

								requirementAmount = (int)(globalControll.playerLevel * Random.Range (0.3f, 0.8f));

							} else {

								requirementAmount = (int)(globalControll.playerLevel * Random.Range (0.2f, 0.5f));

							}

						} else {


							requirementAmount = (int)(globalControll.playerLevel * Random.Range (1.5f, 2f));

							if (targetType == TARGETTYPE.GOLDCOIN) {

								requirementAmount = (int)(globalControll.playerLevel * Random.Range (75.5f, 150f));
								rewardType = REWARDTYPE.Diamonds;

							} else if (targetType == TARGETTYPE.TREASURE) {

								requirementAmount = (int)(globalControll.playerLevel * Random.Range (0.7f, 1.25f));
								rewardType = REWARDTYPE.Diamonds;

							} else if (targetType == TARGETTYPE.POTION) {

								requirementAmount = (int)(globalControll.playerLevel * Random.Range (0.7f, 1.25f));

								if (requirementAmount < 5) {

									requirementAmount = 5;

								}

								rewardType = REWARDTYPE.Diamonds;

							}

						}

					}

				} else if (questType == QUESTTYPE.KILL) {

					if (globalControll) {
						
						// Kill quests can pick SPIDER, KLICKER or SKELETT, half of the time, only
						// once a Dungeon_9 file exists in the persistent data path.
						if (!File.Exists (Application.persistentDataPath + "/Dungeon_9")) {

							targetType = (TARGETTYPE)Random.Range (0, 4);

						} else {

							int i = 0;

							i = Random.Range (0, 2);

							if (i == 0) {

								targetType = (TARGETTYPE)Random.Range (0, 4);

							} else if (i == 1) {

								targetType = (TARGETTYPE)Random.Range (8, 11);

							}

						}


					} else {

						targetType = (TARGETTYPE)Random.Range (0, 4);

					}


					if (globalControll) {

						requirementAmount = (int)(globalControll.playerLevel * Random.Range (1f, 3f));

					} else {

						requirementAmount = Random.Range (2, 5);

					}

					// A clash rerolls from MONSTER to BAT only, so an extended target survives
					// only when it differs from both other slots.
					while (targetType == q_1.targetType || targetType == q_2.targetType) {

						targetType = (TARGETTYPE)Random.Range (0, 4);

					}

				}


				if (globalControll) {

					// Small amounts are replaced by a random 3 to 14. Example: level 2 kill with
					// factor 2 gives 4, which becomes 3 to 14.
					if (requirementAmount < 5) {

						requirementAmount = Random.Range (3, 15);

					}

					if (targetType == TARGETTYPE.BAT || targetType == TARGETTYPE.ZOMBIE || targetType == TARGETTYPE.MONSTER || targetType == TARGETTYPE.SLIME || targetType == TARGETTYPE.SPIDER || targetType == TARGETTYPE.KLICKER || targetType == TARGETTYPE.SKELETT) {

						// Example: level 4 and req 6 kills draw from 30–50.64; a draw of 40 gives
						// a reward of 160.
						reward = globalControll.playerLevel * (int)Random.Range (requirementAmount * 5, requirementAmount * 8.44f);

					} else {

						reward = globalControll.playerLevel * (int)Random.Range (requirementAmount * 2.33f, requirementAmount * 3.44f);

					}


				} else {

					reward = Random.Range (10, 20);

				}


				// Gold-coin quests divide by 250 and floor to 15–29 below 25. Example: level 4,
				// req 400 and a draw of 1100 give 4400, and 4400 / 250 is 17, so it is replaced by
				// 15–29.
				if (rewardType == REWARDTYPE.Diamonds) {

					if (targetType != TARGETTYPE.GOLDCOIN) {
						
						// Example: level 4 treasure with req 5 draws from 11.65–17.2; a draw of 14
						// gives 56, 56 / 13 is 4, so it is replaced by 7 to 14.
						reward = (reward / 13);

						if (reward < 10) {
							
							reward = Random.Range (7, 15);
						
						}

					} else {
						
						reward = (reward / 250);

						if (reward < 25) {

							reward = Random.Range (15, 30);

						}

					}

				}


				// Uses plain enum names; Update overwrites this with localized text on the next
				// frame.
				if (requirementAmount == 1) {

					if (SceneManager.GetActiveScene ().name == "NewMain") {


						questText.text = questType + " " + requirementAmount + " " + targetType + "!";

					} else if (!globalControll.message.show) {

						questText.text = questType + " " + requirementAmount + " " + targetType + "!";

					} else if (globalControll.message.show || player.quickTimeRunning) {

						questText.text = "";

					}

				} else {

					if (SceneManager.GetActiveScene ().name == "NewMain") {

						questText.text = questType + " " + requirementAmount + " " + targetType + "'S!";

					} else if (!globalControll.message.show) {

						questText.text = questType + " " + requirementAmount + " " + targetType + "'S!";

					} else if (globalControll.message.show || player.quickTimeRunning) {

						questText.text = "";

					}

				}

				if (rewardType == REWARDTYPE.Diamonds) {

					rewardImage.sprite = diamondsSprite;

				} else if (rewardType == REWARDTYPE.Gold) {

					rewardImage.sprite = goldSprite;

				}

				collected = false;
				rewardPaid = false;

				rewardText.text = reward.ToString();
				// Signals uiQuest to reload after the new quest is set.
				uiQuest.reload = true;

				// Clearing randomQuest here and raising updateQuestsTime keeps the day and slot
				// checks from rolling again until the flag is cleared.
				randomQuest = false;
				// UpdateTimes saves the start of this slot in questTime.xml.
				updateTimes.updateQuestsTime = true;

				// The roll is written by Save at the end of the same Update.
				save = true;



			}
		}

	}

	/// <summary>
	/// Marks a finished quest collected and counts it; Update pays the reward on its next frame.
	/// Calls made before the quest is done do nothing. Each call on a done quest increments the
	/// counter again.
	/// </summary>
	public void Collect ()
	{
		if (questDone) {
			
			globalControll.allQuestsDoneCounter++;


			collected = true;

		}

	}

}
