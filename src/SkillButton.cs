/*
 * Runs the skill-upgrade panel for the four skills stored on GlobalControll: swirlAttack, heal,
 * shield and heavyAttack. The selected skill is the index activeButton, 0 to 3. Start finds the
 * shared objects by tag and then calls DoUpdate once, then every 0.1 seconds. Each pass refreshes
 * the active flags, level labels, highlight, description, price and visibility from player level,
 * story step, a "churchman" file and distance to the churchman. SetActiveButton changes the
 * selection. Upgrade spends gold, raises the level and saves through SavePlayerSkills, so DoUpdate
 * and Upgrade both write the same GlobalControll skill state.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class SkillButton : MonoBehaviour
{
	public HandleMenus handleMenus;
	public Transform churchmanTrans, playerTrans, priestTrans, priestTrans_2, shopTrans, smithTrans;
	private Vector3 priestPos;
	/// <summary>
	/// Index of the selected skill: 0 swirlAttack, 1 heal, 2 shield, 3 heavyAttack. SetActiveButton
	/// sets it, and DoUpdate resets it to 0 whenever the character window is closed.
	/// </summary>
	public int activeButton;
	public Text upgradeButtonText;
	GlobalControll globalControll;
	public PoolObject reviveEffect;
	public GameObject skillShopButton;
	public StoryTeller storyTeller;
	public Text skillText, valueText;
	public Image valueBG;
	public GameObject upgradeParticles;
	/// <summary>
	/// Only the first three skills have a level label; heavyAttack has just a needed-level label.
	/// </summary>
	public Text skill_1_Level, skill_2_Level, skill_3_Level, skill_1_Needed_Level, skill_2_Needed_Level, skill_3_Needed_Level, skill_4_Needed_Level, upgradeCost;
	public GameObject upgradeGo;
	/// <summary>
	/// The image_n icons swap between the selected and nonSelected sprites. The dark_image_n
	/// overlays are only ever disabled here, once their skill counts as active.
	/// </summary>
	public Image image_1, image_2, image_3, image_4, dark_image_1, dark_image_2, dark_image_3, dark_image_4;
	/// <summary>
	/// Spawn point for the upgrade particles: the upgraded skill's icon position with z replaced by
	/// 10.
	/// </summary>
	private Vector3 particlePosOffset;
	public Sprite nonSelected, selected;
	SelectLanguage languageManager;
	Message message;
	
	void Start ()
	{
		// priestPos comes from priestTrans_2 when a "swampFailed" file exists in persistent data,
		// otherwise from priestTrans.
		if (File.Exists (Application.persistentDataPath + "/swampFailed")) {
			priestPos = priestTrans_2.position;
		} else {
			priestPos = priestTrans.position;
		}

		// Each reference is looked up by tag only when the inspector left it empty. If no object
		// carries the tag, the field stays null.
		if (!message) {
			if (GameObject.FindGameObjectWithTag ("Message"))
				message = GameObject.FindGameObjectWithTag ("Message").GetComponent<Message>();
		}

		if (!languageManager) {
			if (GameObject.FindGameObjectWithTag ("Language"))
				languageManager = GameObject.FindGameObjectWithTag ("Language").GetComponent<SelectLanguage>();
		}

		if (!globalControll) {
			if (GameObject.FindGameObjectWithTag ("GlobalControll"))
				globalControll = GameObject.FindGameObjectWithTag ("GlobalControll").GetComponent<GlobalControll> ();
		}

		// The revive effect is searched for only when the active scene is named "NewMain".
		if (!reviveEffect) {
			if (SceneManager.GetActiveScene ().name == "NewMain") {
				if (GameObject.FindGameObjectWithTag ("ReviveEffect"))
					reviveEffect = GameObject.FindGameObjectWithTag ("ReviveEffect").GetComponent<PoolObject> ();
			}
		}

		// This call fills the panel at once, because InvokeRepeating waits 0.5 seconds before its
		// first call and then repeats every 0.1 seconds.
		DoUpdate ();

		InvokeRepeating ("DoUpdate", 0.5f, 0.1f);
	}

	void DoUpdate ()
	{
		// Without GlobalControll the whole skill refresh is skipped, but the churchman distance
		// check at the end of DoUpdate still runs.
		if (globalControll) {
			if (!storyTeller.characterWindow.charWindowOpen) {
				activeButton = 0;
			}

			// Any skill with a level above 0 is marked active before the checks below. The "player
			// level too low" branch then clears it again. Example: heal level 2, neededLevel 5,
			// playerLevel 3 sets active to true here and back to false further down.
			if (globalControll.swirlAttack.level > 0) {
				globalControll.swirlAttack.active = true;
			}
			if (globalControll.heal.level > 0) {
				globalControll.heal.active = true;
			}
			if (globalControll.shield.level > 0) {
				globalControll.shield.active = true;
			}
			if (globalControll.heavyAttack.level > 0) {
				globalControll.heavyAttack.active = true;
			}
			// Before story step 106 the price panel is hidden on every pass. Further down it is
			// only re-shown when the step is at least 106, or when the churchman file exists for
			// skills 1 to 3.
			if (storyTeller.storyStep < 106) {
				upgradeCost.transform.parent.gameObject.SetActive (false);
			}

			// Each skill is in one of three states. If player level is below neededLevel, it is
			// locked and shows "LEVEL n". If the level is reached but the skill is not active, the
			// needed-level label switches to localized text. If it is active, the level number
			// shows, and the dark overlay and needed-level label are hidden. The button caption is
			// only changed for the currently selected skill.
			if (globalControll.playerLevel < globalControll.swirlAttack.neededLevel) {
				if (activeButton == 0) {
					upgradeButtonText.text = languageManager.GetText (351);
				}
				skill_1_Needed_Level.text = "LEVEL " + globalControll.swirlAttack.neededLevel.ToString ();
				globalControll.swirlAttack.active = false;
				skill_1_Level.enabled = false;
			} else if (globalControll.playerLevel >= globalControll.swirlAttack.neededLevel && !globalControll.swirlAttack.active) {
				skill_1_Level.enabled = false;
				skill_1_Needed_Level.text = languageManager.GetText(507);
				if (activeButton == 0) {
					upgradeButtonText.text = languageManager.GetText(508);
				}

			} else if (globalControll.playerLevel >= globalControll.swirlAttack.neededLevel && globalControll.swirlAttack.active) {
				if (activeButton == 0) {
					upgradeButtonText.text = languageManager.GetText (351);
				}
				skill_1_Level.enabled = true;
				dark_image_1.enabled = false;
				skill_1_Needed_Level.enabled = false;
				globalControll.swirlAttack.active = true;
				skill_1_Level.text = globalControll.swirlAttack.level.ToString ();
			}

			if (globalControll.playerLevel < globalControll.heal.neededLevel) {
				if (activeButton == 1) {
					upgradeButtonText.text = languageManager.GetText (351);
				}
				skill_2_Needed_Level.text = "LEVEL " + globalControll.heal.neededLevel.ToString ();
				globalControll.heal.active = false;
				skill_2_Level.enabled = false;
			} else if (globalControll.playerLevel >= globalControll.heal.neededLevel && !globalControll.heal.active) {
				skill_2_Level.enabled = false;
				skill_2_Needed_Level.text = languageManager.GetText(507);
				if (activeButton == 1) {
					upgradeButtonText.text = languageManager.GetText(508);
				}

			} else if (globalControll.heal.active) {
				if (activeButton == 1) {
					upgradeButtonText.text = languageManager.GetText (351);
				}
				skill_2_Level.enabled = true;
				dark_image_2.enabled = false;
				skill_2_Needed_Level.enabled = false;
				globalControll.heal.active = true;
				skill_2_Level.text = globalControll.heal.level.ToString ();
			}

			if (globalControll.playerLevel < globalControll.shield.neededLevel) {
				if (activeButton == 2) {
					upgradeButtonText.text = languageManager.GetText (351);
				}
				skill_3_Needed_Level.text = "LEVEL " + globalControll.shield.neededLevel.ToString ();
				globalControll.shield.active = false;
				skill_3_Level.enabled = false;
			} else if (globalControll.playerLevel >= globalControll.shield.neededLevel && !globalControll.shield.active) {
				skill_3_Level.enabled = false;
				skill_3_Needed_Level.text = languageManager.GetText(507);
				if (activeButton == 2) {
					upgradeButtonText.text = languageManager.GetText(508);
				}

			} else if (globalControll.shield.active) {
				if (activeButton == 2) {
					upgradeButtonText.text = languageManager.GetText (351);
				}
				skill_3_Level.enabled = true;
				dark_image_3.enabled = false;
				skill_3_Needed_Level.enabled = false;
				globalControll.shield.active = true;
				skill_3_Level.text = globalControll.shield.level.ToString ();
			}

			// heavyAttack has no level label, so its states change only the needed-level text and
			// the overlay.
			if (globalControll.playerLevel < globalControll.heavyAttack.neededLevel) {
				if (activeButton == 3) {
					upgradeButtonText.text = languageManager.GetText (351);
				}
				skill_4_Needed_Level.text = "LEVEL " + globalControll.heavyAttack.neededLevel.ToString ();
				globalControll.heavyAttack.active = false;
			} else if (globalControll.playerLevel >= globalControll.heavyAttack.neededLevel && !globalControll.heavyAttack.active) {
				skill_4_Needed_Level.text = languageManager.GetText(507);
				if (activeButton == 3) {
					upgradeButtonText.text = languageManager.GetText(508);
				}

			} else if (globalControll.heavyAttack.active) {
				if (activeButton == 3) {
					upgradeButtonText.text = languageManager.GetText (351);
				}
				dark_image_4.enabled = false;
				skill_4_Needed_Level.enabled = false;
				globalControll.heavyAttack.active = true;
			}

			// Level labels are rewritten on every pass whatever the state; a label stays invisible
			// while its Text component is disabled.
			skill_1_Level.text = globalControll.swirlAttack.level.ToString ();
			skill_2_Level.text = globalControll.heal.level.ToString ();
			skill_3_Level.text = globalControll.shield.level.ToString ();

			// Only the selected skill's branch runs. It sets panel visibility, the upgradeGo
			// button, the sprite highlight, the description, the value line and the price.
			if (activeButton == 0) {
				// For swirlAttack the details are hidden only when the level is too low and the
				// churchman file exists. Otherwise they are shown, with the price panel still
				// waiting for story step 106.
				if (globalControll.playerLevel < globalControll.swirlAttack.neededLevel && File.Exists (Application.persistentDataPath + "/churchman")) {
					if (upgradeCost.transform.parent.gameObject.activeSelf) {
						upgradeCost.transform.parent.gameObject.SetActive (false);
					}

					if (valueBG.enabled) {
						valueBG.enabled = false;
					}

					if (skillShopButton.activeSelf) {
						skillShopButton.SetActive (false);
					}

					if (valueText.enabled) {
						valueText.enabled = false;
					}
				} else {
					if (!upgradeCost.transform.parent.gameObject.activeSelf) {
						if (storyTeller.storyStep >= 106) {
							upgradeCost.transform.parent.gameObject.SetActive (true);
						}
					}


					if (!valueBG.enabled) {
						valueBG.enabled = true;
					}

					if (!skillShopButton.activeSelf) {
						skillShopButton.SetActive (true);
					}

					if (!valueText.enabled) {
						valueText.enabled = true;
					}
				}

				// With the churchman file present and churchmanActive true, valueBG's object
				// follows whether swirlAttack is active, and upgradeGo follows the level
				// requirement and churchman distance. Without the file, upgradeGo is forced off
				// only before story step 96.
				if (storyTeller) {
					if (File.Exists (Application.persistentDataPath + "/churchman")) {
						if (storyTeller.churchmanActive) {
							if (!globalControll.swirlAttack.active) {
								valueBG.gameObject.SetActive (false);
							} else {
								valueBG.gameObject.SetActive (true);
							}

							if (globalControll.playerLevel < globalControll.swirlAttack.neededLevel) {
								upgradeGo.SetActive (false);
							} else {
								upgradeGo.SetActive (true);
							}

							// The player must be within 3 world units of the churchman, or
							// handleMenus.tapFather must be true, for the upgrade button to stay
							// visible.
							if (Vector2.Distance (playerTrans.position, churchmanTrans.position) > 3 && !handleMenus.tapFather) {
								upgradeGo.SetActive (false);
							}
						}
					} else if (storyTeller.storyStep < 96) {
						upgradeGo.SetActive (false);
					}
				}


				
				image_1.sprite = selected;

				image_2.sprite = nonSelected;
				image_3.sprite = nonSelected;
				image_4.sprite = nonSelected;

				skillText.text = languageManager.GetText (337);
				valueText.text = languageManager.GetText (345) + " " + (int)globalControll.swirlAttack.power;
				// Displayed price is (int)(levelCost × (level + 1) × 3.5), the same expression
				// Upgrade charges. Example: levelCost 10 at level 1 gives 10 × 2 × 3.5 = 70.
				upgradeCost.text = ((int)(globalControll.swirlAttack.levelCost * ((globalControll.swirlAttack.level + 1) * 3.5f))).ToString ();

			} else if (activeButton == 1) {

				// Heal power is clamped to 100 for display. Once it reaches 100, the price panel
				// and upgradeGo are hidden and Upgrade refuses, so heal has a cap.
				float power = globalControll.heal.power;

				if (power > 100) {
					power = 100;
				}
				if (globalControll.playerLevel < globalControll.heal.neededLevel) {
					if (upgradeCost.transform.parent.gameObject.activeSelf) {
						if (storyTeller.storyStep >= 106 || File.Exists (Application.persistentDataPath + "/churchman")) {
							upgradeCost.transform.parent.gameObject.SetActive (false);
						}
					}

					if (valueBG.enabled) {
						valueBG.enabled = false;
					}

					if (skillShopButton.activeSelf) {
						skillShopButton.SetActive (false);
					}

					if (valueText.enabled) {
						valueText.enabled = false;
					}

				} else {
					if (!upgradeCost.transform.parent.gameObject.activeSelf) {
						if (power < 100) {
							if (storyTeller.storyStep >= 106 || File.Exists (Application.persistentDataPath + "/churchman")) {
								upgradeCost.transform.parent.gameObject.SetActive (true);
							}
						}
					}

					if (upgradeCost.transform.parent.gameObject.activeSelf) {
						if (power >= 100) {
							if (storyTeller.storyStep >= 106 || File.Exists (Application.persistentDataPath + "/churchman")) {
								upgradeCost.transform.parent.gameObject.SetActive (false);
							}
						}
					}

					if (!valueBG.enabled) {
						valueBG.enabled = true;
					}

					if (!skillShopButton.activeSelf) {
						skillShopButton.SetActive (true);
					}

					if (!valueText.enabled) {
						valueText.enabled = true;
					}
				}

				if (storyTeller) {
					// Heal, shield and heavyAttack accept story step above 108 as well as the
					// churchman file. The swirlAttack branch checks only the file.
					if (storyTeller.storyStep > 108 || File.Exists (Application.persistentDataPath + "/churchman")) {
						if (storyTeller.churchmanActive) {
							if (globalControll.playerLevel < globalControll.heal.neededLevel) {
								upgradeGo.SetActive (false);
							} else if (power < 100) {
								upgradeGo.SetActive (true);
							} else {
								upgradeGo.SetActive (false);
							}
						}
					} else if (storyTeller.storyStep < 96) {
						upgradeGo.SetActive (false);
					}
				}
				
				
				image_1.sprite = nonSelected;

				image_2.sprite = selected;
				image_3.sprite = nonSelected;
				image_4.sprite = nonSelected;
				
				skillText.text = languageManager.GetText (338);

				if (power > 100) {
					power = 100;
				}	

				// "F1" shows one decimal place, e.g. a power of 37.46 displays as 37.5.
				valueText.text = languageManager.GetText (346) + " " + power.ToString ("F1") + languageManager.GetText (347);
				// Heal and shield prices use a factor of 3: levelCost 8 at level 2 gives 8 × 3 × 3
				// = 72.
				upgradeCost.text = ((int)(globalControll.heal.levelCost * ((globalControll.heal.level + 1) * 3))).ToString ();

			} else if (activeButton == 2) {
				if (globalControll.playerLevel < globalControll.shield.neededLevel) {
					if (upgradeCost.transform.parent.gameObject.activeSelf) {
						if (storyTeller.storyStep >= 106 || File.Exists (Application.persistentDataPath + "/churchman")) {
							upgradeCost.transform.parent.gameObject.SetActive (false);
						}
					}

					if (valueBG.enabled) {
						valueBG.enabled = false;
					}
					
					if (valueText.enabled) {
						valueText.enabled = false;
					}

					if (skillShopButton.activeSelf) {
						skillShopButton.SetActive (false);
					}
				} else {
					if (!upgradeCost.transform.parent.gameObject.activeSelf) {
						if (storyTeller.storyStep >= 106 || File.Exists (Application.persistentDataPath + "/churchman")) {
							upgradeCost.transform.parent.gameObject.SetActive (true);
						}
					}
					if (!valueBG.enabled) {
						valueBG.enabled = true;
					}
					if (!valueText.enabled) {
						valueText.enabled = true;
					}

					if (!skillShopButton.activeSelf) {
						skillShopButton.SetActive (true);
					}
				}

				if (storyTeller) {
					if (storyTeller.storyStep > 108 || File.Exists (Application.persistentDataPath + "/churchman")) {
						if (storyTeller.churchmanActive) {
							if (globalControll.playerLevel < globalControll.shield.neededLevel) {
								upgradeGo.SetActive (false);
							} else {
								upgradeGo.SetActive (true);
							}
						}
					} else if (storyTeller.storyStep < 96) {
						upgradeGo.SetActive (false);
					}
				}			
				
				image_1.sprite = nonSelected;
				
				image_2.sprite = nonSelected;
				image_3.sprite = selected;
				image_4.sprite = nonSelected;
				
				skillText.text = languageManager.GetText (339);
				valueText.text =  languageManager.GetText (348) + " " + (int)globalControll.shield.power + " " + languageManager.GetText (349);
				upgradeCost.text = ((int)(globalControll.shield.levelCost * ((globalControll.shield.level + 1) * 3))).ToString ();

			} else if (activeButton == 3) {
				// For heavyAttack the value line is hidden while it is locked or still at level 0.
				// The upgrade button is offered only at level 0, so in this panel it is a one-time
				// purchase.
				if (globalControll.playerLevel < globalControll.heavyAttack.neededLevel) {

					if (valueBG.enabled) {
						valueBG.enabled = false;
					}
					
					if (skillShopButton.activeSelf) {
						skillShopButton.SetActive (false);
					}
					
					if (valueText.enabled) {
						valueText.enabled = false;
					}

				} else if (globalControll.heavyAttack.level == 0) {
					if (valueBG.enabled) {
						valueBG.enabled = false;
					}

					if (valueText.enabled) {
						valueText.enabled = false;
					}

					if (globalControll.heavyAttack.active && globalControll.playerLevel < globalControll.heavyAttack.neededLevel) {
						if (skillShopButton.activeSelf) {
							skillShopButton.SetActive (false);
						}
					}
				}

				if (storyTeller) {
					if (storyTeller.storyStep > 108 || File.Exists (Application.persistentDataPath + "/churchman")) {
						if (storyTeller.churchmanActive) {
							if (globalControll.playerLevel < globalControll.heavyAttack.neededLevel) {
								upgradeGo.SetActive (false);
							} else if (globalControll.heavyAttack.level == 0) {
								upgradeGo.SetActive (true);
							} else {
								upgradeGo.SetActive (false);
							}
						}
					} else if (storyTeller.storyStep < 96) {
						upgradeGo.SetActive (false);
					}
				}			
				
				
				image_1.sprite = nonSelected;
				image_2.sprite = nonSelected;
				image_3.sprite = nonSelected;
				image_4.sprite = selected;
				
				skillText.text = languageManager.GetText (340);
				// heavyAttack has no value line, so the text is cleared rather than left from
				// another skill.
				valueText.text = string.Empty;
				if (globalControll.heavyAttack.level == 0) {
					// Shown price: ×3, as Upgrade charges; levelCost 10 at level 0 displays 30.
					upgradeCost.text = ((int)(globalControll.heavyAttack.levelCost * ((globalControll.heavyAttack.level + 1) * 3))).ToString ();
				} else {
					// After the one purchase, the value background and shop button are hidden for
					// this skill.
					valueBG.enabled = false;
					skillShopButton.SetActive (false);
				}
			}
		}


		// This runs even when GlobalControll is missing. Leaving the churchman's 3-unit range
		// without tapFather hides upgradeGo, and hides the price panel when story step is at least
		// 106 or the churchman file exists.
		if (Vector2.Distance (playerTrans.position, churchmanTrans.position) > 3 && !handleMenus.tapFather) {
			if (upgradeCost.transform.parent.gameObject.activeSelf) {
				if (storyTeller.storyStep >= 106 || File.Exists (Application.persistentDataPath + "/churchman")) {
					upgradeCost.transform.parent.gameObject.SetActive (false);
				}
			}

			if (upgradeGo.activeSelf) {
				upgradeGo.SetActive (false);
			}
		}
	}

	/// <summary>
	/// The selection is ignored until story step exceeds 108 or the churchman file exists. The
	/// number is not range-checked; a value outside 0 to 3 matches no branch in DoUpdate or
	/// Upgrade.
	/// </summary>
	public void SetActiveButton (int number)
	{
		if (storyTeller.storyStep > 108 || File.Exists (Application.persistentDataPath + "/churchman")) {
			activeButton = number;
		}
	}

	/// <summary>
	/// Acts on activeButton. A skill whose neededLevel exceeds the player level is skipped
	/// silently. With enough gold, Upgrade deducts the same price DoUpdate shows, increments the
	/// level, saves it, marks the skill active and spawns particles at its icon. Otherwise it shows
	/// one of four random localized messages.
	/// </summary>
	public void Upgrade ()
	{
		if (activeButton == 0) {
			if (globalControll.playerLevel >= globalControll.swirlAttack.neededLevel) {
				// The cast truncates the fractional price: levelCost 3 at level 0 gives 3 × 1 ×
				// 3.5 = 10.5, so both the check and the charge use 10.
				if (globalControll.playerGold >= (int)(globalControll.swirlAttack.levelCost * ((globalControll.swirlAttack.level + 1) * 3.5f))) {
					globalControll.playerGold -= (int)(globalControll.swirlAttack.levelCost * ((globalControll.swirlAttack.level + 1) * 3.5f));
					globalControll.swirlAttack.level++;
					// SavePlayerSkills receives activeButton, so the index passed matches the
					// skill just raised.
					globalControll.SavePlayerSkills (activeButton);
					globalControll.swirlAttack.active = true;

					particlePosOffset = image_1.transform.position;
					particlePosOffset.z = 10;
					Instantiate (upgradeParticles, particlePosOffset, Quaternion.identity);
				} else {
					// Integer Random.Range excludes its upper bound, giving 0 to 3, so exactly one
					// of the four messages is picked.
					int rand = UnityEngine.Random.Range (0, 4);
					if (rand == 0) {
						message.setMessage (languageManager.GetText (391), false, false);
					} else if (rand == 1) {
						message.setMessage (languageManager.GetText (392), false, false);
					} else if (rand == 2) {
						message.setMessage (languageManager.GetText (393), false, false);
					} else if (rand == 3) {
						message.setMessage (languageManager.GetText (394), false, false);
					}
				}
			}
		} else if (activeButton == 1) {
			if (globalControll.playerLevel >= globalControll.heal.neededLevel) {
				
				float power = globalControll.heal.power;
				
				
				if (power > 100) {
					power = 100;
				}				
				
				// Heal stops accepting upgrades once its power reaches 100, matching the panel
				// hiding its price.
				if (power < 100) {
					if (globalControll.playerGold >= globalControll.heal.levelCost * ((globalControll.heal.level + 1) * 3)) {			
				
						globalControll.playerGold -= globalControll.heal.levelCost * ((globalControll.heal.level + 1) * 3);
						globalControll.heal.level++;
						globalControll.SavePlayerSkills (activeButton);
						globalControll.heal.active = true;
						
						particlePosOffset = image_2.transform.position;
						particlePosOffset.z = 10;
						Instantiate (upgradeParticles, particlePosOffset, Quaternion.identity);
						

					} else {
						int rand = UnityEngine.Random.Range (0, 4);
						if (rand == 0) {
							message.setMessage (languageManager.GetText (391), false, false);
						} else if (rand == 1) {
							message.setMessage (languageManager.GetText (392), false, false);
						} else if (rand == 2) {
							message.setMessage (languageManager.GetText (393), false, false);
						} else if (rand == 3) {
							message.setMessage (languageManager.GetText (394), false, false);
						}
					}
				}
			}
		} else if (activeButton == 2) {
			if (globalControll.playerLevel >= globalControll.shield.neededLevel) {
				if (globalControll.playerGold >= globalControll.shield.levelCost * ((globalControll.shield.level + 1) * 3)) {			
			
					globalControll.playerGold -= globalControll.shield.levelCost * ((globalControll.shield.level + 1) * 3);
					globalControll.shield.level++;
					globalControll.SavePlayerSkills (activeButton);
					globalControll.shield.active = true;

					particlePosOffset = image_3.transform.position;
					particlePosOffset.z = 10;
					Instantiate (upgradeParticles, particlePosOffset, Quaternion.identity);

				} else {
					int rand = UnityEngine.Random.Range (0, 4);
					if (rand == 0) {
						message.setMessage (languageManager.GetText (391), false, false);
					} else if (rand == 1) {
						message.setMessage (languageManager.GetText (392), false, false);
					} else if (rand == 2) {
						message.setMessage (languageManager.GetText (393), false, false);
					} else if (rand == 3) {
						message.setMessage (languageManager.GetText (394), false, false);
					}
				}
			}			
		} else if (activeButton == 3) {
			if (globalControll.playerLevel >= globalControll.heavyAttack.neededLevel) {
				// The charge here is levelCost × (level + 1) × 3, the price DoUpdate displays.
				if (globalControll.playerGold >= globalControll.heavyAttack.levelCost * ((globalControll.heavyAttack.level + 1) * 3)) {
					globalControll.heavyAttack.active = true;
				
					globalControll.playerGold -= globalControll.heavyAttack.levelCost * ((globalControll.heavyAttack.level + 1) * 3);
					globalControll.heavyAttack.level++;
					globalControll.SavePlayerSkills (activeButton);

					particlePosOffset = image_4.transform.position;
					particlePosOffset.z = 10;
					Instantiate (upgradeParticles, particlePosOffset, Quaternion.identity);

				} else {
					int rand = UnityEngine.Random.Range (0, 4);
					if (rand == 0) {
						message.setMessage (languageManager.GetText (391), false, false);
					} else if (rand == 1) {
						message.setMessage (languageManager.GetText (392), false, false);
					} else if (rand == 2) {
						message.setMessage (languageManager.GetText (393), false, false);
					} else if (rand == 3) {
						message.setMessage (languageManager.GetText (394), false, false);
					}
				}
			}
		}
	}
}
