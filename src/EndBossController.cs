/*
 * Runs a scripted end-boss encounter as a set of step counters advanced from FixedUpdate. Before
 * the player touches the trigger, fightStep values -3 to -1 show three fairy messages. Touching
 * the trigger sets endFightBegin, and steps 0 to 9 then fade out the main theme, switch to a
 * second camera, light and zoom onto the boss, and slide the interface in. Step 10 calls Fighting
 * on every tick, which picks throw, fire, smash or grab-player attacks from the player's platform
 * and runs them through attackStep and the one shared timer. AddDamage lowers health from outside.
 * Health redraws the bar each tick and, once health reaches 1 or below, plays the deadStep outro
 * that ends the level.
 */
using UnityEngine;
using UnityStandardAssets.ImageEffects;
using Spriter2UnityDX;
using System.IO;
using UnityEngine.SceneManagement; 		
using UnityEngine.UI;  						
using UnityEngine.Advertisements; 			
using UnityEngine.Purchasing; 					

public class EndBossController : MonoBehaviour {

	//startSetup
	public GameObject endBossGo;
	/// <summary>
	/// Centre the boss shakes around while the hit tint shows. It is overwritten with the boss's
	/// live position when the intro finishes in fightStep 9.
	/// </summary>
	public Vector3 endBossStartPos;
	public EntityRenderer entityRenderer;
	/// <summary>
	/// Colour Update restores after a hit flash. It is captured from entityRenderer at the end of
	/// the intro, so it holds the faded-in colour rather than the start colour.
	/// </summary>
	public Color spriterDXStartColor_1;
	public bool setHitColor; 				
	public float hitColorTimer;				
	public bool colorSet;
	public Transform[] bloodSpawnPos;
	public float bloodTimer;
	/// <summary>
	/// First blood spawn comes after 3 s. Each spawn then re-rolls this to a random value from 4 to
	/// 6 s.
	/// </summary>
	private float bloodSpawnTime = 3f;
	public GameObject BloodGo;
	public AudioClip[] monsterSounds;
	public AudioClip playerFinishSound;
	public AudioClip playerFinishSound_1;
	public AudioClip playerFinishSound_2;


	/// <summary>
	/// Stage of the encounter: -3 to -1 are the pre-fight messages, 0 to 9 the intro triggered by
	/// OnTriggerEnter2D, and 10 the live fight.
	/// </summary>
	public int fightStep = -3;

	public FollowPlayer fairyFollowPlayer;
	public Transform headTransform;

	public Player player;
	public float agility;

	public float attackPower;

	public Pet pet;

	public RectTransform healthBarRect;
	/// <summary>
	/// Clamped to 1 by Health once it drops that low, so it never goes below 1 between ticks.
	/// </summary>
	public float health;
	/// <summary>
	/// Divisor in the bar width formula, so it must be non-zero. With 0 the width becomes infinite
	/// or NaN.
	/// </summary>
	public float startHealth;
	public Text bossHealthText;
	public float barMaxSize;
	public float barSize;

	private float fireDamageTimer;
	public GameObject spitt;

	public AudioClip[] damageClips;
	public AudioClip[] bossDamageClips;

	/// <summary>
	/// Captured in Start so the death outro can slide the interface back to where it began.
	/// </summary>
	private Vector3 interFaceStartPos;

	public GameController gameController;
	/// <summary>
	/// Each of these flags is cleared by Fighting 5 s after it is set, so the matching sound plays
	/// at most about once per 5 s.
	/// </summary>
	public bool audioFiredOnce;
	public bool audio_2_FiredOnce;
	public bool audio_3_FiredOnce;
	public GameObject victoryThemeGo;

	public AudioClip fairyHey;

	private float audioResetTimer;
	private float audioResetTimer_2;
	private float audioResetTimer_3;
	public AudioClip burning;
	public AudioClip rumble;
	public AudioClip smash;

	public AudioClip monsterOpeneingSound;


	public GameObject playerGO;
	public EndBossPlayerController playerController;

	public GameObject bottomBlackFade;

	//animationNameHast
	public int idleState;
	public string idleAnimName;

	public int hitState;
	public string hitAnimName;

	/// <summary>
	/// Counts fire attacks chosen while the platforms are inactive. Once it exceeds 1, a throw is
	/// forced and the counter resets.
	/// </summary>
	private int fireCounter;

	/// <summary>
	/// Static, so the hash is shared by every instance and rewritten by each instance's Start.
	/// </summary>
	private static int growlState;
	public string growlAnimName;
	public bool endBossIntroDone;

	private static int smashState;
	public string smashlAnimName;
	public AnimatorStateInfo currentAnimation;

	/// <summary>
	/// Sub-step shared by all four attack sequences. Each sequence resets it to 0 when it ends, so
	/// the next one starts from its first step.
	/// </summary>
	public int attackStep;

	public GameObject playerExplosionGo;

	public bool trow;

	public GameObject blackMask;
	public GameObject fireBall;
	public Transform fireBallSpawnPos;

	/// <summary>
	/// Seconds the grab pose lasts in the throw attack before the ball is placed in the hand.
	/// </summary>
	public float grapTime;

	/// <summary>
	/// Seconds the ball stays pinned to the hand before lavaBall is released.
	/// </summary>
	public float trowTime;
	public LavaBall lavaBall;

	public SpriteRenderer bossPlattform_1;
	public SpriteRenderer bossPlattform_2;

	public string trowPlayerAnimName;

	private static int trowPlayerState;

	public bool trowPlayer;
	public float grapPlayerTime;
	public float trowPlayerTime;

	public SpriteRenderer[] leftHandSprites;

	public GameObject leftArm;

	public endBossPlattform endPlattform_1;
	public endBossPlattform endPlattform_2;
	public endBossPlattform endPlattform_3;



	public bool fire;
	public GameObject fireBurstGo;
	public AudioClip flame;

	public bool smashing;
	public float hammerTimer;
	public Animator playerAnimator;
	public bool hit;
	public bool stunned;
	public InGameSkills skills;

	private int fightRnd;


	public GameObject healthBarGo;
	public GameObject healtBarStartPosGo;
	public GameObject healtBarTargetPosGo;

	public GameObject interFaceTopGo;
	public GameObject interFaceTopTargetPosGo;

	public GameObject interFaceGo;
	public GameObject interFaceTargetPosGo;

	public bool endFightBegin;
	/// <summary>
	/// One timer shared by the intro steps, the death outro and every attack. Most transitions set
	/// it back to 0, so each stage measures time from its own start.
	/// </summary>
	public float timer;
	public Transform monsterHeadZoomInPos;

	public AudioClip monsterRoar_1;
	public float stunnTimer;
	/// <summary>
	/// After this many seconds the Stunned animation flag clears; one second later the boss roars
	/// and recovers.
	/// </summary>
	public float stunnTime = 5f;

	//CameraComponets
	public NoiseAndGrain mainCamNoise;
	public ContrastEnhance mainCamContrastEnhance;
	public AudioListener mainCamAudioListener;
	public Camera mainCamera;
	public Camera secondCamera;

	public CameraShake shake;

	public GameObject secondCamersGO;
	public float orthograpicTargetSize;
	public Transform fightCameraTargetPos;

	public Transform lightTargetPos;

	public AudioSource mainTheme;
	public AudioSource fightTheme;
	public Fader fader;
	public bool dead;
	public AudioClip fairySound; 

	public Color faderFightColor;
	public GameObject lightGO;
	/// <summary>
	/// Final light scale, set in Start and grown toward during fightStep 3.
	/// </summary>
	private Vector3 lightScale;

	public Canvas interfaceCanvas;

	private SelectLanguage languageManager;
	private Message message;

	public EntityRenderer endBossSpriteRenderer;
	public Color endBossStartColor;
	public Color endBossFinalColor;
	/// <summary>
	/// Rises 0.3 per second across fightSteps 5 to 9 and is clamped at 1, so the boss reaches
	/// endBossFinalColor after about 3.3 s.
	/// </summary>
	private float lerpValue;
	public Animator endBossAnimator;

	public GameObject fairy;

	public Text damageText_1;
	public Text damageText_2;
	public Text damageText_3;
	public Text damageText_4;
	public Text damageText_5;

	public GameObject damageText_1_Go;
	public GameObject damageText_2_Go;
	public GameObject damageText_3_Go;
	public GameObject damageText_4_Go;
	public GameObject damageText_5_Go;

	/// <summary>
	/// Stage of the death outro run by Health once health reaches 1 or below.
	/// </summary>
	public int deadStep;

	void Start(){

		// When no "Language" object exists, languageManager stays null and every message below
		// uses its literal fallback text.
		if (!languageManager && GameObject.FindGameObjectWithTag ("Language")) {
			languageManager = GameObject.FindGameObjectWithTag ("Language").GetComponent <SelectLanguage>();

		}

		// FixedUpdate reads message on every tick, so a "Message"-tagged object carrying Message
		// has to exist in the scene.
		if (!message && GameObject.FindGameObjectWithTag ("Message")) {
			message = GameObject.FindGameObjectWithTag ("Message").GetComponent <Message>();

		}

		if (!entityRenderer) {
			entityRenderer = GetComponent <EntityRenderer>();
		}


		interFaceStartPos = interFaceGo.transform.position;

		// The bar's full width is read from its starting layout, so the bar must begin at full
		// size.
		barMaxSize = healthBarRect.sizeDelta.x;

		// Hashes are compared with currentAnimation.shortNameHash, so each name has to match the
		// state's short name in the Animator.
		idleState = Animator.StringToHash (idleAnimName);

		growlState = Animator.StringToHash (growlAnimName);
		smashState = Animator.StringToHash (smashlAnimName);

		trowPlayerState = Animator.StringToHash (trowPlayerAnimName);


		healthBarGo.transform.position = healtBarStartPosGo.transform.position;

		// The boss starts in endBossStartColor and fades to endBossFinalColor during the intro.
		endBossSpriteRenderer.Color = endBossStartColor;

		lightScale = new Vector3 (3.6f, 3.6f, 1f);

		fightStep = -3;
		// Arm sprites are gathered once here, so their sorting order can be raised or lowered
		// together in the grab and throw attacks.
		leftHandSprites = leftArm.GetComponentsInChildren <SpriteRenderer> ();

		// Fire damage per hit is a fifth of the player's health at scene start, truncated. For
		// example, health 103 gives 103 / 5 = 20.6, which becomes 20.
		attackPower = (int)(player.health / 5f);


	}

	/// <summary>
	/// Runs every FixedUpdate, even before the fight, and does two jobs: it scales the health bar,
	/// and it runs the deadStep outro once the boss is beaten.
	/// </summary>
	void Health(){
		

		// The width is proportional to remaining health. For example, barMaxSize 400, startHealth
		// 1000 and health 250 give 400 / 1000 × 250 = 100.
		barSize = barMaxSize / startHealth * health;
		bossHealthText.text = health.ToString ("F0");
		healthBarRect.sizeDelta = new Vector2 (barSize, healthBarRect.sizeDelta.y);

		// The attack flags are cleared so the boss animator can leave its attacks. Health is
		// pinned at 1 so the outro keeps running on every tick.
		if (health <= 1) {
			if (endBossAnimator.GetBool ("Smash")) {
				endBossAnimator.SetBool ("Smash", false);
			}

			if (endBossAnimator.GetBool ("Grap")) {
				endBossAnimator.SetBool ("Grap", false);
			}

			health = 1;
			dead = true;

			// Lowers the fight theme by 1 per second, so it goes quiet within about a second of
			// full volume.
			if (fightTheme.volume > 0) {
				fightTheme.volume -= Time.deltaTime;
			}

			// Single setup tick: it takes player.volumeDown off and restarts the timer for the
			// finishing blow.
			if (deadStep == 0) {
				
				player.volumeDown = false;
				timer = 0;
				deadStep++;

			} else if (deadStep == 1) {

				// During the first half second the player's attack flag is raised once and three
				// finishing sounds play together. After that, every attack flag is cleared and the
				// boss's Die flag is raised.
				if (timer < 0.5f) {
					if (!player.animator.GetBool ("AttackLeft_1")) {
						player.animator.SetBool ("AttackLeft_1", true);
						AudioSource.PlayClipAtPoint (playerFinishSound, Camera.main.transform.position, 1);
						AudioSource.PlayClipAtPoint (playerFinishSound_1, Camera.main.transform.position, 1);
						AudioSource.PlayClipAtPoint (playerFinishSound_2, Camera.main.transform.position, 1);
					}
				} else if (timer > 0.5f) {
					if (player.animator.GetBool ("AttackLeft_1")) {
						player.animator.SetBool ("AttackLeft_1", false);						
					}
					if (player.animator.GetBool ("AttackLeft_2")) {
						player.animator.SetBool ("AttackLeft_2", false);						
					}
					if (player.animator.GetBool ("AttackRight_1")) {
						player.animator.SetBool ("AttackRight_1", false);						
					}
					if (player.animator.GetBool ("AttackRight_2")) {
						player.animator.SetBool ("AttackRight_2", false);						
					}

					if (!endBossAnimator.GetBool ("Die")) {
						endBossAnimator.SetBool ("Die", true);						
					}
				}

				// At 1.5 s the first fairy line is shown and the step advances, with or without a
				// language manager.
				if (timer > 1.5f) {
					if (player.animator.GetBool ("AttackLeft_1")) {
						player.animator.SetBool ("AttackLeft_1", false);						
					}
					if (player.animator.GetBool ("AttackLeft_2")) {
						player.animator.SetBool ("AttackLeft_2", false);						
					}
					if (player.animator.GetBool ("AttackRight_1")) {
						player.animator.SetBool ("AttackRight_1", false);						
					}
					if (player.animator.GetBool ("AttackRight_2")) {
						player.animator.SetBool ("AttackRight_2", false);						
					}

					if (!endBossAnimator.GetBool ("Die")) {
						endBossAnimator.SetBool ("Die", true);						
					}


					if (languageManager) {
						AudioSource.PlayClipAtPoint (fairySound, Camera.main.transform.position, 0.5f);
						message.setMessage (languageManager.GetText (517), false, false);
						timer = 0;
						deadStep++;
					}  else {
						AudioSource.PlayClipAtPoint (fairySound, Camera.main.transform.position, 0.5f);
						message.setMessage ("\"OK, JETZT HAST DU DIESES MONSTER GENUG GESCHWÄCHT.\"", false, true);
						timer = 0;
						deadStep++;

					}
				}



			} else if (deadStep == 2) {
				if (player.animator.GetBool ("AttackLeft_1")) {
					player.animator.SetBool ("AttackLeft_1", false);						
				}
				if (player.animator.GetBool ("AttackLeft_2")) {
					player.animator.SetBool ("AttackLeft_2", false);						
				}
				if (player.animator.GetBool ("AttackRight_1")) {
					player.animator.SetBool ("AttackRight_1", false);						
				}
				if (player.animator.GetBool ("AttackRight_2")) {
					player.animator.SetBool ("AttackRight_2", false);						
				}


				if (!endBossAnimator.GetBool ("Die")) {
					endBossAnimator.SetBool ("Die", true);						
				}



				// After one more second the second line is shown. The fairy stops following the
				// player so step 3 can move it to the boss's head.
				if (timer > 1) {
					if (languageManager) {
						AudioSource.PlayClipAtPoint (fairySound, Camera.main.transform.position, 0.5f);
						message.setMessage (languageManager.GetText (518), false, false);
						timer = 0;
						deadStep++;
					}  else {
						AudioSource.PlayClipAtPoint (fairySound, Camera.main.transform.position, 0.5f);
						message.setMessage ("\"JETZT BIN ICH AN DER REIHE!\"", false, false);
						timer = 0;
						deadStep++;

					}

					fairyFollowPlayer.follow = false;

				}



			} else if (deadStep == 3) {

				// The fairy glides toward headTransform only while no message is on screen.
				if (!message.show) {
					fairy.transform.position = Vector2.Lerp (fairy.transform.position,
						headTransform.position, 3f * Time.deltaTime);
				}
				
				// After 2 s the Die flag is released. The camera zooms back out, and the health
				// bar and interface slide back to their start positions.
				if (timer > 2f) {
					if (endBossAnimator.GetBool ("Die")) {
						endBossAnimator.SetBool ("Die", false);
					}

					if (secondCamera.orthographicSize < orthograpicTargetSize) {
						secondCamera.orthographicSize = Mathf.Lerp (secondCamera.orthographicSize, orthograpicTargetSize, Time.deltaTime);					
					}

					if (Vector2.Distance (healthBarGo.transform.position, healtBarStartPosGo.transform.position) > 0.05f) {
						healthBarGo.transform.position = Vector2.Lerp (healthBarGo.transform.position, 
							healtBarStartPosGo.transform.position, Time.deltaTime);

					}

					if (Vector2.Distance (interFaceGo.transform.position, interFaceStartPos) > 0.05f) {
						interFaceGo.transform.position = Vector2.Lerp (interFaceGo.transform.position, 
							interFaceStartPos, Time.deltaTime);
					}

					// Advances only when the zoom has reached 3.1 and the interface is within 0.1
					// of its start. So orthograpicTargetSize must be 3.1 or more, or the outro
					// stops here.
					if (secondCamera.orthographicSize >= 3.1f && Vector2.Distance (interFaceGo.transform.position, interFaceStartPos) <= 0.1f) {
						shake.shake = 2f;
						AudioSource.PlayClipAtPoint (rumble, Camera.main.transform.position, 0.7f);
						timer = 0;
						deadStep++;
					}
				}
			}else if (deadStep == 4) {

				if (!victoryThemeGo.activeSelf) {
					victoryThemeGo.SetActive (true);					
				}

				// Zooms to 1.6 and pans the second camera onto the player while the victory theme
				// plays.
				if (secondCamera.orthographicSize > 1.6f) {
					secondCamera.orthographicSize = Mathf.Lerp (secondCamera.orthographicSize, 1.6f, Time.deltaTime);					
				}

				if (Vector2.Distance (secondCamersGO.transform.position, player.transform.position) > 0.1f) {
					secondCamersGO.transform.position = Vector2.Lerp (secondCamersGO.transform.position, 
						player.transform.position, Time.deltaTime);

				}

				fairyFollowPlayer.follow = true;
				fairyFollowPlayer.maxDistance = 0.5f;

				// The 3.3 bound is met once the zoom toward 1.6 passes it, so the step ends as
				// soon as the camera is also within 0.5 of the player.
				if (secondCamera.orthographicSize <= 3.3f && Vector2.Distance (secondCamersGO.transform.position, 
					player.transform.position) <= 0.5f) {
					AudioSource.PlayClipAtPoint (rumble, Camera.main.transform.position, 0.7f);
					timer = 0;
					deadStep++;
				}

			} else if (deadStep == 5) {

				// Steps 5 to 7 each wait half a second of unpaused time and then show the next
				// closing line.
				if (timer > 0.5f) {
					AudioSource.PlayClipAtPoint (fairyHey, secondCamera.transform.position, 0.5f);

					if (languageManager) {
						message.setMessage (languageManager.GetText (522), false, true);
						timer = 0f;
						deadStep++;

					} else {
						message.setMessage ("\"DU HAST ES GESCHAFFT!\"", false, true);
						timer = 0f;
						deadStep++;
					}
				}

			} else if (deadStep == 6) {

				if (timer > 0.5f) {
					AudioSource.PlayClipAtPoint (fairySound, Camera.main.transform.position, 0.5f);

					if (languageManager) {
						message.setMessage (languageManager.GetText (523), false, true);
						timer = 0f;
						deadStep++;
					} else {
						message.setMessage ("\"DU BIST WHRLICH EIN GROSSER HELD.\"", false, true);
						timer = 0f;
						deadStep++;
					}
				}

			} else if (deadStep == 7) {

				if (timer > 0.5f) {
					AudioSource.PlayClipAtPoint (fairySound, Camera.main.transform.position, 0.5f);

					if (languageManager) {
						message.setMessage (languageManager.GetText (524), false, false);
						timer = 0f;
						deadStep++;
					} else {
						message.setMessage ("\"LASS UNS DIESEN SCHRECKLICHE ORT VERLASSEN UND DIE KUNDE VERBREITEN!\"", false, true);
						timer = 0f;
						deadStep++;
					}
				}

			}else if (deadStep == 8) {
				if (timer > 1f) {
					// An empty marker file in persistent storage records that the boss was beaten.
					// It is created only if it is missing, and Dispose closes the handle at once.
					if (!File.Exists (Application.persistentDataPath + "/endBossDone")) {
						File.Create (Application.persistentDataPath + "/endBossDone").Dispose ();
					} 
						// Handing the player the key and raising exitLevel passes control of the
						// level exit to gameController.
						gameController.playerHaveKey = true;
						gameController.exitLevel = true;

					}
				}
		}
	}

	/// <summary>
	/// Called by other components whenever the boss takes damage. It shows the amount and starts
	/// the hit flash.
	/// </summary>
	public void AddDamage(float value){

		// Five damage labels work as a pool, and the first inactive one shows the number. If all
		// five are visible, the number is not shown, but the damage still applies.
		if (!damageText_1_Go.activeSelf) {
			
			damageText_1_Go.SetActive (true);
			damageText_1.text = value.ToString ("F0");

		} else if (!damageText_2_Go.activeSelf) {
			damageText_2_Go.SetActive (true);
			damageText_2.text = value.ToString ("F0");

		} else if (!damageText_3_Go.activeSelf) {
			damageText_3_Go.SetActive (true);
			damageText_3.text = value.ToString ("F0");

		}  else if (!damageText_4_Go.activeSelf) {
			damageText_4_Go.SetActive (true);
			damageText_4.text = value.ToString ("F0");

		}  else if (!damageText_5_Go.activeSelf) {
			damageText_5_Go.SetActive (true);
			damageText_5.text = value.ToString ("F0");

		} 

		setHitColor = true;
		// Health can drop below 1 here. Health clamps it back to 1 on the next fixed tick.
		health -= value;

	}

	/// <summary>
	/// Runs the hit flash only once the fight is live and a renderer is present.
	/// </summary>
	void Update () {

		
		if (fightStep >= 10 && entityRenderer) {

			if (setHitColor) {
				entityRenderer.Color = Color.red;
				hitColorTimer += Time.deltaTime;
				// While flashing, the boss is redrawn each frame at a random offset within 0.05
				// units of its rest position. After 0.2 s the flag clears.
				endBossGo.transform.position = endBossStartPos + (Vector3)Random.insideUnitCircle * 0.05f; ;

				if (hitColorTimer > 0.2f) {
					setHitColor = false;
		

				}

			} else {
				// Outside a flash, the boss is snapped back to rest, its colour is restored and
				// the flash timer is reset.
				endBossGo.transform.position = endBossStartPos;
				entityRenderer.Color = spriterDXStartColor_1;
				hitColorTimer = 0;
				colorSet = true;
			}
		}
	}

	/// <summary>
	/// Order matters here. Health runs first, the animator state is sampled, the clocks advance,
	/// and then the stage logic reads them.
	/// </summary>
	void FixedUpdate () {
		Health ();

		currentAnimation = endBossAnimator.GetCurrentAnimatorStateInfo (0);

		// hammerTimer runs whenever no message is shown. Fighting resets it when a stun starts and
		// ends hammer use after 6 s.
		if (!message.show) {
			hammerTimer += Time.deltaTime;			
		}

		// timer pauses while any message or dialog is up, so every timed stage waits for the text
		// to close.
		if (!message.show  && !message.isDialog) {
			timer += Time.deltaTime;
		}

		// Closing a dialog sets timer to 99, so whichever step is waiting passes its time check on
		// the next comparison.
		if (message.show && message.isDialog && message.closeMsg) {
			timer = 99f;
			message.closeMsg = false;
		}

		if (endFightBegin ) {
			
			// The player is locked for the intro and released at fightStep 9.
			if (fightStep == 0) {

				gameController.lockPlayer = true;
				player.volumeDown = false;
				if (timer > 1f ) {
					fightStep++;

					timer = 0f;
				}
			} else if (fightStep == 1) {
					
				// The theme drops by 0.1 per second, so from volume 1 it takes about 10 s to reach
				// the 0.001 cutoff.
				mainTheme.volume -= 0.1f * Time.deltaTime;

				if (mainTheme.volume <= 0.001f) {
					mainTheme.enabled = false;
					fightStep++;

					timer = 0f;
				}	
			} else if (fightStep == 2) {

				if (timer > 1f) {

					// The second camera is moved onto the main camera first so the view does not
					// jump. The tags are swapped so Camera.main, used for the sounds below, now
					// finds the second camera.
					secondCamersGO.transform.position = mainCamera.transform.position;


					mainCamera.tag = "Untagged";

					mainCamContrastEnhance.enabled = false;
					mainCamNoise.enabled = false;

					mainCamAudioListener.enabled = false;
					secondCamersGO.SetActive (true);

					secondCamera.tag = "MainCamera";

					// The interface canvas has to render through the active camera, or it would
					// stay tied to the disabled main camera.
					interfaceCanvas.worldCamera = secondCamera;

					secondCamera.enabled = true;
					fightStep++;

					AudioSource.PlayClipAtPoint (monsterOpeneingSound, Camera.main.transform.position);

					timer = 0f;


				}
			}else if (fightStep == 3) {

				
				// Zoom, light movement, light growth and camera pan all ease by Time.deltaTime per
				// tick. The step ends when the zoom reaches 3.1 and the pan is within 0.05 of its
				// target.
				if (secondCamera.orthographicSize < orthograpicTargetSize) {
					secondCamera.orthographicSize = Mathf.Lerp (secondCamera.orthographicSize, orthograpicTargetSize, Time.deltaTime);					
				}

				if (Vector2.Distance (lightGO.transform.position, lightTargetPos.position) > 0.05f) {
					lightGO.transform.position = Vector2.Lerp (lightGO.transform.position, 
						lightTargetPos.position, Time.deltaTime);					
				}

				// Lerp only approaches its target, so the light is snapped into place once it is
				// within 0.01.
				if (Vector2.Distance (lightGO.transform.position, lightTargetPos.position) < 0.01f) {
					lightGO.transform.position = lightTargetPos.position;
				}

				if (lightGO.transform.localScale.x < lightScale.x) {
					lightGO.transform.localScale = Vector3.Lerp (lightGO.transform.localScale, lightScale, Time.deltaTime);
				}



				if (Vector2.Distance (secondCamersGO.transform.position, fightCameraTargetPos.position) > 0.05f) {
					secondCamersGO.transform.position = Vector2.Lerp (secondCamersGO.transform.position, 
						fightCameraTargetPos.position, Time.deltaTime);
				}


				if (secondCamera.orthographicSize >= 3.1f &&  Vector2.Distance (secondCamersGO.transform.position, fightCameraTargetPos.position) < 0.05f) {

					timer = 0f;
					fightStep++;
				}
			}else if (fightStep == 4) {

				if (timer > 1f) {
					// Waking the boss starts its animation path toward the growl state that step 6
					// waits for.
					endBossAnimator.SetBool ("Awake", true);

					fightTheme.enabled = true;
					timer = 0;
					fightStep++;

				}

			}else if (fightStep == 5) {

				// After 1.3 s the colour fade starts and the step advances on the same tick.
				if (timer > 1.3f) {

					lerpValue += Time.deltaTime * 0.3f;
					if (lerpValue > 1) {
						lerpValue = 1;
					}
					endBossSpriteRenderer.Color = Color.Lerp (endBossStartColor, endBossFinalColor, lerpValue);

					if (timer > 1.3f) {

						timer = 0;
						fightStep++;
					}
				}
			} else if (fightStep == 6) {
				
				lerpValue += Time.deltaTime * 0.3f;
				if (lerpValue > 1) {
					lerpValue = 1;
				}
				endBossSpriteRenderer.Color = Color.Lerp (endBossStartColor, endBossFinalColor, lerpValue);

				// The roar fires only when the growl animation is actually playing, so the step
				// waits for the animator even after the 1.3 s have passed.
				if (timer > 1.3f && currentAnimation.shortNameHash == growlState) {
					AudioSource.PlayClipAtPoint (monsterRoar_1, Camera.main.transform.position);
					shake.shake = 3;
					timer = 0;
					fightStep++;
				}


			} else if (fightStep == 7) {

				// The spit effect is switched on after 0.3 s. At 0.7 s the code moves to step 8
				// directly, and step 8 then completes the zoom toward the head.
				if (timer > 0.3f) {
					spitt.SetActive (true);
				}
			
					if (timer > 0.7f) {
						fightStep = 8;
						timer = 0;
					}
				

				lerpValue += Time.deltaTime * 0.3f;
				if (lerpValue > 1) {
					lerpValue = 1;
				}
				endBossSpriteRenderer.Color = Color.Lerp (endBossStartColor, endBossFinalColor, lerpValue);


				if (secondCamera.orthographicSize > 1.5f) {
					secondCamera.orthographicSize = Mathf.Lerp (secondCamera.orthographicSize, 1.5f, Time.deltaTime * 1.5f);					
				}

				if (Vector2.Distance (secondCamersGO.transform.position, monsterHeadZoomInPos.position) > 0.05f) {
					secondCamersGO.transform.position = Vector2.Lerp (secondCamersGO.transform.position, 
						monsterHeadZoomInPos.position, Time.deltaTime * 1.5f);
				}

				// This same exit condition also appears in step 8, which ends only once the camera
				// reaches zoom 1.6 on the head.
				if (secondCamera.orthographicSize <= 1.6f &&  Vector2.Distance (secondCamersGO.transform.position, 
					monsterHeadZoomInPos.position) < 0.05f) {
					timer = 0;
					fightStep++;

				}

			}else if (fightStep == 8) {

				lerpValue += Time.deltaTime * 0.3f;
				if (lerpValue > 1) {
					lerpValue = 1;
				}
				endBossSpriteRenderer.Color = Color.Lerp (endBossStartColor, endBossFinalColor, lerpValue);


				if (secondCamera.orthographicSize > 1.5f) {
					secondCamera.orthographicSize = Mathf.Lerp (secondCamera.orthographicSize, 1.5f, Time.deltaTime * 1.5f);					
				}

				if (Vector2.Distance (secondCamersGO.transform.position, monsterHeadZoomInPos.position) > 0.05f) {
					secondCamersGO.transform.position = Vector2.Lerp (secondCamersGO.transform.position, 
						monsterHeadZoomInPos.position, Time.deltaTime * 1.5f);
				}

				if (secondCamera.orthographicSize <= 1.6f &&  Vector2.Distance (secondCamersGO.transform.position, 
															   monsterHeadZoomInPos.position) < 0.05f) {
					timer = 0;
					fightStep++;

				}
				
			} else if (fightStep == 9) {
				// The player is unlocked here, and the interface pieces slide from their hidden
				// positions to their targets while the camera pulls back to the fight view.
				gameController.lockPlayer = false;
				bottomBlackFade.SetActive(false);

				if (Vector2.Distance (healthBarGo.transform.position, healtBarTargetPosGo.transform.position) > 0.05f) {
					healthBarGo.transform.position = Vector2.Lerp (healthBarGo.transform.position, 
						healtBarTargetPosGo.transform.position, Time.deltaTime);

				}

				if (Vector2.Distance (interFaceGo.transform.position, interFaceTargetPosGo.transform.position) > 0.05f) {
					interFaceGo.transform.position = Vector2.Lerp (interFaceGo.transform.position, 
						interFaceTargetPosGo.transform.position, Time.deltaTime);
				}

				if (Vector2.Distance (interFaceTopGo.transform.position, interFaceTopTargetPosGo.transform.position) > 0.05f) {
					interFaceTopGo.transform.position = Vector2.Lerp (interFaceTopGo.transform.position, 
						interFaceTopTargetPosGo.transform.position, Time.deltaTime);
				}
		

				lerpValue += Time.deltaTime * 0.3f;
				if (lerpValue > 1) {
					lerpValue = 1;
				}
				endBossSpriteRenderer.Color = Color.Lerp (endBossStartColor, endBossFinalColor, lerpValue);


				if (secondCamera.orthographicSize < orthograpicTargetSize) {
					secondCamera.orthographicSize = Mathf.Lerp (secondCamera.orthographicSize, orthograpicTargetSize, Time.deltaTime);			
				}

				if (Vector2.Distance (secondCamersGO.transform.position, fightCameraTargetPos.position) > 0.05f) {
					secondCamersGO.transform.position = Vector2.Lerp (secondCamersGO.transform.position, 
						fightCameraTargetPos.position, Time.deltaTime);
				}

				// The intro finishes once the camera is back at zoom 3.1 and on target. At that
				// point this captures the boss's rest position and colour, which Update needs for
				// the hit flash.
				if (secondCamera.orthographicSize >= 3.1f && Vector2.Distance (secondCamersGO.transform.position, fightCameraTargetPos.position) < 0.05f) {
					player.volumeDown = true;
					// The player object is detached from its parent, presumably so it moves on its
					// own during the fight.
					playerGO.transform.SetParent (null);
					shake.bossCam = true;
					endBossIntroDone = true;
					timer = 0;

					pet.followPlayer = false;


					// The player's theme-volume handling is pointed at the AudioSource on whatever
					// camera now carries the MainCamera tag, which is the second camera.
					if (GameObject.FindGameObjectWithTag ("MainCamera")) {
						player.themeMusic = GameObject.FindGameObjectWithTag ("MainCamera").GetComponent <AudioSource>();
						player.themeMusicVolume = player.themeMusic.volume;

					}


					endBossStartPos = endBossGo.transform.position;
					spriterDXStartColor_1 = entityRenderer.Color;

					fightStep++;

				}
			}
			// This is a separate if, not another else-if, so the tick that reaches step 10 also
			// calls Fighting.
			if (fightStep == 10) {


				Fighting ();

			}
		}else {

			// The three pre-fight messages run in order on the same tick chain, each waiting on
			// timer. After -1, fightStep sits at 0 until the trigger sets endFightBegin.
			if (fightStep == -3) {
				gameController.lockPlayer = true;
				if (timer > 1.5f) {
					AudioSource.PlayClipAtPoint (fairySound, Camera.main.transform.position, 0.5f);

					if (languageManager) {
						message.setMessage (languageManager.GetText (519), false, true);

					}  else {
						message.setMessage ("ICH SPÜHRE EINE SEHR STARKE BÖSE MACHT HIER UNTEN.", false, false);

					}

					fightStep++;
					timer = 0;
				}
			}


			if (fightStep == -2) {
				if (timer > 0.5f) {
					if (languageManager) {
						message.setMessage (languageManager.GetText (520), false, true);

					}  else {
						message.setMessage ("ES SCHEINT WIR HABEN DAS MONSTER GEFUNDEN.", false, false);

					}


					fightStep++;
					timer = 0;
				}
			}

			if (fightStep == -1) {
				if (timer > 0.5f) {

					if (languageManager) {
						message.setMessage (languageManager.GetText (521), false, false);

					}  else {
						message.setMessage ("MACH DICH BEREIT, DU WIRST ALL DEINE FÄHIGKEITEN BRAUCHEN UM ZU SIEGEN.", false, false);

					}


					// The player is released after the last message so they can walk into the
					// trigger.
					gameController.lockPlayer = false;
					fightStep++;
					timer = 0;
				}
			}
		}

	}

	/// <summary>
	/// Runs every tick of the live fight. Once dead is set, it only pins the light in place and
	/// leaves the rest to Health.
	/// </summary>
	void Fighting(){
		// Light position and scale are forced on every tick, so the eased values from the intro no
		// longer matter.
		lightGO.transform.position = lightTargetPos.position;
		lightGO.transform.localScale = lightScale;

		if (!dead) {			
			bloodTimer += Time.deltaTime;

			// Blood spawns only while the player is on platform 0. Random.Range(0, 2) returns 0 or
			// 1, and that picks between the two spawn points.
			if (playerController.currentPlattform == 0 &&  bloodTimer > bloodSpawnTime) {
				int rnd = Random.Range (0, 2);

				if (rnd == 0) {
					Instantiate (BloodGo, bloodSpawnPos [0].position, Quaternion.identity);
				} else if (rnd == 1) {
					Instantiate (BloodGo, bloodSpawnPos [1].position, Quaternion.identity);
				}

				bloodSpawnTime = Random.Range (4f, 6f);
				bloodTimer = 0;

			}

			if (audioFiredOnce) {
				audioResetTimer += Time.deltaTime;

				if (audioResetTimer > 5) {
					audioResetTimer = 0;
					audioFiredOnce = false;
				}
			}

			if (audio_2_FiredOnce) {
				audioResetTimer_2 += Time.deltaTime;

				if (audioResetTimer_2 > 5) {
					audioResetTimer_2 = 0;
					audio_2_FiredOnce = false;
				}
			}

			if (audio_3_FiredOnce) {
				audioResetTimer_3 += Time.deltaTime;

				if (audioResetTimer_3 > 5) {
					audioResetTimer_3 = 0;
					audio_3_FiredOnce = false;
				}
			}



			// Hammer use lasts 6 s from the last stun. While the boss is stunned it takes the
			// hammer hit and the three platforms turn active; otherwise it shows its guard pose.
			if (skills.hammerUsed) {
				if (hammerTimer > 6f) {
					skills.useHammer = false;					
				}

				if (skills.useHammer) {
					if (stunned) {
						if (!endBossAnimator.GetBool ("HammerHit")) {
							endBossAnimator.SetBool ("HammerHit", true);					
						}	
						if (endBossAnimator.GetBool ("Hit_1")) {
							endBossAnimator.SetBool ("Hit_1", false);					
						}

						endPlattform_1.active = true;
						endPlattform_2.active = true;
						endPlattform_3.active = true;

						if (timer > 3f && !audio_3_FiredOnce) {
							spitt.SetActive (true);
							audio_3_FiredOnce = true;
							AudioSource.PlayClipAtPoint (monsterRoar_1, Camera.main.transform.position);
						}
					} else {
						if (!endBossAnimator.GetBool ("Prodect")) {
							endBossAnimator.SetBool ("Prodect", true);					
						}
					}

				} else {
					if (endBossAnimator.GetBool ("Prodect")) {
						endBossAnimator.SetBool ("Prodect", false);					
					}

					if (endBossAnimator.GetBool ("HammerHit")) {
						endBossAnimator.SetBool ("HammerHit", false);					
					}


					// Once hammer use ends, a boss damage sound plays, throttled by
					// audioFiredOnce.
					if (!audioFiredOnce) {
						AudioSource.PlayClipAtPoint (bossDamageClips [Random.Range (0, bossDamageClips.Length)], Camera.main.transform.position, 1);

						audioFiredOnce = true;

					}
				}

			}

			// The stun lasts stunnTime plus one second. At the end the boss roars, spits and goes
			// back to choosing attacks.
			if (stunned) {
				stunnTimer += Time.deltaTime;

				if (stunnTimer > stunnTime && endBossAnimator.GetBool ("Stunned")) {
					endBossAnimator.SetBool ("Stunned", false);					
				}

				if (stunnTimer > stunnTime + 1f) {
					AudioSource.PlayClipAtPoint (monsterRoar_1, Camera.main.transform.position);
					spitt.SetActive (true);
					stunnTimer = 0;
					stunned = false;
				}
			} else if (!stunned) {
				// hit is set from outside. The stun starts 1.5 s after it is set, and starting it
				// resets hammerTimer so hammer use runs from the stun.
				if (hit) {
					// FixedUpdate also adds to timer while no message shows, so here timer grows
					// twice per tick and 1.5 s takes about 0.75 s of real time.
					timer += Time.deltaTime;


					if (timer > 1.5f) {

						if (!endBossAnimator.GetBool ("Hit_1")) {
							endBossAnimator.SetBool ("Hit_1", true);
						}

						if (!endBossAnimator.GetBool ("Stunned")) {
							endBossAnimator.SetBool ("Stunned", true);
						}

						hit = false;
						hammerTimer = 0;

						timer = 0;
					
						audioFiredOnce = false;

						stunned = true;
					}

				} else {


				
					endBossAnimator.SetBool ("Hit_1", false);					


					// A new attack is chosen only when none is running and the boss is in its idle
					// state. The idle wait of 4 also counts double time, for the same reason as
					// above.
					if (!trow && !fire && !smashing && !trowPlayer &&
					   currentAnimation.shortNameHash == idleState) {

						timer += Time.deltaTime;

						if (timer > 4) {
					
							// When platforms 1 and 2 are active, the choice depends on how high
							// the player stands. Otherwise the boss only throws or breathes fire.
							if (endPlattform_1.active && endPlattform_2.active) {

								if (playerController.currentPlattform < 1) {

									// Random.Range(1, 4) gives 1, 2 or 3, which map to throw, fire
									// and smash, each with one chance in three.
									fightRnd = Random.Range (1, 4);

									if (fightRnd == 1) {
										fightRnd = 0;
										timer = 0;
										trow = true;
									} else if (fightRnd == 2) {
										fightRnd = 0;
										timer = 0;
										fire = true;
									} else if (fightRnd == 3) {
										fightRnd = 0;
										timer = 0;
										smashing = true;
									}

								} else if (playerController.currentPlattform < 3 &&  playerController.currentPlattform >= 1) {
									// On platforms 1 and 2 the range 2 to 3 leaves fire or smash,
									// each with one chance in two.
									fightRnd = Random.Range (2, 4);

									if (fightRnd == 2) {
										fightRnd = 0;
										timer = 0;
										fire = true;
									} else if (fightRnd == 3) {
										fightRnd = 0;
										timer = 0;
										smashing = true;
									}

								} else if (playerController.currentPlattform == 3 && currentAnimation.shortNameHash != hitState) {
									// On the top platform the boss grabs the player, unless its
									// hit animation is playing.
									timer = 0;
									trowPlayer = true;

								}
							} else {
						
								// With the platforms inactive, rolls 1 and 3 both throw and roll 2
								// breathes fire. After two fires in a row the next choice is
								// always a throw.
								fightRnd = Random.Range (1, 4);

								if (fireCounter > 1) {
									fightRnd = 0;
									timer = 0;
									fireCounter = 0;
									trow = true;
								} else {
									if (fightRnd == 1) {
										fightRnd = 0;
										timer = 0;
										trow = true;
									} else if (fightRnd == 2) {
										fireCounter++;
										fightRnd = 0;
										timer = 0;
										fire = true;
									}
								
									if (fightRnd == 3) {
										fightRnd = 0;
										timer = 0;
										trow = true;
									}
								}
							}
						}
					}

					// The grab-and-throw of the player runs through five stages. The arm is raised
					// above the player, the player is pinned to the hand, then released when the
					// throw animation starts, and finally the platforms are reset and the player
					// is sent back to platform 0.
					if (trowPlayer) {

						if (attackStep == 0) {
							endBossAnimator.SetBool ("GrapPlayer", true);
							attackStep++;
							timer = 0;
						} else if (attackStep == 1) {
							if (timer > 0.2f) {

								// Sorting order 21 draws the hand over the player while it closes.
								// It is lowered back to 2 once the throw begins.
								for (int i = 0; i < leftHandSprites.Length; i++) {
									leftHandSprites [i].sortingOrder = 21;
								}
							}

							if (timer > 0.85f) {
								bossPlattform_1.sortingOrder = -1;
								bossPlattform_2.sortingOrder = -1;

								// Dropping the boss platforms to sorting order -1 draws them
								// behind while the player is carried.
								playerGO.transform.position = fireBallSpawnPos.position;

								attackStep++;
								timer = 0;
							}
						} else if (attackStep == 2) {
							playerGO.transform.position = fireBallSpawnPos.position;

							if (currentAnimation.shortNameHash == trowPlayerState) {
								playerGO.transform.position = fireBallSpawnPos.position;

								attackStep++;
								timer = 0;
							}
						} else if (attackStep == 3) {
							if (timer < 0.5f) {

								for (int i = 0; i < leftHandSprites.Length; i++) {
									leftHandSprites [i].sortingOrder = 2;
								}

								playerGO.transform.position = fireBallSpawnPos.position;
							}

							// After the release, platform hits and active flags are cleared, so
							// the player has to reactivate the platforms before the boss chooses
							// smash again.
							if (timer > 0.5f) {
								endBossAnimator.SetBool ("GrapPlayer", false);

								endPlattform_1.hit = false;
								endPlattform_2.hit = false;
								endPlattform_3.hit = false;

								endPlattform_1.active = false;
								endPlattform_2.active = false;
								endPlattform_3.active = false;

								playerController.currentPlattform = 0;
								playerController.trowBack = true;

								attackStep++;
								timer = 0;
							}
						} else if (attackStep == 4) {
							bossPlattform_1.sortingOrder = 2;
							bossPlattform_2.sortingOrder = 2;
							timer = 0;
							attackStep = 0;
							trowPlayer = false;

						}
					}


					// The smash shakes the screen, deactivates all three platforms after 0.5 s,
					// and holds for 3 s before the boss is free to choose again.
					if (smashing) {
						if (attackStep == 0) {
							endBossAnimator.SetBool ("Smash", true);
							timer = 0;
							shake.shake = 1;
							AudioSource.PlayClipAtPoint (rumble, Camera.main.transform.position, 1);
							AudioSource.PlayClipAtPoint (smash, Camera.main.transform.position, 1);
							attackStep++;
						} else if (attackStep == 1) {
							if (timer > 0.1f) {
								bossPlattform_1.sortingOrder = -1;
								bossPlattform_2.sortingOrder = -1;
							}

							if (timer > 0.5f) {
								endPlattform_1.active = false;
								endPlattform_2.active = false;
								endPlattform_3.active = false;
								endBossAnimator.SetBool ("Smash", false);
								timer = 0;
								attackStep++;
							}


						} else if (attackStep == 2) {
							if (timer > 3f) {
								bossPlattform_1.sortingOrder = 2;
								bossPlattform_2.sortingOrder = 2;
								timer = 0;

								attackStep = 0;
								smashing = false;
							}
						}
					} 


					// fire and trow sit on one else-if, so if both are set only fire runs. The
					// selection code sets only one of them at a time.
					if (fire) {

						if (attackStep == 0) {
							endBossAnimator.SetBool ("Fire", true);
							timer = 0;
							AudioSource.PlayClipAtPoint (flame, Camera.main.transform.position, 1);
						
							attackStep++;
						} else if (attackStep == 1) {
							if (timer > 0.2f) {
								// The shake and animator flag are set here. The visible burst
								// comes 0.2 s later.
								shake.shake = 5;
								shake.shakeAmount = 0.01f;
								endBossAnimator.SetBool ("Fire", false);
								timer = 0;

						
								attackStep ++;
							}
						} else if (attackStep == 2) {

							if (timer > 0.2f) {
								fireBurstGo.SetActive (true);
								timer = 0;
						
								attackStep ++;
							}

						} else if (attackStep == 3) {
							// From 1 s into the burst, an unshielded player takes attackPower
							// damage every 0.5 s until the burst ends at 6 s. With attackPower 20,
							// that is about ten hits, or 200 health.
							if (timer > 1f) {
								if (!skills.useShield) {
									fireDamageTimer += Time.deltaTime;

									if (fireDamageTimer > 0.5f) {
										if (!player.damageTextGo.activeSelf) {
											player.damageTextGo.SetActive (true);

											player.damageText.SetText (attackPower, true, false, false);
										}
										// Each fire hit also deactivates the platforms, which
										// undoes the player's progress upward.
										player.health -= (int)attackPower;
										player.setHitColor = true;
										colorSet = false;

										endPlattform_1.active = false;
										endPlattform_2.active = false;
										endPlattform_3.active = false;

										AudioSource.PlayClipAtPoint (burning, Camera.main.transform.position, 1f);
										AudioSource.PlayClipAtPoint (damageClips [Random.Range (0, damageClips.Length)], Camera.main.transform.position, 1);

										if (!playerAnimator.GetBool ("Hit")) {
											playerAnimator.SetBool ("Hit", true);
											playerExplosionGo.SetActive (true);
										}
										fireDamageTimer = 0;

									}
								}

							}

							if (timer > 5f) {
								playerExplosionGo.SetActive (false);
							}

							// At 6 s the burst and the player's hit pose are cleared, and
							// attackStep returns to 0.
							if (timer > 6f) {
								if (playerAnimator.GetBool ("Hit")) {
									playerAnimator.SetBool ("Hit", false);						
								}

								fireBurstGo.SetActive (false);
								timer = 0;

								attackStep = 0;
								fire = false;
							}
						}

					} else if (trow) {

						// Before each throw, the ball's previous explosions and hit flags are
						// reset and the ball is deactivated, so an earlier throw cannot affect
						// this one.
						if (attackStep == 0) {
							lavaBall.bossExplosionGo.SetActive (false);
							lavaBall.playerExplosionGo.SetActive (false);
							timer = 0;
							lavaBall.active = false;

							endBossAnimator.SetBool ("Grap", true);
							blackMask.SetActive (true);
							lavaBall.ballHit = false;
							lavaBall.bossHit = false;
							lavaBall.playerHit =false;
							attackStep++;
						} else if (attackStep == 1) {

							// After grapTime the ball appears in the boss's hand and is held there
							// each tick until the release.
							if (timer > grapTime) {

								for (int i = 0; i < leftHandSprites.Length; i++) {
									leftHandSprites [i].sortingOrder = 23;
								}
									AudioSource.PlayClipAtPoint (monsterSounds [Random.Range (0, monsterSounds.Length)], Camera.main.transform.position);
								endBossAnimator.SetBool ("Grap", false);

								fireBall.transform.position = fireBallSpawnPos.position;

								blackMask.SetActive (false);

								attackStep++;
								timer = 0;
							}
						} else if (attackStep == 2) {
							fireBall.transform.position = fireBallSpawnPos.position;

							if (timer > 0.1f) {
								bossPlattform_1.sortingOrder = -1;
								bossPlattform_2.sortingOrder = -1;
							}

							// At trowTime the hand returns to its normal sorting order and
							// lavaBall is activated. From there the ball handles its own flight
							// and hits.
							if (timer > trowTime) {

								for (int i = 0; i < leftHandSprites.Length; i++) {
									leftHandSprites [i].sortingOrder = 2;
								}


								lavaBall.active = true;

								attackStep = 0;
								timer = 0;

								trow = false;


								bossPlattform_1.sortingOrder = 2;
								bossPlattform_2.sortingOrder = 2;
							}
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Touching the trigger starts the intro at whatever fightStep currently holds. The intro steps
	/// begin at 0, which the pre-fight messages reach once they have all played.
	/// </summary>
	void OnTriggerEnter2D(Collider2D other){

		if (other.tag == "Player") {
			// The collider is turned off at once so the intro is triggered only a single time.
			GetComponent <BoxCollider2D> ().enabled = false;

			endFightBegin = true;

			timer = 0;

		}
	}
}
