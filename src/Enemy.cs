/*
 * Runs one enemy: rolls its level and combat stats at start, then each frame drives melee lunges,
 * a charged ranged shot, hit feedback, facing and death. Start finds shared scene objects by tag
 * or name, picks a level from dungeon or arena progress, may roll an elite, and derives strength,
 * agility and health from the level. Update retries missing lookups, then calls AttackPlayer,
 * Bullets and AddDamage in that order before resizing the health bar and checking for death.
 * Incoming damage is queued by Hit or PlayerUseSkill through the damage and getHit fields and is
 * applied by AddDamage. OnMouseOver turns a click on this enemy into a target on the player.
 */
using System.IO;
using Spriter2UnityDX;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The component sits on a child object. Movement lerps and the final Destroy act on
/// transform.parent, so the parent is the unit that walks and dies, while this transform is only
/// scaled for facing.
/// </summary>
public class Enemy : MonoBehaviour
{
    /// <summary>
    /// Only chain is handled specially in this class: its stats are forced to minimal values, it
    /// has no health bar, and on death it swaps to a broken sprite and stays in the scene instead
    /// of being destroyed.
    /// </summary>
    public enum TYPE
    {
        humanoid,
        monster,
        animal,
        chain
    }

    /// <summary>
    /// Stored together with debuffTime and only handed out through GetDebuff and GetDebuffTime;
    /// nothing in this class applies or counts down a debuff.
    /// </summary>
    public enum DEBUFF
    {
        none,
        weakened,
        poisoned,
        blurred
    }

    public OcctoBoss occtoBoss;
    public EntityRenderer entityRenderer;

    /// <summary>
    /// Each holds the random tint picked in Start for one renderer group (skin, clothes_1,
    /// clothes_2). Update writes them back every frame the hit flash is off.
    /// </summary>
    Color spriterDXStartColor_1;
    Color spriterDXStartColor_2;
    Color spriterDXStartColor_3;

    /// <summary>
    /// Raised by AddDamage on every applied hit. While it is set, Update paints the renderers red
    /// and adds to hitColorTimer; once the timer passes 0.2 seconds the flag drops and the next
    /// frame restores the start colours.
    /// </summary>
    bool setHitColor;
    float hitColorTimer;

    bool colorSet;

    public RectTransform healthBarRect;

    /// <summary>
    /// The bar width is scaled linearly: width = healthBarSizeXStart / healthStartValue * health.
    /// Both start values are captured at the end of Start, after every stat override has run.
    /// </summary>
    public Vector2 healthBarSize;
    public float healthBarSizeXStart;
    public float healthStartValue;

    /// <summary>
    /// attackPlayer and moveBack form the melee state machine in AttackPlayer: idle (both false),
    /// lunging (attackPlayer only), retreating (both true), then back to idle once the parent is
    /// home.
    /// </summary>
    public bool attackPlayer;
    public bool moveToPlayer;
    public bool moveBack;

    /// <summary>
    /// Home position of the parent. Every retreat and idle drift lerps toward it. In the fat boss
    /// branch it is overwritten with the current position while the player is locked.
    /// </summary>
    public Vector3 startPos;
    /// <summary>
    /// Lunge target captured when an attack starts: the player's position pulled 0.25 units back
    /// toward the enemy along x.
    /// </summary>
    public Vector3 playerPos;

    /// <summary>
    /// attackTimer grows only while the enemy is within 0.8 units of the player, and the same timer
    /// serves both the wait before a lunge and the 0.5-second wind-up inside it. attackInterval
    /// starts between 1 and 3 seconds and is re-rolled to between 1 and 5.
    /// </summary>
    public float attackTimer;
    public float attackInterval;

    public FirstBossLockDoors fatBoss;

    /// <summary>
    /// One-shot flag: the first Update that sees it re-rolls the level from dungeon progress and
    /// clears it. Only level changes; the stats computed in Start stay as they are.
    /// </summary>
    public bool DEVLEVEL;
    public bool noLoot;
    /// <summary>
    /// Set in Start when the shop_Intro file exists in the persistent data folder. It is one of the
    /// conditions for dropping a sword on death.
    /// </summary>
    public bool shopIntro;

    public enum BULLETTYPE
    {
        blood,
        web
    }

    public TYPE type;

    public PoolObjectsIndex poolObjectsIndex;

    public BULLETTYPE bulletType;

    public ExitGame exitGame;

    /// <summary>
    /// State of the ranged charge shown by bar and redBar: bulletTimer counts seconds in range,
    /// loadedPercent runs from 0 to 100, and barScale.x = loadedPercent / 100 sets redBar's
    /// horizontal scale.
    /// </summary>
    public bool useBullets;
    public float bulletTimer;
    /// <summary>
    /// Percent per second added to loadedPercent. Start adds the dungeon number, so the default 3
    /// in dungeon 2 becomes 5, and a full charge then takes 100 / 5 = 20 seconds.
    /// </summary>
    public float bulletLoadSpeed = 3f;
    public Image bar;
    public Image redBar;
    public float loadedPercent;
    public Vector3 barScale;

    /// <summary>
    /// Set when the charge bar fills. On a later frame Bullets fires one pooled bullet and clears
    /// it, so a shot can wait while the map is open.
    /// </summary>
    public bool shotBullet;
    /// <summary>
    /// Marks an enemy that is left out of melee attacks and loot. On death its parent is destroyed
    /// through its own branch.
    /// </summary>
    public bool occtoArm;

    public AudioClip bulletFireSound;

    public MapHandler map;

    /// <summary>
    /// Each non-empty group gets one entry picked at random from color_1 and applied to all its
    /// renderers, so color_1 must have at least one entry whenever any of the three arrays is
    /// filled.
    /// </summary>
    [Header ("Random Colors")]
    public SpriteRenderer[] skin;
    public SpriteRenderer[] clothes_1;
    public SpriteRenderer[] clothes_2;
    public Color[] color_1;


    /// <summary>
    /// Found only when the active scene is named "FatBoss". OnMouseOver uses its state to widen the
    /// click range.
    /// </summary>
    FirstBossLockDoors fatBossScript;

    public Sprite chainBrokenSprite;
    public SpriteRenderer chainSpriteRenderer;

    public GameObject arrorGO;

    public DEBUFF debuff;
    public int debuffTime;

    /// <summary>
    /// Boss enemies roll their level one lower in Start, skip the melee AI in AttackPlayer, and are
    /// never handled by the death block in Update.
    /// </summary>
    public bool boss;
    public bool dontFlip;

    public int level;
    public float health;
    public int strength;
    public int agility;

    /// <summary>
    /// Latch that makes a player skill hit this enemy at most once per activation. PlayerUseSkill
    /// clears it on a hit and sets it again once player.useSkill goes false.
    /// </summary>
    public bool getDamageFromSkill = true;

    public DamageText hitText;
    public GameObject hitTextGo;
    public GameObject hitCanvas;

    public SpriteRenderer heart;
    public SpriteRenderer bossHeart;

    GameController gameController;
    GlobalControll globalControll;

    public Text healthText;
    public Text levelText;
    public Text damageText;
    public Text agilityText;

    public MoveCamera moveCamera;

    /// <summary>
    /// getHit queues a hit for AddDamage, which clears it after applying damage. setAnim allows the
    /// Hit or Block animation to start; AddDamage clears it and sets it again after 0.2 quiet
    /// seconds.
    /// </summary>
    public bool getHit;
    public bool setAnim;

    public AudioClip[] damageClips;
    public AudioClip[] gruntSoundClips;


    /// <summary>
    /// damage is the incoming amount that AddDamage subtracts. damageValue is the outgoing melee
    /// damage: it starts as strength and is raised in place by GetDamage on a crit.
    /// </summary>
    float damage;
    int damageValue;

    public bool blockAttack;

    public Animator animator;
    float hitTimer;

    /// <summary>
    /// Facing flag. It changes only when the player is more than 0.1 units away on x, so a player
    /// standing right on top of the enemy does not make it flip back and forth every frame.
    /// </summary>
    bool left;

    int audioRand;
    int critRandom;

    public bool elite;
    int eliteRandom;

    public Player player;

    public GameObject attackPoint;

    public DungeonRoom dungeonRoom;

    public Vector3 attackPointPos;
    /// <summary>
    /// Scratch vector used to mirror attackPointPos on x without changing the stored original.
    /// </summary>
    Vector3 attackPointPosTemp;

    Vector3 hitParticlePos;

    Vector3 leftScale;
    Vector3 rightScale;

    public Message message;

    /// <summary>
    /// Inverts the facing logic for sprites drawn facing the other way: with flip set, the left
    /// case uses rightScale and the unmirrored attack point.
    /// </summary>
    public bool flip;

    public Arena arena;

    string persistentDataPath;

    /// <summary>
    /// Seconds since the last click on this enemy. OnMouseOver ignores clicks until it is above 1.
    /// It starts at 1 and Update adds frame time before any click can be read, so the first click
    /// is accepted.
    /// </summary>
    public float touchDelay = 1;

    /// <summary>
    /// Guards the death block in Update so counters, loot and the chain swap run only once. This
    /// matters for chains, which stay in the scene with health at or below zero.
    /// </summary>
    bool buffInit = true;

    // Start is called before the first frame update
    void Start()
    {   
        // The home position is read from the parent, because all movement in AttackPlayer moves
        // the parent.
        startPos = transform.parent.position;
        attackInterval = Random.Range(1f, 3f);

        persistentDataPath = Application.persistentDataPath;

        // Each lookup below runs only when the inspector left the field empty, and it tests for
        // the object first so a missing scene object leaves the field null instead of throwing.
        if(!occtoBoss)
        {
            if(GameObject.Find("OcctoGO"))
            {
                occtoBoss = GameObject.Find("OcctoGO").GetComponent<OcctoBoss>();
            }
        }

        if(!fatBoss)
        {
            if(GameObject.Find("FatBossScript"))
            {
                fatBoss = GameObject.Find("FatBossScript").GetComponent<FirstBossLockDoors>();
            }
        }

        if(!exitGame)
        {
            if(GameObject.FindGameObjectWithTag("Exit"))
            {
                exitGame = GameObject.FindGameObjectWithTag("Exit").GetComponent<ExitGame>();
            }
        }

        if(!map)
        {
            if(GameObject.FindGameObjectWithTag("Map"))
            {
                map = GameObject.FindGameObjectWithTag("Map").GetComponent<MapHandler>();
            }
        }

        if(!poolObjectsIndex)
        {
            if(GameObject.FindGameObjectWithTag("PoolObjectsIndex"))
            {
                poolObjectsIndex =  GameObject.FindGameObjectWithTag("PoolObjectsIndex").GetComponent<PoolObjectsIndex>();
            }
        }

        if(!gameController)
        {
            if(GameObject.FindGameObjectWithTag("GameController"))
            {
                gameController =  GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>();
            }
        }

        if(!moveCamera)
        {
            if(GameObject.FindGameObjectWithTag("MainCamera"))
            {
                moveCamera =  GameObject.FindGameObjectWithTag("MainCamera").GetComponent<MoveCamera>();
            }
        }

        if(!player)
        {
            if(GameObject.FindGameObjectWithTag("Player"))
            {
                player =  GameObject.FindGameObjectWithTag("Player").GetComponent<Player>();
            }
        }

        if(!message)
        {
            if(GameObject.FindGameObjectWithTag("Message"))
            {
                message =  GameObject.FindGameObjectWithTag("Message").GetComponent<Message>();
            }
        }


        if (!globalControll)
        {
            if (GameObject.FindGameObjectWithTag("GlobalControll"))
            {
                globalControll = GameObject.FindGameObjectWithTag("GlobalControll").GetComponent<GlobalControll>();
            }
        }

        // The charge bar starts with zero width on x and keeps full y and z scale.
        barScale = new Vector3 (0f, 1f, 1f);

        if(SceneManager.GetActiveScene().name == "FatBoss")
        {
            if(GameObject.Find("FatBossScript"))
            {
                fatBossScript = GameObject.Find("FatBossScript").GetComponent<FirstBossLockDoors>();
            }
        }

        // The existence of a file in the persistent data folder is used as a saved progress flag;
        // its contents are never read.
        if(File.Exists(persistentDataPath + "/shop_Intro"))
        {
            shopIntro = true;
        }

        // Captured once as a local offset. Update mirrors its x for the left-facing pose, so the
        // prefab must be authored in its right-facing pose.
        attackPointPos = attackPoint.transform.localPosition;

        // Both facing scales come from the prefab's own scale. leftScale negates only x, so any
        // non-unit scale carries over unchanged to both directions.
        leftScale = new Vector3(-transform.localScale.x, transform.localScale.y, transform.localScale.z);
        rightScale = new Vector3(transform.localScale.x, transform.localScale.y, transform.localScale.z);
        
        if(!arena)
        {
            if(GameObject.FindGameObjectWithTag("Arena"))
            {
                arena = GameObject.FindGameObjectWithTag("Arena").GetComponent<Arena>();
            }
        }

        // Integer Random.Range excludes its maximum. With dungeonNumber 4 a normal enemy gets
        // level 4, 5 or 6 and a boss gets 3, 4 or 5. In the arena the level is waveCounter or
        // waveCounter + 1, and on a first run it is 1. Without globalControll the inspector level
        // is kept.
        if(globalControll)
        {
            if(globalControll.firstRun == false)
            {
                if(!boss)
                {
                    if(SceneManager.GetActiveScene().name == "Arena")
                    {
                        if(arena)
                        {
                            level = Random.Range(arena.waveCounter,  arena.waveCounter + 2);
                        }
                        else if(!arena && GameObject.FindGameObjectWithTag("Arena"))
                        {
                            arena = GameObject.FindGameObjectWithTag("Arena").GetComponent<Arena>();
                            level = Random.Range(arena.waveCounter, arena.waveCounter + 2);
                        }
                    }
                    else
                    {
                        level = Random.Range(globalControll.dungeonNumber, globalControll.dungeonNumber + 3);
                    }
                }
                else
                {
                    level = Random.Range(globalControll.dungeonNumber - 1, globalControll.dungeonNumber + 2);
                }
            }
            else
            {
                level = 1;
            }
        }

        // Keeps level at least 1. For example, a boss in dungeon 1 can roll 0.
        if(level < 1)
        {
            level = 1;
        }

        // Elite roll: an integer from 35 to 99 must beat one from 75 to 99. Of the 65 × 25 = 1625
        // pairs, 300 succeed, about 18.5%. The roll is skipped in dungeon 1, needs both heart
        // renderers, and is undone when dungeonLevel is below 2.
        if(!elite)
        {
            if(bossHeart && heart)
            {
                if(globalControll)
                {
                    if(Random.Range(35, 100) > Random.Range(75, 100)
                    && globalControll.dungeonNumber != 1)
                    {
                        elite = true;
                        bossHeart.enabled = true;
                        heart.enabled = false;
                    }
                    else
                    {
                        bossHeart.enabled = false;
                        heart.enabled = true;
                    }

                    if(globalControll.dungeonLevel < 2)
                    {
                        elite = false;
                        bossHeart.enabled = false;
                        heart.enabled = true;
                    }
                }
            }
        }

        // Stats grow linearly with level and are cut down to whole numbers by the int cast. For a
        // non-elite in dungeon 1 at level 3: strength (int)(1 + 1.95) = 2, agility (int)(1 + 5.49)
        // = 6, health (int)(4 + 6.39) = 10.
        if(globalControll)
        {
            if(elite == false && globalControll.dungeonNumber == 1)
            {
                strength = (int)(1f + (float)level * 0.65f);
                agility = (int)(1f + (float)level * 1.83f);
                health = (int)(4f + (float)level * 2.13f);
            }
            else if(globalControll.dungeonNumber == 1 && elite)
            {
                strength = (int)(2f + (float)level * 1.25f);
                agility = (int)(2f + (float)level * 1.8f);
                health = (int)(5f + (float)level * 2.73f);
            }
            else if(globalControll.dungeonNumber != 1 && elite == false)
            {
                // Outside dungeon 1 the multipliers step up with saved progress. With no
                // first_weapon_info file the lowest set applies; with it but no occtoKilled file
                // the middle set applies; with both the highest set applies. A non-zero
                // followPetNumber raises each set further.
                if(File.Exists(persistentDataPath + "/first_weapon_info") == false)
                {
                    strength = (int)(1f + (float)level * 0.75f);
                    agility = (int)(1f + (float)level * 0.9f);
                    health = (int)(4f + (float)level * 2.63f);
                }
                else if(File.Exists(persistentDataPath + "/occtoKilled") == false)
                {
                    if(globalControll.followPetNumber == 0)
                    {
                        strength = (int)(1f + (float)level * 0.95f);
                        agility = (int)(1f + (float)level * 1.1f);
                        health = (int)(4f + (float)level * 2.83f);
                    }
                    else
                    {
                        strength = (int)(1f + (float)level * 1.25f);
                        agility = (int)(1f + (float)level * 1.3f);
                        health = (int)(4f + (float)level * 3.03f);
                    }
                }
                else
                {
                    if(globalControll.followPetNumber == 0)
                    {
                        strength = (int)(1f + (float)level * 1.15f);
                        agility = (int)(1f + (float)level * 1.3f);
                        health = (int)(4f + (float)level * 3.03f);
                    }
                    else
                    {
                        strength = (int)(1f + (float)level * 1.25f);
                        agility = (int)(1f + (float)level * 1.3f);
                        health = (int)(4f + (float)level * 3.53f);
                    }
                }
            }
            else if(globalControll.dungeonNumber != 1 && elite == true)
            {
                if(File.Exists(persistentDataPath + "/first_weapon_info") == false)
                {
                    strength = (int)(2f + (float)level * 1.05f);
                    agility = (int)(2f + (float)level * 1.85f);
                    health = (int)(5f + (float)level * 2.93f);
                }
                else if(File.Exists(persistentDataPath + "/occtoKilled") == false)
                {
                    if(globalControll.followPetNumber == 0)
                    {
                        strength = (int)(2f + (float)level * 1.35f);
                        agility = (int)(2f + (float)level * 2.15f);
                        health = (int)(5f + (float)level * 3.13f);
                    }
                    else
                    {
                        strength = (int)(2f + (float)level * 1.55f);
                        agility = (int)(2f + (float)level * 2.35f);
                        health = (int)(5f + (float)level * 3.33f);
                    }
                }
                else
                {
                    if(globalControll.followPetNumber == 0)
                    {
                        strength = (int)(2f + (float)level * 1.55f);
                        agility = (int)(2f + (float)level * 2.35f);
                        health = (int)(5f + (float)level * 4.13f);
                    }
                    else
                    {
                        strength = (int)(2f + (float)level * 1.75f);
                        agility = (int)(2f + (float)level * 2.55f);
                        health = (int)(5f + (float)level * 4.33f);
                    }
                }
            }
        }

        // The named boss scenes override everything above. The level becomes dungeonNumber or
        // dungeonNumber + 1, elite is forced, and a larger health multiplier is used. At level 3
        // health is (int)(5 + 14.49) = 19, and an object named "OcctoHead" gets (int)(5 + 17.49) =
        // 22.
        if(SceneManager.GetActiveScene().name == "FatBoss" ||
        SceneManager.GetActiveScene().name == "CowLevel" ||
        SceneManager.GetActiveScene().name == "OcctoBoss")
        {
            if(globalControll)
            {
                level = globalControll.dungeonNumber + Random.Range(0, 2);
            }

            elite = true;

            strength = (int)(2f + (float)level * 1.25f);
            agility = (int)(2f + (float)level * 1.6f);

            health = (int)(5f + (float)level * 4.83f);

            if(name == "OcctoHead")
            {
                health = (int)(5f + (float)level * 5.83f);
            }
        }
        
        // The label texts are written before the chain override below, so a chain's labels show
        // the values rolled before its stats were reset.
        if(levelText)
        {
            levelText.text = level.ToString();
        }

        // Melee damage is seeded from strength here. GetDamage later reads and may raise this
        // copy, not strength.
        damageValue = strength;

        if(damageText)
        {
            damageText.text = damageValue.ToString();
        }
        
        if(agilityText)
        {
            agilityText.text = agility.ToString();
        }

        // A chain breaks to any hit: with health 1, the first damage of 1 or more brings it to 0
        // or below, and zero strength means GetDamage has nothing to deal.
        if(type == TYPE.chain)
        {
            level = 1;

            strength = 0;
            health = 1;
            agility = 1;
        }

        if(skin.Length > 0)
        {
            // One colour is picked per group, so every renderer in the group matches. The start
            // colour is stored so the hit flash can restore it.
            Color rColor = color_1[(Random.Range(0, color_1.Length))];

            for(int i = 0; i < skin.Length; i++)
            {
                skin[i].color = rColor;
                spriterDXStartColor_1 = rColor;
            }
        }

        if(clothes_1.Length > 0)
        {
            Color rColor = color_1[(Random.Range(0, color_1.Length))];

            for(int i = 0; i < clothes_1.Length; i++)
            {
                clothes_1[i].color = rColor;
                spriterDXStartColor_2 = rColor;
            }
        }

        if(clothes_2.Length > 0)
        {
            Color rColor = color_1[(Random.Range(0, color_1.Length))];

            for(int i = 0; i < clothes_2.Length; i++)
            {
                clothes_2[i].color = rColor;
                spriterDXStartColor_3 = rColor;
            }
        }

        if(globalControll)
        {
            // Ranged charging speeds up by one percent per second for each dungeon number.
            bulletLoadSpeed = bulletLoadSpeed + globalControll.dungeonNumber;
        }

        if(type != TYPE.chain)
        {
            // Captured last so the bar ratio uses the final health after the elite, boss-scene and
            // chain overrides. Chains skip it because they have no health bar.
            healthBarSizeXStart = healthBarRect.sizeDelta.x;
            healthStartValue = health;
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Counts up every frame so OnMouseOver can measure the time since the last click on this
        // enemy.
        touchDelay += Time.deltaTime;
        
        // These lookups repeat the ones in Start each frame, but only while a reference is still
        // missing, so objects that appear after this enemy are picked up later.
        if(!arena)
        {
            if(GameObject.FindGameObjectWithTag("Arena"))
            {
                arena = GameObject.FindGameObjectWithTag("Arena").GetComponent<Arena>();
            }
        }
        

        if(!exitGame)
        {
            if(GameObject.FindGameObjectWithTag("Exit"))
            {
                exitGame = GameObject.FindGameObjectWithTag("Exit").GetComponent<ExitGame>();
            }
        }

        if(!map)
        {
            if(GameObject.FindGameObjectWithTag("Map"))
            {
                map = GameObject.FindGameObjectWithTag("Map").GetComponent<MapHandler>();
            }
        }

        if(!poolObjectsIndex)
        {
            if(GameObject.FindGameObjectWithTag("PoolObjectsIndex"))
            {
                poolObjectsIndex =  GameObject.FindGameObjectWithTag("PoolObjectsIndex").GetComponent<PoolObjectsIndex>();
            }
        }

        if(!gameController)
        {
            if(GameObject.FindGameObjectWithTag("GameController"))
            {
                gameController =  GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>();
            }
        }

        if(!moveCamera)
        {
            if(GameObject.FindGameObjectWithTag("MainCamera"))
            {
                moveCamera =  GameObject.FindGameObjectWithTag("MainCamera").GetComponent<MoveCamera>();
            }
        }

        if(!player)
        {
            if(GameObject.FindGameObjectWithTag("Player"))
            {
                player =  GameObject.FindGameObjectWithTag("Player").GetComponent<Player>();
            }
        }

        if(!message)
        {
            if(GameObject.FindGameObjectWithTag("Message"))
            {
                message =  GameObject.FindGameObjectWithTag("Message").GetComponent<Message>();
            }
        }

        if (!globalControll)
        {
            if (GameObject.FindGameObjectWithTag("GlobalControll"))
            {
                globalControll = GameObject.FindGameObjectWithTag("GlobalControll").GetComponent<GlobalControll>();
            }
        }
        
        // The tint logic runs only once an EntityRenderer has been found; the frame that fetches
        // it skips tinting, and an object without one never tints.
        if(!entityRenderer)
        {
            entityRenderer = GetComponent<EntityRenderer>();
        }

        else if(entityRenderer)
        {
			// Renderers named "shadow" are skipped so the drop shadow keeps its colour during the
			// red flash.
			if(setHitColor)
			{
				if(skin.Length > 0)
				{
					for(int i = 0; i < skin.Length; i++)
					{
                        if(skin[i].name != "shadow")
                        {
						  skin[i].color = Color.red;
                        }
					}
				}

				if(clothes_1.Length > 0)
				{
					for(int i = 0; i < clothes_1.Length; i++)
					{
                        if(clothes_1[i].name != "shadow")
                        {
						  clothes_1[i].color = Color.red;
                        }
					}
				}

				if(clothes_2.Length > 0)
				{
					for(int i = 0; i < clothes_2.Length; i++)
					{
                        if(clothes_2[i].name != "shadow")
                        {
						    clothes_2[i].color = Color.red;
                        }
					}
				}

			    hitColorTimer += Time.deltaTime;

                // The red lasts just over 0.2 seconds of frame time. The timer is reset in the
                // else branch, so each new hit starts a full flash.
                if(hitColorTimer > 0.2f)
                {
				    setHitColor = false;
                }
			}
			else
			{
				// While no flash is running, the start colours are written back every frame, so
				// any other code that recolours these renderers is overwritten on the next frame.
				if(skin.Length > 0)
				{
					for(int i = 0; i < skin.Length; i++)
					{
                        if(skin[i].name != "shadow")
                        {
						    skin[i].color = spriterDXStartColor_1;
                        }
					}
				}

				if(clothes_1.Length > 0)
				{
					for(int i = 0; i < clothes_1.Length; i++)
					{
                        if(clothes_1[i].name != "shadow")
                        {
                            clothes_1[i].color = spriterDXStartColor_2;
                        }
					}
				}

				if(clothes_2.Length > 0)
				{
					for(int i = 0; i < clothes_2.Length; i++)
					{
                        if(clothes_2[i].name != "shadow")
                        {
						    clothes_2[i].color = spriterDXStartColor_3;
                        }
					}
				}

				hitColorTimer = 0f;
				colorSet = true;
			}
        }

        // The order matters: the melee and ranged logic run first, AddDamage then applies any
        // queued hit, and only after that are the health bar and death check evaluated, so a kill
        // shows on the bar and is handled in the same frame.
        AttackPlayer();

        Bullets();

        if(DEVLEVEL)
        {
            if(!boss)
            {
                // Example: dungeonLevel 5 gives n1 = 2 and n2 = 6, so in dungeon 3 the level
                // becomes 5, 6, 7 or 8. Bosses read gameController instead and get dungeonNumber +
                // 4 to + 6.
                int n1 = globalControll.dungeonLevel / 2;
                int n2 = globalControll.dungeonLevel / 2 + 4;
                level = Random.Range(globalControll.dungeonNumber + n1, globalControll.dungeonNumber + n2);
            }
            else
            {
                level = Random.Range(gameController.dungeonNumber + 4, gameController.dungeonNumber + 7);
            }

            DEVLEVEL = false;
        }

        // The heart icons follow the elite flag every frame, so setting elite from elsewhere
        // changes the icon on the next Update.
        if(elite)
        {
            if(bossHeart)
            {
                bossHeart.enabled = true;
            }
            if(heart)
            {
                heart.enabled = false;
            }
        }
        else
        {
            if(bossHeart)
            {
                bossHeart.enabled = false;
            }
            if(heart)
            {
                heart.enabled = true;
            }
        }

        AddDamage();

        if(type != TYPE.chain)
        {
            healthBarSize = healthBarRect.sizeDelta;
            // Example: a bar that started at 100 wide with 20 start health is 75 wide at 15
            // health.
            healthBarSize.x = healthBarSizeXStart / healthStartValue * health;
            healthBarRect.sizeDelta = healthBarSize;
        }

        if(healthText)
        {
            // The text is assigned only when the string changes, which avoids rebuilding the UI
            // text every frame.
            if(healthText.text != health.ToString())
            {
                healthText.text = health.ToString();
            }
        }

        if(!player)
        {
            // Fallback lookup for a player parented under the main camera. Nothing below runs in
            // the frame it is found.
            player =  Camera.main.GetComponentInChildren<Player>();
        }
        else if(player)
        {
            // When the player dies, any charge in progress is wiped and both bars are hidden.
            if (player.health <= 0 && useBullets)
            { 
				bulletTimer = 0;
				loadedPercent = 0;
				barScale.x = 0;
                
                redBar.transform.localScale = barScale;
                
                if(redBar.enabled)
                {
                    redBar.enabled = false;
                }
                if(bar.enabled)
                {
                    bar.enabled = false;
                }
            }

            PlayerUseSkill();

            if (!dontFlip)
            {
                // The 0.1 dead zone keeps the last facing while the enemy and player are nearly
                // aligned on x.
                if (transform.position.x > player.transform.position.x + 0.1f)
                    left = true;
                else if (transform.position.x < player.transform.position.x - 0.1f)
                    left = false;

                if (!flip)
                {
                    if (left)
                    {
                        // Turning left mirrors the whole transform and the attack point's x, so
                        // the hit point moves to the side the enemy now faces.
                        transform.localScale = leftScale;

                        attackPointPosTemp = attackPointPos;
                        attackPointPosTemp.x = -attackPointPos.x;
                        attackPoint.transform.localPosition = attackPointPosTemp;
                    }
                    else if (!left)
                    {
                        transform.localScale = rightScale;

                        attackPoint.transform.localPosition = attackPointPos;
                    }
                }
                else if(flip)
                {
                        if (left)
                    {
                        transform.localScale = rightScale;


                        attackPoint.transform.localPosition = attackPointPos;

                    }
                    else if (!left)
                    {
                        transform.localScale = leftScale;

                        attackPointPosTemp = attackPointPos;
                        attackPointPosTemp.x = -attackPointPos.x;
                        attackPoint.transform.localPosition = attackPointPosTemp;
                    }
                }
            }

            // Death is handled once per enemy (buffInit) and never for bosses. The player must be
            // present, because this block sits inside the player branch.
            if (health <= 0 && !boss && buffInit)
            {
                if(globalControll)
                {
                    globalControll.inGameKilledEnemys++;
                    globalControll.inGameKilledEnemysDeeds++;

                    // Per-type counters match the exact GameObject name, so a renamed or suffixed
                    // instance only adds to the general totals.
                    if(name == "Zombie")
                    {
                        globalControll.inGameZombieKilled++;
                    }
                    else if(name == "Slime")
                    {
                        globalControll.inGameSlimeKilled++;
                    }
                    else if(name == "Bat")
                    {
                        globalControll.inGameBatKilled++;
                    }

                    if(name == "Spider")
                    {
                        globalControll.inGameSpiderKilled++;
                    }
                    else if(name == "Skelett")
                    {
                        globalControll.inGameSkelettKilled++;
                    }
                    else if(name == "Klicker")
                    {
                        globalControll.inGameKlickerKilled++;
                    }
                }

                // gameController is used here without a null check, so a dying enemy depends on
                // the scene's GameController having been found.
                gameController.enemys--;

                // Releasing the player's collider and the nearEnemy flag lets the player move
                // freely again after the kill.
                player.boxCollider2D.enabled = true;
                player.nearEnemy = false;

                poolObjectsIndex.buffParticle.SetObject(transform.position);
      
                // The hit canvas is moved off this hierarchy before the parent is destroyed, so a
                // damage number still on screen survives the death.
                if(hitCanvas)
                {
                    hitCanvas.transform.SetParent(null);
                    hitCanvas.transform.position = transform.position;
                }

                if(type != TYPE.chain && !boss && !occtoArm)
                {
                    if(SceneManager.GetActiveScene().name != "FatBoss")
                    {
                        if(SceneManager.GetActiveScene().name != "FatBoss")
                        {
                            if(SceneManager.GetActiveScene().name != "OcctoBoss" && name != "BossCow" && !noLoot)
                            {
                                // r runs from 0 to 6. r == 0 drops a sword when all the sword
                                // conditions hold and drops nothing otherwise; r from 1 to 6 drops
                                // loot, so loot appears 6 times in 7. Each drop takes the first
                                // pool entry not in use and is skipped when all entries are busy.
                                int r = Random.Range(0, 7);

                                if(r == 0 && globalControll.firstRun == false && globalControll.dungeonNumber > 2 && shopIntro)
                                {
                                    for (int i = 0; i < poolObjectsIndex.swords.Length; i++)
                                    {
                                        if(poolObjectsIndex.swords[i])
                                        {
                                            if (poolObjectsIndex.swords[i].inUse == false)
                                            {
                                                poolObjectsIndex.swords[i].SetObject(transform.position);
                                                break;
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    if(r != 0)
                                    {
                                        for (int i = 0; i < poolObjectsIndex.loot.Length; i++)
                                        {
                                            if(poolObjectsIndex.loot[i])
                                            {
                                                if (poolObjectsIndex.loot[i].inUse == false)
                                                {
                                                    poolObjectsIndex.loot[i].SetObject(transform.position);
                                                    break;
                                                }
                                            }
                                        }
                                    }
                                }
                            }

                        }
                    }

                    if(globalControll)
                    {
                        // Only the regular-enemy path adds to this counter; chains and occtoArm
                        // enemies do not.
                        globalControll.allEnemysKilledConuter++;
                    }

                    // Destroying the parent removes the whole enemy, including the
                    // detached-from-nothing children that still hang under it.
                    Destroy(transform.parent.gameObject);
                }
                else if (type == TYPE.chain)
                {
                    // A broken chain stays in place: its arrow is hidden, both it and its root
                    // lose their tag, and the sprite is swapped for the broken one.
                    arrorGO.SetActive(false);

                    transform.tag = "Untagged";

                    transform.root.tag = "Untagged";

                    chainSpriteRenderer.sprite = chainBrokenSprite;
                }
                else if(occtoArm)
                {
                    Destroy(transform.parent.gameObject);
                }

                // Cleared after every branch, so even a chain, which is never destroyed, does not
                // count its death twice.
                buffInit = false;
            }
        }     
    }

    /// <summary>
    /// Melee state machine. While within 0.8 units, attackTimer grows; an idle enemy whose timer
    /// passes attackInterval locks a target and lunges. It lerps toward the target, strikes once
    /// after 0.5 seconds, sets moveBack, and after 0.1 seconds more lerps home until within 0.01,
    /// where it goes idle again. The fat boss branch repeats this, gated on lockPlayer.
    /// </summary>
    void AttackPlayer()
    {
        if (message && gameController)
        {
            if(type != TYPE.chain)
            {
                if(!fatBoss)
                {
                    if(player.health > 0)
                    {
                        // Any open message, locked player or level exit suspends the AI; the else
                        // branch at the bottom then only walks the enemy home.
                        if (message.show == false && !gameController.lockPlayer && type != TYPE.chain && !boss && !occtoArm && !gameController.exitLevel)
                        {
                            if (Vector2.Distance(transform.position, player.transform.position) < .8f)
                            {
                                attackTimer += Time.deltaTime;
                            }

                            // A new lunge cannot start while the camera is moving, a quick-time
                            // event is running or the player is mid-attack.
                            if (!attackPlayer && !player.moveCamera.move && !player.quickTimeRunning && !player.attack)
                            {
                                if (Vector2.Distance(transform.position, player.transform.position) < .8f)
                                {
                                    if (attackTimer > attackInterval)
                                    {
                                        attackInterval = Random.Range(1f, 5f);
                                        playerPos = player.transform.position;

                                        // The target stops 0.25 short of the player on the enemy's
                                        // side. With the player at x = 2 and the parent at x = 3
                                        // the lunge aims for 2.25. An exactly equal x leaves the
                                        // target unchanged.
                                        if(playerPos.x < transform.parent.position.x)
                                        {
                                            playerPos.x += 0.25f;
                                        }
                                        else if(playerPos.x > transform.parent.position.x)
                                        {
                                            playerPos.x -= 0.25f;
                                        }

                                        // Resetting here makes the same timer count the 0.5-second
                                        // wind-up of the lunge.
                                        attackTimer = 0;
                                        attackPlayer = true;
                                    }
                                }
                                else
                                {
                                    attackInterval = Random.Range(1f, 5f);
                                    // With a factor of 8 × deltaTime the parent covers that share
                                    // of the remaining distance each frame, about 13% at 60 frames
                                    // per second, so the return eases out.
                                    transform.parent.position = Vector2.Lerp(transform.parent.position, startPos, 8.0f * Time.deltaTime);
                                }
                            }

                            if (attackPlayer)
                            {
                                if (!moveBack)
                                {
                                    if (Vector2.Distance(transform.position, player.transform.position) < .8f)
                                    {
                                        transform.parent.position = Vector2.Lerp(transform.parent.position, playerPos, 8.0f * Time.deltaTime);

                                        if (attackTimer > 0.5f)
                                        {
                                            if (animator)
                                            {
                                                animator.SetBool("Attack", true);
                                            }

                                            if (gruntSoundClips.Length > 0)
                                            {
                                                audioRand = Random.Range(0, gruntSoundClips.Length);

                                                AudioSource.PlayClipAtPoint(gruntSoundClips[audioRand], Camera.main.transform.position, 1f);
                                            }

                                            // The main camera must carry a CameraShake component,
                                            // because this call is made without a null check.
                                            Camera.main.GetComponent<CameraShake>().shake = 0.5f;
                                            AudioSource.PlayClipAtPoint(player.hitSounds[Random.Range(0, player.hitSounds.Length)], Camera.main.transform.position, 0.5f);


                                            int dValue = 0;

                                            if(globalControll)
                                            {
                                                // GetDamage also starts the Attack animation and may
                                                // play a second grunt. The player's agility plus
                                                // weapon agility acts as a percentage cut: 10 damage
                                                // against 20 + 5 becomes (int)(0.1 × 75) = 7. A cut
                                                // of 100 or more, or a missing globalControll, ends
                                                // in the floor of 1.
                                                dValue = (int)(GetDamage() / 100f * (100f - (player.agility + globalControll.WeaponAgility)));
                                            }

                                            if (dValue < 1)
                                            {                                                
                                                dValue = 1;
                                            }

                                            // The shield absorbs first and only the overflow
                                            // reaches health. With shield 3 and a 7-point hit, the
                                            // shield goes to -4, health loses 4, the text shows 4
                                            // and the shield is set to 0.
                                            if(player.shieldPower > 0)
                                            {
                                                player.shieldPower -= dValue;  

                                                if(player.shieldPower < 0)
                                                {
                                                    player.health -= -player.shieldPower;
                                                    int pv = player.shieldPower;

                                                    if(pv < 0)
                                                    {
                                                        pv *= -1;
                                                    }

                                                    if(!player.damageTextGo.activeSelf)
                                                    {
                                                        player.damageTextGo.SetActive(true);
                                                        player.damageText.SetText(pv, true, false, false);
                                                    }

                                                    player.animator.SetBool("Block", true);

                                                    player.shieldPower = 0;

                                                    player.setHitColor = true;
                                                    player.colorSet = false;
                                                }

                                                if(globalControll)
                                                {
                                                    // The remaining shield is mirrored to globalControll
                                                    // after every shielded hit.
                                                    globalControll.activePlayerShieldPower = player.shieldPower;
                                                }
                                            }
                                            else
                                            {
                                                player.health -= dValue;
                                                player.animator.SetBool("Block", true);

                                                player.setHitColor = true;
                                                player.colorSet = false;
                                                
                                                if(dValue > 0 && !player.damageTextGo.activeSelf)
                                                {   
                                                    player.damageTextGo.SetActive(true);
                                                    player.damageText.SetText(dValue, true, false, false);
                                                }
                                            }
            
                                            
                                            // One strike per lunge: moveBack moves the state to
                                            // retreat, and the timer is reset to measure the
                                            // 0.1-second pause before it.
                                            moveBack = true;
                                            attackTimer = 0;
                                        }
                                    }
                                    else
                                    {
                                        // If the player moved out of range mid-lunge, the enemy
                                        // drifts home but stays in the lunge state until it is
                                        // back in range.
                                        transform.parent.position = Vector2.Lerp(transform.parent.position, startPos, 8.0f * Time.deltaTime);
                                    }
                                }
                                else if (moveBack && attackTimer > 0.1f)
                                {
                                    if (animator)
                                    {
                                        animator.SetBool("Attack", false);
                                    }

                                    player.animator.SetBool("Block", false);

                                    transform.parent.position = Vector2.Lerp(transform.parent.position, startPos, 8.0f * Time.deltaTime);

                                    if (Vector2.Distance(transform.parent.position, startPos) < .01f)
                                    {
                                        // Returning within 0.01 of home ends the cycle; the next
                                        // lunge needs attackInterval to pass again.
                                        moveBack = false;
                                        attackPlayer = false;
                                    }
                                }
                            }
                        }
                        else if (Vector2.Distance(transform.parent.position, startPos) > .01f)
                        {
                            transform.parent.position = Vector2.Lerp(transform.parent.position, startPos, 8.0f * Time.deltaTime);

                            if (animator)
                            {
                                if (animator.GetBool("Attack"))
                                {
                                    animator.SetBool("Attack", false);
                                }
                            }
                        }
                    }
                    else
                    {
                        // With the player dead, both the melee and charge timers restart from
                        // zero.
                        attackTimer = 0;
                        bulletTimer = 0;
                        transform.parent.position = Vector2.Lerp(transform.parent.position, startPos, 8.0f * Time.deltaTime);
                    }
                }
#region fat boss
                else if(fatBoss)
                {
                    // Same lunge logic as above, but the whole branch is skipped while
                    // gameController.lockPlayer is set.
                    if(!gameController.lockPlayer)
                    {
                        if(player.health > 0)
                        {
                            if (message.show == false && !gameController.lockPlayer && type != TYPE.chain && !boss && !occtoArm && !gameController.exitLevel)
                            {
                                if (Vector2.Distance(transform.position, player.transform.position) < .8f)
                                {
                                    attackTimer += Time.deltaTime;
                                }

                                if (!attackPlayer && !player.moveCamera.move && !player.quickTimeRunning && !player.attack)
                                {
                                    if (Vector2.Distance(transform.position, player.transform.position) < .8f)
                                    {
                                        if (attackTimer > attackInterval)
                                        {
                                            attackInterval = Random.Range(1f, 5f);
                                            playerPos = player.transform.position;

                                            if(playerPos.x < transform.parent.position.x)
                                            {
                                                playerPos.x += 0.25f;
                                            }
                                            else if(playerPos.x > transform.parent.position.x)
                                            {
                                                playerPos.x -= 0.25f;
                                            }

                                            attackTimer = 0;
                                            attackPlayer = true;
                                        }
                                    }
                                    else
                                    {
                                        attackInterval = Random.Range(1f, 5f);
                                        transform.parent.position = Vector2.Lerp(transform.parent.position, startPos, 8.0f * Time.deltaTime);
                                    }
                                }

                                if (attackPlayer)
                                {
                                    if (!moveBack)
                                    {
                                        
                                        if (Vector2.Distance(transform.position, player.transform.position) < .8f)
                                        {                                      
                                            transform.parent.position = Vector2.Lerp(transform.parent.position, playerPos, 8.0f * Time.deltaTime);

                                            if (attackTimer > 0.5f)
                                            {
                                                if (animator)
                                                {
                                                    animator.SetBool("Attack", true);
                                                }

                                                if (gruntSoundClips.Length > 0)
                                                {
                                                    audioRand = Random.Range(0, gruntSoundClips.Length);

                                                    AudioSource.PlayClipAtPoint(gruntSoundClips[audioRand], Camera.main.transform.position, 1f);
                                                }

                                                Camera.main.GetComponent<CameraShake>().shake = 0.5f;
                                                AudioSource.PlayClipAtPoint(player.hitSounds[Random.Range(0, player.hitSounds.Length)], Camera.main.transform.position, 0.5f);
                                                int dValue = 0;

                                                if (globalControll)
                                                {
                                                    dValue = (int)(GetDamage() / 100f * (100f - (player.agility + globalControll.WeaponAgility)));
                                                }

                                                if (dValue < 1)
                                                {
                                                    dValue = 1;
                                                }

                                                if(player.shieldPower > 0)
                                                {
                                                    player.shieldPower -= dValue;

                                                    if(player.shieldPower < 0)
                                                    {
                                                        player.health -= -player.shieldPower;
                                                        player.animator.SetBool("Block", true);

                                                        player.shieldPower = 0;

                                                        player.setHitColor = true;
                                                        player.colorSet = false;
                                                    }

                                                    if(globalControll)
                                                    {
                                                        globalControll.activePlayerShieldPower = player.shieldPower;
                                                    }
                                                }
                                                else
                                                {
                                                    player.health -= dValue;
                                                    player.animator.SetBool("Block", true);

                                                    player.setHitColor = true;
                                                    player.colorSet = false;
                                                    
                                                    if(dValue > 0 && !player.damageTextGo.activeSelf)
                                                    {   
                                                        player.damageTextGo.SetActive(true);
                                                        player.damageText.SetText(dValue, true, false, false);
                                                    }
                                                }
                
                                                moveBack = true;
                                                attackTimer = 0;
                                            }
                                        }
                                        else
                                        {
                                            transform.parent.position = Vector2.Lerp(transform.parent.position, startPos, 8.0f * Time.deltaTime);
                                        }
                                    }
                                    else if (moveBack && attackTimer > 0.1f)
                                    {
                                        if (animator)
                                        {
                                            animator.SetBool("Attack", false);
                                        }

                                        player.animator.SetBool("Block", false);

                                        transform.parent.position = Vector2.Lerp(transform.parent.position, startPos, 8.0f * Time.deltaTime);

                                        if (Vector2.Distance(transform.parent.position, startPos) < .01f)
                                        {
                                            moveBack = false;
                                            attackPlayer = false;
                                        }
                                    }
                                }
                            }
                            else if (Vector2.Distance(transform.parent.position, startPos) > .01f)
                            {
                                transform.parent.position = Vector2.Lerp(transform.parent.position, startPos, 8.0f * Time.deltaTime);

                                if (animator)
                                {
                                    if (animator.GetBool("Attack"))
                                    {
                                        animator.SetBool("Attack", false);
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        attackTimer = 0;

                        // While the player is locked, home follows the enemy's current position,
                        // so whatever moved it during that time becomes its new resting place.
                        startPos = transform.position;
                    }
                }
#endregion
            }

            // Runs for both branches: a dead player ends any lunge and sends the enemy home.
            if (player.health <= 0)
            {
                if (animator)
                {
                    if (animator.GetBool("Attack"))
                    {
                        animator.SetBool("Attack", false);
                    }
                }

                attackPlayer = false;
                attackTimer = 0;

                if (Vector2.Distance(transform.parent.position, startPos) > .01f)
                {
                    transform.parent.position = Vector2.Lerp(transform.parent.position, startPos, 8.0f * Time.deltaTime);

                    if (animator)
                    {
                        if (animator.GetBool("Attack"))
                        {
                            animator.SetBool("Attack", false);
                        }
                    }
                }
            }
        }
        else
        {
            // Without message or gameController no AI runs; the missing references are retried
            // here each frame instead.
            if(!gameController)
            {
                if(GameObject.FindGameObjectWithTag("GameController"))
                {
                    gameController =  GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>();
                }
            }

            if(!message)
            {
                if(GameObject.FindGameObjectWithTag("Message"))
                {
                    message =  GameObject.FindGameObjectWithTag("Message").GetComponent<Message>();
                }
            }
        }
    }

    /// <summary>
    /// Ranged attack for enemies with useBullets. While within 1 unit, bulletTimer grows; past a
    /// random 2–3 second threshold the bars show and loadedPercent fills at bulletLoadSpeed per
    /// second. At 100 the charge resets, the Block animation plays and shotBullet is set, and a
    /// later frame plays the fire sound and spawns a pooled blood or web bullet.
    /// </summary>
    void Bullets()
    {
        if(!player)
        {
            if(GameObject.FindGameObjectWithTag("Player"))
            {
                player =  GameObject.FindGameObjectWithTag("Player").GetComponent<Player>();
            }
        }

        if(!message)
        {
            if(GameObject.FindGameObjectWithTag("Message"))
            {
                message =  GameObject.FindGameObjectWithTag("Message").GetComponent<Message>();
            }
        }

        
        if(!map)
        {
            if(GameObject.FindGameObjectWithTag("Map"))
            {
                map = GameObject.FindGameObjectWithTag("Map").GetComponent<MapHandler>();
            }
        }

        if(!exitGame)
        {
            if(GameObject.FindGameObjectWithTag("Exit"))
            {
                exitGame = GameObject.FindGameObjectWithTag("Exit").GetComponent<ExitGame>();
            }
        }

        if(player && message && exitGame)
        {
            if (player.health > 0)
            {
                if(!exitGame.exitGame && useBullets && player && message.show == false && player.health > 0)
                {
                    if (Vector2.Distance(transform.position, player.transform.position) < 1f)
                    {
                        // A shot is released when a map exists and is hidden, or when there is no
                        // map and globalControll.arena is set. Otherwise shotBullet stays set and
                        // the shot waits.
                        if (shotBullet)
                        {
                            if(map)
                            {
                                if(map.show == false)
                                {
                                    AudioSource.PlayClipAtPoint(bulletFireSound, Camera.main.transform.position);
    
                                    if (bulletType == BULLETTYPE.blood)
                                    {
                                        // The first pooled bullet not in use is fired. If all are
                                        // busy no bullet spawns, but shotBullet is still cleared,
                                        // so that shot is lost.
                                        for (int i = 0; i < poolObjectsIndex.bloodBullets.Length; i++)
                                        {
                                            if (poolObjectsIndex.bloodBullets[i].inUse == false)
                                            {
                                                poolObjectsIndex.bloodBullets[i].SetObject(transform.position);
                                                break;
                                            }
                                        }
                                    }
                                    else if (bulletType == BULLETTYPE.web)
                                    {
                                        for (int i = 0; i < poolObjectsIndex.webBullets.Length; i++)
                                        {
                                            if (poolObjectsIndex.webBullets[i].inUse == false)
                                            {
                                                poolObjectsIndex.webBullets[i].SetObject(transform.position);
                                                break;
                                            }
                                        }
                                    }
                                    
                                    shotBullet = false;
                                }
                            }
                            else if(globalControll.arena)
                            {
                                AudioSource.PlayClipAtPoint(bulletFireSound, Camera.main.transform.position);
    
                                if (bulletType == BULLETTYPE.blood)
                                {
                                    for (int i = 0; i < poolObjectsIndex.bloodBullets.Length; i++)
                                    {
                                        if (poolObjectsIndex.bloodBullets[i].inUse == false)
                                        {
                                            poolObjectsIndex.bloodBullets[i].SetObject(transform.position);
                                            break;
                                        }
                                    }
                                }
                                else if (bulletType == BULLETTYPE.web)
                                {
                                    for (int i = 0; i < poolObjectsIndex.webBullets.Length; i++)
                                    {
                                        if (poolObjectsIndex.webBullets[i].inUse == false)
                                        {
                                            poolObjectsIndex.webBullets[i].SetObject(transform.position);
                                            break;
                                        }
                                    }
                                }
                                
                                shotBullet = false;
                            }
                        }


                        bulletTimer += Time.deltaTime;

                        // The Block pose set when the bar filled is released 0.1 seconds into the
                        // next charge.
                        if(bulletTimer > 0.1f)
                        {
                            animator.SetBool("Block", false);
                        }
                        if(globalControll)
                        {
                            // The threshold is rolled again every frame. dungeonNumber / 15 is
                            // integer division, so it stays 0 until dungeon 15; from dungeon 15 to
                            // 29 the window becomes 1 to 2 seconds.
                            if (bulletTimer > Random.Range(2f - globalControll.dungeonNumber / 15, 3f - globalControll.dungeonNumber / 15))
                            {
                                if(!bar.enabled)
                                {
                                    bar.enabled = true;
                                }
                                if(!redBar.enabled)
                                {
                                        redBar.enabled = true;
                                }

                                if(redBar.enabled && bar.enabled)
                                {
                                    // loadedPercent is capped at 100, and redBar's scale follows
                                    // it until it reaches 1.
                                    if(loadedPercent < 100f)
                                    {
                                        loadedPercent += bulletLoadSpeed * Time.deltaTime;
                                    }
                                    if(loadedPercent > 100f)
                                    {
                                        loadedPercent = 100f;
                                    }
                                    if(barScale.x < 1f)
                                    {
                                        barScale.x = loadedPercent / 100f;
                                    }
                                    // A full bar resets the charge and hides both bars in the same
                                    // frame it fills, so the full bar is never drawn.
                                    if(barScale.x >= 1f)
                                    {
                                        loadedPercent = 0f;
                                        barScale.x = 0f;
                                        bulletTimer = 0;
                                        bar.enabled = false;
                                        redBar.enabled = false;

                                        animator.SetBool("Block", true);

                                        shotBullet = true;
                                    }

                                    redBar.transform.localScale = barScale;
                                }
                            }
                        }
                    }
                    else if(animator)
                    {
                        if(animator.GetBool("Block"))
                        {
                            animator.SetBool("Block", false);
                        }
                    }
                }         
            }
            else if (player.health <= 0)
            {
                // With the player dead, the charge is cleared and the bars are hidden.
                bulletTimer = 0;
				loadedPercent = 0;
				barScale.x = 0;

                if(redBar)
                {
                    redBar.transform.localScale = barScale;
                
                    if(redBar.enabled)
                    {
                        redBar.enabled = false;
                    }
                    if(bar.enabled)
                    {
                        bar.enabled = false;
                    }
                }
                
            }
        }
    }

    /// <summary>
    /// Plain accessors; the debuff is read by other code and is not applied here.
    /// </summary>
    public DEBUFF GetDebuff()
    {
        return debuff;
    }

    public int GetDebuffTime()
    {
        return debuffTime;
    }

    /// <summary>
    /// Skill damage: while player.useSkill is on, this enemy takes damage at most once. Swirl takes
    /// swirlAttack power within range, and the hammer sets health to 0 within 1.5. Leaving the
    /// skill re-arms getDamageFromSkill.
    /// </summary>
    void PlayerUseSkill()
    {
        if (player)
        {
            if (player.useSkill)
            {
                if (player.skill == Player.SKILL.swirl)
                {
                    // Range depends on the scene. Outside the arena and boss scenes swirl reaches
                    // 1. In those scenes it reaches 1.8 when no arena object is found. With an
                    // arena object every enemy is hit regardless of distance.
                    if(!arena)
                    {
                        if(SceneManager.GetActiveScene().name != "Arena" && SceneManager.GetActiveScene().name != "FatBoss" && SceneManager.GetActiveScene().name != "OcctoBoss" && SceneManager.GetActiveScene().name != "EndBoss")
                        {
                            if (Vector2.Distance(transform.position, player.transform.position) < 1 && getDamageFromSkill && enabled)
                            {
                                getHit = true;
                                getDamageFromSkill = false;

                                // The skill's float power is cut down to a whole number, and that
                                // value is both shown and subtracted.
                                int v = (int)globalControll.swirlAttack.power;
                                damage = v;

                                if(!hitTextGo.activeSelf)
                                {
                                    hitTextGo.SetActive(true);
                                    hitText.SetText(v, true, false, false);
                                }

                                // Called with getHit set, so the tint, sound and particle play at
                                // once. AddDamage subtracts the power.
                                AddDamage();
                            }
                        }
                        else if (Vector2.Distance(transform.position, player.transform.position) < 1.8f && getDamageFromSkill && enabled)
                        {
                            getHit = true;
                            getDamageFromSkill = false;
                            
                            int v = (int)globalControll.swirlAttack.power;
                            damage = v;

                            if(!hitTextGo.activeSelf)
                            {
                                hitTextGo.SetActive(true);
                                hitText.SetText(v, true, false, false);
                            }

                            AddDamage();
                        }
                    }
                    else if(getDamageFromSkill && enabled)
                    {
                        getHit = true;
                        getDamageFromSkill = false;
                        
                        int v = (int)globalControll.swirlAttack.power;
                        damage = v;

                        if(!hitTextGo.activeSelf)
                        {
                            hitTextGo.SetActive(true);
                            hitText.SetText(v, true, false, false);
                        }

                        AddDamage();
                    }
                }

                // The hammer kills outright: health is set to 0 and the text shows the health it
                // had. AddDamage still subtracts the current damage field afterwards, so health
                // can end below zero.
                if (player.enemyHammerUse)
                {
                    if (Vector2.Distance(transform.position, player.transform.position) < 1.5f && getDamageFromSkill && enabled)
                    {
                        getHit = true;
                        getDamageFromSkill = false;
                        
                        if(!hitTextGo.activeSelf)
                        {
                            hitTextGo.SetActive(true);
                            hitText.SetText((int)health, true, false, false);
                        }

                        health = 0;
                        
                        AddDamage();
                    }
                }
            }
            else
            {
                // Once the skill ends, the latch is re-armed so the next activation can hit again.
                getDamageFromSkill = true;
            }
        }
        else if(GameObject.FindGameObjectWithTag("Player"))
        {
            // Lookup path used while player is missing. Once found here, later frames take the
            // main branch above.
            player = GameObject.FindGameObjectWithTag("Player").GetComponent<Player>();
            
            if(player)
            {
                if (player.useSkill)
                {
                    if (player.skill == Player.SKILL.swirl)
                    {
                        // Fallback when the player is first found here: swirl reaches 0.8, or 1.5
                        // in the "FatBoss" scene.
                        if (Vector2.Distance(transform.position, player.transform.position) < .8f || 
                        SceneManager.GetActiveScene().name == "FatBoss" && Vector2.Distance(transform.position, player.transform.position) < 1.5f)
                        {
                            if (getDamageFromSkill && enabled)
                            {
                                getHit = true;
                                getDamageFromSkill = false;
                                damage = (int)globalControll.swirlAttack.power;

                                if(!hitTextGo.activeSelf)
                                {
                                    hitTextGo.SetActive(true);
                                    hitText.SetText((int)globalControll.swirlAttack.power, true, false, false);
                                }

                                AddDamage();
                            }
                        }
                    }
                }
                else
                {
                    getDamageFromSkill = true;
                }
            }
            else
            {
                Debug.LogError("Player Missing!");
            }
        }
    }

    /// <summary>
    /// Returns the melee damage, or 0 for a chain. It also starts the Attack animation and may play
    /// a grunt. Crit chance depends on the agility gap a = |player.agility − agility|: critRandom
    /// is an integer from a to 100 and only 100 crits, so a = 0 gives 1 in 101 and a = 50 gives 1
    /// in 51.
    /// </summary>
    public int GetDamage()
    {
        if (type != TYPE.chain)
        {
            if (animator)
            {
                animator.SetBool("Attack", true);
            }

            if (gruntSoundClips.Length > 0)
            {
                audioRand = Random.Range(0, gruntSoundClips.Length);

                AudioSource.PlayClipAtPoint(gruntSoundClips[audioRand], Camera.main.transform.position, 1f);
            }

            int a = player.agility - agility;
            if(a < 0)
            {
                a = -a;
            }

            critRandom = a * 10 * 2;
            critRandom = Random.Range(a, 101);

            if (critRandom == 100)
            {
                // The raised value is written back to damageValue, so crits stack across attacks:
                // 10 becomes 12 after one crit and (int)(12 × 1.2) = 14 after the next.
                damageValue = (int)(damageValue * 1.2f);
                if(poolObjectsIndex.crit)
                {
                    poolObjectsIndex.crit.SetObject(player.transform.position);
                }
            }

            return damageValue;
        }
        else
        {
            return 0;
        }
    } 

    /// <summary>
    /// Applies a hit queued in getHit. It starts the red flash, cancels any ranged charge, plays
    /// the Hit or Block animation if allowed, subtracts the damage, shows the number, spawns a hit
    /// particle and plays a damage clip. Update calls it every frame; the skill paths call it
    /// directly so the hit lands at once.
    /// </summary>
    void AddDamage()
    {
        if (getHit)
        {
            colorSet = false;
            setHitColor = true;

            if(useBullets)
            {
				bulletTimer = 0;
				loadedPercent = 0;
				barScale.x = 0;
                
                redBar.transform.localScale = barScale;
                
                if(redBar.enabled)
                {
                    redBar.enabled = false;
                }
                if(bar.enabled)
                {
                    bar.enabled = false;
                }
            }

            // The animation plays once per hit window: Block when the player is counter-attacking,
            // Hit otherwise. setAnim then blocks a new one until the 0.2-second reset below.
            if (setAnim)
            {
                if (animator)
                {
                    if(!player.enemyCounterAttack)
                    {
                        animator.SetBool("Hit", true);
                    }
                    if(player.enemyCounterAttack)
                    {
                        animator.SetBool("Block", true);
                    }
                }
                setAnim = false;
            }

            // Both signs lower health: a damage of -5 is added (health += -5) and a damage of 5 is
            // subtracted, so the result is the same loss of 5.
            if (damage < 0)
            {
                health += damage;
            }
            else
            {   
                health -= damage;
            }

            // The damage number is shown only when the text object is not already active, so a hit
            // landing while a number is still shown gets no new number.
            if(hitTextGo && !hitTextGo.activeSelf)
            {
                hitTextGo.SetActive(true);
                hitText.SetText(damage, true, false, false);
            }

            // The particle is raised 0.14 units and moved to z = -5 so it is drawn in front of the
            // sprite.
            hitParticlePos = transform.position;
            hitParticlePos.z = -5f;
            hitParticlePos.y = transform.position.y + 0.14f;

            if(poolObjectsIndex.hitParticle)
            {
                poolObjectsIndex.hitParticle.SetObject(hitParticlePos);
            }

            if (damageClips.Length > 0)
            {
                audioRand = Random.Range(0, damageClips.Length);

                AudioSource.PlayClipAtPoint(damageClips[audioRand], Camera.main.transform.position, 1f);
            }

            getHit = false;
        }
        else if (getHit == false && setAnim == false)
        {
            // After a hit, hitTimer runs; 0.2 seconds later the Hit and Block flags are cleared
            // and setAnim is re-armed for the next hit.
            hitTimer += Time.deltaTime;
            if (hitTimer > 0.2f)
            {
                if (animator)
                {
                    animator.SetBool("Hit", false);
                    animator.SetBool("Block", false);
                }
                hitTimer = 0;
                setAnim = true;
            }
        }
    }

    /// <summary>
    /// Queues a hit that is applied on the next AddDamage call. A second Hit before then overwrites
    /// damage, so only the last value counts.
    /// </summary>
    public void Hit(float value)
    {
        damage = value;

        getHit = true;
    }

    /// <summary>
    /// While the pointer is over this enemy's collider, a left click makes it the player's target
    /// by setting attackedEnemy, attack and moveToEnemy, and by storing where the player should
    /// return. There are two near-identical trees: with an occtoBoss present, occtoBoss.lockPlayer
    /// must also be off and some paths require the player to be back at startPos. In auto-battle
    /// mode clicks count even mid-attack; in manual mode they do not.
    /// </summary>
    void OnMouseOver ()
    {  
        if(!gameController)
        {
            if(GameObject.FindGameObjectWithTag("GameController"))
            {
                gameController =  GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>();
            }
        }

        if(gameController)
        {
            // A click within 1 second of the last one on this enemy is ignored; touchDelay is
            // reset at the end of this method.
            if(touchDelay > 1f)
            {
                if(occtoBoss)
                {
                    if(gameController.lockPlayer == false && occtoBoss.lockPlayer == false)
                    {
                        if(message)
                        {
                            if(!message.show)
                            {
                                if(!player)
                                {
                                    // If the player was not yet known, this frame only looks it
                                    // up, so the click is dropped.
                                    player =  Camera.main.GetComponentInChildren<Player>();
                                }
                                else if(player)
                                {
                                    if(player.health > 0 && player.staminaLoaded)
                                    {
                                        if (globalControll.autoBattle)
                                        {
                                            if (Input.GetMouseButtonDown(0))
                                            {
                                                player.autoBattle = true;
            
                                                if(SceneManager.GetActiveScene().name != "FatBoss")
                                                {
                                                    if (Vector2.Distance(transform.position, player.transform.position) < 1.1f)
                                                    {
                                                        if(SceneManager.GetActiveScene().name != "OcctoBoss")
                                                        {
                                                            // The return point is captured only when the player
                                                            // is not already engaged or retreating, so chaining
                                                            // clicks does not move home to a mid-fight position.
                                                            if(player.attackedEnemy == null && player.moveBack == false)
                                                            {
                                                                player.startPos = player.transform.localPosition;
                                                            }
                                                        }
                                                        else
                                                        {
                                                            // In the OcctoBoss scene the player always returns
                                                            // to a fixed local point.
                                                            player.startPos = new Vector3(0f, -0.393f, 10f);
                                                        }

                                                        // With no prior target, startPos was just set to the
                                                        // current spot and this passes. While engaged, the
                                                        // new target is accepted only once the player is
                                                        // within 0.1 of home.
                                                        if (Vector2.Distance(player.transform.localPosition, player.startPos) < .1f)
                                                        {
                                                            player.attackedEnemy = this;
            
                                                            player.attack = true;
                                                            player.moveToEnemy = true;
                                                        }
                                                    }
                                                }else if(fatBossScript)
                                                {
                                                    if(health > 0)
                                                    {
                                                        // In fat boss state_13 the click range widens from
                                                        // 1.1 to 2.1 units.
                                                        if(fatBossScript.state == FirstBossLockDoors.STATE.state_13)
                                                        {
                                                            if (Vector2.Distance(transform.position, player.transform.position) < 2.1f)
                                                            {
                                                                if(player.attackedEnemy == null)
                                                                {
                                                                    // This tree uses a fixed start of (0, 0, 10) and
                                                                    // compares it with the player's world position, not
                                                                    // the local one.
                                                                    player.startPos = new Vector3(0f, 0f, 10f);
                                                                }
                                                                if (Vector2.Distance(player.transform.position, player.startPos) < .1f)
                                                                {
                                                                    player.attackedEnemy = this;
            
                                                                    player.attack = true;
                                                                    player.moveToEnemy = true;
                                                                }
                                                            }
                                                        }
                                                        else
                                                        {
                                                            if (Vector2.Distance(transform.position, player.transform.position) < 1.1f)
                                                            {
                                                                if(player.attackedEnemy == null)
                                                                {
                                                                    player.startPos = new Vector3(0f, 0f, 10f);
                                                                }
                                                                if (Vector2.Distance(player.transform.position, player.startPos) < .1f)
                                                                {
                                                                    player.attackedEnemy = this;
            
                                                                    player.attack = true;
                                                                    player.moveToEnemy = true;
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        } 
                                        else if (Input.GetMouseButtonDown(0) && !player.attack)
                                        {
                                            player.autoBattle = false;
            
                                            if(SceneManager.GetActiveScene().name != "FatBoss")
                                            {
                                                if (Vector2.Distance(transform.position, player.transform.position) < 1.1f)
                                                {
                                                    // startPos is set to the current local position just
                                                    // before the check, so the distance test that
                                                    // follows always passes.
                                                    player.startPos = player.transform.localPosition;

                                                    if (Vector2.Distance(player.transform.localPosition, player.startPos) < .1f)
                                                    {
                                                        player.attackedEnemy = this;
            
                                                        player.attack = true;
                                                        player.moveToEnemy = true;
                                                    }
                                                }
                                            }else if(fatBossScript)
                                            {
                                                if(health > 0)
                                                {
                                                    if(fatBossScript.state == FirstBossLockDoors.STATE.state_13)
                                                    {
                                                        if (Vector2.Distance(transform.position, player.transform.position) < 2.1f)
                                                        {
                                                            if(player.attackedEnemy == null)
                                                            {
                                                                player.startPos = player.transform.localPosition;
                                                            }
                                                            if (Vector2.Distance(player.transform.position, player.startPos) < .1f)
                                                            {
                                                                player.attackedEnemy = this;
            
                                                                player.attack = true;
                                                                player.moveToEnemy = true;
                                                            }
                                                        }
                                                    }
                                                    else
                                                    {
                                                        if (Vector2.Distance(transform.position, player.transform.position) < 1.1f)
                                                        {
                                                            if(player.attackedEnemy == null)
                                                            {
                                                                player.startPos = player.transform.localPosition;
                                                            }
                                                            if (Vector2.Distance(player.transform.position, player.startPos) < .1f)
                                                            {
                                                                player.attackedEnemy = this;
            
                                                                player.attack = true;
                                                                player.moveToEnemy = true;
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
                else
                {
                    if(gameController.lockPlayer == false)
                    {
                        if(message)
                        {
                            if(!message.show)
                            {
                                if(!player)
                                {
                                    player =  Camera.main.GetComponentInChildren<Player>();
                                }
                                else if(player)
                                {
                                    if(player.health > 0 && player.staminaLoaded)
                                    {
                                        if (globalControll.autoBattle)
                                        {
                                            if (Input.GetMouseButtonDown(0))
                                            {
                                                player.autoBattle = true;
            
                                                if(SceneManager.GetActiveScene().name != "FatBoss")
                                                {
                                                    // With an arena object present, the auto-battle
                                                    // click ignores distance and targets the enemy from
                                                    // anywhere.
                                                    if(!arena)
                                                    {
                                                        if (Vector2.Distance(transform.position, player.transform.position) < 1.1f)
                                                        {
                                                            if(SceneManager.GetActiveScene().name != "OcctoBoss")
                                                            {
                                                                if(player.attackedEnemy == null && player.moveBack == false)
                                                                {
                                                                    player.startPos = player.transform.localPosition;
                                                                }
                                                            }
                                                            else
                                                            {
                                                                player.startPos = new Vector3(0f, -0.393f, 10f);
                                                            }


                                                            // Unlike the occtoBoss tree, this tree targets the
                                                            // enemy without waiting for the player to reach
                                                            // startPos.
                                                            player.attackedEnemy = this;
            
                                                            player.attack = true;
                                                            player.moveToEnemy = true;
                                                        }
                                                    }else
                                                    {
                                                        if(player.attackedEnemy == null && player.moveBack == false)
                                                        {
                                                            player.startPos = player.transform.localPosition;
                                                        }

                                                        player.attackedEnemy = this;
            
                                                        player.attack = true;
                                                        player.moveToEnemy = true;
                                                    }
                                                }
                                                else if(fatBossScript)
                                                {
                                                    if(health > 0)
                                                    {
                                                        if(fatBossScript.state == FirstBossLockDoors.STATE.state_13)
                                                        {
                                                            if (Vector2.Distance(transform.position, player.transform.position) < 2.1f)
                                                            {
                                                                if(player.attackedEnemy == null)
                                                                {
                                                                    player.startPos = player.transform.localPosition;
                                                                }
                                                                player.attackedEnemy = this;
            
                                                                player.attack = true;
                                                                player.moveToEnemy = true;
                                                            }
                                                        }
                                                        else
                                                        {
                                                            if (Vector2.Distance(transform.position, player.transform.position) < 1.1f)
                                                            {
                                                                if(player.attackedEnemy == null)
                                                                {
                                                                    player.startPos = player.transform.localPosition;
                                                                }
                                                                player.attackedEnemy = this;
            
                                                                player.attack = true;
                                                                player.moveToEnemy = true;
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        } 
                                        else if (Input.GetMouseButtonDown(0) && !player.attack)
                                        {
                                            player.autoBattle = false;
            
                                            if(SceneManager.GetActiveScene().name != "FatBoss")
                                            {
                                                if (Vector2.Distance(transform.position, player.transform.position) < 1.1f)
                                                {
                                                    // In manual mode the return point is taken fresh
                                                    // from the current position on every accepted click.
                                                    player.startPos = player.transform.localPosition;

                                                    player.attackedEnemy = this;
            
                                                    player.attack = true;
                                                    player.moveToEnemy = true;
                                                }
                                            }else if(fatBossScript)
                                            {
                                                if(health > 0)
                                                {
                                                    if(fatBossScript.state == FirstBossLockDoors.STATE.state_13)
                                                    {
                                                        if (Vector2.Distance(transform.position, player.transform.position) < 2.1f)
                                                        {
                                                            if(player.attackedEnemy == null)
                                                            {
                                                                player.startPos = player.transform.localPosition;
                                                            }
                                                            player.attackedEnemy = this;
            
                                                            player.attack = true;
                                                            player.moveToEnemy = true;
                                                        }
                                                    }
                                                    else
                                                    {
                                                        if (Vector2.Distance(transform.position, player.transform.position) < 1.1f)
                                                        {
                                                            if(player.attackedEnemy == null)
                                                            {
                                                                player.startPos = player.transform.localPosition;
                                                            }
                                                            player.attackedEnemy = this;
            
                                                            player.attack = true;
                                                            player.moveToEnemy = true;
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
        }

        // Any left click while hovering restarts the 1-second lockout, whether or not the click
        // was accepted.
        if(Input.GetMouseButtonDown(0))
        {
            touchDelay = 0;
        }
    }
}
