/*
 * Moves the camera room by room through a grid and eases it toward a stored target every frame.
 * Swipes or button calls reach the four Move methods. Each one checks a 0.5 s cooldown and the
 * player, map and loot-window state, then checks that the matching DoorChecker reports a door. If
 * all pass, it shifts the target by a scene- and room-dependent step, offsets the map, plays
 * footsteps and records lastDirection. Update does the actual motion and toggles dust, and
 * LateUpdate clears move once moved is set. In FatBoss, OnTriggerStay2D picks the room and the UI
 * layout that Update re-applies each frame.
 */
using UnityEngine;
using UnityEngine.UI;
using System.IO;
using UnityEngine.SceneManagement;

/// <summary>
/// Start and Update also run in the editor outside play mode, so the easing and the layout pinning
/// apply while editing the scene.
/// </summary>
[ExecuteInEditMode]
public class MoveCamera : MonoBehaviour {
	/// <summary>
	/// The step sizes in MoveUp and MoveDown depend on this value when player.fatBoss is set.
	/// </summary>
	public enum ROOMS
	{
		start,
		info,
		firstTrigger,
		none
	};
	/// <summary>
	/// Holds the last successful step. A Move method in the opposite direction is allowed even with
	/// an enemy near, so the player can back out the way they came.
	/// </summary>
	public enum LASTDIRECTION
	{
		up,
		down,
		left,
		right
	}

	public ParticleSystem moveDust;
	private Camera mainCam;
	public GlobalControll globalControll;
	public GameController gameController;
	public bool occtoBoss;
	public Message message;
	/// <summary>
	/// This is the target the camera eases toward in Update. The Move methods change only this
	/// value, never transform.position directly.
	/// </summary>
	public Vector2 position;
	private bool posSet = true;
	/// <summary>
	/// Holds position widened to 3D with z fixed at -10, rebuilt every Update.
	/// </summary>
	private Vector3 tempPos;
	private Vector3 oldPos;
	public Vector3 secOldPos;
	/// <summary>
	/// Set by MoveToSecurePoint. While true, the opposite-direction retreat clause in the Move
	/// methods cannot pass.
	/// </summary>
	public bool securePos;
	public bool move;
	public bool moved;
	public bool left;
	public float speed;
	public DoorRunes doorRunes;
	public AudioClip footSteps;
	public FirstBossLockDoors fatBossScript;
	public ROOMS room;
	public GameObject moveButtons;
	public Vector3 moveButtonsPos;
	public GameObject doorCheckers;
	public Vector3 doorCheckerPos;
	public FocusBoss focusBoss;
	public Player player;
	private bool movePlayerOccto = false;
	public DoorChecker doorCheckerUp;
	public DoorChecker doorCheckerDown;
	public DoorChecker doorCheckerLeft;
	public DoorChecker doorCheckerRight;
	Vector3 playerPositionOccto;
	/// <summary>
	/// Holds the seconds since the last step. Each Move method needs more than 0.5, and a
	/// successful step resets it to 0.
	/// </summary>
	float timer;
	public LASTDIRECTION lastDirection;
	public LootWindow lootWindow;
	float moveTimer;
	public MapHandler map;
	public SelectLanguage languageManager;
	/// <summary>
	/// Cached in Start. The hint-counter and InjuredKnight files are looked up under this path.
	/// </summary>
	string persistentDataPath;
	float fingerStartTime;
	bool isSwipe;
	Vector2 fingerStartPos = Vector2.zero;
	/// <summary>
	/// Minimum swipe length in screen pixels; maxSwipeTime below is the longest gesture in seconds.
	/// Shorter or slower gestures are ignored.
	/// </summary>
	float minSwipeDist = 50f;
	float maxSwipeTime = 0.5f;
	/// <summary>
	/// Fills empty inspector references from tagged objects and skips any tag that is absent. It
	/// also records the starting local positions of the door checkers and move buttons.
	/// </summary>
	void Start () {
		persistentDataPath = Application.persistentDataPath;
		if (!languageManager)
		{
			if (GameObject.FindGameObjectWithTag ("Language"))
			{
				languageManager = GameObject.FindGameObjectWithTag ("Language").GetComponent<SelectLanguage> ();
			}
		}

		if (!lootWindow)
		{
			if (GameObject.FindGameObjectWithTag ("LootWindow"))
			{
				lootWindow = GameObject.FindGameObjectWithTag ("LootWindow").GetComponent<LootWindow> ();
			}
		}

		mainCam = GetComponent<Camera> ();
		position = transform.position;
		if (doorCheckers) {
			doorCheckerPos = doorCheckers.transform.localPosition;
		}
		if (moveButtons) {
			moveButtonsPos = moveButtons.transform.localPosition;
		}
		// This is the local position the player is slid to after a boss-room step.
		playerPositionOccto = new Vector3 (0, -0.4f, 10);
		if (!globalControll) {
			if (GameObject.FindGameObjectWithTag ("GlobalControll")) {
				globalControll = GameObject.FindGameObjectWithTag ("GlobalControll").GetComponent<GlobalControll> ();
			}
		}
		if (!message) {
			if (GameObject.FindGameObjectWithTag ("Message")) {
				message = GameObject.FindGameObjectWithTag ("Message").GetComponent<Message> ();
			}
		}
		if (!map) {
			if (GameObject.FindGameObjectWithTag ("Map")) {
				map = GameObject.FindGameObjectWithTag ("Map").GetComponent<MapHandler> ();
			}
		}
	}
	void Update () {
		SwipeMove ();
		timer += Time.deltaTime;
		// The Lerp factor is about 0.000002 per frame, so while idle this only nudges the camera
		// slightly toward world up.
		if (!move && !movePlayerOccto) {
			transform.position = Vector3.Lerp (transform.position, Vector3.up, 0.0001f * Time.deltaTime);
		}
		tempPos.x = position.x;
		tempPos.y = position.y;
		tempPos.z = -10;
		// Slides the player to playerPositionOccto at rate 9 per second until within 0.01, then
		// clears the flag so the idle drift resumes.
		if (movePlayerOccto) {
			player.transform.localPosition = Vector3.Lerp (player.transform.localPosition, playerPositionOccto, 9f * Time.deltaTime);
			if (Vector3.Distance (player.transform.localPosition, playerPositionOccto) < 0.01f) {
				movePlayerOccto = false;
			}
		}
		// With speed 5 and a 0.02 s frame, each frame closes 10% of the remaining gap. The motion
		// therefore slows near the target and stops once within 0.01 units.
		if (Vector2.Distance (transform.position, tempPos) > 0.01) {
			transform.position = Vector3.Lerp (transform.position, tempPos, speed * Time.deltaTime);
		}
		if (moveDust) {
			// Dust emits only while more than 0.1 units from the target, a wider band than the
			// 0.01 stop threshold.
			if (Vector2.Distance (transform.position, tempPos) > 0.1) {
				ParticleSystem.EmissionModule emission = moveDust.emission;
				emission.enabled = true;
			} else {
				ParticleSystem.EmissionModule emission = moveDust.emission;
				emission.enabled = false;
			}
		}
		// Re-applies the layout chosen by OnTriggerStay2D every frame, and needs both references
		// set in this scene. Outside FatBoss the two groups are left alone.
		if (SceneManager.GetActiveScene ().name == "FatBoss") {
			doorCheckers.transform.localPosition = doorCheckerPos;
			moveButtons.transform.localPosition = moveButtonsPos;
		}
	}
	/// <summary>
	/// A swipe counts only if its touch was tracked from Began, ends within maxSwipeTime and
	/// travels more than minSwipeDist. The dominant axis picks the direction, and the mapping is
	/// reversed: a rightward swipe calls MoveLeft and an upward one calls MoveDown. For example, a
	/// touch from (100,200) to (300,240) in 0.3 s is about 204 px long with |200| &gt; |40|, so it
	/// calls MoveLeft.
	/// </summary>
	void SwipeMove(){
		if (Input.touchCount > 0) {
			foreach (var touch in Input.touches) {
				switch (touch.phase) {
				case TouchPhase.Began:
					isSwipe = true;
					fingerStartTime = Time.time;
					fingerStartPos = touch.position;
					break;
				case TouchPhase.Canceled:
					isSwipe = false;
					break;

				case TouchPhase.Ended:

					// fingerStartTime and fingerStartPos are single fields, so with several
					// fingers the most recent Began is the one measured.
					float gestureTime = Time.time - fingerStartTime;
					float gestureDist = (touch.position - fingerStartPos).magnitude;

					if (isSwipe && gestureTime < maxSwipeTime && gestureDist > minSwipeDist) {
						Vector2 direction = touch.position - fingerStartPos;
						Vector2 swipeType = Vector2.zero;

						if (Mathf.Abs (direction.x) > Mathf.Abs (direction.y)) {
							// the swipe is horizontal:
							swipeType = Vector2.right * Mathf.Sign (direction.x);
						} else {
							// the swipe is vertical:
							swipeType = Vector2.up * Mathf.Sign (direction.y);
						}

						if (swipeType.x != 0.0f) {
							if (swipeType.x > 0.0f) {
								MoveLeft();
							} else {
								MoveRight();
							}
						}

						if (swipeType.y != 0.0f) {
							if (swipeType.y > 0.0f) {
								MoveDown();
							} else {
								MoveUp();
							}
						}
					}
					break;
				}
			}
		}
	}
	/// <summary>
	/// Once any step has set moved, move is cleared at the end of every frame. From then on it
	/// stays true only within the frame it was set.
	/// </summary>
	void LateUpdate () {
		if (moved) {
			if (move) {
				move = false;
			}
		}
	}

	/// <summary>
	/// Redirects the camera to pos and keeps the previous target in secOldPos. It bypasses the
	/// cooldown and every state check in the Move methods.
	/// </summary>
	public void MoveToSecurePoint(Vector3 pos){
		move = true;
		securePos = true;
		secOldPos = position;
		position = pos;
	}

	/// <summary>
	/// Has three outcomes: a step through an existing door, a hint when the step is refused, or
	/// nothing. Unlike the other three directions, it checks mainCam.enabled only in the FatBoss
	/// scene.
	/// </summary>
	public void MoveUp(){
		if (player.autoBattle) {
			player.autoBattle = false;
		}
		if (timer > 0.5f) {
			// The step is allowed when the player is free: no enemy near, not attacking, not
			// locked, map and loot window closed, and alive. It is also allowed when retreating
			// after a step down, with no active skill or secure point. && binds before ||, so the
			// retreat clause forms one group.
			if ((!player.nearEnemy && !player.attack && !gameController.lockPlayer && !map.show && !lootWindow.isOpen && player.health > 0)|| (lastDirection == LASTDIRECTION.down) && !map.show && !player.attack && !securePos && !player.useSkill && !gameController.lockPlayer && !lootWindow.isOpen && player.health > 0) {
				// In FatBoss the door opens only after every rune is active. Otherwise text 408 is
				// shown on each attempt, and the timer is not reset.
				if (SceneManager.GetActiveScene ().name == "FatBoss") {
					if (mainCam.enabled) {
						if (doorRunes) {
							if (doorRunes.allRunesActiveted) {
								if (doorCheckerUp.doorExists) {
									if (message) {
										if (!message.show) {
											if (player.fatBoss) {
												// The step height depends on room. firstTrigger
												// matches no branch, so the camera stays put while
												// the sound, flags and lastDirection below still
												// change.
												if (room == ROOMS.start) {
													position.y += 2.0f;
													player.startPos.y = -0.3f;
													timer = 0;
												} else if (room == ROOMS.info) {
													position.y += 2.4f;
													timer = 0;
												} else if (room == ROOMS.none) {
													position.y += 2.0f;
													timer = 0;
												}
											} else {
												// Without fatBoss, boss focus is enabled and Update
												// slides the player into place.
												if (focusBoss) {
													focusBoss.enabled = true;
												}
												position.y += 2.0f;
												timer = 0;
												movePlayerOccto = true;

											}
											AudioSource.PlayClipAtPoint (footSteps, Camera.main.transform.position, 1f);
											player.poisonHit = true;
											move = true;
											lastDirection = LASTDIRECTION.up;
											moved = true;
											moveTimer = 0;
										}
									}
								}
							} else {
                                message.setMessage(languageManager.GetText(408), false, false);
                            }
						}
					}	
				}else if(SceneManager.GetActiveScene ().name == "OcctoBoss"){
					// OcctoBoss rooms use a 2.8 unit step. Like FatBoss, this branch leaves the
					// map offset untouched.
					if (doorCheckerUp.doorExists) {
						if (message) {
							if (!message.show) {
								if (focusBoss) {
									focusBoss.enabled = true;
								}
								position.y += 2.8f;
								timer = 0;
								movePlayerOccto = true;
								player.poisonHit = true;
								move = true;
								lastDirection = LASTDIRECTION.up;
								moved = true;
								AudioSource.PlayClipAtPoint (footSteps, Camera.main.transform.position, 1f);
								moveTimer = 0;
							}
						}
					}
				}else {
					// Here each step is 2 units and the map objects shift 600 the opposite way.
					// The occtoBoss or fatBoss flags add boss focus and the player slide.
					if (doorCheckerUp.doorExists) {
						if (message) {
							if (!message.show) {
								if (!occtoBoss && !player.fatBoss) {
									position.y += 2.0f;
									timer = 0;
								} else {
									if (focusBoss) {
										focusBoss.enabled = true;
									}
									position.y += 2.0f;
									timer = 0;
									movePlayerOccto = true;
								}
								player.poisonHit = true;
								if (map) {
									map.mapObjectsStartPos.y -= 600f;
								}
								move = true;
								lastDirection = LASTDIRECTION.up;
								moved = true;
								AudioSource.PlayClipAtPoint (footSteps, Camera.main.transform.position, 1f);
								moveTimer = 0;
							}
						}
					}
				}
			} else if(!player.attack && !gameController.lockPlayer && player.health > 0){
				// Reached when the step was refused for another reason, such as a nearby enemy or
				// an open map or loot window, while the player is alive, unlocked and not
				// attacking.
				if (doorCheckerUp.doorExists) {
					// The counter file limits text 301 to two showings. A missing file shows it
					// and writes 1, and a stored 1 shows it and writes 2. A stored 2 or more, or
					// unreadable content treated as 2, shows nothing.
					if (!File.Exists (persistentDataPath + "/monsterKillInfoCount")) {
                        message.setMessage(languageManager.GetText(301), false, false);

						int kills = 1;
						File.WriteAllText (persistentDataPath + "/monsterKillInfoCount", kills.ToString ());
					}
					else{
						int kills;
						if (!int.TryParse (File.ReadAllText (persistentDataPath + "/monsterKillInfoCount"), out kills)) {
							kills = 2;
						}
						if (kills < 2) {
                            message.setMessage(languageManager.GetText(301), false, false);

							kills++;
							File.WriteAllText (persistentDataPath + "/monsterKillInfoCount", kills.ToString ());
						}
					}
				}
			}else if(gameController.lockPlayer && doorCheckerUp.doorExists){
				// While the player is locked, text 302 appears on each attempt toward a door until
				// the InjuredKnight file exists, except in FatBoss.
				if(!File.Exists(persistentDataPath + "/InjuredKnight")){
					if (SceneManager.GetActiveScene ().name != "FatBoss") {
                        message.setMessage(languageManager.GetText(302), false, false);
                    }
				}
			}
		}
	}
	/// <summary>
	/// Uses the same gates and hint logic as MoveUp, with the retreat clause keyed on a last step
	/// up. Every outcome needs mainCam.enabled, and player.fatBoss is checked before the scene
	/// name.
	/// </summary>
	public void MoveDown(){
	    if (player.autoBattle) {
            player.autoBattle = false;
        }

		if (timer > 0.5f && mainCam.enabled) {
            if ((!player.nearEnemy && !player.attack && !gameController.lockPlayer && !map.show && !lootWindow.isOpen && player.health > 0) || (lastDirection == LASTDIRECTION.up) && !player.attack && !map.show && !securePos && !player.useSkill && !gameController.lockPlayer && !lootWindow.isOpen && player.health > 0) {
				if (doorCheckerDown.doorExists && !message.show) {
					// info drops 2 and resets player.startPos.y to 0, firstTrigger drops 1.6, and
					// none drops 2. start matches no branch, so only the side effects below
					// happen.
					if(player.fatBoss){
						if (room == ROOMS.info) {
							position.y -= 2;
							player.startPos.y = 0;
							timer = 0;
						}else if (room == ROOMS.firstTrigger) {
							position.y -= 1.6f;
							timer = 0;
						}else if (room == ROOMS.none) {
							position.y -= 2;
							timer = 0;
						}
					}else if (SceneManager.GetActiveScene ().name == "OcctoBoss") {
						// Unlike MoveUp, this branch does not enable focusBoss or slide the
						// player.
						position.y -= 2.8f;
						timer = 0;
					}else{
						position.y -= 2;
						timer = 0;
					}
					player.poisonHit = true;
					if (map) {
						// The map shifts here in every branch, including the boss cases that
						// MoveUp leaves unshifted.
						map.mapObjectsStartPos.y += 600f;
					}
					move = true;
					lastDirection = LASTDIRECTION.down;
					moved = true;
					moveTimer = 0;
					AudioSource.PlayClipAtPoint (footSteps, Camera.main.transform.position, 1f);
				}
			}else if(!player.attack && !gameController.lockPlayer && player.health > 0){
				if (doorCheckerDown.doorExists) {
					if (!File.Exists (persistentDataPath + "/monsterKillInfoCount")) {
                        message.setMessage(languageManager.GetText(301), false, false);
						int kills = 1;
						File.WriteAllText (persistentDataPath + "/monsterKillInfoCount", kills.ToString ());
					}
					else{
						int kills;
						if (!int.TryParse (File.ReadAllText (persistentDataPath + "/monsterKillInfoCount"), out kills)) {
							kills = 2;
						}
						if (kills < 2) {
                            message.setMessage(languageManager.GetText(301), false, false);
							kills++;
							File.WriteAllText (persistentDataPath + "/monsterKillInfoCount", kills.ToString ());
						}
					}
				}
			}else if(gameController.lockPlayer && doorCheckerDown.doorExists){
				if(!File.Exists(persistentDataPath + "/InjuredKnight")){
					if (SceneManager.GetActiveScene ().name != "FatBoss") {
                        message.setMessage(languageManager.GetText(302), false, false);
                    }
				}
			}
		}

	}
	/// <summary>
	/// Takes a 2 unit horizontal step with no scene or room variants. The retreat clause is keyed
	/// on a last step right, and it sets left, which MoveRight clears.
	/// </summary>
	public void MoveLeft(){
		if (player.autoBattle) {
			player.autoBattle = false;
		}

		if (timer > 0.5f && mainCam.enabled) {
            if ((!player.nearEnemy && !player.attack && !gameController.lockPlayer && !map.show && !lootWindow.isOpen && player.health > 0) || (lastDirection == LASTDIRECTION.right) && !player.attack && !map.show && !securePos && !player.useSkill && !gameController.lockPlayer && !lootWindow.isOpen && player.health > 0) {
				if (doorCheckerLeft.doorExists && !message.show) {
					position.x -= 2;
					left = true;
					timer = 0;
					move = true;
					player.poisonHit = true;
					AudioSource.PlayClipAtPoint (footSteps, Camera.main.transform.position, 1f);
					if (map) {
						// Map objects move +600 in x for a leftward step, opposite to the camera.
						map.mapObjectsStartPos.x += 600f;
					}
					lastDirection = LASTDIRECTION.left;
					moved = true;
					moveTimer = 0;
				}
			}else if(!player.attack && !gameController.lockPlayer && player.health > 0){
				if (doorCheckerLeft.doorExists) {
					if (!File.Exists (persistentDataPath + "/monsterKillInfoCount")) {
                        message.setMessage(languageManager.GetText(301), false, false);

						int kills = 1;
						File.WriteAllText (persistentDataPath + "/monsterKillInfoCount", kills.ToString ());
					}
					else{
						int kills;
						if (!int.TryParse (File.ReadAllText (persistentDataPath + "/monsterKillInfoCount"), out kills)) {
							kills = 2;
						}
						if (kills < 2) {
                            message.setMessage(languageManager.GetText(301), false, false);

							kills++;
							File.WriteAllText (persistentDataPath + "/monsterKillInfoCount", kills.ToString ());
						}
					}
				}
			}else if(gameController.lockPlayer && doorCheckerLeft.doorExists){
				
				if(!File.Exists(persistentDataPath + "/InjuredKnight")){
					if (SceneManager.GetActiveScene ().name != "FatBoss") {
                        message.setMessage(languageManager.GetText(302), false, false);

                    }
				}
			}
		}
	}
	/// <summary>
	/// Mirrors MoveLeft: +2 in x, map -600 in x, left cleared, and the retreat clause keyed on a
	/// last step left.
	/// </summary>
	public void MoveRight(){
	   if (player.autoBattle) {
            player.autoBattle = false;
        }

		if (timer > 0.5f && mainCam.enabled) {
            if ((!player.nearEnemy && !player.attack && !gameController.lockPlayer && !map.show && !lootWindow.isOpen && player.health > 0) || (lastDirection == LASTDIRECTION.left) && !map.show && !player.attack && !securePos && !player.useSkill && !gameController.lockPlayer && !lootWindow.isOpen && player.health > 0) {
				if (doorCheckerRight.doorExists && !message.show) {
					position.x += 2;
					timer = 0;
					player.poisonHit = true;
					AudioSource.PlayClipAtPoint (footSteps, Camera.main.transform.position, 1f);
					if (map) {
						map.mapObjectsStartPos.x -= 600f;
					}
					move = true;
					left = false;
					lastDirection = LASTDIRECTION.right;
					moveTimer = 0;
					moved = true;
				}
			}else if(!player.attack && !gameController.lockPlayer && player.health > 0){
				if (doorCheckerRight.doorExists) {
					if (!File.Exists (persistentDataPath + "/monsterKillInfoCount")) {
                        message.setMessage(languageManager.GetText(301), false, false);

						int kills = 1;
						File.WriteAllText (persistentDataPath + "/monsterKillInfoCount", kills.ToString ());
					}
					else{
						int kills;
						if (!int.TryParse (File.ReadAllText (persistentDataPath + "/monsterKillInfoCount"), out kills)) {
							kills = 2;
						}
						if (kills < 2) {
                            message.setMessage(languageManager.GetText(301), false, false);

							kills++;
							File.WriteAllText (persistentDataPath + "/monsterKillInfoCount", kills.ToString ());
						}
					}
				}
			}else if(gameController.lockPlayer && doorCheckerRight.doorExists){
				if(!File.Exists(persistentDataPath + "/InjuredKnight")){
					if (SceneManager.GetActiveScene ().name != "FatBoss") {
                        message.setMessage(languageManager.GetText(302), false, false);
                    }
				}
			}
		}
	}
	/// <summary>
	/// Before the fight (state none), the room the camera overlaps picks the room type and the layout
	/// for the buttons and door checkers. In any other boss state the room is reset to none.
	/// </summary>
	void OnTriggerStay2D (Collider2D other)
	{
		// A layout is chosen only while FirstBossLockDoors reports none, player.fatBoss is set and
		// the overlapped collider is tagged Room.
		if (fatBossScript) {
			if (fatBossScript.state == FirstBossLockDoors.STATE.none) {
				if (player.fatBoss) {
					if (posSet) {
						if (other.tag == "Room") {
							if (other.name == "StartRoom") {
								room = ROOMS.start;
								// The two rooms share the door-checker layout and differ only in
								// the x and y of the buttons. Both the stored field and the
								// transform are written so that Update keeps this layout.
								moveButtonsPos.x = -309.8f;
								moveButtonsPos.y = -535f;
								moveButtonsPos.z = -19.98678f;
								moveButtons.transform.localPosition = moveButtonsPos;
								doorCheckerPos.x = 0f;
								doorCheckerPos.y = -0.35f;
								doorCheckerPos.z = 0f;
								doorCheckers.transform.localPosition = doorCheckerPos;
							} else if (other.name == "InfoRoom") {
								room = ROOMS.info;
								moveButtonsPos.x = -310.13f;
								moveButtonsPos.y = -516f;
								moveButtonsPos.z = -19.98678f;
								moveButtons.transform.localPosition = moveButtonsPos;
								doorCheckerPos.x = 0f;
								doorCheckerPos.y = -0.35f;
								doorCheckerPos.z = 0f;
								doorCheckers.transform.localPosition = doorCheckerPos;
							} else {
								// Any other Room collider gives none and leaves the previous
								// layout in place.
								room = ROOMS.none;
							}
						}
					}
				}
			} else {
				room = ROOMS.none;
			}
		}
	}
}
