/*
 * Restores the village scene's story state at startup from marker files in
 * Application.persistentDataPath. Start first hides every fast-travel destination and sets boolean
 * fields from which files exist. When init is set and a GlobalControll is found, it walks the
 * marker checks in story order. Each check overwrites storyStep and the shared UI, guard and NPC
 * objects, so the latest marker present decides the final state. It then restores the following
 * pet from an Int32 read by ReadSavedInt, settles the arena pet reward scene from the saved arena
 * record, and places the player at the entrance that matches the exit flags on GlobalControll.
 */
using UnityEngine;
using Spriter2UnityDX;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

public partial class StoryTeller : MonoBehaviour {
    
	// Reads an Int32 stored as a single boxed primitive in the BinaryFormatter stream layout:
	// serialization header (17 bytes), the System.Int32 class record with its m_value member, MessageEnd.
	private static int ReadSavedInt(FileStream file){
		// The reader is never disposed here; the caller closes the stream, so the reader must not
		// be wrapped in a using block that would close it early.
		BinaryReader reader = new BinaryReader(file);
		// BinaryReader.ReadBytes returns a shorter array instead of throwing when the stream ends
		// early. That is why the length is checked before any index below is read.
		byte[] data = reader.ReadBytes(54);
		// Rejects files shorter than 54 bytes or with the wrong record markers before reading, so
		// a truncated or different-format file throws instead of returning a garbage value.
		if(data.Length < 54 || data[0] != 0 || data[17] != 4 || data[48] != 8 || data[53] != 11){
			// The exception is not caught in this class, so it leaves Start. Any code in Start
			// after the failing call, such as the arena checks and the player placement, does not
			// run for that load.
			throw new SerializationException("Unexpected save data format.");
		}
		// Reads the four little-endian bytes at offsets 49 to 52, the payload between the Int32
		// type code and the end marker.
		return System.BitConverter.ToInt32(data, 49);
	}

	/// <summary>
	/// Unity calls Start once, before this component's first Update. The nine fast-travel
	/// destinations are hidden first, so only the marker blocks further down can turn them back on.
	/// </summary>
	void Start(){
		fastTravel.arenaGo.SetActive(false);
		fastTravel.dungeonGo.SetActive(false);
		fastTravel.OldManGo.SetActive(false);
		fastTravel.pedoGo.SetActive(false);
		fastTravel.priestGo.SetActive(false);
		fastTravel.bestGo.SetActive(false);
		fastTravel.fatherGo.SetActive(false);
		fastTravel.bankGo.SetActive(false);
		fastTravel.smithGo.SetActive(false);
		// Caches the save folder. Each check below appends a slash and a marker name to it, for
		// example persistentDataPath + "/first_weapon".
		persistentDataPath = Application.persistentDataPath;
		// These flags depend only on whether each file exists; the contents are never read. They
		// are set before the init check, so they hold even when the rest of the restore is
		// skipped.
		if(File.Exists(persistentDataPath + "/first_weapon")){
			first_weapon = true;
		}
		if(File.Exists(persistentDataPath +"/crackDone")){
            crackDone = true;
		}
		if(File.Exists(persistentDataPath + "/first_debuff")){
            first_debuff = true;
		}
		if(File.Exists(persistentDataPath + "/shop_Intro")){
            shop_intro = true;
		}
		if(File.Exists(persistentDataPath + "/Dungeon_3")){
            dungeon_3 = true;
		}
		// bankGuy is read again near the end of Start, where it decides whether the bank menus may
		// stay enabled for early story steps.
		if(File.Exists(persistentDataPath + "/BankGuy")){
            bankGuy = true;
		}
		if(File.Exists(persistentDataPath + "/smithDone")){
            smithDone = true;
		}
		if(File.Exists(persistentDataPath + "/Dungeon_6")){
            dungeon_6 = true;
		}
		if(File.Exists(persistentDataPath + "/Dungeon_10")){
            dungeon_10 = true;
		}
		if(File.Exists(persistentDataPath + "/churchman")){
            churchman = true;
		}
		// The arena intro block further down tests the file again instead of this flag, so both
		// must keep using the same file name.
		if(File.Exists(persistentDataPath +"/arenaIntroDone")){
            arenaIntro = true;
		}
        
		// When init is false, only the fast-travel objects and the flags above are changed.
		if(init){
			// The sign-in object starts hidden. In this method, only the hint, priest, food and
			// quest markers show it again.
			signInGuy.gameObject.SetActive(false);
			// Both quest texts start empty. Only the swamp message step writes them, and the outro
			// step clears them again.
			MainQuestText.text = string.Empty;
			MainQuestReqText.text = string.Empty;
            // The rune flag is raised if any rune is collected but its intro has not played yet; a
            // rune whose intro has played is enabled below instead.
            if(((File.Exists(persistentDataPath + "/Rune_1") && !File.Exists(persistentDataPath + "/Rune_1_Intro_Done"))
				|| (File.Exists(persistentDataPath + "/Rune_2") && !File.Exists(persistentDataPath + "/Rune_2_Intro_Done"))
				|| (File.Exists(persistentDataPath + "/Rune_3") && !File.Exists(persistentDataPath + "/Rune_3_Intro_Done")))){
				// This only ever sets rune to true. Without a pending rune intro, rune keeps
				// whatever value it already had.
				rune = true;
			}
            // The three rune checks are independent. For example, Rune_1 with Rune_1_Intro_Done,
            // plus Rune_2 without its intro marker, enables rune_1 and also raises the rune flag
            // for Rune_2.
            if(File.Exists(persistentDataPath + "/Rune_1")
				&& File.Exists(persistentDataPath + "/Rune_1_Intro_Done")){
                rune_1.enabled = true;
			}
            if(File.Exists(persistentDataPath + "/Rune_2")
				&& File.Exists(persistentDataPath + "/Rune_2_Intro_Done")){
				rune_2.enabled = true;
			}
            if(File.Exists(persistentDataPath + "/Rune_3")
				&& File.Exists(persistentDataPath + "/Rune_3_Intro_Done")){
				rune_3.enabled = true;
			}
			// Both bank menus start closed. The BankGuy marker and the later blocks reopen them,
			// and the check near the end closes them again for early steps.
			handleMenus.bankEnabled = false;
			handleMenus.bankGuyEnabled = false;
			
			// Both managers are looked up by tag only when they are not already assigned. If
			// globalControll is still missing, the whole restore below is skipped.
			if(globalControll == null){
				// FindGameObjectWithTag returns null when no active object has the tag. If the
				// object has no GlobalControll component, GetComponent yields null and the restore
				// below is skipped.
				if(GameObject.FindGameObjectWithTag("GlobalControll") != null){
					globalControll =GameObject.FindGameObjectWithTag("GlobalControll").GetComponent<GlobalControll>();
				}
			}
			// The language manager is only needed for the swamp message text. If it is missing,
			// the rest of the restore still runs.
			if(languageManager == null){
				if(GameObject.FindGameObjectWithTag("Language") != null){
					languageManager = GameObject.FindGameObjectWithTag("Language").GetComponent<SelectLanguage>();
				}
			}
			if(globalControll != null){
				
				// No block in this method shows skillsGo again, and every block also keeps
				// skillsShopGo hidden.
				skillsGo.SetActive(false);
				characterWindow.skillsShopGo.SetActive(false);

					// Step 8 is the first value above 7, so this marker alone is enough to make
					// the final placement step move the player to an entrance.
					if(File.Exists(persistentDataPath + "/hint_1_done")){
						fastTravel.OldManGo.SetActive(true);
						fastTravel.dungeonGo.SetActive(true);
						storyStep = 8;
						elderArrow.SetActive(false);
						// From here on, each marker block overwrites storyStep and the shared UI
						// flags, so the blocks must stay in story order: the last marker present
						// decides the final state.
						cryptActive = true;
						signInGuy.gameObject.SetActive(true);
					}
					else{
						// With no hint marker, the food timer is set to 5 and storyStep keeps its
						// initial value.
						updateTimes.food = 5;
					}
					
					// These are the defaults before any later marker. Potions stay locked until
					// shop_Intro or a later full-state block sets potionsLocked to false.
					mainPotions.potionsLocked = true;
					exitArrow.SetActive(false);
					characterButton.SetActive(false);
					potionsArrow.SetActive(false);
				
					// Step 29.1 turns on fast travel. Apart from this block, only the swampFailed
					// branch sets travelEnabled to true in this method.
					if(File.Exists(persistentDataPath + "/priest_intro_done")){
						fastTravel.travelEnabled = true;
						signInGuy.gameObject.SetActive(true);
						fastTravel.priestGo.SetActive(true);
						cryptActive = true;
						storyStep = 29.1f;
						characterWindow.charButtonActive = true;
						potionsArrow.SetActive(false);
						potionsShopArrow.SetActive(false);
						charStatsArrow.SetActive(false);
						levelUpArrow.SetActive(false);
						exitArrow.SetActive(false);
						characterButton.SetActive(true);
						// Turning buttonIntro off while showing the character button restores the
						// window as it is after its intro, not during it.
						characterWindow.buttonIntro = false;
						lockPlayer = false;
						characterWindow.potionsGo.SetActive(false);
						characterWindow.skillsShopGo.SetActive(false);
						characterWindow.levelUpGo.SetActive(true);
						characterWindow.goldGo.SetActive(true);
					}
					
					
				// smithStoryStep is tracked apart from storyStep and is only ever set to 4 here.
				if(File.Exists(persistentDataPath + "/smith_intro_done")){
					smithStoryStep = 4;
				}	
				
				//now check for skipped intros
				if(File.Exists(persistentDataPath + "/BankGuy")){
					// The BankGuy marker opens both bank flags and the bank destination. Because
					// bankGuy is then true, the early-step check near the end cannot close them
					// again.
					handleMenus.bankGuyEnabled = true;
					handleMenus.bankEnabled = true;
					fastTravel.bankGo.SetActive(true);
				}
				// Step 33 is the threshold used at the end of Start. With food_Intro but no
				// BankGuy, storyStep is 33, which is not below 33, so bankGuyEnabled stays true
				// while bankEnabled stays false.
				if(File.Exists(persistentDataPath + "/food_Intro")){
					signInGuy.gameObject.SetActive(true);
					handleMenus.bankGuyEnabled = true;
					foodPanel.SetActive(true);
					cryptActive = true;
					storyStep = 33f;
					characterWindow.charButtonActive = true;
					charStatsArrow.SetActive(false);
					levelUpArrow.SetActive(false);
					exitArrow.SetActive(false);
					characterButton.SetActive(true);
					potionsArrow.SetActive(false);
					potionsShopArrow.SetActive(false);
					characterWindow.buttonIntro = false;
					lockPlayer = false;
					characterWindow.potionsGo.SetActive(false);
					characterWindow.skillsShopGo.SetActive(false);
					characterWindow.levelUpGo.SetActive(true);
					characterWindow.goldGo.SetActive(true);
				}
				// The quest intro sets step 40, and also 40.1 when all three quest XML files
				// exist. If any one of them is missing, the step stays at 40.
				if(File.Exists(persistentDataPath + "/quest_Intro")){
					handleMenus.bankGuyEnabled = true;
					foodPanel.SetActive(true);
					cryptActive = true;
					questsActive = true;
					signInGuy.gameObject.SetActive(true);
					storyStep = 40f;
					potionsArrow.SetActive(false);
					potionsShopArrow.SetActive(false);
					exitArrow.SetActive(false);
					characterWindow.charButtonActive = true;
					charStatsArrow.SetActive(false);
					levelUpArrow.SetActive(false);
					characterButton.SetActive(true);
					characterWindow.buttonIntro = false;
					lockPlayer = false;
					characterWindow.potionsGo.SetActive(false);
					characterWindow.skillsShopGo.SetActive(false);
					characterWindow.levelUpGo.SetActive(true);
					characterWindow.goldGo.SetActive(true);
					if(File.Exists(persistentDataPath + "/Quest_1.xml")
					&& File.Exists(persistentDataPath + "/Quest_2.xml")
					&& File.Exists(persistentDataPath + "/Quest_3.xml")){
						// Marks each UI quest to reload its saved data. Nothing is reloaded unless
						// all three quest files exist.
						for(int i = 0; i < quests.Length; i++){
							// The loop bound comes from quests but indexes uiQuests, so uiQuests
							// must be at least as long as quests.
							uiQuests[i].reload = true;
						}
						storyStep = 40.1f;
					}
				}
				// Step 40.3 repeats the quest-era state but does not touch the sign-in object.
				// Whatever the earlier markers set for it is kept.
				if(File.Exists(persistentDataPath + "/first_debuff")){
					handleMenus.bankGuyEnabled = true;
					foodPanel.SetActive(true);
					cryptActive = true;
					questsActive = true;
					storyStep = 40.3f;
					potionsArrow.SetActive(false);
					potionsShopArrow.SetActive(false);
					exitArrow.SetActive(false);
					characterWindow.charButtonActive = true;
					charStatsArrow.SetActive(false);
					levelUpArrow.SetActive(false);
					characterButton.SetActive(true);
					characterWindow.buttonIntro = false;
					lockPlayer = false;
					characterWindow.potionsGo.SetActive(false);
					characterWindow.skillsShopGo.SetActive(false);
					characterWindow.levelUpGo.SetActive(true);
					characterWindow.goldGo.SetActive(true);
				}
				// shop_Intro is the first block that shows the potion shop, the bestGo destination
				// and the potions window, and that unlocks potions.
				if(File.Exists(persistentDataPath + "/shop_Intro")){
					handleMenus.bankGuyEnabled = true;
					fastTravel.bestGo.SetActive(true);
					foodPanel.SetActive(true);
					potionsShopGo.SetActive(true);
					cryptActive = true;
					questsActive = true;
					storyStep = 54f;
					exitArrow.SetActive(false);
					characterWindow.charButtonActive = true;
					charStatsArrow.SetActive(false);
					levelUpArrow.SetActive(false);
					characterButton.SetActive(true);
					characterWindow.buttonIntro = false;
					lockPlayer = false;
					characterWindow.potionsGo.SetActive(true);
					characterWindow.skillsShopGo.SetActive(false);
					characterWindow.levelUpGo.SetActive(true);
					potionsArrow.SetActive(false);
					potionsShopArrow.SetActive(false);
					characterWindow.goldGo.SetActive(true);
					
					mainPotions.potionsLocked = false;
				}
				// Both markers are required. From this block on, the village and carriage guards
				// are swapped for the after-crack guards, and the character button is hidden where
				// earlier blocks showed it.
				if(File.Exists(persistentDataPath + "/first_weapon")
				&& File.Exists(persistentDataPath + "/crackDone")){
					foodPanel.SetActive(true);
					potionsShopGo.SetActive(true);
					handleMenus.bankGuyEnabled = true;
					villageGuards.SetActive(false);
					carriageGuards.SetActive(false);
					afterCrackGuards.SetActive(true);
					cryptActive = true;
					questsActive = true;
					storyStep = 66;
					exitArrow.SetActive(false);
					characterWindow.charButtonActive = true;
					charStatsArrow.SetActive(false);
					levelUpArrow.SetActive(false);
					characterButton.SetActive(false);
					characterWindow.buttonIntro = false;
					lockPlayer = false;
					characterWindow.potionsGo.SetActive(true);
					characterWindow.skillsShopGo.SetActive(false);
					characterWindow.levelUpGo.SetActive(true);
					potionsArrow.SetActive(false);
					potionsShopArrow.SetActive(false);
					characterWindow.goldGo.SetActive(true);
					mainPotions.potionsLocked = false;
				}
				// Step 86 adds the smith destination and turns smithActive on. Every later
				// full-state block keeps smithActive on as well.
				if(File.Exists(persistentDataPath + "/smithDone")){
					handleMenus.bankGuyEnabled = true;
					fastTravel.smithGo.SetActive(true);
					foodPanel.SetActive(true);
					potionsShopGo.SetActive(true);
					smithActive = true;
					villageGuards.SetActive(false);
					carriageGuards.SetActive(false);
					afterCrackGuards.SetActive(true);
					cryptActive = true;
					questsActive = true;
					storyStep = 86f;
					exitArrow.SetActive(false);
					characterWindow.charButtonActive = true;
					charStatsArrow.SetActive(false);
					levelUpArrow.SetActive(false);
					characterButton.SetActive(false);
					characterWindow.buttonIntro = false;
					lockPlayer = false;
					characterWindow.potionsGo.SetActive(true);
					characterWindow.skillsShopGo.SetActive(false);
					characterWindow.levelUpGo.SetActive(true);
					potionsArrow.SetActive(false);
					potionsShopArrow.SetActive(false);
					characterWindow.goldGo.SetActive(true);
					mainPotions.potionsLocked = false;
				}
				// The first pet's save file sets step 87 and swaps the centre old man for the pet
				// old man. petIntroDone swaps them back.
				if(File.Exists(persistentDataPath + "/pet_1.xml")){
					handleMenus.bankGuyEnabled = true;
					foodPanel.SetActive(true);
					potionsShopGo.SetActive(true);
					smithActive = true;
					villageGuards.SetActive(false);
					carriageGuards.SetActive(false);
					afterCrackGuards.SetActive(true);
					cryptActive = true;
					questsActive = true;
					storyStep = 87f;
					exitArrow.SetActive(false);
					characterWindow.charButtonActive = true;
					charStatsArrow.SetActive(false);
					levelUpArrow.SetActive(false);
					characterButton.SetActive(false);
					characterWindow.buttonIntro = false;
					lockPlayer = false;
					characterWindow.potionsGo.SetActive(true);
					characterWindow.skillsShopGo.SetActive(false);
					characterWindow.levelUpGo.SetActive(true);
					potionsArrow.SetActive(false);
					potionsShopArrow.SetActive(false);
					characterWindow.goldGo.SetActive(true);
					mainPotions.potionsLocked = false;
					centerOldMan.SetActive(false);
					petOldMan.SetActive(true);
				}
				// Step 94 undoes the old man swap from the pet save block. Every later block keeps
				// the centre old man shown.
				if(File.Exists(persistentDataPath+ "/petIntroDone")){
					handleMenus.bankGuyEnabled = true;
					foodPanel.SetActive(true);
					potionsShopGo.SetActive(true);
					smithActive = true;
					villageGuards.SetActive(false);
					carriageGuards.SetActive(false);
					afterCrackGuards.SetActive(true);
					cryptActive = true;
					questsActive = true;
					storyStep = 94f;
					exitArrow.SetActive(false);
					characterWindow.charButtonActive = true;
					charStatsArrow.SetActive(false);
					levelUpArrow.SetActive(false);
					characterButton.SetActive(false);
					characterWindow.buttonIntro = false;
					lockPlayer = false;
					characterWindow.potionsGo.SetActive(true);
					characterWindow.skillsShopGo.SetActive(false);
					characterWindow.levelUpGo.SetActive(true);
					potionsArrow.SetActive(false);
					potionsShopArrow.SetActive(false);
					characterWindow.goldGo.SetActive(true);
					mainPotions.potionsLocked = false;
					centerOldMan.SetActive(true);
					petOldMan.SetActive(false);
				}
				// All three markers are required. This is the only block that shows arenaGuyGO and
				// the father destination, and the first to move replacer to replacerPos.
				if(File.Exists(persistentDataPath + "/Dungeon_5")
				&& File.Exists(persistentDataPath + "/smithDone")
				&& File.Exists(persistentDataPath + "/churchman")){
					fastTravel.fatherGo.SetActive(true);
					handleMenus.bankGuyEnabled = true;
					father.SetActive(true);
					foodPanel.SetActive(true);
					churchmanActive = true;
					replacer.transform.localPosition = replacerPos;
					potionsShopGo.SetActive(true);
					smithActive = true;
					villageGuards.SetActive(false);
					carriageGuards.SetActive(false);
					afterCrackGuards.SetActive(true);
					cryptActive = true;
					questsActive = true;
					storyStep = 109f;
					arenaGuyGO.SetActive(true);
					exitArrow.SetActive(false);
					characterWindow.charButtonActive = true;
					charStatsArrow.SetActive(false);
					levelUpArrow.SetActive(false);
					characterButton.SetActive(false);
					characterWindow.buttonIntro = false;
					lockPlayer = false;
					characterWindow.potionsGo.SetActive(true);
					characterWindow.skillsShopGo.SetActive(false);
					characterWindow.levelUpGo.SetActive(true);
					potionsArrow.SetActive(false);
					potionsShopArrow.SetActive(false);
					characterWindow.goldGo.SetActive(true);
					mainPotions.potionsLocked = false;
					centerOldMan.SetActive(true);
					petOldMan.SetActive(false);
				}
				// Step 109.9 is the only place that shows the arena fast-travel destination. It
				// also enables the arena entrance and its guy, which every later block keeps on.
				if(File.Exists(persistentDataPath + "/arenaIntroDone")){
					fastTravel.arenaGo.SetActive(true);
					handleMenus.bankGuyEnabled = true;
					arenaEntrance.arenaGuyEnable = true;
					arenaEntrance.arenaEnable = true;
					foodPanel.SetActive(true);
					churchmanActive = true;
					replacer.transform.localPosition = replacerPos;
					potionsShopGo.SetActive(true);
					smithActive = true;
					villageGuards.SetActive(false);
					carriageGuards.SetActive(false);
					afterCrackGuards.SetActive(true);
					cryptActive = true;
					questsActive = true;
					storyStep = 109.9f;
					exitArrow.SetActive(false);
					characterWindow.charButtonActive = true;
					charStatsArrow.SetActive(false);
					levelUpArrow.SetActive(false);
					characterButton.SetActive(false);
					characterWindow.buttonIntro = false;
					lockPlayer = false;
					characterWindow.potionsGo.SetActive(true);
					characterWindow.skillsShopGo.SetActive(false);
					characterWindow.levelUpGo.SetActive(true);
					potionsArrow.SetActive(false);
					potionsShopArrow.SetActive(false);
					characterWindow.goldGo.SetActive(true);
					mainPotions.potionsLocked = false;
					centerOldMan.SetActive(true);
					petOldMan.SetActive(false);
				}
				// Step 110 repeats the arena-era state without touching the fast-travel
				// destinations, so the ones set earlier remain.
				if(File.Exists(persistentDataPath + "/occtoKilled")){
					handleMenus.bankGuyEnabled = true;
					arenaEntrance.arenaGuyEnable = true;
					arenaEntrance.arenaEnable = true;
					foodPanel.SetActive(true);
					churchmanActive = true;
					replacer.transform.localPosition = replacerPos;
					potionsShopGo.SetActive(true);
					smithActive = true;
					villageGuards.SetActive(false);
					carriageGuards.SetActive(false);
					afterCrackGuards.SetActive(true);
					cryptActive = true;
					questsActive = true;
					storyStep = 110f;
					exitArrow.SetActive(false);
					characterWindow.charButtonActive = true;
					charStatsArrow.SetActive(false);
					levelUpArrow.SetActive(false);
					characterButton.SetActive(false);
					characterWindow.buttonIntro = false;
					lockPlayer = false;
					characterWindow.potionsGo.SetActive(true);
					characterWindow.skillsShopGo.SetActive(false);
					characterWindow.levelUpGo.SetActive(true);
					potionsArrow.SetActive(false);
					potionsShopArrow.SetActive(false);
					characterWindow.goldGo.SetActive(true);
					mainPotions.potionsLocked = false;
					centerOldMan.SetActive(true);
					petOldMan.SetActive(false);
				}
				// Step 118 keeps the same full state as the previous block and only advances
				// storyStep.
				if(File.Exists(persistentDataPath + "/bookFound")){
					handleMenus.bankGuyEnabled = true;
					arenaEntrance.arenaGuyEnable = true;
					arenaEntrance.arenaEnable = true;
					foodPanel.SetActive(true);
					churchmanActive = true;
					replacer.transform.localPosition = replacerPos;
					potionsShopGo.SetActive(true);
					smithActive = true;
					villageGuards.SetActive(false);
					carriageGuards.SetActive(false);
					afterCrackGuards.SetActive(true);
					cryptActive = true;
					questsActive = true;
					storyStep = 118f;
					exitArrow.SetActive(false);
					characterWindow.charButtonActive = true;
					charStatsArrow.SetActive(false);
					levelUpArrow.SetActive(false);
					characterButton.SetActive(false);
					characterWindow.buttonIntro = false;
					lockPlayer = false;
					characterWindow.potionsGo.SetActive(true);
					characterWindow.skillsShopGo.SetActive(false);
					characterWindow.levelUpGo.SetActive(true);
					potionsArrow.SetActive(false);
					potionsShopArrow.SetActive(false);
					characterWindow.goldGo.SetActive(true);
					mainPotions.potionsLocked = false;
					centerOldMan.SetActive(true);
					petOldMan.SetActive(false);
				}
				// Step 130 is the only block that shows the first pet's level text. It also shows
				// the pet frame, which later blocks keep.
				if(File.Exists(persistentDataPath + "/oldBookStory")){
					handleMenus.bankGuyEnabled = true;
					arenaEntrance.arenaGuyEnable = true;
					arenaEntrance.arenaEnable = true;
					foodPanel.SetActive(true);
					churchmanActive = true;
					replacer.transform.localPosition = replacerPos;
					potionsShopGo.SetActive(true);
					smithActive = true;
					villageGuards.SetActive(false);
					carriageGuards.SetActive(false);
					afterCrackGuards.SetActive(true);
					cryptActive = true;
					questsActive = true;
					storyStep = 130f;
					exitArrow.SetActive(false);
					characterWindow.charButtonActive = true;
					charStatsArrow.SetActive(false);
					levelUpArrow.SetActive(false);
					characterButton.SetActive(false);
					characterWindow.buttonIntro = false;
					lockPlayer = false;
					characterWindow.potionsGo.SetActive(true);
					characterWindow.skillsShopGo.SetActive(false);
					characterWindow.levelUpGo.SetActive(true);
					potionsArrow.SetActive(false);
					potionsShopArrow.SetActive(false);
					characterWindow.goldGo.SetActive(true);
					mainPotions.potionsLocked = false;
					centerOldMan.SetActive(true);
					petOldMan.SetActive(false);
					pet_1.frame.enabled = true;
					pet_1.petLevelText.enabled = true;
				}
				// Step 144 is the first block that shows petUpgrade.
				if(File.Exists(persistentDataPath + "/petDone")){
					handleMenus.bankGuyEnabled = true;
					arenaEntrance.arenaGuyEnable = true;
					arenaEntrance.arenaEnable = true;
					petUpgrade.SetActive(true);
					pet_1.frame.enabled = true;
					foodPanel.SetActive(true);
					churchmanActive = true;
					replacer.transform.localPosition = replacerPos;
					potionsShopGo.SetActive(true);
					smithActive = true;
					villageGuards.SetActive(false);
					carriageGuards.SetActive(false);
					afterCrackGuards.SetActive(true);
					cryptActive = true;
					questsActive = true;
					storyStep = 144f;
					exitArrow.SetActive(false);
					characterWindow.charButtonActive = true;
					charStatsArrow.SetActive(false);
					levelUpArrow.SetActive(false);
					characterButton.SetActive(false);
					characterWindow.buttonIntro = false;
					lockPlayer = false;
					characterWindow.potionsGo.SetActive(true);
					characterWindow.skillsShopGo.SetActive(false);
					characterWindow.levelUpGo.SetActive(true);
					potionsArrow.SetActive(false);
					potionsShopArrow.SetActive(false);
					characterWindow.goldGo.SetActive(true);
					mainPotions.potionsLocked = false;
					centerOldMan.SetActive(true);
					petOldMan.SetActive(false);
				}
				// swampDone is checked before swampFailed, so if both files exist the success
				// branch wins. With neither file, storyStep keeps its earlier value, but the bank
				// guy and pet upgrade flags are still set.
				if(File.Exists(persistentDataPath + "/swampAttackDone")){
					handleMenus.bankGuyEnabled = true;
					pet_1.upgradeUIEnabled = true;
					if(File.Exists(persistentDataPath + "/swampDone")){
						arenaEntrance.arenaGuyEnable = true;
						arenaEntrance.arenaEnable = true;
						petUpgrade.SetActive(true);
						pet_1.frame.enabled = true;
						foodPanel.SetActive(true);
						churchmanActive = true;
						replacer.transform.localPosition = replacerPos;
						potionsShopGo.SetActive(true);
						smithActive = true;
						villageGuards.SetActive(false);
						carriageGuards.SetActive(false);
						afterCrackGuards.SetActive(true);
						cryptActive = true;
						questsActive = true;
						storyStep = 200f;
						exitArrow.SetActive(false);
						characterWindow.charButtonActive = true;
						charStatsArrow.SetActive(false);
						levelUpArrow.SetActive(false);
						characterButton.SetActive(false);
						characterWindow.buttonIntro = false;
						lockPlayer = false;
						characterWindow.potionsGo.SetActive(true);
						characterWindow.skillsShopGo.SetActive(false);
						characterWindow.levelUpGo.SetActive(true);
						potionsArrow.SetActive(false);
						potionsShopArrow.SetActive(false);
						characterWindow.goldGo.SetActive(true);
						mainPotions.potionsLocked = false;
						centerOldMan.SetActive(true);
						petOldMan.SetActive(false);
					}
					else if(File.Exists(persistentDataPath + "/swampFailed")){
						// The failed branch swaps the music and shows the failed-village scene.
						// Unlike the success branch, it shows the village guards again and leaves
						// the potions, food and guard swaps from earlier blocks as they were.
						swampFailedTheme.SetActive(true);
						mainTheme.SetActive(false);
						swampFailMoodImageGo.SetActive(true);
						storyStep = 200f;
						swampAttack.SetActive(false);
						playerSword.SetActive(true);
						playerTorch.SetActive(false);
						smithGo.SetActive(true);
						father.SetActive(true);
						shopGo.SetActive(true);
						loginGo.SetActive(true);
						priest.SetActive(true);
						villageGuards.SetActive(true);
						
						// The priest's sorting order is set to 1 and then to 11 a few lines below;
						// only the final value of 11 takes effect.
						priestEntityRenderer.SortingOrder = 1;
						cryptActive = true;
						lockPlayer = false;
						
						fastTravel.travelEnabled = true;
						fastTravel.priestGo.SetActive(true);
						fastTravel.OldManGo.SetActive(true);
						fastTravel.dungeonGo.SetActive(true);
						
						message.showDevice = false;
						
						destroyedHut.SetActive(true);
						priestNewHut.SetActive(true);
						// The priest is moved to the new hut position while the old hut is hidden
						// and the new one is shown.
						priestGo.transform.position = newPriestPos.position;
						priestEntityRenderer.SortingOrder = 11;
						priestOldHut.SetActive(false);
						// Indexes 0 to 2 are used directly, so uiQuests must have at least three
						// entries here.
						uiQuests[0].gameObject.SetActive(true);
						uiQuests[1].gameObject.SetActive(true);
						uiQuests[2].gameObject.SetActive(true);
						characterWindow.charButtonActive = true;
						arenaEntrance.arenaGuyEnable = true;
						
						smithGo.SetActive(true);
						father.SetActive(true);
						shopGo.SetActive(true);
						loginGo.SetActive(true);
						swampFailHole.SetActive(true);
					}
					// The quest text is only replaced when the language manager was found;
					// otherwise it keeps whatever an earlier step wrote.
					if(File.Exists(persistentDataPath + "/swampDoneOldManMessage")
					&& languageManager != null){
						MainQuestText.text = languageManager.GetText(442);
						MainQuestReqText.text = languageManager.GetText(443);
					}
				}
				// The end boss state applies only until the outro marker exists; after that, the
				// outro block below takes over.
				if(File.Exists(persistentDataPath + "/endBossDone")
				&& !File.Exists(persistentDataPath + "/OutroDone")){
					handleMenus.bankGuyEnabled = true;
					// questsSign is hidden only in this block. With OutroDone present this block
					// is skipped, so the sign is not hidden on that path.
					questsSign.SetActive(false);
					arenaEntrance.arenaGuyEnable = true;
					arenaEntrance.arenaEnable = true;
					petUpgrade.SetActive(true);
					pet_1.frame.enabled = true;
					foodPanel.SetActive(true);
					churchmanActive = true;
					replacer.transform.localPosition = replacerPos;
					potionsShopGo.SetActive(true);
					smithActive = true;
					villageGuards.SetActive(false);
					carriageGuards.SetActive(false);
					afterCrackGuards.SetActive(true);
					cryptActive = true;
					questsActive = true;
					exitArrow.SetActive(false);
					characterWindow.charButtonActive = true;
					charStatsArrow.SetActive(false);
					levelUpArrow.SetActive(false);
					characterButton.SetActive(false);
					characterWindow.buttonIntro = false;
					lockPlayer = false;
					characterWindow.potionsGo.SetActive(true);
					characterWindow.skillsShopGo.SetActive(false);
					characterWindow.levelUpGo.SetActive(true);
					potionsArrow.SetActive(false);
					potionsShopArrow.SetActive(false);
					characterWindow.goldGo.SetActive(true);
					mainPotions.potionsLocked = false;
					centerOldMan.SetActive(true);
					petOldMan.SetActive(false);
					storyStep = 250f;				
				}
				// Step 252 is the last storyStep any block in this method sets. This block does
				// not set handleMenus.bankGuyEnabled itself and keeps the value earlier blocks
				// gave it.
				if(File.Exists(persistentDataPath + "/OutroDone")){
					// Clearing the quest text here undoes the text set by the swamp message step,
					// since the story is over.
					MainQuestText.text = string.Empty;
					MainQuestReqText.text = string.Empty;
					
					arenaEntrance.arenaGuyEnable = true;
					arenaEntrance.arenaEnable = true;
					petUpgrade.SetActive(true);
					pet_1.frame.enabled = true;
					foodPanel.SetActive(true);
					churchmanActive = true;
					replacer.transform.localPosition = replacerPos;
					potionsShopGo.SetActive(true);
					smithActive = true;
					villageGuards.SetActive(false);
					carriageGuards.SetActive(false);
					afterCrackGuards.SetActive(true);
					cryptActive = true;
					questsActive = true;
					
					exitArrow.SetActive(false);
					characterWindow.charButtonActive = true;
					charStatsArrow.SetActive(false);
					levelUpArrow.SetActive(false);
					characterButton.SetActive(false);
					characterWindow.buttonIntro = false;
					lockPlayer = false;
					characterWindow.potionsGo.SetActive(true);
					characterWindow.skillsShopGo.SetActive(false);
					characterWindow.levelUpGo.SetActive(true);
					potionsArrow.SetActive(false);
					potionsShopArrow.SetActive(false);
					characterWindow.goldGo.SetActive(true);
					mainPotions.potionsLocked = false;
					centerOldMan.SetActive(true);
					petOldMan.SetActive(false);
					
					storyStep = 252f;
					
				}
				//check for fairy at the end
				if(File.Exists(persistentDataPath + "/FatKilled")){
						// The fairy check does not depend on storyStep or on any other marker.
						fairyGo.SetActive(true);
				}
				
				
				//refollow pet if saved
				if(File.Exists(persistentDataPath + "/followingPet")){
					// The saved value picks which pet follows: 1, 2 or 3. Any other value,
					// including 0, leaves every pet still.
					FileStream file = File.Open(persistentDataPath + "/followingPet", FileMode.Open);
					// ReadSavedInt can throw on a malformed file; the stream is then left open,
					// because the Close call below is not reached.
					followPetNumber = ReadSavedInt(file);
					// The saved number is stored both on this component and in globalControll. The
					// arena block below reads globalControll.followPetNumber and may change it to
					// 0 or 1.
					if(globalControll != null){
						globalControll.followPetNumber = followPetNumber;
					}
					// Each pet is null-checked before use, so a missing pet with a matching saved
					// number is skipped without effect.
					if(followPetNumber == 1){
						if(pet_1 != null){
							pet_1.followPlayer = true;
						}
					}
					else if(followPetNumber == 2){
						if(pet_2 != null){
							pet_2.followPlayer = true;
						}
					}
					else if(followPetNumber == 3){
						if(pet_3 != null){
							pet_3.followPlayer = true;
						}
					}
					// Closing the stream here also ends the BinaryReader that ReadSavedInt built
					// on it.
					file.Close();
				}
				
				
				//story check for arena
				if(File.Exists(persistentDataPath + "/followingPet")
				&& File.Exists(persistentDataPath + "/arenaIntroDone")
				&& File.Exists(persistentDataPath + "/arenaRecord")
				&& !File.Exists(persistentDataPath + "/arenaPetDone")){
					// Until the second pet is earned, its normal object is hidden and the reward
					// scene decides what is shown.
					if(!File.Exists(persistentDataPath + "/pet_2_Done")){
						// This runs only when followingPet, arenaIntroDone and arenaRecord exist
						// and arenaPetDone does not. Until pet_2_Done exists, the second pet's
						// object stays hidden.
						pet_2.gameObject.SetActive(false);
						// globalControll is dereferenced here without a null check, so this block
						// relies on it being found earlier; the enclosing check guarantees that.
						if(!File.Exists(persistentDataPath + "/arenePetPart_1")
						&& globalControll.exitArena){
							// Only opened when no part-one marker exists and the player has just
							// left the arena; both conditions must hold or the reward scene is not
							// considered.
							FileStream file = File.Open(persistentDataPath + "/arenaRecord", FileMode.Open);
							// A stored record of 10 or more starts the arena pet reward scene; a
							// record of 9 or less leaves the arena guy in his normal state.
							if(ReadSavedInt(file) >= 10){
								// A record of 12, for example, passes the 10 check. The player is
								// then put at the arena exit, the arena guy is mirrored with a
								// negative x scale, travel is turned off and the reward object is
								// shown. A record of 9 only closes the file.
								arenaGuyGO.GetComponent<EntityRenderer>().SortingOrder = 1;
								playerMenu.mouseClickPos = arenaExitPos.position;
								playerMenu.transform.position = arenaExitPos.position;
								arenaGuyFlipGO.transform.localScale = new Vector3(-1f, 1f, 1f);
								
								// The sorting order is first set to 1 and then to 5 with nothing
								// in between, so 5 is the value that remains.
								arenaGuyGO.GetComponent<EntityRenderer>().SortingOrder = 5;
								fastTravel.travelEnabled = false;
								// Only pets 1 and 3 can be following at this point. Setting
								// globalControll.followPetNumber to 0 then marks that no pet
								// follows, while this component's followPetNumber keeps the saved
								// value.
								if(globalControll.followPetNumber == 1){
									pet_1.followPlayer = false;
								}
								else if(globalControll.followPetNumber == 3){
									pet_3.followPlayer = false;
								}
								globalControll.followPetNumber = 0;
								swampFailedTheme.SetActive(false);
								mainTheme.SetActive(false);
								// Locking the player and turning off both themes leaves the reward
								// scene in control of movement and music.
								lockPlayer = true;
								arenaPetRewardGO.SetActive(true);
								getSecondPet = true;
							}
							// The file is closed after the single read, whether or not the reward
							// scene started.
							file.Close();
						}
						else if(File.Exists(persistentDataPath + "/arenePetPart_1")){
							// While part one is pending, a saved follower number of 2 is turned
							// into 1, since the second pet is not yet owned.
							if(globalControll.followPetNumber == 2){
								globalControll.followPetNumber = 1;
							}
							// The scene only moves on when the player has at least one cookie;
							// with none, arenaPetStoryStep stays at 10.
							if(globalControll.cookies > 0){
								// Returning straight from the arena puts the player at the arena
								// guy and sets step 11. Any other entry keeps the player's spawn
								// and resumes at step 22.
								if(globalControll.exitArena){
									// Same setup as the first-time branch, but the player is then
									// moved on to arenaGuyTalkPos_2. The arena exit position set
									// two lines earlier is overwritten, and the scene resumes at
									// step 11.
									arenaGuyGO.GetComponent<EntityRenderer>().SortingOrder = 1;
									playerMenu.mouseClickPos = arenaExitPos.position;
									playerMenu.transform.position = arenaExitPos.position;
									arenaGuyFlipGO.transform.localScale = new Vector3(-1f, 1f, 1f);
									
									arenaGuyGO.GetComponent<EntityRenderer>().SortingOrder = 5;
									fastTravel.travelEnabled = false;
									if(globalControll.followPetNumber == 1){
										pet_1.followPlayer = false;
									}
									else if(globalControll.followPetNumber == 3){
										pet_3.followPlayer = false;
									}
									globalControll.followPetNumber = 0;
									playerMenu.mouseClickPos = arenaGuyTalkPos_2.position;
									playerMenu.transform.position = arenaGuyTalkPos_2.position;
									// The reward pet follows the player for this step, and its
									// cookie's child AudioSource is turned on.
									arenaPetReward.followPlayer = true;
									// Each theme is turned off only if it is active. The arena guy
									// theme is then switched on if it is not already playing.
									if(swampFailedTheme.activeSelf){
										swampFailedTheme.SetActive(false);
									}
									if(mainTheme.activeSelf){
										mainTheme.SetActive(false);
									}
									lockPlayer = true;
									arenaPetRewardGO.SetActive(true);
									getSecondPet = true;
									arenaPetStoryStep = 11;
									arenaPetCookie.GetComponentInChildren<AudioSource>().enabled = true;
									if(!arenaGuyTheme.activeSelf){
										arenaGuyTheme.SetActive(true);
									}
								}
								else{
									// On this path the player is not moved or locked and the
									// themes are left alone. Only the arena guy and the reward
									// object are set up, at step 22.
									arenaGuyGO.GetComponent<EntityRenderer>().SortingOrder = 1;
									arenaGuyFlipGO.transform.localScale = new Vector3(-1f, 1f, 1f);
									arenaGuyGO.GetComponent<EntityRenderer>().SortingOrder = 5;
									arenaPetRewardGO.SetActive(true);
									getSecondPet = true;
									arenaPetCookie.GetComponentInChildren<AudioSource>().enabled = true;
									arenaPetStoryStep = 22;
								}
							}
							else{
								arenaPetStoryStep = 10;
							}
						}
					}
					else{
						// Once pet_2_Done exists, the reward object is hidden and the real second
						// pet is shown in its place.
						arenaPetReward.gameObject.SetActive(false);
						pet_2.gameObject.SetActive(true);
					}
				}
				
				
				// pedoPetGO is shown from the part-one marker until pet_3_Done exists, regardless
				// of storyStep or the arena block.
				if(File.Exists(persistentDataPath + "/pedoPetPart_1")
				&& !File.Exists(persistentDataPath + "/pet_3_Done")){
					pedoPetGO.SetActive(true);
				}
				
				// Without the bank marker, and with the story before step 33, the bank stays
				// closed even if an earlier block opened it.
				if(!bankGuy
				&& storyStep < 33f){
					// For example, a save with only hint_1_done reaches step 8, so both bank flags
					// end false. With BankGuy present, bankGuy is true and this check is skipped
					// at any step.
					handleMenus.bankEnabled = false;
					handleMenus.bankGuyEnabled = false;
				}
				// The player is only moved for story steps past 7. Earlier steps keep the scene's
				// default position.
				if(storyStep > 7){
					// Exactly one exit flag chooses the entrance; with none set, the player starts
					// at spawn. If several flags are set, no branch matches and the player keeps
					// the default position.
					if(globalControll.exitDungeon && !globalControll.exitArena && !globalControll.exitCowLevel){
						// Returning from the dungeon places the player at exitPos. Both the click
						// target and the transform are set, so the player does not walk back
						// toward an old target.
						playerMenu.mouseClickPos = exitPos.position;
						playerMenu.transform.position = exitPos.position;
					}
					else if(!globalControll.exitDungeon && !globalControll.exitArena && !globalControll.exitCowLevel){
						// No exit flag set means a normal entry, and the player starts at
						// spawnPos.
						playerMenu.mouseClickPos = spawnPos.position;
						playerMenu.transform.position = spawnPos.position;
					}
					else if(!globalControll.exitDungeon && globalControll.exitArena && !globalControll.exitCowLevel){
						// An arena return places the player at arenaExitPos. This runs after the
						// arena block, so the position set here is the final one.
						playerMenu.mouseClickPos = arenaExitPos.position;
						playerMenu.transform.position = arenaExitPos.position;
					}
					else if(globalControll.exitCowLevel && !globalControll.exitDungeon && !globalControll.exitArena){
						// A cow level return places the player at cowExitPos.
						playerMenu.mouseClickPos = cowExitPos.position;
						playerMenu.transform.position = cowExitPos.position;
					}
				}
			}
		}
	}
}
