using UnityEngine;

/// <summary>
/// Boss fight with the occtopus.
/// </summary>
public class OcctoBoss : MonoBehaviour 
{
	public int reward;

	// Different arm sections
	public Enemy arm_1;
	public Enemy arm_2;
	public Enemy arm_3;
	public Enemy arm_4;

	// Used to tell the player that there is that mechanic
	public bool headAttack;

	// If the fear radius hits the occto, scale the light onetime. This is defined in update()
	public bool scaleLight = true;

	// Is occto the half way through?
	private bool hit;

	// Used to control smooth the initial appearance of the head
	private bool headMove = true;
	private float moveSpeed = 0.1f;

	// To scale the glow and to scale the occto head
	private float animatorTimer;
	public GameObject lightGO;
	public Player player;
	public GameController gameController;
	private Vector3 lightScale;

	public Animator animator;

	// The Monster Book
	public GameObject monsterBook;

	public Enemy occtoHead;
	public GameObject occtoHeadGo;

	// Loot and reset the boss at the end
	public float deadTimer;
	public bool dead;

	// We save the old value to fire the animator.
	public float arm_1_oldHealth;
	public float arm_2_oldHealth;
	public float arm_3_oldHealth;
	public float arm_4_oldHealth;
	private CameraShake shake;

	// To grab the focus on this boss if in range.
	public bool lockPlayer;
	public BoxCollider2D boxCollider;

	// The attack collider
	public GameObject attackPoint;
	private bool moving;

	// Give the player the reward
	public bool getReward;
	public Message message;
	public float moveTimer;
	public AudioClip[] hitSounds;
	public AudioClip moveSound;
	public GameObject statsGo;
	private Vector3 scale;

	// For the night attack
	public float randomOcctoAttackTimer;
	public float attackTimeCounter;
	public bool randomSet;
	public bool attack;

	// Rumble SFX
	public AudioClip rumbleSound;

	public FocusBoss focusBoss;

	// Erupting rocks
	public FallingBrick brick_1;
	public FallingBrick brick_2;
	public FallingBrick brick_3;
	public FallingBrick brick_4;
	public FallingBrick brick_5;

	// Player shouldnt get in range of the attack if dropped at certain points.
	public securePosPoint securePos_1;
	public securePosPoint securePos_2;

	// Health points
	public GameObject headCanvas;

	private GlobalControll globalControll;

	// Timer to override the fall timer on the falling rocks script
	private float attackTimer;

	private bool arm_1_dead;
	private bool arm_2_dead;
	private bool arm_3_dead;
	private bool arm_4_dead;
	private SelectLanguage languageManager;

	// Which occtopus head movement should be called.
	public bool playMoveSound = true;
	private Vector3 headTargetPos = new Vector3(0,-2.2f,0);
	public float indervalTime = 6f;


    /// <summary>
    /// Global objects are looked up by tag; if a tag is missing the matching field stays null and
    /// later use is guarded only for globalControll and languageManager.
    /// </summary>
    void Start()
	{
		// We don't need to serialize global stuff
        if(!languageManager && GameObject.FindGameObjectWithTag("Language"))
		{
			languageManager = GameObject.FindGameObjectWithTag("Language").GetComponent<SelectLanguage>();
		}
		
        if(!globalControll && GameObject.FindGameObjectWithTag("GlobalControll"))
		{
			globalControll = GameObject.FindGameObjectWithTag("GlobalControll").GetComponent<GlobalControll>();
		}

		headCanvas.SetActive(false);
		
		// Grab the camera shaking
		if(!this.shake && GameObject.FindGameObjectWithTag("MainCamera"))
		{
			this.shake = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<CameraShake>();
		}

		// Starting scales are cached so growth adds to them on each frame.
		lightScale = lightGO.transform.localScale;
		scale = occtoHeadGo.transform.localScale;
		boxCollider.enabled = false;
		attackPoint.SetActive(false);
		statsGo.SetActive(false);

		// Arm 1 reacts to a changed health value, while arms 2 to 4 react to their getHit flag.
		arm_1_oldHealth = arm_1.health;
		arm_2_oldHealth = arm_2.health;
		arm_3_oldHealth = arm_3.health;
		arm_4_oldHealth = arm_4.health;
		occtoHead.enabled = false;
		if(globalControll)
		{
			globalControll.boss = true;
		}
	}
    
    void Update()
	{
		// Scale the light
		if(scaleLight && player && Vector3.Distance(player.transform.position, transform.position) < 1.1f)
		{
			if(lightGO.transform.localScale.x < 2.5f)
			{
				lightScale.x += Time.deltaTime;
				lightScale.y += Time.deltaTime;
				lightGO.transform.localScale = lightScale;
			}
			else
			{
				scaleLight = false;
			}
		}

		// Loot for boss kill
		if(occtoHead.health <= 0 && !dead)
		{
			AudioSource.PlayClipAtPoint(moveSound, Camera.main.transform.position);
			animator.SetBool("Die", true);
			// shake is used here without a null check, so the scene needs a CameraShake on the
			// MainCamera.
			shake.shake = 3.5f;	
			boxCollider.enabled = false;
			attackPoint.SetActive(false);
			statsGo.SetActive(false);
			dead = true;	
			getReward = true;
			if(globalControll)
			{
				globalControll.dungeonDeedComplete = true;
				globalControll.dungeonComplete = true;
			}
		}

		// The book appears only while deadTimer is above 3, and deadTimer is reset to 0 at the 5
		// second message, so this depends on the book staying active afterwards.
		if(dead)
		{
			if(deadTimer > 3)
			{
				monsterBook.SetActive(true);
			}

			// This needs to be called several times, because the SFX Manager isnt seen in crypt scene
			if(getReward)
			{
				deadTimer += Time.deltaTime;

				// Reward the player for the boss kill
				if(deadTimer > 5 && languageManager)
				{
					message.setMessage(languageManager.GetText(355), false, false);
					deadTimer = 0;
					getReward = false;
				}
			}
		}

		// Animation movements when the player hits one of the arms
		if(!arm_1)
		{
			if(!arm_1_dead)
			{
				arm_1_dead = true;
				animator.SetBool("Hit", true);
				hit = true;
				animatorTimer = 0;
			}
		}
		else if(arm_1 && arm_1_oldHealth != arm_1.health)
		{
			arm_1_oldHealth = arm_1.health;
			animator.SetBool("Hit", true);
			hit = true;
			animatorTimer = 0;
		}

		if(!arm_2)
		{
			if(!arm_2_dead)
			{
				arm_2_dead = true;
				animator.SetBool("Hit", true);
				hit = true;
				animatorTimer = 0;
			}
		}
		else if(arm_2 && arm_2.getHit)
		{
			arm_2_oldHealth = arm_2.health;
			animator.SetBool("Hit", true);
			hit = true;
			animatorTimer = 0;
		}

		if(!arm_3)
		{
			if(!arm_3_dead)
			{
				arm_3_dead = true;
				animator.SetBool("Hit", true);
				hit = true;
				animatorTimer = 0;
			}
		}
		else if(arm_3 && arm_3.getHit)
		{
			arm_3_oldHealth = arm_3.health;
			animator.SetBool("Hit", true);
			hit = true;
			animatorTimer = 0;
		}

		if(!arm_4)
		{
			if(!arm_4_dead)
			{
				arm_4_dead = true;
				animator.SetBool("Hit", true);
				hit = true;
				animatorTimer = 0;
			}
		}
		else if(arm_4 && arm_4.getHit)
		{
			arm_4_oldHealth = arm_4.health;
			animator.SetBool("Hit", true);
			hit = true;
			animatorTimer = 0;
		}

		// Occtopus main part moves in (at the beginning) if all arms are defeated.
		if(headMove && !arm_1 && !arm_2 && !arm_3 && !arm_4)
		{
			moving = true;
			moveTimer += Time.deltaTime;

			// Wait a secont for the player to see the occto first
			if(moveTimer > 1.5f)
			{
				// The move sound plays once at 2 seconds and the Move flag is released 0.1 seconds
				// later.
				if(moveTimer > 2 && playMoveSound == true)
				{
					animator.SetBool("Move", true);
					AudioSource.PlayClipAtPoint(moveSound, Camera.main.transform.position);
					playMoveSound = false;
				}

				if(playMoveSound == false && moveTimer > 2.1f)
				{
					animator.SetBool("Move", false);
				}

				// Grow the occtopus head at the beginning
				if(occtoHeadGo.transform.localPosition.y > headTargetPos.y)
				{
					moveSpeed += Time.deltaTime;
					// Speed keeps growing, so the Lerp speeds up and closes the gap to the 0.01
					// arrival check.
					occtoHeadGo.transform.localPosition = Vector3.Lerp(occtoHeadGo.transform.localPosition, headTargetPos, moveSpeed * Time.deltaTime);
					shake.shake = 0.1f;
				}
				if(occtoHeadGo.transform.localScale.x < 1.2f)
				{
					scale.x += Time.deltaTime * 0.1f;
					scale.y += Time.deltaTime * 0.1f;
					scale.z = 1;
					occtoHeadGo.transform.localScale = scale;
				}

				// When the animation is finished
				if(Vector3.Distance(occtoHeadGo.transform.localPosition, headTargetPos) < 0.01f)
				{
					occtoHead.enabled = true;
					moving = false;
					attackPoint.SetActive(true);
					statsGo.SetActive(true);
					boxCollider.enabled = true;
					headMove = false;
					headCanvas.SetActive(true);
				}
			}
		}

		// Reset the hit animation and play the hit SFX
		if(hit)
		{
			animatorTimer += Time.deltaTime;
			if(animatorTimer > 0.1f)
			{
				// Random.Range with int bounds excludes 2, so only the first two hitSounds are
				// used.
				AudioSource.PlayClipAtPoint(hitSounds[Random.Range(0,2)], Camera.main.transform.position);
				animator.SetBool("Hit", false);
				animatorTimer = 0;
				hit = false;
			}
		}

		RandomOcctoAttacK();

	}

	/// <summary>
	/// Randoms an occtopus attack. Just for fun.
	/// </summary>
	private void RandomOcctoAttacK()
	{
		// Attacks stop while the player is dead.
		if(player.health > 0)
		{
			// Avoid combat
			if(focusBoss)
			{
				player.attack=false;
			}

			// Occtopus alive
			if(occtoHead.health > 0 && !moving && !focusBoss)
			{
				// If we are not already in an attack, reset it only after 
				// all bricks are spawned
				if(!attack)
				{
					if(!randomSet)
					{
						// With the default 6 the wait is 4 to 9 seconds, and it never goes below
						// 0.5 seconds.
						randomOcctoAttackTimer = Random.Range((indervalTime-2),(indervalTime+3));
						if(randomOcctoAttackTimer < 0.5f)
						{
							randomOcctoAttackTimer = 0.5f;
						}
						randomSet = true;
					}

					if(randomSet)
					{
						attackTimeCounter += Time.deltaTime;
						if(attackTimeCounter >= randomOcctoAttackTimer)
						{
							// Player needs to be close to the attack
							lockPlayer = true;
							player.autoBattle = false;
							// The attack waits until the player stands within 0.05 of the fixed
							// spot under the head.
							if(Vector2.Distance(player.transform.localPosition, new Vector2(0,-0.393f)) < 0.05f)
							{
								securePos_1.active = true;
								securePos_2.active = true;

								// Attack starts
								animator.SetBool("Move", true);
								AudioSource.PlayClipAtPoint(moveSound, Camera.main.transform.position);
								AudioSource.PlayClipAtPoint(rumbleSound, Camera.main.transform.position);
								playMoveSound = false;

								// playMoveSound is set false then true again, so it ends up true.
								shake.shake = 1.5f;
								playMoveSound = true;

								// Reset the rocks
								brick_1.hit = false;
								brick_2.hit = false;
								brick_3.hit = false;
								brick_4.hit = false;
								brick_5.hit = false;
								attack = true;
							}
						}
					}
				}
				else if(attack)
				{
					// ...and when it's done, we finish it
					lockPlayer = false;
					// Bricks keep being told to fall every frame while Move holds, for 1.5 seconds
					// of attackTimer.
					if(animator.GetBool("Move") == true)
					{
						attackTimer += Time.deltaTime;
						brick_1.fall = true;
						brick_2.fall = true;
						brick_3.fall = true;
						brick_4.fall = true;
						brick_5.fall = true;
						attackTimeCounter = 0;
						randomSet = false;

						// We set true so that some bricks damage the player even when he doesnt hit one.
						player.occtoAttack = true;

						// Release the head after some time
						if(attackTimer > 1.5f)
						{
							animator.SetBool("Move", false);
							attack = false;
							attackTimer = 0;
						}
					}
				}
			}
		}
	}
}
