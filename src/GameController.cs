/*
 * Runs one dungeon-style scene. At start it copies the player's health, gold, gems and dungeon
 * number from the object tagged GlobalControll, reads the cleared-dungeon counter from a save file
 * and starts DoUpdate on a 0.02 s repeat. DoUpdate waits until room generation settles, which
 * means currentRooms reaches maxRooms; it lowers maxRooms if growth stalls. It then turns one
 * tagged object into a gate, another into a key and, on late floors of dungeons 12, 15 and 18, a
 * third into a rune, and it writes the local gold and gems back into GlobalControll. Update hides
 * or shows the top and bottom interface around locked-player phases and messages, and once
 * exitLevel is set it fades out and calls LeaveLevel, which loads the next floor or returns to
 * NewMain after writing marker files under Application.persistentDataPath.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.IO; // gets used to check if file existst
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

public class GameController : MonoBehaviour {

	/// <summary>
	/// Seconds lockPlayer has been true. Update hides the interface once this passes 0.5, and
	/// zeroes it when the player is unlocked and an existing Message is hidden.
	/// </summary>
	private float interFaceTimer;
	/// <summary>
	/// Left unassigned, it is filled by a name search for "Top" in Start or Update;
	/// interfaceBottomGo works the same way with "Bottom".
	/// </summary>
	public GameObject interfaceTopGo;
	public GameObject interfaceBottomGo;

	/// <summary>
	/// Number of cleared dungeons. Start loads it from the cleanedDungeon file, and LeaveLevel
	/// increments it and rewrites that file.
	/// </summary>
	public int cleanedCounter;
	private bool cleanCounterSet=false;

	/// <summary>
	/// While true, DoUpdate skips both the rooms-ready handling and the gate, key and rune
	/// placement.
	/// </summary>
	public bool bossFight;

	[Header("LowQuality")]
	public bool lowQuality;
	public bool milkCanSet;
	private SelectLanguage languageManager;
	public AudioSource theme;

	public GameObject roomPrefab;
	public GameObject gatePrefab;
	/// <summary>
	/// The default of 1 is replaced in Start by GlobalControll's value when that object is found.
	/// </summary>
	public int dungeonNumber=1;

	/// <summary>
	/// Target room count. Start adds the dungeon number to the Inspector value in generated scenes,
	/// and DoUpdate lowers it to currentRooms when growth stalls; all "rooms ready" checks test
	/// currentRooms == maxRooms.
	/// </summary>
	public int maxRooms;
	public int currentRooms;
	public bool playerHaveKey;
	public bool lockPlayer;

	/// <summary>
	/// Filled with every object tagged "Object" on the tick the gate is placed; the key and rune
	/// are picked from this same array by index.
	/// </summary>
	public GameObject[] objects;

	/// <summary>
	/// Once true, Update starts the fade-out and calls LeaveLevel when no message is showing.
	/// </summary>
	public bool exitLevel=false;
	public GameObject faderGo;
	/// <summary>
	/// Stays true until the gate, key and any needed rune are placed; DoUpdate retries placement on
	/// every tick while it is true.
	/// </summary>
	private bool init=true;

	/// <summary>
	/// Lookup table: Start replaces each hand with the entry of the same type, so when two entries
	/// share a type, the later one wins.
	/// </summary>
	public Weapon[] weapons;
	public Weapon leftHand;
	public Weapon rightHand;

	/// <summary>
	/// Scratch values for the thousands ("K") format of the gold and gem counts.
	/// </summary>
	private float temp;
	private string tempString;

	/// <summary>
	/// none is the first value, so a Weapon whose type was never set counts as none.
	/// </summary>
	public enum TYPE{none,sword_1,shied_1}

	[System.Serializable]

	public class Weapon
	{
		public GameObject weaponImage;
		public TYPE type;				// dmg type like sword,mace,shotgun,etc.
		public int damage;				// damage value			//
		public int speed;				// attack speed value	// also used for upgrade values
		public int armor;               // armor value
	}

	// only lets the stored counter value through when reading the save file
	private sealed class CounterBinder : SerializationBinder
	{
		/// <summary>
		/// The formatter asks for each type named in the stream. Only System.Int32 is resolved; any
		/// other name throws SerializationException, and Start then stops before cleanedCounter is
		/// assigned.
		/// </summary>
		public override System.Type BindToType(string assemblyName, string typeName)
		{
			if (typeName == typeof(int).FullName) {
				return typeof(int);
			}
			throw new SerializationException ("Unexpected type in save file: " + typeName);
		}
	}

	public int playerGold;

	public int playerGems;

	public int playerHealth;



	public bool gateSet=false;	// used for the gate/key randomizer
	private int gateRand;		// the first box to get his script changed to a gate

	public bool keySet=false;	// get true if the key is set
	public bool runeSet=false;
	private int keyRand;		// object to get new script and becomes a key
	private int runeRand;

	public Text goldText;
	public Text gemsText;

	/// <summary>
	/// DoUpdate treats zero as all enemies killed once rooms are ready, and sets allEnemysKilled,
	/// which nothing here clears.
	/// </summary>
	public int enemys;



	private GlobalControll globalControll;

	public Message message;
	private bool allEnemysKilled=false;
	private bool killedEnemysMessageShown;
	/// <summary>
	/// Added to by Update after all enemies are killed, outside Pet, OcctoBoss, hint_1 and FatBoss;
	/// DoUpdate waits for it to pass 0.5 s before showing the all-killed message.
	/// </summary>
	private float killedTimer;

	public bool switchTheme;
	private string persistentDataPath;

	/// <summary>
	/// Seconds counted in a crack dungeon before the one-time message; it keeps growing while no
	/// Message is found.
	/// </summary>
	private float abyssMessageTimer;
	private bool abyssMsgSend;

	// room growth watch: the rooms counted last tick and how long the count has not grown
	private int lastRoomCount;
	private float roomGrowthTimer;
	// Use this for initialization
	void Start () {

		// get bottom if null
		if (!interfaceBottomGo) {
			// GameObject.Find returns only active objects, so this works only if Bottom is active
			// at start; Update repeats the search later.
			if (GameObject.Find ("Bottom")) {
				interfaceBottomGo = GameObject.Find ("Bottom");
			}
		}
		// get top if null
		if (!interfaceTopGo) {
			if (GameObject.Find ("Top")) {
				interfaceTopGo = GameObject.Find ("Top");
			}
		}

		// set language
		if (!languageManager && GameObject.FindGameObjectWithTag ("Language")) {
				languageManager = GameObject.FindGameObjectWithTag ("Language").GetComponent<SelectLanguage> ();
		}

		// get global controll if null
		if (!globalControll && GameObject.FindGameObjectWithTag ("GlobalControll")) {
			globalControll = GameObject.FindGameObjectWithTag ("GlobalControll").GetComponent<GlobalControll> ();
		}

		// Copies the persistent player state into local fields and the HUD; goldText must be
		// assigned, since it is written without a check.
		if (globalControll) {
			

			dungeonNumber = globalControll.dungeonNumber;

			playerHealth = globalControll.playerHealth;
			playerGold = globalControll.playerGold;
			playerGems = globalControll.diamonds;

			goldText.text = playerGold.ToString ();
			if (gemsText) {
				gemsText.text = playerGems.ToString ();
			}
			// On the first floor of a run, the inGame counters in GlobalControll are zeroed, so
			// they count only this run.
			if (globalControll.dungeonLevel == 1) {
				globalControll.inGameBatKilled = 0;
				globalControll.inGameGoldCollectet = 0;
				globalControll.inGameKeysColledcted = 0;
				globalControll.inGamePotionCollected = 0;
				globalControll.inGameSlimeKilled = 0;
				globalControll.inGameTreasureChestCollectet = 0;
				globalControll.inGameZombieKilled = 0;
			}
			// The listed fixed-layout scenes keep the Inspector maxRooms. In all others, an
			// Inspector value of 5 with dungeon 4 makes DoUpdate wait for 9 rooms.
			if (SceneManager.GetActiveScene ().name != "Pet") {
				if (SceneManager.GetActiveScene ().name != "Arena") {
					if (SceneManager.GetActiveScene ().name != "CowLevel") {
						if (SceneManager.GetActiveScene ().name != "EndBoss") {
							if (SceneManager.GetActiveScene ().name != "FatBoss") {
								if (SceneManager.GetActiveScene ().name != "FirstRun1_1") {
									if (SceneManager.GetActiveScene ().name != "FirstRun1_2") {
										if (SceneManager.GetActiveScene ().name != "hint_1") {
											if (SceneManager.GetActiveScene ().name != "OcctoBoss") {
												// The number of rooms to wait for grows with the
												// dungeon number. Both DoUpdate paths wait until
												// currentRooms reaches maxRooms; DoUpdate lowers
												// maxRooms when the growth ends early.
												maxRooms += globalControll.dungeonNumber;
											}

												
										}
									}
								}
							}
						}
					}
				}
			}
		}
		if (globalControll) {
			if (SceneManager.GetActiveScene ().name == "Dungeon") {
				globalControll.boss = false;
			}
		}

		// left/right hand weapon gets initialized from the weapons array
		for (int i = 0; i < weapons.Length; i++) {
			// A hand keeps its own object when no entry has its type.
			if (rightHand.type == weapons [i].type) {
				rightHand = weapons [i];
			}

			if (leftHand.type == weapons [i].type) {
				leftHand = weapons [i];
			}
		}



		// Reads the single int LeaveLevel writes; the binder rejects any other stored type.
		if (File.Exists(Application.persistentDataPath+"/cleanedDungeon")){
			BinaryFormatter bf = new BinaryFormatter();
			bf.Binder = new CounterBinder();
			FileStream file = File.Open(Application.persistentDataPath+"/cleanedDungeon",FileMode.Open);

			cleanedCounter=(int)bf.Deserialize(file);

			file.Close();
		}

		// The first call comes after 0.02 s, then one every 0.02 s; DoUpdate's growth timer counts
		// each call as 0.02 s.
		InvokeRepeating("DoUpdate", 0.02f, 0.02f);
	}
	
	// Update is called once per frame
	void Update () {

		if (globalControll) {
			// In a crack dungeon, language entry 541 is shown once after 5 s. While no Message
			// exists, the search repeats each frame and the timer keeps running, so the text
			// appears as soon as one is found.
			if (globalControll.crackDungeon && !abyssMsgSend) {
				
				abyssMessageTimer += Time.deltaTime;
				if (abyssMessageTimer > 5f) {
					if (message) {						
						message.setMessage (languageManager.GetText (541),false,false);
						abyssMsgSend = true;
					} else {
						if (GameObject.FindGameObjectWithTag ("Message")) {
							message = GameObject.FindGameObjectWithTag ("Message").GetComponent<Message> ();
						}
					}
				}
			}
					
		} else {
			if (!globalControll) {
				if (GameObject.FindGameObjectWithTag ("GlobalControll")) {
					globalControll = GameObject.FindGameObjectWithTag ("GlobalControll").GetComponent<GlobalControll> ();
				}
			}
		}

		// Hiding waits for 0.5 s of lock. A missing reference is looked up by name instead, so
		// hiding happens on a later frame.
		if (lockPlayer == true) {
			interFaceTimer += Time.deltaTime;

			if (interFaceTimer > 0.5f) {
				if (interfaceTopGo) {
					if (interfaceTopGo.activeSelf == true) {
						interfaceTopGo.SetActive (false);
					}
				} else {
					if (GameObject.Find ("Top")) {
						interfaceTopGo = GameObject.Find ("Top");
					}
				}
				if (interfaceBottomGo) {
					if (interfaceBottomGo.activeSelf == true) {
						interfaceBottomGo.SetActive (false);
					}
				} else {
					if (GameObject.Find ("Bottom")) {
						interfaceBottomGo = GameObject.Find ("Bottom");
					}
				}
			}
		} else if (message) {
			if (message.show == false) {
				if (interFaceTimer != 0) {
					interFaceTimer = 0f;
				}

				if (interfaceTopGo) {
					if (interfaceTopGo.activeSelf == false) {
						interfaceTopGo.SetActive (true);
					}
				} else {
					if (GameObject.Find ("Top")) {
						interfaceTopGo = GameObject.Find ("Top");
					}
				}
				if (interfaceBottomGo) {
					if (interfaceBottomGo.activeSelf == false) {
						interfaceBottomGo.SetActive (true);
					}
				} else {
					if (GameObject.Find ("Bottom")) {
						interfaceBottomGo = GameObject.Find ("Bottom");
					}
				}
			}
		}else if (GameObject.FindGameObjectWithTag("Message")){
			message = GameObject.FindGameObjectWithTag ("Message").GetComponent<Message> ();
		}

		// killedTimer starts only after allEnemysKilled, which gives DoUpdate its 0.5 s delay
		// before the message.
		if (allEnemysKilled == true) {
			if ((SceneManager.GetActiveScene ().name != "Pet") && (SceneManager.GetActiveScene ().name != "OcctoBoss") && (SceneManager.GetActiveScene ().name != "hint_1") && (SceneManager.GetActiveScene ().name != "FatBoss")) {
				if (killedEnemysMessageShown == false) {
					killedTimer += Time.deltaTime;
				}
			}
		}

		// The octopus boss only marks its dungeon complete; its closing message opens the exit.
		if (globalControll && globalControll.dungeonComplete && message && message.show && SceneManager.GetActiveScene ().name == "OcctoBoss") {
			exitLevel = true;
		}
		// The level is left once its exit is open and no message is up: fade, then LeaveLevel.
		if (exitLevel && globalControll && (!message || !message.show)) {
			// Setting fadeIn false starts the fade-out. LeaveLevel runs on the first frame the
			// fader's alpha reaches 1, and faderGo must be assigned.
			Fader fader = faderGo.GetComponent<Fader> ();
			fader.fadeIn = false;
			if (fader.faderColor.a >= 1f) {
				LeaveLevel ();
			}
		}
	}

	/// <summary>
	/// The next floor of the same dungeon (the first run goes FirstRun1_1, FirstRun1_2, hint_1), or
	/// after the last floor, a boss, the cow level or the crack the run is over: the dungeon's marker
	/// files, the exit flag as ExitGame sets it, and back to the town.
	/// </summary>
	void LeaveLevel () {
		string sceneName = SceneManager.GetActiveScene ().name;
		// the floor count dungeonLevel shows
		int floors = globalControll.dungeonNumber == 1 ? 3 : globalControll.dungeonNumber / 2 + 2;
		// Cleared before any scene load, so frames still running in this scene do not call
		// LeaveLevel again.
		exitLevel = false;
		if (sceneName == "FirstRun1_1" || sceneName == "FirstRun1_2" || (sceneName == "Dungeon" && !globalControll.crackDungeon && globalControll.dungeonLevel < floors)) {
			globalControll.dungeonLevel++;
			// Every next-floor load, the first-run ones included, raises dungeonLevel by one.
			SceneManager.LoadScene (sceneName == "FirstRun1_1" ? "FirstRun1_2" : sceneName == "FirstRun1_2" ? "hint_1" : "Dungeon");
			return;
		}
		// The first matching case wins: OcctoBoss, then any crack dungeon, then Dungeon or hint_1.
		// Each writes an empty marker file, and other scenes write none.
		if (sceneName == "OcctoBoss") {
			File.Create (Application.persistentDataPath + "/occtoKilled").Dispose ();
			// Cleared so that a later OcctoBoss visit does not open its exit as soon as a message
			// shows.
			globalControll.dungeonComplete = false;
		} else if (globalControll.crackDungeon) {
			File.Create (Application.persistentDataPath + "/crackDone").Dispose ();
		} else if (sceneName == "Dungeon" || sceneName == "hint_1") {
			// Dungeon_N unlocks the next dungeon; cleanedDungeon counts the dungeons cleared
			File.Create (Application.persistentDataPath + "/Dungeon_" + globalControll.dungeonNumber).Dispose ();
			// The whole file is rewritten with one int, the only type Start's binder accepts.
			cleanedCounter++;
			BinaryFormatter bf = new BinaryFormatter ();
			FileStream file = File.Create (Application.persistentDataPath + "/cleanedDungeon");
			bf.Serialize (file, cleanedCounter);
			file.Close ();
		}
		globalControll.exitArena = false;
		// CowLevel sets exitCowLevel, every other scene sets exitDungeon, and exitArena is always
		// cleared.
		globalControll.exitDungeon = sceneName != "CowLevel";
		globalControll.exitCowLevel = sceneName == "CowLevel";
		SceneManager.LoadScene ("NewMain");
	}

	private void DoUpdate(){
		// Each room builds 0.1 s after it appears; when the newest rooms' doors all met rooms the
		// growth ends below maxRooms, and the level goes on with the rooms there are.
		if (currentRooms < maxRooms) {
			// Worked: with maxRooms 10 and the count stuck at 7, the timer grows by 0.02 per
			// unchanged call and passes 0.5 after about 26 calls, and maxRooms becomes 7. Any
			// change in the count resets the timer.
			roomGrowthTimer = currentRooms != lastRoomCount ? 0f : roomGrowthTimer + 0.02f;
			lastRoomCount = currentRooms;
			if (roomGrowthTimer > 0.5f) {
				maxRooms = currentRooms;
			}
		}
		// Rooms-ready handling runs after 0.5 s, outside Arena and boss fights, and repeats on
		// every tick once the rooms are complete.
		if (SceneManager.GetActiveScene ().name != "Arena") {
			if (Time.timeSinceLevelLoad > 0.5f) {
				if (!bossFight) {
					if (currentRooms == maxRooms) {
						if (globalControll) {// saving the player state for continue load
							// Health is pushed to GlobalControll on every ready tick, so a scene
							// change carries the latest value.
							globalControll.playerHealth = playerHealth;
						}

				
					
						// activate the theme-music
						if (SceneManager.GetActiveScene ().name != "FatBoss") {
							if (theme) {
								theme.enabled = true;
							}
						} 
						// checking if the enemy count is 0
						if (enemys == 0) {
							allEnemysKilled = true;
						}

						// show the message for killing all enemys if it wasn't already done

						if (allEnemysKilled) {
							if (SceneManager.GetActiveScene ().name != "Pet") {
								if (SceneManager.GetActiveScene ().name != "OcctoBoss") {
									if (SceneManager.GetActiveScene ().name != "hint_1") {
										if (SceneManager.GetActiveScene ().name != "FatBoss") {
											if (SceneManager.GetActiveScene ().name != "EndBoss") {
												if (killedEnemysMessageShown == false) {
													// killedEnemysMessageShown is set even without a
													// language manager, so the message is skipped rather
													// than delayed; message must be assigned by now.
													if (killedTimer > 0.5f) {
														if (languageManager) {
															message.setMessage (languageManager.GetText (296), true, false);
														}
														killedEnemysMessageShown = true;
													}
												}
											}
										}
									}
								}
							}
						}
					}
				}
			}
		}

		// initialize to set the key/gate/runes 
		// the init will be true untill the needed sites arent set/open or you havent got them for open like the runes
		if (init) {
			// Placement starts after 0.3 s, earlier than the rooms-ready handling, and outside
			// Arena and CowLevel.
			if (SceneManager.GetActiveScene ().name != "Arena") {
				if (SceneManager.GetActiveScene ().name != "CowLevel") {
					if (Time.timeSinceLevelLoad > 0.3f) {
						if (!bossFight) {
							if (currentRooms == maxRooms) {

								if (theme) {
									theme.enabled = true;
								}



								// setting the gate
								if (gateSet == false) {
									if (SceneManager.GetActiveScene ().name != "Pet") {
										if (SceneManager.GetActiveScene ().name != "OcctoBoss") {
											if (SceneManager.GetActiveScene ().name != "hint_1") {
												if (SceneManager.GetActiveScene ().name != "First_Cockie") {
													if (SceneManager.GetActiveScene ().name != "FatBoss") {
														if (SceneManager.GetActiveScene ().name != "EndBoss") {
															if (gateSet == false) {
																// change into gate
																objects = GameObject.FindGameObjectsWithTag ("Object");
																gateRand = Random.Range (0, objects.Length);
																keyRand = gateRand;
																if (objects.Length != 0) {
																	if (objects [gateRand]) {
																		Instantiate (gatePrefab, objects [gateRand].transform.position, Quaternion.identity);
																		// The gate takes the object's position, and that
																		// object is destroyed; keyRand starts on the same
																		// index so the key must move away from it.
																		Destroy (objects [gateRand]);
																		gateSet = true;
																	}
																}
															}
														}
													}
												}
											}
										}
									}
								}

								// setting the key
								if (keySet == false) {
									// The key is also left out of FirstRun1_1 and FirstRun1_2,
									// where the gate is still placed.
									if (SceneManager.GetActiveScene ().name != "Pet") {
										if (SceneManager.GetActiveScene ().name != "OcctoBoss") {
											if (SceneManager.GetActiveScene ().name != "hint_1") {
												if (SceneManager.GetActiveScene ().name != "First_Cockie") {
													if (SceneManager.GetActiveScene ().name != "FatBoss") {
														if (SceneManager.GetActiveScene ().name != "EndBoss") {
															if (SceneManager.GetActiveScene ().name != "FirstRun1_1") {
																if (SceneManager.GetActiveScene ().name != "FirstRun1_2") {
																	if (keySet == false) {
																		// change into key
																		while (keyRand == gateRand && objects.Length > 1) {
																			keyRand = Random.Range (0, objects.Length);
																		}

																		runeRand = keyRand;
																		if (objects.Length > 1) {
																			if (objects [keyRand]) {
																				// Tagged objects must carry a LootObject. The key
																				// gets its key sprite and the name "Key".
																				LootObject lootObject = objects [keyRand].GetComponent<LootObject> ();
																				lootObject.type = LootObject.TYPE.key;
																				lootObject.sprite.sprite = lootObject.key;
																				lootObject.transform.name = "Key";
																				keySet = true;
																			}
																		}
																	}
																}
															}
														}
													}
												}
											}
										}
									}
								}



								if (globalControll) {
									// Worked: in dungeon 12, levels below 12/2+1 = 7 need only a
									// gate and key, while levels 7 and 8 of its 8 floors also need
									// a rune. Dungeon 15 needs one from level 8 of 9, and dungeon
									// 18 from level 10 of 11.
									if (globalControll.dungeonNumber != 12 && globalControll.dungeonNumber != 15 && globalControll.dungeonNumber != 18) {
										if (globalControll.dungeonNumber != 15) {
											if (globalControll.dungeonNumber != 18) {
												if (keySet == true && gateSet == true) {
													init = false;
												}
											}
										}
									} else if (globalControll.dungeonNumber == 12 || globalControll.dungeonNumber == 15 || globalControll.dungeonNumber == 18) {
										if (globalControll.dungeonLevel < (((globalControll.dungeonNumber) / 2) + 1)) {
											if (keySet == true && gateSet == true) {
												init = false;
											}
										} else {

											// setting the rune
											if (globalControll.dungeonNumber == 12) {
												// The rune is placed only while the Rune_1 marker
												// file is absent. When the file exists, init is
												// never cleared on these floors and the block runs
												// each tick without placing anything more.
												if (!File.Exists (Application.persistentDataPath + "/Rune_1")) {
													if (runeSet == false) {
														if (SceneManager.GetActiveScene ().name != "Pet") {
															if (SceneManager.GetActiveScene ().name != "OcctoBoss") {
																if (SceneManager.GetActiveScene ().name != "hint_1") {
																	if (SceneManager.GetActiveScene ().name != "First_Cockie") {
																		if (SceneManager.GetActiveScene ().name != "FatBoss") {
																			if (SceneManager.GetActiveScene ().name != "FirstRun1_1") {
																				if (SceneManager.GetActiveScene ().name != "FirstRun1_2") {
																					if (runeSet == false) {
																						// runeRand starts as keyRand, so it is redrawn until
																						// it hits neither the gate nor the key. With fewer
																						// than three tagged objects no rune is placed.
																						while ((runeRand == gateRand || runeRand == keyRand) && objects.Length > 2) {
																							runeRand = Random.Range (0, objects.Length);
																						}
																						if (objects.Length > 2) {
																							if (objects [runeRand]) {
																								LootObject lootObject = objects [runeRand].GetComponent<LootObject> ();
																								lootObject.type = LootObject.TYPE.rune_1;
																								// Unlike the key, the rune keeps the object's
																								// sprite; only its type and name change.
																								lootObject.transform.name = "Rune_1";
																								runeSet = true;
																							}
																						}
																					}




																				}
																			}
																		}
																	}
																}
															}
														}
													}
													if (keySet == true && gateSet == true && runeSet == true) {
														init = false;
													}
												}
											} else if (globalControll.dungeonNumber == 15) {
												// Same as the first rune, with the Rune_2 marker
												// file and the rune_2 type.
												if (!File.Exists (Application.persistentDataPath + "/Rune_2")) {
													if (runeSet == false) {
														if (SceneManager.GetActiveScene ().name != "Pet") {
															if (SceneManager.GetActiveScene ().name != "OcctoBoss") {
																if (SceneManager.GetActiveScene ().name != "hint_1") {
																	if (SceneManager.GetActiveScene ().name != "First_Cockie") {
																		if (SceneManager.GetActiveScene ().name != "FatBoss") {
																			if (SceneManager.GetActiveScene ().name != "FirstRun1_1") {
																				if (SceneManager.GetActiveScene ().name != "FirstRun1_2") {
																					if (runeSet == false) {
																						while ((runeRand == gateRand || runeRand == keyRand) && objects.Length > 2) {
																							runeRand = Random.Range (0, objects.Length);
																						}
																						if (objects.Length > 2) {
																							if (objects [runeRand]) {
																								LootObject lootObject = objects [runeRand].GetComponent<LootObject> ();
																								lootObject.type = LootObject.TYPE.rune_2;
																								lootObject.transform.name = "Rune_2";
																								runeSet = true;
																							}
																						}
																					}




																				}
																			}
																		}
																	}
																}
															}
														}
													}
													if (keySet == true && gateSet == true && runeSet == true) {
														init = false;
													}
												}
											} else if (globalControll.dungeonNumber == 18) {
												// Same as the first rune, with the Rune_3 marker
												// file and the rune_3 type.
												if (!File.Exists (Application.persistentDataPath + "/Rune_3")) {
													if (runeSet == false) {
														if (SceneManager.GetActiveScene ().name != "Pet") {
															if (SceneManager.GetActiveScene ().name != "OcctoBoss") {
																if (SceneManager.GetActiveScene ().name != "hint_1") {
																	if (SceneManager.GetActiveScene ().name != "First_Cockie") {
																		if (SceneManager.GetActiveScene ().name != "FatBoss") {
																			if (SceneManager.GetActiveScene ().name != "FirstRun1_1") {
																				if (SceneManager.GetActiveScene ().name != "FirstRun1_2") {
																					if (runeSet == false) {
																						while ((runeRand == gateRand || runeRand == keyRand) && objects.Length > 2) {
																							runeRand = Random.Range (0, objects.Length);
																						}
																						if (objects.Length > 2) {
																							if (objects [runeRand]) {
																								LootObject lootObject = objects [runeRand].GetComponent<LootObject> ();
																								lootObject.type = LootObject.TYPE.rune_3;
																								lootObject.transform.name = "Rune_3";
																								runeSet = true;
																							}
																						}
																					}




																				}
																			}
																		}
																	}
																}
															}
														}
													}
													if (keySet == true && gateSet == true && runeSet == true) {
														init = false;
													}
												}
											}
										}
									}
								}





							}
						}
					}
				}
			}
		}


		if (globalControll) {
			// The HUD shows GlobalControll's gold. Above 9999 it shows whole thousands: 12345/1000
			// is 12 in integer division before the float store, giving "12K".
			if (globalControll.playerGold <= 9999) {
				if (goldText.text != globalControll.playerGold.ToString ()) {
					goldText.text = globalControll.playerGold.ToString ();
				}
			} else {
				if (globalControll.playerGold > 9999) {
					temp = globalControll.playerGold / 1000;
					tempString = ((int)temp).ToString () + "K";
					if (goldText.text != tempString) {
						goldText.text = tempString;
					}
				}
			}
			// The local playerGold then overwrites GlobalControll's value. A change made only
			// there shows for one tick and is undone, and a local change reaches the HUD on the
			// next tick.
			if (globalControll.playerGold != playerGold) {
				globalControll.playerGold = playerGold;
			}

			// Gems follow gold using diamonds, but only when gemsText is assigned; without it,
			// diamonds is not synced either.
			if (gemsText) {
				if (globalControll.diamonds <= 9999) {
					if (gemsText.text != globalControll.diamonds.ToString ()) {
						gemsText.text = globalControll.diamonds.ToString ();
					}
				} else {
					if (globalControll.diamonds > 9999) {
						temp = globalControll.diamonds / 1000;
						tempString = ((int)temp).ToString () + "K";
						if (gemsText.text != tempString) {
							gemsText.text = tempString;
						}
					}
				}
				if (globalControll.diamonds != playerGems) {
					globalControll.diamonds = playerGems;
				}
			}
		}
	}
	public void ChangeQuality(){


	}
}
