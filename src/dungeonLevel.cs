/*
 * Every 0.1 seconds writes the current dungeon position to a UI text as "dungeonNumber -
 * dungeonLevel/total". The total is dungeonNumber / 2 + 2 in integer division, except for dungeon
 * 1, which shows /3. Dungeons 9 and 14 show ??? until their boss-kill file exists, and also while
 * in that boss's scene. The Arena scene shows the wave counter, crack dungeons show localized text
 * 331, and nothing changes without a GlobalControll.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class dungeonLevel : MonoBehaviour {

	public Text dungeonLevelText;

	GlobalControll globalControll;
	public Arena arena;

	SelectLanguage languageManager;

	string persistentDataPath;

	void Start () {

		persistentDataPath = Application.persistentDataPath;

		if (!globalControll) {
			if (GameObject.FindGameObjectWithTag ("GlobalControll")) {
				globalControll = GameObject.FindGameObjectWithTag ("GlobalControll").GetComponent<GlobalControll> ();
			}
		}
			
		if (!languageManager) {
			if (GameObject.FindGameObjectWithTag ("Language")) {
				languageManager = GameObject.FindGameObjectWithTag ("Language").GetComponent<SelectLanguage> ();
			}
		}

		InvokeRepeating ("DoUpdate", 0.1f, 0.1f);

	}
	
	void DoUpdate () {

		if (globalControll) {

			if (!globalControll.crackDungeon) {

				if (SceneManager.GetActiveScene ().name != "Arena") {

					// The formula would give 1 / 2 + 2 = 2 for dungeon 1, so its total is written
					// as a fixed 3.
					if (globalControll.dungeonNumber == 1) {
						if (globalControll.firstRun) {
							dungeonLevelText.text = globalControll.dungeonNumber + " - " + globalControll.dungeonLevel + "/3";
						} else {
							dungeonLevelText.text = globalControll.dungeonNumber + " - " + globalControll.dungeonLevel + "/3";
						}

					} else if (globalControll.dungeonNumber == 6) {
						// Worked example: dungeon 6, level 2 gives 6 / 2 + 2 = 5, so the text
						// reads "6 - 2/5".
						dungeonLevelText.text = globalControll.dungeonNumber + " - " + globalControll.dungeonLevel + "/" + (globalControll.dungeonNumber / 2 + 2);

					} else if (globalControll.dungeonNumber == 9) {

						// Dungeon 9 shows its level only after the occtoKilled file exists, and
						// never inside the OcctoBoss scene.
						if (System.IO.File.Exists (persistentDataPath + "/occtoKilled")) {
							if (SceneManager.GetActiveScene ().name != "OcctoBoss") {
								dungeonLevelText.text = globalControll.dungeonNumber + " - " + globalControll.dungeonLevel + "/" + (globalControll.dungeonNumber / 2 + 2);
							} else {
								dungeonLevelText.text = "???";
							}
						} else {
							dungeonLevelText.text = "???";
						}

					} else if (globalControll.dungeonNumber == 14) {
						
						// Dungeon 14 works the same way, using the FatKilled file and the FatBoss
						// scene.
						if (System.IO.File.Exists (persistentDataPath + "/FatKilled")) {
							if (SceneManager.GetActiveScene ().name != "FatBoss") {
								dungeonLevelText.text = globalControll.dungeonNumber + " - " + globalControll.dungeonLevel + "/" + (globalControll.dungeonNumber / 2 + 2);
							} else {
								dungeonLevelText.text = "???";
							}
						} else {
							dungeonLevelText.text = "???";
						}
					} else {

						// Integer division rounds down; for example, dungeon 7 gives 7 / 2 + 2 =
						// 5.
						dungeonLevelText.text = globalControll.dungeonNumber + " - " + globalControll.dungeonLevel + "/" + (globalControll.dungeonNumber / 2 + 2);
					
					}

					// These scene checks run after the number text is set, so CowLevel and EndBoss
					// override whatever was written above.
					if (SceneManager.GetActiveScene ().name == "CowLevel") {
						dungeonLevelText.text = languageManager.GetText (454);
					}

					if (SceneManager.GetActiveScene ().name == "EndBoss") {
						dungeonLevelText.text = "ENDBOSS";
					}

				} else {

					// Without an assigned arena, the text keeps its previous value in the Arena
					// scene.
					if (arena) {
						dungeonLevelText.text = arena.waveCounter.ToString ();
					}
				}
			} else {
				dungeonLevelText.text = languageManager.GetText (331);
			}
		}

	}
}
