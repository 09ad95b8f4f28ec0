/*
 * Drives the player through the boss fight once the boss intro is done. Clicks on raised platforms
 * walk the player to each platform's symbol in the fixed order 1, 2, 3. From the last platform,
 * clicks on the boss start short timed attacks. Update runs AttackBoss first each frame and then
 * moves on the platform stage held in currentPlattform. When no platform is active any more, the
 * player is pulled back to the start and all platform symbols and hits are reset.
 */
using UnityEngine;
using Spriter2UnityDX;

public class EndBossPlayerController : MonoBehaviour {
	public Player player;
	public GameObject damageTextGo;
	public DamageText damageText;
	public AudioClip[] hitSounds;
	public AudioClip[] bossHitSounds;
	/// <summary>
	/// Lets the hit sounds of one attack play only once during step 1; it is cleared when the
	/// attack ends and whenever no attack runs.
	/// </summary>
	public bool audioFiredOnce;
	public EntityRenderer endBossEntityRenderer;
	public GameObject endBossGo;
	public Animator endBossAnimator;
	/// <summary>
	/// Saved in Start because the hit jitter in AttackBoss moves the boss, and this position is
	/// restored at the end of each attack.
	/// </summary>
	public Vector3 endBossStartPos;
	public MouseOverEndBoss mouseOverEndBoss;
	/// <summary>
	/// Arms the pull back to the start: it is set while platform 1 is active and cleared once the
	/// player has arrived back, so the reset runs once per round.
	/// </summary>
	public bool trowBack = true;
	/// <summary>
	/// Platform stage: 0 to 2 mean waiting for or walking to platform 1 to 3, and 3 means standing
	/// on the last platform, able to attack the boss.
	/// </summary>
	public int currentPlattform=0;
	public endBossPlattform endPlattform_1;
	public endBossPlattform endPlattform_2;
	public endBossPlattform endPlattform_3;
	/// <summary>
	/// 0 starts an attack and deals its damage; 1 plays the hit feedback until timer passes 0.2 s.
	/// </summary>
	int attackStep;
	public GameObject playerStartPos;
	float timer;
	/// <summary>
	/// Seconds the cursor has been over the boss while the boss was not throwing; an attack needs
	/// more than 0.3.
	/// </summary>
	float trowTimer;
	public Animator playerAnimator;
	public AudioClip moveSound;
	bool soundPlayed;
	public bool attack;
	public CameraShake shake;
	public EndBossController endBossController;
	public GlobalControll globalControll;
	float damageValue;
	public float health;

	// Use this for initialization
	void Start () {
		// Looked up by tag only when it was not set in the inspector.
		if (!globalControll && GameObject.FindGameObjectWithTag ("GlobalControll")) {
			globalControll = GameObject.FindGameObjectWithTag ("GlobalControll").GetComponent<GlobalControll> ();
		}
		if (globalControll) {
			globalControll.boss = true;
		}
		currentPlattform = 0;
		endBossStartPos = endBossGo.transform.position;
	}
	
	// Update is called once per frame
	void Update () {
		// Runs before the stage logic, so an attack started by a click below first plays in the
		// next frame.
		AttackBoss ();

		// Stops a running attack once the boss is at 1 health or less; the click check below also
		// refuses new attacks then.
		if (endBossController.health <= 1f) {
			attack = false;
		}

		if (endBossController.endBossIntroDone) {
			// All three platforms are down, so the player is drawn back with a camera shake. Each
			// frame covers 6 times the frame time of the remaining distance, about 10 percent at
			// 60 fps, so arrival is tested against a 0.1 distance rather than equality.
			if (!endPlattform_1.active && !endPlattform_2.active && !endPlattform_3.active && trowBack) {
				shake.shake = 0.1f;
				transform.position = Vector2.Lerp (transform.position, playerStartPos.transform.position, Time.deltaTime * 6f);
				// On arrival the whole round is reset, so the next raise of platform 1 starts
				// again from stage 0 with no stale hits.
				if (Vector2.Distance (transform.position, playerStartPos.transform.position) < 0.1f) {
					currentPlattform = 0;
					endPlattform_1.symbolActive = false;
					endPlattform_2.symbolActive = false;
					endPlattform_3.symbolActive = false;
					endPlattform_1.hit = false;
					endPlattform_2.hit = false;
					endPlattform_3.hit = false;
					soundPlayed = false;
					trowBack = false;
				}
			}

			// Only platform 1's active flag gates every stage, including the walks to platforms 2
			// and 3.
			if (!player.bloodTrop && endPlattform_1.active) {
				trowBack = true;
				// Each stage waits for its platform's hit flag, which endBossPlattform.OnMouseOver
				// sets on a click. It then plays the move sound once, starts the walk animation
				// and eases the player to the symbol. Within 0.1 the walk stops and the next
				// platform's symbol is shown.
				if (currentPlattform == 0) {
					endPlattform_1.symbolActive = true;
					if (endPlattform_1.hit) {
						if (!playerAnimator.GetBool ("Walk")) {
							if (!soundPlayed) {
								AudioSource.PlayClipAtPoint (moveSound, Camera.main.transform.position, 1f);
								soundPlayed = true;
							}
							playerAnimator.SetBool ("Walk", true);
						}
						transform.position = Vector2.Lerp (transform.position, endPlattform_1.symbol.transform.position, Time.deltaTime * 4f);
						if (Vector2.Distance (transform.position, endPlattform_1.symbol.transform.position) < 0.1f) {
							if (playerAnimator.GetBool ("Walk")) {
								playerAnimator.SetBool ("Walk", false);
							}
							soundPlayed = false;
							endPlattform_1.symbolActive = false;
							endPlattform_2.symbolActive = true;
							currentPlattform = 1;
						}
					}

				} else if (currentPlattform == 1) {
					if (endPlattform_2.hit) {
						if (!playerAnimator.GetBool ("Walk")) {
							if (!soundPlayed) {
								AudioSource.PlayClipAtPoint (moveSound, Camera.main.transform.position, 1f);
								soundPlayed = true;
							}
							playerAnimator.SetBool ("Walk", true);
						}
						transform.position = Vector2.Lerp (transform.position, endPlattform_2.symbol.transform.position, Time.deltaTime * 4f);
						if (Vector2.Distance (transform.position, endPlattform_2.symbol.transform.position) < 0.1f) {
							if (playerAnimator.GetBool ("Walk")) {
								playerAnimator.SetBool ("Walk", false);
							}
							endPlattform_2.symbolActive = false;
							endPlattform_3.symbolActive = true;
							soundPlayed = false;
							currentPlattform = 2;
						}
					}
				} else if (currentPlattform == 2) {
					if (endPlattform_3.hit) {
						if (!playerAnimator.GetBool ("Walk")) {
							if (!soundPlayed) {
								AudioSource.PlayClipAtPoint (moveSound, Camera.main.transform.position, 1f);
								soundPlayed = true;
							}
							playerAnimator.SetBool ("Walk", true);
						}
						transform.position = Vector2.Lerp (transform.position, endPlattform_3.symbol.transform.position, Time.deltaTime * 4f);
						if (Vector2.Distance (transform.position, endPlattform_3.symbol.transform.position) < 0.1f) {
							if (playerAnimator.GetBool ("Walk")) {
								playerAnimator.SetBool ("Walk", false);
							}
							soundPlayed = false;
							endPlattform_3.symbolActive = false;
							currentPlattform = 3;
						}
					}
				} else if (currentPlattform == 3) {
					// The swirl's power is truncated to an int before it is passed on as damage.
					if (player.endUseSwirl) {
						int swirlValue = (int)(globalControll.swirlAttack.power);
						// The boss takes the swirl's power once.
						player.endUseSwirl = false;
						endBossController.AddDamage (swirlValue);
					}
					if (mouseOverEndBoss.overEndBoss) {
						// Any boss throw restarts the 0.3 s delay, so a click right after a throw
						// does nothing.
						if (endBossController.trowPlayer) {
							trowTimer = 0f;
						} else {
							trowTimer += Time.deltaTime;
						}
						// GetMouseButtonDown is true only in the frame of the press, so holding
						// the button starts a single attack.
						if (Input.GetMouseButtonDown (0) && !attack && trowTimer > 0.3f && endBossController.health > 1f) {
							attack = true;
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Attack sequence driven by attack and attackStep; timer already counts from the first frame
	/// of step 0.
	/// </summary>
	void AttackBoss () {
		if (attack) {
			timer += Time.deltaTime;
			if (attackStep == 0) {
				// Random.Range with ints excludes the upper bound, so one of the four attack
				// animations 0 to 3 is picked.
				int value = Random.Range (0, 4);
				if (value == 0) {
					// attackStep only advances when the chosen animation was not already on;
					// otherwise step 0 runs again next frame, including another damage pass below.
					if (!playerAnimator.GetBool ("AttackLeft_1")) {
						playerAnimator.SetBool ("AttackLeft_1", true);
						attackStep++;
					}
				} else if (value == 1) {
					if (!playerAnimator.GetBool ("AttackLeft_2")) {
						playerAnimator.SetBool ("AttackLeft_2", true);
						attackStep++;
					}
				} else if (value == 2) {
					if (!playerAnimator.GetBool ("AttackRight_1")) {
						playerAnimator.SetBool ("AttackRight_1", true);
						attackStep++;
					}
				} else if (value == 3) {
					if (!playerAnimator.GetBool ("AttackRight_2")) {
						playerAnimator.SetBool ("AttackRight_2", true);
						attackStep++;
					}
				}



				// Damage is player strength plus pet and weapon strength; a following monster pet
				// adds its level, while a health pet heals instead.
				damageValue = player.strength + (player.petStrenght + globalControll.weaponStrenght);
				if (globalControll.followPetNumber == 1) {
					if (globalControll.pet_1.type == GlobalControll.PET.TYPE.monster) {
						damageValue += globalControll.pet_1.level;
					} else if (globalControll.pet_1.type == GlobalControll.PET.TYPE.health) {
						int addPlauerHealth = (int)(float)globalControll.pet_1.level;
						// Healing is capped at playerStats.hlt: with health 95, level 10 and hlt
						// 100 the gain becomes 10 - (105 - 100) = 5, and at full health it becomes
						// 0, so nothing happens.
						if (player.health + addPlauerHealth >= globalControll.playerStats.hlt) {
							addPlauerHealth -= (player.health + addPlauerHealth) - globalControll.playerStats.hlt;
						}
						if (addPlauerHealth > 0) {
							player.addHealthParticle.SetObject (transform.position);
							player.addHealthParticle.transform.SetParent (transform);
							player.health += addPlauerHealth;
							// The number is shown only when the text object is not already showing
							// a value.
							if (!damageTextGo.activeSelf) {
								damageTextGo.SetActive (true);
								damageText.SetText (addPlauerHealth,false,false,false);
							}
						}
					}
				} else if (globalControll.followPetNumber == 2) {
					if (globalControll.pet_2.type == GlobalControll.PET.TYPE.monster) {
						damageValue += globalControll.pet_2.level;
					} else if (globalControll.pet_2.type == GlobalControll.PET.TYPE.health) {
						int addPlauerHealth = (int)(float)globalControll.pet_2.level;
						if (player.health + addPlauerHealth >= globalControll.playerStats.hlt) {
							addPlauerHealth -= (player.health + addPlauerHealth) - globalControll.playerStats.hlt;
						}
						if (addPlauerHealth > 0) {
							player.addHealthParticle.SetObject (transform.position);
							player.addHealthParticle.transform.SetParent (transform);
							player.health += addPlauerHealth;
							if (!damageTextGo.activeSelf) {
								damageTextGo.SetActive (true);
								damageText.SetText (addPlauerHealth,false,false,false);
							}
						}
					}
				} else if (globalControll.followPetNumber == 3) {
					if (globalControll.pet_3.type == GlobalControll.PET.TYPE.monster) {
						damageValue += globalControll.pet_3.level;
					} else if (globalControll.pet_3.type == GlobalControll.PET.TYPE.health) {
						int addPlauerHealth = (int)(float)globalControll.pet_3.level;
						if (player.health + addPlauerHealth >= globalControll.playerStats.hlt) {
							addPlauerHealth -= (player.health + addPlauerHealth) - globalControll.playerStats.hlt;
						}
						if (addPlauerHealth > 0) {
							player.addHealthParticle.SetObject (transform.position);
							player.addHealthParticle.transform.SetParent (transform);
							player.health += addPlauerHealth;
							if (!damageTextGo.activeSelf) {
								damageTextGo.SetActive (true);
								damageText.SetText (addPlauerHealth,false,false,false);
							}
						}
					}
				}

				float critChange = 0;
				if (globalControll) {
					// Crit roll: the absolute agility gap, capped at 100, is the lowest value
					// Random.Range can return from gap to 100. A crit needs exactly 100, so the
					// chance is 1 in (101 - gap): a gap of 50 gives 1 in 51 and a gap of 100
					// always crits. Without globalControll, critChange stays 0 and never crits.
					float value2 = player.agility + globalControll.WeaponAgility - endBossController.agility;
					if (value2 < 0) {
						value2 = -value2;
					}
					critChange = value2 * 10 * 2;
					if (value2 > 100) {
						value2 = 100;
					}
					critChange = Random.Range ((int)value2, 100 + 1);
				}

				if (critChange == 100f) {
					// A crit adds 20 percent and truncates: 13 becomes 15.
					damageValue = (int)(damageValue * 1.2f);
					player.critPrefab.SetObject (endBossController.transform.position);
				}

				endBossController.AddDamage (damageValue);
			} else if (attackStep == 1) {
				// From 0.1 to 0.2 s the boss is tinted red and moved by up to 0.1 units each
				// frame, and the player's attack animations are switched off.
				if (timer > 0.1f) {
					endBossEntityRenderer.Color = Color.red;
					endBossGo.transform.position+=Random.insideUnitSphere*0.1f;
					shake.shake = 0.3f;
					// hitSounds is indexed without a length check, so it needs at least one clip;
					// boss clips are optional.
					if (!audioFiredOnce) {
						AudioSource.PlayClipAtPoint (hitSounds [Random.Range (0, hitSounds.Length)], Camera.main.transform.position, 1f);
						if (bossHitSounds.Length > 0) {
							AudioSource.PlayClipAtPoint (bossHitSounds [Random.Range (0, bossHitSounds.Length)], Camera.main.transform.position, 1f);
						}
						audioFiredOnce = true;
					}
					// The boss hit animation is raised only while the boss is in its idle state;
					// in any other state it is cleared.
					if (endBossController.currentAnimation.shortNameHash == endBossController.idleState) {
						if (!endBossAnimator.GetBool ("Hit_1")) {
							endBossAnimator.SetBool ("Hit_1", true);
						}
					} else {
						if (endBossAnimator.GetBool ("Hit_1")) {
							endBossAnimator.SetBool ("Hit_1", false);
						}
					}



					if (playerAnimator.GetBool ("AttackLeft_1")) {
						playerAnimator.SetBool ("AttackLeft_1", false);
					}
					if (playerAnimator.GetBool ("AttackLeft_2")) {
						playerAnimator.SetBool ("AttackLeft_2", false);
					}
					if (playerAnimator.GetBool ("AttackRight_1")) {
						playerAnimator.SetBool ("AttackRight_1", false);
					}
					if (playerAnimator.GetBool ("AttackRight_2")) {
						playerAnimator.SetBool ("AttackRight_2", false);
					}
				}
				// End of the attack: colour, boss position and hit animation are restored, and
				// step and timer are reset, ready for the next click.
				if (timer > 0.2f) {
					endBossEntityRenderer.Color = Color.white;
					if (endBossAnimator.GetBool ("Hit_1")) {
						endBossAnimator.SetBool ("Hit_1", false);
					}
					audioFiredOnce = false;
					endBossGo.transform.position = endBossStartPos;
					attackStep = 0;
					timer = 0;
					attack = false;
				}
			}

		} else if(!attack){
			// While no attack runs, the attack animations are kept off, but only while the boss
			// has more than 1 health.
			audioFiredOnce = false;
			if (endBossController.health > 1f) {
				if (playerAnimator.GetBool ("AttackLeft_1")) {
					playerAnimator.SetBool ("AttackLeft_1", false);
				}
				if (playerAnimator.GetBool ("AttackLeft_2")) {
					playerAnimator.SetBool ("AttackLeft_2", false);
				}
				if (playerAnimator.GetBool ("AttackRight_1")) {
					playerAnimator.SetBool ("AttackRight_1", false);
				}
				if (playerAnimator.GetBool ("AttackRight_2")) {
					playerAnimator.SetBool ("AttackRight_2", false);
				}
			}
		}
	}
}
