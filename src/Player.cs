/*
 * Drives the player in melee combat. Start loads level, stats, pet bonuses, shield and debuff
 * state from a shared GlobalControll. Each Update then walks the player to the chosen enemy's
 * attack point, rolls a crit and an enemy counter, lands the blow, resolves any counter with a
 * block roll, and eases the player back to a home position. Bullets, swinging axes and enemy
 * counters all take damage from the shield first and spill any overflow onto health; debuffs tick
 * once per attack and set tints, icons and labels. Public methods start the skills and
 * HandleSkills winds them down. A repeating DoUpdate rewrites the bonus labels and saves health
 * and debuff back to GlobalControll, and empty files under the persistent data path act as
 * one-time flags.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.IO;
using UnityEngine.Advertisements;
using UnityEngine.Purchasing;
using Spriter2UnityDX;


/// <summary>
/// Update runs a fixed sequence every frame: HandleArms, Attack, Die, HandleSkills, SwingAxe and
/// HandleDebuffs. Later steps read flags that earlier steps set in the same frame. For example,
/// Attack raises blurreddHit and takes one tick off debuffTime, and HandleDebuffs clears the flag
/// later that frame. Reordering these calls changes how often debuffs tick and when deaths are
/// noticed.
/// </summary>
public class Player : MonoBehaviour
{
    /// <summary>
    /// Converted by cast to and from GlobalControll.DEBUFF and from the value Enemy.GetDebuff
    /// returns. The conversion matches by number, so the member order here has to line up with
    /// those.
    /// </summary>
    public enum DEBUFF
    {
        /// <summary>
        /// none means no active debuff. HandleDebuffs also forces this value whenever debuffTime
        /// drops to 0 or below, which hides every debuff icon and restores the label colors.
        /// </summary>
        none,
        weakened,
        poisoned,
        blurred
    }

    public ParticleSystem moveDust;
    /// <summary>
    /// Raised by HeavyAttack. Update lowers it again once enemyHammerTimer passes 0.2 seconds of
    /// scaled time, so it works as a short pulse.
    /// </summary>
    public bool enemyHammerUse = false;
    float enemyHammerTimer = 0f;
    public EntityRenderer entityRenderer;
    Color spriterDXStartColor;
    /// <summary>
    /// Request for the brief hit tint. Update paints the renderers with weakenedColor while it is
    /// set and no debuff is active, then clears it after 0.2 s. HandleDebuffs skips its own retint
    /// on any frame where it is set.
    /// </summary>
    public bool setHitColor;
    /// <summary>
    /// Seconds the hit tint has been shown. It is reset to 0 once the tint is removed, and held at
    /// 0 while a debuff is active.
    /// </summary>
    public float hitColorTimer;
    /// <summary>
    /// Gates both directions of the music fade in Die. While it is false the theme volume is never
    /// touched by this class.
    /// </summary>
    public bool volumeDown = true;
    public bool colorSet;
    /// <summary>
    /// Copied from globalControll in Start and resynced on every DoUpdate run. When true, finishing
    /// the walk back restarts the attack on the same enemy instead of dropping the target.
    /// </summary>
    public bool autoBattle;
    /// <summary>
    /// Start sets this false only in the scene named FirstRun1_1 and true in every other scene.
    /// </summary>
    public bool quickTimeEnable;
    /// <summary>
    /// Cached in Start. The flag-file checks for cowTalisman, petIntroDone, oldBookStory,
    /// first_debuff and QTE_Intro all build their paths from it.
    /// </summary>
    string persistentDataPath;
    // skills
    public enum SKILL
    {
        swirl,
        heal,
        shield,
        heavy
    }
    /// <summary>
    /// True while a skill is in progress. Attack skips all its phases while it is set, and the
    /// FatBoss easing in FixedUpdate pauses. HandleSkills clears it when the current skill's time
    /// is up.
    /// </summary>
    public bool useSkill;
    /// <summary>
    /// Which skill HandleSkills is winding down. Each trigger method sets it together with
    /// useSkill, and Start sets it to shield when a saved shield exists.
    /// </summary>
    public SKILL skill;
    public PoolObject swirlPrefab;
    /// <summary>
    /// One timer shared by the swirl, shield and heavy skills. Each of them resets it to 0 when its
    /// own duration ends, so only one skill should run at a time.
    /// </summary>
    float skillTimer;
    /// <summary>
    /// Stays true for 0.5 s after a heavy attack begins. HandleSkills counts hammerReseter up and
    /// clears both when that time has passed.
    /// </summary>
    public bool endUseHammer;
    /// <summary>
    /// Stays true for 0.5 s after the swirl finishes, timed by swirlReseter in HandleSkills.
    /// </summary>
    public bool endUseSwirl;
    float hammerReseter;
    float swirlReseter;

    public GameObject shieldGo;
    /// <summary>
    /// Shield() only starts a new shield while this is false. HandleSkills clears it whenever
    /// shieldPower is at or below the configured shield power.
    /// </summary>
    public bool useShield;
    public GameObject shineGo;
    /// <summary>
    /// Number of further debuff procs to ignore after one has landed. Attack sets it from
    /// bagBackSize (5 gives 2, 10 gives 1, 15 gives 0) and lowers it by one for each proc it
    /// ignores.
    /// </summary>
    int debuffImmunity = 0;
    public Text shieldCounterText;
    /// <summary>
    /// Absorbs incoming damage before health does. Every damage path subtracts from it first and
    /// moves any negative remainder onto health. The result is then copied into
    /// globalControll.activePlayerShieldPower, which Start reads back in the next scene.
    /// </summary>
    public int shieldPower;
    public PoolObject hitParticle_1;
    public PoolObject addHealthParticle;
    public bool bloodTrop;
    /// <summary>
    /// HeavyAttack sets hammerAktive on this object; nothing else in this class touches it.
    /// </summary>
    public GodsHammer godsHammer;

    //swap Sprites
    public Sprite amulettBody;
    /// <summary>
    /// Start swaps this renderer's sprite to amulettBody when the cowTalisman flag file exists.
    /// </summary>
    public SpriteRenderer bodySprite;
    /// <summary>
    /// Attack turns the pet's following off during an attack and back on when idle, except in the
    /// EndBoss scene.
    /// </summary>
    public Pet pet;

    /// <summary>
    /// Camera size captured in Start. After the zoom-in to 1.5 while approaching an enemy, both the
    /// walk back and the idle branch ease Camera.main back to this size.
    /// </summary>
    public float camOrthoStartSize;
    public bool fatBoss;
    /// <summary>
    /// Start copies level, strength, agility and health from globalControll. DoUpdate writes health
    /// back, so changes made here survive a scene change.
    /// </summary>
    public int level;
    public int health;
    public int strength;
    public int agility;
    /// <summary>
    /// Sums of equipped pet levels, split by pet type. Start fills them once, and only when both
    /// pet intro flag files exist; pet_3's damage level counts half.
    /// </summary>
    public int petAgility;
    public int petStrenght;
    public AudioClip[] hitSounds;

    [Header("QUICKTIME END")]
    public float staminaCounter;
    public float staminaTimer = 0.3f;
    public Image bar;
    public Image whiteBar;
    public Vector3 barScale;
    public bool staminaLoaded = true;
    public float loadedPercent = 100;
    public float staminaLoadSpeed = 3f;

    [Header("QUICKTIME")]
    public float qteIntroTimer = 0;
    public bool QTEIntro_Done;
    public Animator qteButtonAnimator;
    public GameObject qte_arrow;
    public AudioClip quickHitSound;
    public AudioClip quickMissSound;
    public GameObject quickTimeButton_1;
    public GameObject quickTimeButton_2;
    public GameObject quickTimeButton_3;
    public GameObject quickTimeButton_4;
    /// <summary>
    /// Found by the Language tag. It supplies the localized strings that GetText looks up by
    /// number.
    /// </summary>
    SelectLanguage languageManager;
    public bool petIntroDone;
    /// <summary>
    /// Found by the Message tag. It shows the first-debuff notice, and Die hides it when the player
    /// dies.
    /// </summary>
    Message message;
    public int qteIntroCounter;
    /// <summary>
    /// Seconds since the current prompt appeared, in scaled time. It is reused as the short linger
    /// after the last prompt and reset at every change of step.
    /// </summary>
    public float quickTimeTimer;
    /// <summary>
    /// Pause between prompts. delayRunning stays true until this passes 0.1 s, and then it is
    /// reset.
    /// </summary>
    public float quickTimeDelay;
    public bool delayRunning;
    /// <summary>
    /// Prompts answered in time. Each one adds 1 to the player's next blow, and Attack resets the
    /// count after that blow lands.
    /// </summary>
    public int quickTimeHitCounter;
    /// <summary>
    /// Prompts missed. Each one adds 1 to the next enemy counter damage, and the counter code
    /// resets it to 0 when it applies them.
    /// </summary>
    public int quickTimeMissCounter;
    /// <summary>
    /// Prompts in the current sequence: the enemy's agility minus the player's total agility. Zero
    /// or a negative value means the sequence ends without any prompt.
    /// </summary>
    public int quickTimeCount;
    /// <summary>
    /// True once the current quick-time sequence is over. Attack clears it on reaching the enemy so
    /// that a new sequence can begin.
    /// </summary>
    public bool quickTimeSolved;
    public GameObject quickHitTextGo;
    public GameObject quickMissTextGo;
    public GameObject quickSumTextGo;
    public Text quickSumText;
    public CameraShake quickHitShake;
    public CameraShake quickMissShake;
    /// <summary>
    /// Set from the cowTalisman flag file. It adds playerLevel / 4 to the damage sums and to the
    /// bonus label, and turns that label magenta.
    /// </summary>
    public bool cowTalisman = false;
    /// <summary>
    /// Allows one enemy counter hit per attack cycle. It is cleared when a counter or axe hit lands
    /// and only set back to true at the end of the walk back.
    /// </summary>
    public bool addPlayerDamage = true;
    /// <summary>
    /// True while health is at 0. Die uses it to hide the message only on the first dead frame, and
    /// Attack's return phase stops while it is set.
    /// </summary>
    private bool die;


    /// <summary>
    /// True between the start and the end of a prompt sequence; QuickTimeEvent returns its value.
    /// </summary>
    public bool quickTimeRunning;
    /// <summary>
    /// Set by the QuickTimeButton_ handlers from the UI. QuickTimeEvent clears all four after it
    /// counts a hit.
    /// </summary>
    public bool quickButton_1_Pressed;
    public bool quickButton_2_Pressed;
    public bool quickButton_3_Pressed;
    public bool quickButton_4_Pressed;

    /// <summary>
    /// Health value read from globalControll at Start.
    /// </summary>
    public int playerStartHealth;
    public PoolObject critPrefab;
    public DamageText damageText;
    public GameObject damageTextGo;
    /// <summary>
    /// Every SpriteRenderer under the player, collected in Start. The tint loops skip any renderer
    /// named shadow, and only element 0's color is compared to decide whether a retint is needed.
    /// </summary>
    public SpriteRenderer[] playerSpriteRenderers;
    public Color poisonedColor;
    public Color weakenedColor;
    /// <summary>
    /// Untinted color taken from the first renderer in Start. It is restored after hit tints and
    /// when a debuff ends or is blurred.
    /// </summary>
    public Color playerColor;
    public Image potionImage;

    public Sprite poisonSprite;
    public Sprite weakenedSprite;
    public Sprite blurredSprite;
    public GameObject debuffGO;
    public GameObject poisonedGO;
    public GameObject weakenedGO;
    public GameObject blurredGO;
    /// <summary>
    /// Raised by Attack on reaching the enemy, but only in the scene named Arena. HandleDebuffs
    /// applies one poison tick and then clears it.
    /// </summary>
    public bool poisonHit;
    /// <summary>
    /// Raised by Attack on reaching the enemy while weakened. HandleDebuffs applies one tick and
    /// then clears it.
    /// </summary>
    public bool weakenedHit;
    /// <summary>
    /// Raised by Attack on reaching the enemy while blurred. Attack takes one off debuffTime in
    /// that same call, and HandleDebuffs clears the flag later in the frame.
    /// </summary>
    public bool blurreddHit;
    public AudioClip weakenedSoundClip;
    /// <summary>
    /// Original strength label color, saved in Start. It is put back when poison or no debuff is
    /// shown, after blurred had turned the label red.
    /// </summary>
    public Color strenghtTextColor;
    public Text debuffTimeText;
    public Text debuffDiscription;
    /// <summary>
    /// Current debuff. It is loaded from globalControll in Start and saved back by DoUpdate, so it
    /// carries between scenes.
    /// </summary>
    public DEBUFF debuff;
    /// <summary>
    /// Ticks left on the debuff. Each weakened or poison tick and each blurred arrival takes one
    /// off. At 0 or below, HandleDebuffs resets the debuff to none and Attack allows new procs.
    /// </summary>
    public int debuffTime;
    public AudioClip kritClip;
    public AudioClip[] hitClips;
    public AudioClip[] damageClips;

    [Header("Attack")]

    public Animator animator;
    public MoveCamera moveCamera;
    /// <summary>
    /// Starts the whole approach, strike and return sequence in Attack. The flags below mark its
    /// phases: moveToEnemy, calcAttack, doAttack with animSet and addDamage, enemyCounterAttack
    /// with playerBlock, and moveBack.
    /// </summary>
    public bool attack;
    public bool nearEnemy;
    public bool nearObject;
    public bool moveToEnemy;
    public bool calcAttack;
    public bool doAttack;
    public bool animSet;
    public bool addDamage;
    public bool enemyCounterAttack;
    public bool playerBlock;
    public bool moveBack;
    public BoxCollider2D boxCollider2D;
    /// <summary>
    /// Home position the player returns to. Start overwrites it with per-scene values, each with z
    /// = 10.
    /// </summary>
    public Vector3 startPos;
    /// <summary>
    /// HandleArms reads the type of each hand to decide whether to show the sword object for that
    /// hand.
    /// </summary>
    public GameController.Weapon rightHand;
    public GameController.Weapon leftHand;
    /// <summary>
    /// Enemy being fought. Inside this class it is only ever cleared: when focusBoss is set, when
    /// the player dies, or after the walk back without autoBattle.
    /// </summary>
    public Enemy attackedEnemy;
    /// <summary>
    /// One timer shared by the strike, counter and return phases. Each phase resets it to 0 when it
    /// ends.
    /// </summary>
    public float attackTimer;
    public CameraShake shake;
    public CameraShake shake_2;
    /// <summary>
    /// Where the hit particle spawns. Start sets it to the player's position with z = -5, and an
    /// enemy counter moves it to 0.14 above the player.
    /// </summary>
    Vector3 hitParticlePos;
    public Text healthText;
    public Text levelText;
    public Text strenghtText;
    public Text agilityText;
    public Text agilityPlusText;
    public Text strenghtPlusText;

    /// <summary>
    /// Set by SwingingAxe and consumed once by SwingAxe during the next Update.
    /// </summary>
    bool swingAxeHit;
    int axeDamage;
    float axeTimer;
    int blockRand;
    int animRand;
    int attackRand;
    /// <summary>
    /// Crit roll. Only a result of exactly 100 counts as a crit.
    /// </summary>
    int critRandom;
    /// <summary>
    /// Float damage value. Attack rewrites it every frame for the strength label and rebuilds it
    /// when the blow lands.
    /// </summary>
    float damageValue = 0;
    /// <summary>
    /// Reduced counter damage, used only when the player blocks.
    /// </summary>
    int enemyDamage;
    int playerAgilityRand;
    int enemyAgilityRand;
    int playerAgilityRandTemp;
    int enemyAgilityRandTemp;
    /// <summary>
    /// Set while focusBoss is present. While it is true, Attack skips the approach, strike, counter
    /// and return phases.
    /// </summary>
    public bool occtoAttack;
    public FocusBoss focusBoss;

    [Header("Left Hand")]
    public GameObject leftHandSword_1;

    [Header("Right Hand")]
    public GameObject rightHandSword_1;
    /// <summary>
    /// Shared game state: stats, pets, skill cooldowns, and the debuff and shield values carried
    /// between scenes. It can be assigned in the Inspector or found by tag.
    /// </summary>
    public GlobalControll globalControll;
    GameController gameController;
    /// <summary>
    /// Facing scales. The sign of x flips the sprite, the magnitude is 0.05 on x and y, and z keeps
    /// the prefab's depth.
    /// </summary>
    public Vector3 leftScale;
    public Vector3 rightScale;
    public AudioSource themeMusic;
    /// <summary>
    /// Current level of the music fade. Die moves it down toward 0.08 on death and up toward 0.2 on
    /// recovery.
    /// </summary>
    public float themeMusicVolume;

    void Start()
    {
        // Layer 2 is Unity's built-in Ignore Raycast layer, so the player body does not block
        // raycasts.
        gameObject.layer = 2;

        if (SceneManager.GetActiveScene().name == "FirstRun1_1")
        {
            quickTimeEnable = false;
        }
        else
        {
            quickTimeEnable = true;
        }

        if (quickSumText)
        {
            quickSumTextGo.SetActive(false);
        }

        // Read once here, so the file checks below and later ones in HandleDebuffs and
        // QuickTimeEvent reuse the same string.
        persistentDataPath = Application.persistentDataPath;

        // Each lookup by tag keeps a reference set in the Inspector and only searches when the
        // field is empty. It leaves the field null when no object has that tag.
        if (!languageManager)
        {
            if (GameObject.FindGameObjectWithTag("Language"))
            {
                languageManager = GameObject.FindGameObjectWithTag("Language").GetComponent<SelectLanguage>();
            }
        }

        // All four prompt buttons and the hit and miss labels start hidden, matching the cleanup
        // Update does on death.
        if (quickTimeButton_1)
        {
            if (quickTimeButton_1.activeSelf)
            {
                quickTimeButton_1.SetActive(false);
            }
        }
        if (quickTimeButton_2)
        {
            if (quickTimeButton_2.activeSelf)
            {
                quickTimeButton_2.SetActive(false);
            }
        }
        if (quickTimeButton_3)
        {
            if (quickTimeButton_3.activeSelf)
            {
                quickTimeButton_3.SetActive(false);
            }
        }
        if (quickTimeButton_4)
        {
            if (quickTimeButton_4.activeSelf)
            {
                quickTimeButton_4.SetActive(false);
            }
        }
        if (quickHitTextGo)
        {
            if (quickHitTextGo.activeSelf)
            {
                quickHitTextGo.SetActive(false);
            }
        }

        if (quickMissTextGo)
        {
            if (quickMissTextGo.activeSelf)
            {
                quickMissTextGo.SetActive(false);
            }
        }

        if (quickSumText)
        {
            if (quickSumText.text != string.Empty)
            {
                quickSumText.text = string.Empty;
            }
        }

        // The existence of the file is the flag; its content is not read.
        if (File.Exists(persistentDataPath + "/cowTalisman"))
        {
            cowTalisman = true;
        }
        // bodySprite must be assigned whenever the talisman flag is set, because this dereferences
        // it.
        if (cowTalisman)
        {
            if (bodySprite.sprite != amulettBody)
            {
                bodySprite.sprite = amulettBody;
            }
        }

        // Quick-time state starts idle, so the first arrival at an enemy opens a fresh sequence.
        quickTimeTimer = 0;
        quickTimeCount = 0;

        quickTimeSolved = false;
        quickTimeRunning = false;

        // Pet bonuses further down count only when both intro flag files exist.
        if (File.Exists(persistentDataPath + "/petIntroDone") && File.Exists(persistentDataPath + "/oldBookStory"))
        {
            petIntroDone = true;
        }

        // Collected once, so renderers added to the player later are not tinted.
        playerSpriteRenderers = gameObject.GetComponentsInChildren<SpriteRenderer>();

        if (playerSpriteRenderers.Length > 0)
        {
            // The untinted color is read before any tint is applied, since all tinting happens in
            // Update.
            playerColor = playerSpriteRenderers[0].color;
        }

        if (!message)
        {
            if (GameObject.FindGameObjectWithTag("Message"))
            {
                message = GameObject.FindGameObjectWithTag("Message").GetComponent<Message>();
            }
        }
        if (!themeMusic)
        {
            if (GameObject.FindGameObjectWithTag("MainCamera"))
            {
                themeMusic = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<AudioSource>();
                // The volume found on the main camera's AudioSource becomes the starting point of
                // the fade in Die.
                themeMusicVolume = themeMusic.volume;
            }
        }
        if (!gameController)
        {
            if (GameObject.FindGameObjectWithTag("GameController"))
            {
                // Attack reads lockPlayer and LateUpdate writes playerHealth through this
                // reference. Die retries the lookup every frame while it is missing.
                gameController = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>();
            }
        }
        if (!globalControll)
        {
            if (GameObject.FindGameObjectWithTag("GlobalControll"))
            {
                globalControll = GameObject.FindGameObjectWithTag("GlobalControll").GetComponent<GlobalControll>();
            }
        }

        // Needs a camera tagged MainCamera. Its size becomes the zoom-out target.
        camOrthoStartSize = Camera.main.orthographicSize;

        // A saved shield restores the shield skill state and its shine effect. shineGo must be
        // assigned for this branch.
        if (globalControll)
        {
            autoBattle = globalControll.autoBattle;
            if (globalControll.shieldPower > 0)
            {
                // Uses the skill's full power rather than the saved remainder. The
                // activePlayerShieldPower check further down can replace it.
                shieldPower = (int)globalControll.shield.power;
                skill = SKILL.shield;
                useShield = true;
                useSkill = true;
                if (!shineGo.activeSelf)
                {
                    shineGo.SetActive(true);
                }
            }
        }

        // Pooled effects are found by tag when they are not assigned. Hit, heal and crit code
        // dereferences these without checks.
        if (!hitParticle_1)
        {
            if (GameObject.FindGameObjectWithTag("PlayerHit"))
            {
                hitParticle_1 = GameObject.FindGameObjectWithTag("PlayerHit").GetComponent<PoolObject>();
            }
        }
        if (!swirlPrefab)
        {
            if (GameObject.FindGameObjectWithTag("SwirlAttack"))
            {
                swirlPrefab = GameObject.FindGameObjectWithTag("SwirlAttack").GetComponent<PoolObject>();
            }
        }

        if (!addHealthParticle)
        {
            if (GameObject.FindGameObjectWithTag("AddHealth"))
            {
                addHealthParticle = GameObject.FindGameObjectWithTag("AddHealth").GetComponent<PoolObject>();
            }
        }
        if (!critPrefab)
        {
            if (GameObject.FindGameObjectWithTag("Crit"))
            {
                critPrefab = GameObject.FindGameObjectWithTag("Crit").GetComponent<PoolObject>();
            }
        }
        // Keeps x and y from the current position until an enemy counter moves the particle point.
        hitParticlePos = new Vector3(transform.position.x, transform.position.y, -5);
        leftScale = new Vector3(-0.05f, 0.05f, transform.localScale.z);
        rightScale = new Vector3(0.05f, 0.05f, transform.localScale.z);
        // Replaced a few steps later by the per-scene values.
        startPos = transform.position;
        // Saved before HandleDebuffs first recolors the label, so it holds the label's original
        // color.
        strenghtTextColor = strenghtText.color;

        if (globalControll)
        {
            // Cast between the two DEBUFF enums by number.
            debuff = (DEBUFF)globalControll.debuff;
            debuffTime = globalControll.debuffTime;
        }

        if (globalControll)
        {
            level = globalControll.playerLevel;
            strength = globalControll.playerStrenght;
            agility = globalControll.playerAgility;
            health = globalControll.playerHealth;
        }

        agilityText.text = agility.ToString();


        if (globalControll)
        {
            // Each of the three pet slots adds its level to the agility or damage bonus by type;
            // other types add nothing here. For example, pet_1 agility level 2, pet_2 damage level
            // 3 and pet_3 damage level 5 give petAgility 2 and petStrenght 3 + 2 = 5.
            if (petIntroDone)
            {
                if (globalControll.pet_1_set)
                {
                    if (globalControll.pet_1.type == GlobalControll.PET.TYPE.agility)
                    {
                        petAgility += globalControll.pet_1.level;
                    }
                    else if (globalControll.pet_1.type == GlobalControll.PET.TYPE.damage)
                    {
                        petStrenght += globalControll.pet_1.level;
                    }
                }

                if (globalControll.pet_2_set)
                {
                    if (globalControll.pet_2.type == GlobalControll.PET.TYPE.agility)
                    {
                        petAgility += globalControll.pet_2.level;
                    }
                    else if (globalControll.pet_2.type == GlobalControll.PET.TYPE.damage)
                    {
                        petStrenght += globalControll.pet_2.level;
                    }
                }


                if (globalControll.pet_3_set)
                {
                    if (globalControll.pet_3.type == GlobalControll.PET.TYPE.agility)
                    {
                        petAgility += globalControll.pet_3.level;
                    }
                    else if (globalControll.pet_3.type == GlobalControll.PET.TYPE.damage)
                    {
                        // Half the level, truncated: level 5 gives 2.
                        int val = (int)((float)globalControll.pet_3.level / 2);
                        petStrenght += Mathf.RoundToInt(val);
                    }
                }

                // Cleared first so that a zero bonus leaves the label empty.
                agilityPlusText.text = string.Empty;
                strenghtPlusText.text = string.Empty;

                // The labels show pet bonuses plus weapon bonuses from globalControll.
                int pAgil = petAgility + globalControll.WeaponAgility;
                int pStr = petStrenght + globalControll.weaponStrenght;

                if (pAgil != 0)
                {
                    agilityPlusText.text = "+" + pAgil.ToString();
                }

                if (pStr != 0)
                {
                    if (debuff == DEBUFF.none)
                    {
                        strenghtPlusText.text = "+" + pStr.ToString();
                    }
                    else if (debuff == DEBUFF.blurred)
                    {
                        // Blurred halves the shown bonus with integer division, so +7 shows as +3.
                        // Weakened and poisoned leave the label empty here, and DoUpdate rewrites
                        // it 0.1 s later.
                        strenghtPlusText.text = "+" + ((int)(pStr / 2)).ToString();
                    }
                }
            }
        }

        levelText.text = level.ToString();
        strenghtText.text = strength.ToString();

        if (globalControll)
        {
            if (globalControll.dungeonLevel > 1)
            {
                level = globalControll.playerLevel;
                health = globalControll.playerHealth;
            }

            // playerStartHealth takes the saved health whenever globalControll exists.
            playerStartHealth = globalControll.playerHealth;
        }

        // Per-scene home positions. Only y differs: 0.1 in OcctoBoss, 0 in FatBoss and 0.2
        // elsewhere.
        if (SceneManager.GetActiveScene().name == "OcctoBoss")
        {
            startPos.x = 0f;
            startPos.y = 0.1f;
            startPos.z = 10f;
        }
        else if (SceneManager.GetActiveScene().name == "FatBoss")
        {
            startPos.x = 0f;
            startPos.y = 0f;
            startPos.z = 10f;
        }
        else
        {
            startPos.x = 0f;
            startPos.y = 0.2f;
            startPos.z = 10f;
        }

        if (globalControll)
        {
            // A shield left over from the previous scene replaces the full-power value set earlier
            // in Start.
            if (globalControll.activePlayerShieldPower > 0)
            {
                shieldPower = globalControll.activePlayerShieldPower;
                useShield = true;
                if (!shineGo.activeSelf)
                {
                    shineGo.SetActive(true);
                }
            }
        }
        // DoUpdate first runs 0.1 s after Start and then every 0.2 s, so the label updates and the
        // save sync lag gameplay by up to that interval.
        InvokeRepeating("DoUpdate", 0.1f, 0.2f);
    }

    /// <summary>
    /// Only in the FatBoss scene: eases the player back home while not attacking, not held by the
    /// camera and not using a skill.
    /// </summary>
    void FixedUpdate()
    {
        if (SceneManager.GetActiveScene().name == "FatBoss")
        {
            if (!attack && !moveCamera.securePos && !useSkill)
            {
                // Inside FixedUpdate, Time.deltaTime returns the fixed step. With Unity's default
                // of 0.02 s, each step covers 12% of the remaining distance.
                transform.localPosition = Vector3.Lerp(transform.localPosition, startPos, 6 * Time.deltaTime);
            }
        }
    }

    /// <summary>
    /// Periodic sync step. It pulls autoBattle, rebuilds both bonus labels, hides the shine once
    /// the shield is spent, and writes debuff, debuffTime and health to globalControll.
    /// </summary>
    void DoUpdate()
    {
        if (globalControll)
        {
            if (autoBattle != globalControll.autoBattle)
            {
                autoBattle = globalControll.autoBattle;
            }
        }
        // Clears swirlAttack as a second reset alongside HandleSkills.
        if (animator.GetBool("swirlAttack"))
        {
            animator.SetBool("swirlAttack", false);
        }

        if (globalControll)
        {
            agilityPlusText.text = string.Empty;
            strenghtPlusText.text = string.Empty;
            // The shine disappears as soon as shield power reaches 0.
            if (shieldPower == 0)
            {
                if (shineGo.activeSelf)
                {
                    shineGo.SetActive(false);
                }
            }

            // Same bonus sums as in Start, recomputed on every run so that weapon changes appear.
            int pAgil = petAgility + globalControll.WeaponAgility;
            int pStr = petStrenght + globalControll.weaponStrenght;

            if (pAgil != 0)
            {
                agilityPlusText.text = "+" + pAgil.ToString();
            }

            if (pStr != 0)
            {
                if (!cowTalisman)
                {
                    if (debuff != DEBUFF.blurred)
                    {
                        strenghtPlusText.text = "+" + pStr.ToString();
                    }
                    else
                    {
                        strenghtPlusText.text = "+" + ((int)(pStr / 2)).ToString();
                    }
                }
                else
                {
                    if (debuff != DEBUFF.blurred)
                    {
                        strenghtPlusText.color = Color.magenta;
                        // The talisman adds playerLevel / 4 with integer division. Level 10 with a
                        // bonus of 3 shows +5.
                        strenghtPlusText.text = "+" + (((int)globalControll.playerLevel / 4) + pStr).ToString();
                    }
                    else
                    {

                        // Blurred halves the talisman total: level 10 with a bonus of 3 gives (2 +
                        // 3) / 2 = 2.
                        strenghtPlusText.text = "+" + ((int)((((int)globalControll.playerLevel / 4) + pStr) / 2)).ToString();
                    }
                }
            }

            // Saved back so that the next scene's Start restores the same debuff and tick count.
            globalControll.debuff = (GlobalControll.DEBUFF)debuff;
            globalControll.debuffTime = debuffTime;
        }

        if (globalControll)
        {
            // Health is saved here for the next scene's Start to read.
            globalControll.playerHealth = health;
        }
    }

    /// <summary>
    /// Per-frame driver. It handles death cleanup, walking and facing from moveCamera and the hit
    /// tint, then calls the helper methods in a fixed order.
    /// </summary>
    void Update()
    {

        // enemyHammerUse lasts just over 0.2 s of scaled time.
        if (enemyHammerUse)
        {
            enemyHammerTimer += Time.deltaTime;
            if (enemyHammerTimer > 0.2f)
            {
                enemyHammerUse = false;
                enemyHammerTimer = 0f;
            }
        }

        // On death every attack phase flag is dropped and all quick-time UI is hidden. Time scale
        // is reset to 1 so the death does not play in slow motion.
        if (health <= 0)
        {
            attackedEnemy = null;
            moveToEnemy = false;
            calcAttack = false;
            doAttack = false;
            animSet = false;
            addDamage = false;
            enemyCounterAttack = false;
            playerBlock = false;
            moveBack = false;
            // With addPlayerDamage false, no further counter hit can land.
            addPlayerDamage = false;

            if (quickTimeButton_1)
            {
                if (quickTimeButton_1.activeSelf)
                {
                    quickTimeButton_1.SetActive(false);
                }
            }
            if (quickTimeButton_2)
            {
                if (quickTimeButton_2.activeSelf)
                {
                    quickTimeButton_2.SetActive(false);
                }
            }
            if (quickTimeButton_3)
            {
                if (quickTimeButton_3.activeSelf)
                {
                    quickTimeButton_3.SetActive(false);
                }
            }
            if (quickTimeButton_4)
            {
                if (quickTimeButton_4.activeSelf)
                {
                    quickTimeButton_4.SetActive(false);
                }
            }
            if (quickHitTextGo)
            {
                if (quickHitTextGo.activeSelf)
                {
                    quickHitTextGo.SetActive(false);
                }
            }

            if (quickMissTextGo)
            {
                if (quickMissTextGo.activeSelf)
                {
                    quickMissTextGo.SetActive(false);
                }
            }

            if (quickSumText)
            {
                if (quickSumText.text != string.Empty)
                {
                    quickSumText.text = string.Empty;
                }
            }
            quickTimeTimer = 0;
            quickTimeCount = 0;
            quickTimeSolved = true;
            quickTimeRunning = false;
            Time.timeScale = 1;
            quickTimeRunning = false;
        }

        transform.position = Vector3.Lerp(transform.position, startPos, 0.00001f * Time.deltaTime);
        transform.position = Vector3.Lerp(transform.position, startPos, -0.00001f * Time.deltaTime);

        // moveCamera drives walking and facing. Walking also clears the proximity flags, which
        // OnTriggerStay2D raises again while the player still overlaps something.
        if (moveCamera)
        {
            if (moveCamera.move)
            {
                nearObject = false;
                nearEnemy = false;

                if (!animator.GetBool("Walk"))
                {
                    animator.SetBool("Walk", true);
                }
            }
            else if (!moveCamera.move)
            {
                if (animator.GetBool("Walk"))
                {
                    animator.SetBool("Walk", false);
                }
            }

            // The debuff icon is flipped the other way so it reads correctly while the player
            // faces left.
            if (moveCamera.left)
            {
                transform.localScale = leftScale;
                debuffGO.transform.localScale = new Vector3(-1f, 1f, 1f);
            }
            else if (!moveCamera.left)
            {
                transform.localScale = rightScale;
                debuffGO.transform.localScale = new Vector3(1f, 1f, 1f);
            }
        }

        // The entity renderer is fetched lazily, and the tint logic waits until it exists.
        if (!entityRenderer)
        {
            entityRenderer = GetComponent<EntityRenderer>();
        }
        else if (entityRenderer)
        {
            // The hit tint applies only without a debuff. With a debuff, HandleDebuffs owns the
            // color and the hit request is dropped here.
            if (debuff == DEBUFF.none)
            {
                if (setHitColor)
                {
                    // Only the first renderer is compared, so the loop runs once per color change
                    // rather than every frame.
                    if (playerSpriteRenderers[0].color != weakenedColor)
                    {
                        for (int i = 0; i < playerSpriteRenderers.Length; i++)
                        {
                            if (playerSpriteRenderers[i].name != "shadow")
                            {
                                playerSpriteRenderers[i].color = weakenedColor;
                            }
                        }
                    }

                    // The tint appears on the hit frame and is replaced with playerColor on the
                    // first frame after more than 0.2 s have accumulated.
                    hitColorTimer += Time.deltaTime;
                    if (hitColorTimer > 0.2f)
                    {
                        setHitColor = false;
                    }
                }
                else
                {
                    // After the hit tint, colors return to playerColor and the timer is ready for
                    // the next hit.
                    if (playerSpriteRenderers[0].color != playerColor)
                    {
                        for (int i = 0; i < playerSpriteRenderers.Length; i++)
                        {
                            if (playerSpriteRenderers[i].name != "shadow")
                            {
                                playerSpriteRenderers[i].color = playerColor;
                            }
                        }
                    }

                    hitColorTimer = 0;
                    colorSet = true;
                }
            }
            else
            {
                // With a debuff active, any pending hit tint is cancelled. HandleDebuffs then
                // applies its own tint on frames where no new hit was flagged.
                setHitColor = false;
                hitColorTimer = 0;
                colorSet = true;
            }
        }

        // Order matters here: Attack changes health and raises flags that Die, SwingAxe and
        // HandleDebuffs read in the same frame.
        HandleArms();
        Attack();
        Die();
        HandleSkills();
        SwingAxe();
        HandleDebuffs();

        staminaLoaded = true;
    }

    void Stamina()
    {
        if (!staminaLoaded)
        {
            staminaCounter += Time.deltaTime;

            if (staminaCounter > staminaTimer)
            {
                if (!bar.enabled)
                {
                    bar.enabled = true;
                }
                if (!whiteBar.enabled)
                {
                    whiteBar.enabled = true;
                }

                if (whiteBar.enabled && bar.enabled)
                {
                    if (loadedPercent < 100)
                    {
                        loadedPercent += staminaLoadSpeed * Time.deltaTime;
                    }

                    if (loadedPercent > 100)
                    {
                        loadedPercent = 100;
                    }

                    if (barScale.x < 1)
                    {
                        barScale.x = loadedPercent / 100;
                    }

                    if (barScale.x >= 1)
                    {
                        loadedPercent = 0;
                        barScale.x = 0;
                        staminaCounter = 0;
                        bar.enabled = false;
                        whiteBar.enabled = false;
                        staminaLoaded = true;
                    }
                    whiteBar.transform.localScale = barScale;
                }
            }
        }
    }

    /// <summary>
    /// Hit and Block, set during Update, are cleared here after the Animator has evaluated this
    /// frame, so each works as a one-frame pulse. The health label is refreshed afterwards.
    /// </summary>
    void LateUpdate()
    {
        if (animator.GetBool("Hit"))
        {
            animator.SetBool("Hit", false);
        }
        if (animator.GetBool("Block"))
        {
            animator.SetBool("Block", false);
        }

        if (healthText)
        {
            if (globalControll)
            {
                // Rewrites the label only when its text differs, for example to "45/80", and
                // copies health into gameController at the same time.
                if (healthText.text != health.ToString() + "/" + globalControll.playerStats.hlt.ToString())
                {
                    healthText.text = health.ToString() + "/" + globalControll.playerStats.hlt.ToString();
                    gameController.playerHealth = health;
                }
            }
        }
    }


    /// <summary>
    /// Public entry point for incoming damage. It plays a random hit sound, takes damage from the
    /// shield first and spills any overflow onto health, otherwise takes it from health directly,
    /// and then spawns the hit particle at hitParticlePos.
    /// </summary>
    public void BulletHit(int damage)
    {
        AudioSource.PlayClipAtPoint(hitSounds[Random.Range(0, hitSounds.Length)], Camera.main.transform.position, 0.5f);

        // Example: a shield of 5 and damage of 8 leave the shield at -3, so health loses 3 and the
        // shield is set to 0. A shield of 10 and damage of 4 leave 6, with no health loss and no
        // hit animation.
        if (shieldPower > 0)
        {
            shieldPower -= damage;
            if (shieldPower < 0)
            {
                health -= (int)-shieldPower;
                animator.SetBool("Hit", true);
                // The floating text appears only when it is not already visible, so hits during
                // its display add no new number.
                if (!damageTextGo.activeSelf)
                {
                    damageTextGo.SetActive(true);
                    damageText.SetText((int)shieldPower, true, false, false);
                }

                setHitColor = true;
                colorSet = false;
                shieldPower = 0;
            }
            if (globalControll)
            {
                globalControll.activePlayerShieldPower = shieldPower;
            }
        }
        else
        {
            health -= damage;
            animator.SetBool("Hit", true);
            setHitColor = true;
            colorSet = false;
            // Zero damage still plays the hit animation and tint but shows no number.
            if (damage > 0)
            {
                if (!damageTextGo.activeSelf)
                {
                    damageTextGo.SetActive(true);
                    damageText.SetText((int)damage, true, false, false);
                }
            }
        }
        // hitParticle_1 must be set, either in the Inspector or through the PlayerHit tag, before
        // any hit arrives.
        hitParticle_1.SetObject(hitParticlePos);
    }

    /// <summary>
    /// Runs every frame. It suppresses early debuffs, shows a one-time notice, applies pending
    /// poison or weakened ticks, and sets the tint, icon, labels and description for the active
    /// debuff, or clears them all.
    /// </summary>
    public void HandleDebuffs()
    {
        if (globalControll)
        {
            // Until the first_debuff flag exists, dungeons numbered below 3 cannot hold a debuff,
            // so the first notice can only appear from dungeon 3 onward.
            if (globalControll.dungeonNumber < 3)
            {
                if (!File.Exists(persistentDataPath + "/first_debuff"))
                {
                    debuff = DEBUFF.none;
                }
            }
        }
        if (debuff != DEBUFF.none)
        {
            if (globalControll)
            {
                // The notice text depends on which debuff is met first. Creating the flag file
                // afterwards means later frames find it, so the notice shows only once.
                if (!File.Exists(persistentDataPath + "/first_debuff"))
                {
                    if (debuff == DEBUFF.poisoned)
                    {
                        message.setMessage(languageManager.GetText(325), false, false);
                    }
                    else if (debuff == DEBUFF.weakened)
                    {
                        message.setMessage(languageManager.GetText(326), false, false);
                    }
                    else if (debuff == DEBUFF.blurred)
                    {
                        message.setMessage(languageManager.GetText(327), false, false);
                    }
                    File.Create(persistentDataPath + "/first_debuff").Dispose();
                }
            }
        }
        // Expired debuffs end here, before the display switch, so the switch below only sees
        // debuffs with at least one tick left.
        if (debuffTime <= 0)
        {
            debuff = DEBUFF.none;
        }
        if (debuff != DEBUFF.none)
        {
            debuffTimeText.text = debuffTime.ToString();
            switch (debuff)
            {
                case DEBUFF.poisoned:

                    if (!cowTalisman)
                    {
                        strenghtPlusText.color = new Color(40, 255, 0, 1);
                        strenghtText.color = strenghtTextColor;
                    }
                    else
                    {
                        strenghtPlusText.color = Color.magenta;
                    }
                    if (potionImage)
                    {
                        potionImage.enabled = true;
                        potionImage.sprite = poisonSprite;
                    }

                    // One tick per arrival. The damage is a tenth of current health, truncated,
                    // and at least 1. Example: 45 health loses 4, and 7 health loses 1.
                    if (poisonHit)
                    {
                        AudioSource.PlayClipAtPoint(weakenedSoundClip, Camera.main.transform.position, 0.5f);
                        int damage = (int)((int)health / 10);
                        if (damage < 1)
                        {
                            damage = 1;
                        }

                        health -= damage;
                        setHitColor = true;
                        colorSet = false;
                        if (damage > 0)
                        {
                            if (!damageTextGo.activeSelf)
                            {
                                damageTextGo.SetActive(true);
                                damageText.SetText((int)damage, true, false, false);
                            }
                        }
                        // Each tick uses up one unit of debuffTime. The flag is cleared so the
                        // tick does not repeat on the next frame.
                        debuffTime--;
                        poisonHit = false;
                    }

                    debuffDiscription.text = languageManager.GetText(328);
                    debuffDiscription.color = poisonedColor;
                    debuffTimeText.color = poisonedColor;
                    // The tint is skipped on a frame where a hit asked for the hit tint. Update
                    // drops that request on the next frame while a debuff is active, so the debuff
                    // tint follows one frame later.
                    if (playerSpriteRenderers.Length > 0)
                    {
                        if (playerSpriteRenderers[0].color != poisonedColor)
                        {
                            for (int i = 0; i < playerSpriteRenderers.Length; i++)
                            {
                                if (!setHitColor)
                                {
                                    if (playerSpriteRenderers[i].name != "shadow")
                                    {
                                        playerSpriteRenderers[i].color = poisonedColor;
                                    }
                                }
                            }
                        }
                        // Within this block only the poison icon stays visible; the other two are
                        // hidden.
                        if (weakenedGO.activeSelf)
                        {
                            weakenedGO.SetActive(false);
                        }

                        if (blurredGO.activeSelf)
                        {
                            blurredGO.SetActive(false);
                        }

                        if (!poisonedGO.activeSelf)
                        {
                            poisonedGO.SetActive(true);
                        }
                    }

                    break;

                case DEBUFF.weakened:

                    if (potionImage)
                    {
                        potionImage.enabled = true;
                        potionImage.sprite = weakenedSprite;
                    }

                    // Same tick rule as poison: 52 health loses 5.
                    if (weakenedHit)
                    {
                        AudioSource.PlayClipAtPoint(weakenedSoundClip, Camera.main.transform.position, 0.5f);
                        int damage = (int)((int)health / 10);
                        if (damage < 1)
                        {
                            damage = 1;
                        }

                        health -= damage;

                        setHitColor = true;
                        colorSet = false;
                        if (damage > 0)
                        {
                            if (!damageTextGo.activeSelf)
                            {
                                damageTextGo.SetActive(true);
                                damageText.SetText((int)damage, true, false, false);
                            }
                        }

                        debuffTime--;
                        weakenedHit = false;
                    }
                    // The timer and description take the weakened color, which is also the color
                    // of the hit tint.
                    debuffTimeText.color = weakenedColor;

                    if (languageManager)
                    {
                        debuffDiscription.text = languageManager.GetText(329);
                    }

                    debuffDiscription.color = weakenedColor;
                    if (playerSpriteRenderers.Length > 0)
                    {
                        if (playerSpriteRenderers[0].color != weakenedColor)
                        {
                            for (int i = 0; i < playerSpriteRenderers.Length; i++)
                            {
                                if (!setHitColor)
                                {
                                    if (playerSpriteRenderers[i].name != "shadow")
                                    {
                                        playerSpriteRenderers[i].color = weakenedColor;
                                    }
                                }
                            }
                        }
                        if (poisonedGO.activeSelf)
                        {
                            poisonedGO.SetActive(false);
                        }

                        if (blurredGO.activeSelf)
                        {
                            blurredGO.SetActive(false);
                        }

                        if (!weakenedGO.activeSelf)
                        {
                            weakenedGO.SetActive(true);
                        }
                    }

                    break;

                case DEBUFF.blurred:

                    if (potionImage)
                    {
                        potionImage.enabled = true;
                        potionImage.sprite = blurredSprite;
                    }


                    // Blurred halves total strength. With pet 2, weapon 4 and strength 10, val is
                    // 8, and the description shows that number.
                    int val = 0;
                    if (globalControll)
                    {
                        val = ((petStrenght + globalControll.weaponStrenght) + strength) / 2;
                    }

                    // Used only for display. Attack rewrites damageValue on its next run and
                    // rebuilds it again when a blow lands.
                    damageValue = strength - val;
                    debuffTimeText.color = playerColor;
                    if (languageManager)
                    {
                        debuffDiscription.text = languageManager.GetText(330) + " " + val + " " + languageManager.GetText(354);
                    }

                    debuffDiscription.color = playerColor;

                    // Nothing is subtracted here, because Attack already took the tick off when it
                    // raised this flag.
                    if (blurreddHit)
                    {
                        blurreddHit = false;
                    }


                    // Both strength labels turn red while blurred. Leaving the blurred state
                    // restores strenghtTextColor.
                    strenghtPlusText.color = Color.red;

                    strenghtText.color = Color.red;

                    if (playerSpriteRenderers.Length > 0)
                    {
                        if (playerSpriteRenderers[0].color != playerColor)
                        {
                            for (int i = 0; i < playerSpriteRenderers.Length; i++)
                            {
                                if (!setHitColor)
                                {
                                    if (playerSpriteRenderers[i].name != "shadow")
                                    {
                                        playerSpriteRenderers[i].color = playerColor;
                                    }
                                }
                            }
                        }
                        if (poisonedGO.activeSelf)
                        {
                            poisonedGO.SetActive(false);
                        }

                        if (weakenedGO.activeSelf)
                        {
                            weakenedGO.SetActive(false);
                        }

                        if (!blurredGO.activeSelf)
                        {
                            blurredGO.SetActive(true);
                        }
                    }

                    break;
            }
        }
        else if (debuff == DEBUFF.none)
        {
            // No debuff: hide the potion icon, drop any pending poison tick, restore the label
            // colors, clear the debuff texts, untint, and hide every icon.
            if (potionImage)
            {
                potionImage.enabled = false;
            }

            poisonHit = false;

            // With the talisman the bonus label stays magenta. Otherwise it returns to plain
            // green.
            if (cowTalisman)
            {
                strenghtPlusText.color = Color.magenta;
                strenghtText.color = strenghtTextColor;
            }
            else
            {
                strenghtText.color = strenghtTextColor;
                strenghtPlusText.color = new Color(0, 1, 0, 1);
            }

            debuffTimeText.text = string.Empty;
            debuffDiscription.text = string.Empty;
            debuffDiscription.color = playerColor;
            if (playerSpriteRenderers.Length > 0)
            {
                if (playerSpriteRenderers[0].color != playerColor)
                {
                    for (int i = 0; i < playerSpriteRenderers.Length; i++)
                    {
                        if (!setHitColor)
                        {
                            if (playerSpriteRenderers[i].name != "shadow")
                            {
                                playerSpriteRenderers[i].color = playerColor;
                            }
                        }
                    }
                }
            }

            if (poisonedGO.activeSelf)
            {
                poisonedGO.SetActive(false);
            }

            if (weakenedGO.activeSelf)
            {
                weakenedGO.SetActive(false);
            }

            if (blurredGO.activeSelf)
            {
                blurredGO.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Applies a pending axe hit queued by SwingingAxe, using the same shield-then-health rule as
    /// BulletHit. It then blocks further counter hits for this cycle and clears the Hit animation
    /// between 0.3 and 1 s later.
    /// </summary>
    void SwingAxe()
    {
        if (swingAxeHit)
        {
            animator.SetBool("Walk", false);
            animator.SetBool("Hit", true);
            AudioSource.PlayClipAtPoint(hitSounds[Random.Range(0, hitSounds.Length)], Camera.main.transform.position, 0.5f);

            // Example: a shield of 10 and an axe hit of 4 leave the shield at 6 with no health
            // loss.
            if (shieldPower > 0)
            {
                shieldPower -= axeDamage;
                if (shieldPower < 0)
                {
                    animator.SetBool("Hit", true);
                    health -= (int)-shieldPower;
                    setHitColor = true;
                    colorSet = false;
                    if (!damageTextGo.activeSelf)
                    {
                        damageTextGo.SetActive(true);
                        damageText.SetText((int)shieldPower, true, false, false);
                    }

                    shieldPower = 0;
                }
                if (globalControll)
                {
                    globalControll.activePlayerShieldPower = shieldPower;
                }
            }
            else
            {
                health -= axeDamage;
                animator.SetBool("Hit", true);
                setHitColor = true;
                colorSet = false;
                if (!damageTextGo.activeSelf)
                {
                    damageTextGo.SetActive(true);
                    damageText.SetText((int)axeDamage, true, false, false);
                }
            }
            hitParticle_1.SetObject(hitParticlePos);
            setHitColor = true;
            colorSet = false;
            // Blocks enemy counter damage for the rest of the current attack cycle, until the walk
            // back finishes.
            addPlayerDamage = false;
            axeTimer = 0;
            swingAxeHit = false;
        }

        // Hit is cleared while axeTimer is inside the 0.3 to 1 s window. Past 1 s, LateUpdate's
        // per-frame reset is all that remains.
        if (!swingAxeHit)
        {
            axeTimer += Time.deltaTime;
            if (axeTimer > 0.3f && axeTimer < 1f)
            {
                animator.SetBool("Hit", false);
            }
        }
    }

    /// <summary>
    /// Winds down the current skill and keeps the shield counter label current. It does nothing in
    /// the EndBoss scene.
    /// </summary>
    void HandleSkills()
    {
        if (SceneManager.GetActiveScene().name != "EndBoss")
        {
            if (globalControll)
            {
                // Clearing useShield lets Shield() start again once the shield cooldown counter
                // reaches coolDown.
                if (shieldPower <= globalControll.shield.power)
                {
                    useShield = false;
                }
            }

            // The hammer and swirl end flags each last 0.5 s before they reset.
            if (endUseHammer)
            {
                hammerReseter += Time.deltaTime;
                if (hammerReseter > 0.5f)
                {
                    endUseHammer = false;
                    hammerReseter = 0;
                }
            }

            if (endUseSwirl)
            {
                swirlReseter += Time.deltaTime;
                if (swirlReseter > 0.5f)
                {
                    endUseSwirl = false;
                    swirlReseter = 0;
                }
            }

            if (useSkill)
            {
                switch (skill)
                {
                    case SKILL.swirl:

                        // The swirl ends 0.2 s after it starts and marks endUseSwirl. DoUpdate
                        // also clears the swirlAttack animation flag.
                        skillTimer += Time.deltaTime;
                        if (skillTimer > 0.2f)
                        {
                            skillTimer = 0;
                            if (animator.GetBool("swirlAttack"))
                            {
                                animator.SetBool("swirlAttack", false);
                            }

                            endUseSwirl = true;
                            useSkill = false;
                        }
                        break;

                    case SKILL.heal:

                        // Heal finishes at once. Resetting coolDownCounter starts the heal
                        // cooldown.
                        useSkill = false;
                        globalControll.heal.coolDownCounter = 0;
                        break;


                    case SKILL.shield:

                        // Resetting coolDownCounter every frame holds the shield cooldown at zero
                        // while this skill is active.
                        shieldCounterText.text = shieldPower.ToString();
                        globalControll.shield.coolDownCounter = 0;
                        if (shieldPower <= globalControll.shield.power)
                        {
                            print(shieldPower + " " + globalControll.shield.power);
                            useShield = false;
                            useSkill = false;
                        }

                        skillTimer += Time.deltaTime;
                        // The shield animation stops 0.8 s after activation. shieldPower itself
                        // stays until damage uses it up.
                        if (skillTimer > 0.8f)
                        {
                            skillTimer = 0;
                            useSkill = false;
                            useShield = false;
                            shieldGo.GetComponentInChildren<Animator>().SetBool("play", false);
                        }

                        break;

                    case SKILL.heavy:
                        // Heavy runs for 0.2 s, and only then is its cooldown counter reset.
                        // endUseHammer is refreshed on every frame until that point.
                        skillTimer += Time.deltaTime;
                        endUseHammer = true;
                        if (skillTimer > 0.2f)
                        {
                            skillTimer = 0;
                            useSkill = false;
                            globalControll.heavyAttack.coolDownCounter = 0;
                        }

                        break;
                }
            }

            if (SceneManager.GetActiveScene().name != "EndBoss")
            {
                // The shield counter label shows the remaining power. At 0 the shield animation
                // stops and the label is emptied.
                if (shieldPower > 0)
                {
                    shieldCounterText.text = shieldPower.ToString();
                }
                else
                {
                    if (shieldGo)
                    {
                        shieldGo.GetComponentInChildren<Animator>().SetBool("play", false);
                    }
                    shieldCounterText.text = string.Empty;
                }
            }
            else
            {
                shieldCounterText.text = string.Empty;
            }
        }
    }

    /// <summary>
    /// UI entry point for the swirl skill. It only acts while the camera is not moving, the
    /// cooldown counter has reached coolDown and the skill is active. It then shakes the camera,
    /// starts the swirl animation and places the pooled swirl effect at the player.
    /// </summary>
    public void SwirlAttack()
    {
        print("Swirl");
        if (!moveCamera.move)
        {
            if (globalControll)
            {
                if (globalControll.swirlAttack.coolDownCounter >= globalControll.swirlAttack.coolDown)
                {
                    if (globalControll.swirlAttack.active)
                    {
                        // globalControll.action is raised by every skill and by each blow that
                        // lands.
                        globalControll.action = true;
                        useSkill = true;
                        Camera.main.GetComponent<CameraShake>().shake = 0.5f;
                        animator.SetBool("swirlAttack", true);
                        swirlPrefab.SetObject(transform.position);
                        swirlPrefab.GetComponentInChildren<Animator>().SetBool("play", true);
                        skill = SKILL.swirl;
                    }
                }
            }
        }
    }

    /// <summary>
    /// UI entry point for the heavy attack using godsHammer. It can run while godsHammerUsed is
    /// false; in EndBoss the cooldown is ignored. It marks the hammer as used, activates godsHammer
    /// and raises enemyHammerUse for about 0.2 s.
    /// </summary>
    public void HeavyAttack()
    {
        // This reads globalControll before the null check further down, so globalControll must
        // already be set when this is called.
        if (!globalControll.godsHammerUsed)
        {
            if (!moveCamera.move)
            {
                if (globalControll)
                {
                    if (globalControll.heavyAttack.active)
                    {
                        if (globalControll.heavyAttack.coolDownCounter >= globalControll.heavyAttack.coolDown || SceneManager.GetActiveScene().name == "EndBoss")
                        {
                            enemyHammerUse = true;
                            globalControll.godsHammerUsed = true;
                            godsHammer.hammerAktive = true;
                            globalControll.action = true;
                            useSkill = true;
                            skill = SKILL.heavy;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Heals a percentage of max health. Outside EndBoss it works once until healUsed is cleared;
    /// in EndBoss it works whenever the cooldown is full. A dead player or one at full health
    /// cannot heal.
    /// </summary>
    public void Heal()
    {
        if (globalControll.heal.active)
        {
            if ((!globalControll.healUsed && SceneManager.GetActiveScene().name != "EndBoss") || (SceneManager.GetActiveScene().name == "EndBoss" && globalControll.heal.coolDownCounter >= globalControll.heal.coolDown))
            {
                if (health < globalControll.playerStats.hlt && health != 0)
                {
                    globalControll.action = true;
                    if (SceneManager.GetActiveScene().name != "EndBoss")
                    {
                        globalControll.healUsed = true;
                    }
                    useSkill = true;
                    // Example: max 80 and power 25 give 20. At 70 health, the 10 that would go
                    // above max is cut, so 10 is healed.
                    int amount = (int)((globalControll.playerStats.hlt / 100f) * globalControll.heal.power);
                    if (health + amount > globalControll.playerStats.hlt)
                    {
                        int val = health + amount - globalControll.playerStats.hlt;
                        amount -= val;
                    }

                    health += amount;
                    if (!damageTextGo.activeSelf)
                    {
                        damageTextGo.SetActive(true);
                        // Heal amounts use SetText's non-damage style.
                        damageText.SetText(amount, false, false, false);
                    }
                    addHealthParticle.SetObject(transform.position);
                    skill = SKILL.heal;
                }
            }
        }
    }

    /// <summary>
    /// Starts a shield at the skill's full power when the cooldown is full, the skill is active and
    /// no shield is in use. The power is saved to globalControll at once so a scene change keeps
    /// it.
    /// </summary>
    public void Shield()
    {
        if (globalControll.shield.coolDownCounter >= globalControll.shield.coolDown)
        {
            if (globalControll.shield.active)
            {
                if (!useShield)
                {
                    globalControll.action = true;
                    shieldPower = (int)globalControll.shield.power;
                    globalControll.activePlayerShieldPower = shieldPower;
                    skill = SKILL.shield;
                    useShield = true;
                    useSkill = true;
                    shieldGo.SetActive(true);
                    shieldGo.GetComponentInChildren<Animator>().SetBool("play", true);
                    shineGo.SetActive(true);
                }
            }
        }
    }

    /// <summary>
    /// Shows the amount as floating text only; health is not changed here.
    /// </summary>
    public void UsePotion(int amount)
    {
        if (!damageTextGo.activeSelf)
        {
            damageTextGo.SetActive(true);
            damageText.SetText(amount, false, false, false);
        }
    }

    /// <summary>
    /// Same floating text as UsePotion, with SetText's third flag set.
    /// </summary>
    public void GetGold(int amount)
    {
        if (!damageTextGo.activeSelf)
        {
            damageTextGo.SetActive(true);
            damageText.SetText(amount, false, true, false);
        }
    }

    /// <summary>
    /// Same floating text as UsePotion, with SetText's fourth flag set.
    /// </summary>
    public void GetGems(int amount)
    {
        if (!damageTextGo.activeSelf)
        {
            damageTextGo.SetActive(true);
            damageText.SetText(amount, false, false, true);
        }
    }

    /// <summary>
    /// Runs every frame. At 0 health it clamps health, stops the attack, block and hit animations,
    /// plays Die and fades the music down. While alive and not locked it fades the music back up
    /// and clears Die. It also looks for gameController while that reference is missing.
    /// </summary>
    void Die()
    {
        if (health <= 0)
        {
            health = 0;
            if (animator.GetBool("AttackLeft_1"))
            {
                animator.SetBool("AttackLeft_1", false);
            }
            if (animator.GetBool("AttackLeft_2"))
            {
                animator.SetBool("AttackLeft_2", false);
            }
            if (animator.GetBool("AttackRight_1"))
            {
                animator.SetBool("AttackRight_1", false);
            }
            if (animator.GetBool("AttackRight_2"))
            {
                animator.SetBool("AttackRight_2", false);
            }
            if (animator.GetBool("Block"))
            {
                animator.SetBool("Block", false);
            }
            if (animator.GetBool("Hit"))
            {
                animator.SetBool("Hit", false);
            }
            if (!animator.GetBool("Die"))
            {
                animator.SetBool("Die", true);
            }

            if (themeMusic)
            {
                if (volumeDown)
                {
                    // The music falls 0.1 per second until it drops below 0.08; going from 0.2
                    // takes about 1.2 s of scaled time.
                    if (themeMusicVolume > 0.08f)
                    {
                        themeMusicVolume -= 0.1f * Time.deltaTime;
                    }
                    themeMusic.volume = themeMusicVolume;
                }
            }

            // The message is hidden only on the first dead frame, so a message shown later stays
            // up.
            if (message.show && !die)
            {
                message.show = false;
            }
            die = true;
        }
        else
        {
            if (gameController)
            {
                // Outside EndBoss, recovery waits for lockPlayer and switchTheme to be off. In
                // EndBoss only switchTheme matters.
                if (((SceneManager.GetActiveScene().name != "EndBoss" && !gameController.lockPlayer && !gameController.switchTheme)
                    || (SceneManager.GetActiveScene().name == "EndBoss" && !gameController.switchTheme)))
                {
                    if (themeMusic)
                    {
                        if (volumeDown)
                        {
                            // The music rises 0.1 per second until it reaches 0.2.
                            if (themeMusicVolume < 0.2f)
                            {
                                themeMusicVolume += 0.1f * Time.deltaTime;
                            }
                            themeMusic.volume = themeMusicVolume;
                        }
                    }

                    if (animator.GetBool("Die"))
                    {
                        animator.SetBool("Die", false);
                    }
                    die = false;
                }
            }
            else
            {
                if (GameObject.FindGameObjectWithTag("GameController"))
                {
                    gameController = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>();
                }
            }
        }
    }

    /// <summary>
    /// Plays a clip from a temporary object at pos and destroys that object after clip.length
    /// seconds. Returning the source lets callers change its pitch after Play.
    /// </summary>
    AudioSource PlayClipAt(AudioClip clip, Vector3 pos)
    {
        GameObject tempGO = new GameObject("TempAudio");
        tempGO.transform.position = pos;
        AudioSource aSource = tempGO.AddComponent<AudioSource>();
        aSource.clip = clip;
        aSource.Play();
        Destroy(tempGO, clip.length);
        return aSource;
    }

    void QTEIntro()
    {
        quickTimeEnable = false;
        if (quickTimeEnable)
        {
            if (!File.Exists(persistentDataPath + "/QTE_Intro"))
            {
                if (!message.show && !message.isDialog)
                {
                    qteIntroTimer += Time.deltaTime;
                }

                if (message.show && message.isDialog && message.closeMsg)
                {
                    qteIntroTimer = 99;
                    message.closeMsg = false;
                }

                if (quickTimeCount > 0)
                {
                    QTEIntro_Done = false;
                    if (quickTimeRunning)
                    {
                        if (message)
                        {
                            if ((!message.show) || message.isDialog)
                            {
                                if (qteIntroTimer > 0.5f)
                                {
                                    if (qteIntroCounter == 0)
                                    {
                                        message.setMessage(languageManager.GetText(285), false, true);
                                        qteIntroCounter += 1;
                                        qteIntroTimer = 0;
                                    }
                                    else if (qteIntroCounter == 1)
                                    {
                                        message.setMessage(languageManager.GetText(286), false, true);
                                        qteIntroCounter += 1;
                                        qteIntroTimer = 0;
                                    }
                                    else if (qteIntroCounter == 2)
                                    {
                                        message.setMessage(languageManager.GetText(287), false, true);
                                        qteIntroCounter += 1;
                                        qteIntroTimer = 0;
                                    }
                                    else if (qteIntroCounter == 3)
                                    {
                                        message.setMessage(languageManager.GetText(288), false, true);
                                        qteIntroCounter += 1;
                                        qteIntroTimer = 0;
                                    }
                                    else if (qteIntroCounter == 4)
                                    {
                                        message.setMessage(languageManager.GetText(289), false, true);
                                        qteIntroCounter += 1;
                                        qteIntroTimer = 0;
                                    }
                                    else if (qteIntroCounter == 5)
                                    {
                                        message.setMessage(languageManager.GetText(290), false, false);
                                        qte_arrow.SetActive(true);
                                        quickTimeButton_1.SetActive(true);
                                        qteIntroCounter += 1;
                                        qteIntroTimer = 0;
                                        qteButtonAnimator.SetFloat("speed", 0.05f);
                                    }
                                    else if (qteIntroCounter == 6)
                                    {
                                        if (quickButton_1_Pressed)
                                        {

                                            if (!quickHitTextGo.activeSelf)
                                            {
                                                quickHitTextGo.SetActive(true);
                                                quickHitShake.shake = 1f;
                                            }
                                            AudioSource aSource_0 = PlayClipAt(quickHitSound, Camera.main.transform.position);
                                            aSource_0.pitch = 0.3f + (quickTimeHitCounter * 0.1f);
                                            quickTimeHitCounter += 1;
                                            shake.shake = 0.5f;
                                            qte_arrow.SetActive(false);
                                            quickTimeButton_1.SetActive(false);
                                            qteIntroCounter += 1;
                                            qteIntroTimer = -1f;
                                        }
                                    }
                                    else if (qteIntroCounter == 7)
                                    {
                                        message.setMessage(languageManager.GetText(291), false, true);
                                        qteIntroCounter += 1;
                                        qteIntroTimer = 0;
                                        quickHitTextGo.SetActive(false);
                                    }
                                    else if (qteIntroCounter == 8)
                                    {
                                        message.setMessage(languageManager.GetText(292), false, true);
                                        qteIntroCounter += 1;
                                        qteIntroTimer = 0;
                                    }
                                    else if (qteIntroCounter == 9)
                                    {
                                        message.setMessage(languageManager.GetText(293), false, true);
                                        qteIntroCounter += 1;
                                        qteIntroTimer = 0;
                                    }
                                    else if (qteIntroCounter == 10)
                                    {
                                        message.setMessage(languageManager.GetText(294), false, true);
                                        qteIntroCounter += 1;
                                        qteIntroTimer = 0;
                                    }
                                    else if (qteIntroCounter == 11)
                                    {
                                        message.setMessage(languageManager.GetText(295), false, false);
                                        qteIntroCounter += 1;
                                        qteIntroTimer = 0;
                                    }
                                    else if (qteIntroCounter == 12)
                                    {
                                        qteButtonAnimator.SetFloat("speed", 1f);
                                        QTEIntro_Done = true;
                                        delayRunning = true;
                                        quickTimeTimer = -1;
                                        quickButton_1_Pressed = false;

                                        quickTimeSolved = false;
                                        quickTimeRunning = false;
                                        File.Create(persistentDataPath +
                                        "/QTE_Intro").Dispose();
                                    }
                                }
                            }
                        }
                    }
                }
                else
                {
                    QTEIntro_Done = true;
                }
            }
            else
            {
                QTEIntro_Done = true;
            }
        }
    }

    /// <summary>
    /// Runs one slow-motion quick-time sequence. It computes the prompt count from the agility gap,
    /// shows one random button at a time, counts hits and misses and shows a running hit total. It
    /// restores normal time when all prompts are answered or the player dies. It returns whether
    /// the sequence is still running.
    /// </summary>
    bool QuickTimeEvent()
    {
        if (!quickTimeSolved)
        {
            // A new sequence starts only after quickTimeSolved has been cleared, which Attack does
            // on reaching the enemy.
            if (!quickTimeRunning)
            {
                quickTimeRunning = true;
                quickTimeHitCounter = 0;
                quickTimeMissCounter = 0;
                quickTimeCount = 0;
            }
        }
        if (quickTimeRunning)
        {
            if (attackedEnemy)
            {
                if (globalControll)
                {
                    // The count is the enemy's agility minus the player's agility and weapon
                    // agility, minus the pet's level when the followed pet is an agility pet.
                    // Example: enemy 12, agility 6, weapon 2 and pet level 1 give 3 prompts.
                    if (globalControll.followPetNumber == 1)
                    {
                        if (globalControll.petScript_1.type == Pet.TYPE.agility)
                        {
                            quickTimeCount = attackedEnemy.agility - (agility + globalControll.WeaponAgility + globalControll.petScript_1.petAttribute.level);
                        }
                    }
                    else if (globalControll.followPetNumber == 2)
                    {
                        if (globalControll.petScript_2.type == Pet.TYPE.agility)
                        {
                            quickTimeCount = attackedEnemy.agility - (agility + globalControll.WeaponAgility + globalControll.petScript_2.petAttribute.level);
                        }
                    }
                    else if (globalControll.followPetNumber == 3)
                    {
                        if (globalControll.petScript_3.type == Pet.TYPE.agility)
                        {
                            quickTimeCount = attackedEnemy.agility - (agility + globalControll.WeaponAgility + globalControll.petScript_3.petAttribute.level);
                        }
                    }
                    else
                    {
                        quickTimeCount = attackedEnemy.agility - (agility + globalControll.WeaponAgility);
                    }
                }
            }
            // Without the QTE_Intro flag file, any positive count holds the sequence back until
            // QTEIntro_Done is set.
            if (!File.Exists(persistentDataPath + "/QTE_Intro"))
            {
                if (quickTimeCount > 0)
                {
                    QTEIntro_Done = false;
                }
            }

            if (QTEIntro_Done)
            {
                // Slow motion at a tenth of normal speed. The timers below use scaled deltaTime,
                // so 0.1 s of their time is about 1 s of real time.
                Time.timeScale = 0.1f;
                // A negative count ends the sequence as solved, with no prompts.
                if (quickTimeCount < 0)
                {
                    quickTimeCount = 0;
                    quickTimeSolved = true;
                }

                if (!delayRunning)
                {
                    if (quickTimeCount > 0)
                    {
                        quickTimeTimer += Time.deltaTime;
                        // When no button is visible, one of four is chosen with Random.Range(0,
                        // 4), which yields 0 to 3, and the old labels are cleared.
                        if (!quickTimeButton_1.activeSelf && !quickTimeButton_2.activeSelf && !quickTimeButton_3.activeSelf && !quickTimeButton_4.activeSelf)
                        {
                            int val = Random.Range(0, 4);
                            if (val == 0)
                            {
                                quickTimeButton_1.SetActive(true);
                            }
                            else if (val == 1)
                            {
                                quickTimeButton_2.SetActive(true);
                            }
                            else if (val == 2)
                            {
                                quickTimeButton_3.SetActive(true);
                            }
                            else if (val == 3)
                            {
                                quickTimeButton_4.SetActive(true);
                            }
                            quickHitTextGo.SetActive(false);
                            quickMissTextGo.SetActive(false);
                            quickSumText.text = string.Empty;
                            quickTimeTimer = 0;
                        }
                        else if (!quickButton_1_Pressed && !quickButton_2_Pressed && !quickButton_3_Pressed && !quickButton_4_Pressed)
                        {
                            // quickTimeHitCounter / 100 is integer division, so with fewer than
                            // 100 hits the answer window stays at 0.1 s of scaled time.
                            if (quickTimeTimer > 0.1f - (quickTimeHitCounter / 100) / 2)
                            {
                                AudioSource aSource_0 = PlayClipAt(quickMissSound, Camera.main.transform.position);
                                // The miss sound's pitch rises 0.1 per miss, starting from 0.3.
                                aSource_0.pitch = 0.3f + (quickTimeMissCounter * 0.1f);
                                shake.shake = 0.1f;
                                if (shake_2)
                                {
                                    shake_2.shake = 0.1f;
                                }
                                quickTimeMissCounter += 1;

                                if (!quickMissTextGo.activeSelf)
                                {
                                    quickMissTextGo.SetActive(true);
                                    quickMissShake.shake = 0.1f;
                                }
                                if (quickTimeButton_1.activeSelf)
                                {
                                    quickTimeButton_1.SetActive(false);
                                }
                                if (quickTimeButton_2.activeSelf)
                                {
                                    quickTimeButton_2.SetActive(false);
                                }
                                if (quickTimeButton_3.activeSelf)
                                {
                                    quickTimeButton_3.SetActive(false);
                                }
                                if (quickTimeButton_4.activeSelf)
                                {
                                    quickTimeButton_4.SetActive(false);
                                }

                                // delayRunning adds the 0.1 s pause before the next prompt.
                                delayRunning = true;
                                quickTimeTimer = 0;
                            }
                        }

                        else
                        {
                            if (!quickHitTextGo.activeSelf)
                            {
                                quickHitTextGo.SetActive(true);
                                quickHitShake.shake = 0.1f;
                            }
                            AudioSource aSource = PlayClipAt(quickHitSound, Camera.main.transform.position);
                            // The third hit plays at pitch 0.3 + 2 × 0.1 = 0.5.
                            aSource.pitch = 0.3f + (quickTimeHitCounter * 0.1f);
                            quickTimeHitCounter += 1;
                            shake.shake = 0.1f;
                            if (shake_2)
                            {
                                shake_2.shake = 0.1f;
                            }

                            if (quickTimeButton_1.activeSelf)
                            {
                                quickTimeButton_1.SetActive(false);
                            }
                            if (quickTimeButton_2.activeSelf)
                            {
                                quickTimeButton_2.SetActive(false);
                            }
                            if (quickTimeButton_3.activeSelf)
                            {
                                quickTimeButton_3.SetActive(false);
                            }
                            if (quickTimeButton_4.activeSelf)
                            {
                                quickTimeButton_4.SetActive(false);
                            }
                            // All press flags are cleared so that a stray press cannot count
                            // toward the next prompt.
                            quickButton_1_Pressed = false;
                            quickButton_2_Pressed = false;
                            quickButton_3_Pressed = false;
                            quickButton_4_Pressed = false;

                            quickTimeTimer = 0;
                            delayRunning = true;
                        }
                    }
                    else
                    {
                        // A count of 0 ends the sequence at once and normal time resumes.
                        QTEIntro_Done = false;
                        delayRunning = false;
                        quickTimeDelay = 0;
                        quickTimeCount = 0;
                        quickHitTextGo.SetActive(false);
                        quickMissTextGo.SetActive(false);
                        quickSumText.text = string.Empty;
                        quickSumTextGo.SetActive(false);
                        quickTimeSolved = true;
                        quickTimeRunning = false;
                        Time.timeScale = 1;
                    }
                }
                else
                {
                    // Pause between prompts: 0.1 s of scaled time, about 1 s of real time at the
                    // slowed speed.
                    quickTimeDelay += Time.deltaTime;
                    if (quickTimeDelay > 0.1f)
                    {
                        delayRunning = false;
                        quickTimeDelay = 0;
                    }
                }

                // Running total label, using one localized word for a single hit and another for
                // several.
                if (quickTimeHitCounter > 0 && health > 0)
                {
                    quickSumTextGo.SetActive(true);
                    if (quickTimeHitCounter > 1)
                    {
                        quickSumText.text = quickTimeHitCounter + " " + languageManager.GetText(370);
                    }
                    else if (quickTimeHitCounter == 1)
                    {
                        quickSumText.text = quickTimeHitCounter + " " + languageManager.GetText(368);
                    }
                }
                else
                {

                    quickSumTextGo.SetActive(false);
                    quickSumText.text = string.Empty;
                }

                // When hits plus misses reach the count, the buttons hide. After another 0.1 s the
                // labels clear and time returns to normal.
                if (quickTimeHitCounter + quickTimeMissCounter >= quickTimeCount)
                {
                    quickTimeTimer += Time.deltaTime;
                    if (quickTimeButton_1.activeSelf)
                    {
                        quickTimeButton_1.SetActive(false);
                    }
                    if (quickTimeButton_2.activeSelf)
                    {
                        quickTimeButton_2.SetActive(false);
                    }
                    if (quickTimeButton_3.activeSelf)
                    {
                        quickTimeButton_3.SetActive(false);
                    }
                    if (quickTimeButton_4.activeSelf)
                    {
                        quickTimeButton_4.SetActive(false);
                    }
                    if (quickTimeTimer > 0.1f)
                    {
                        if (quickMissTextGo.activeSelf)
                        {
                            quickMissShake.shake = 0;
                            quickMissTextGo.SetActive(false);
                        }
                        if (quickHitTextGo.activeSelf)
                        {
                            quickHitShake.shake = 0;
                            quickHitTextGo.SetActive(false);
                        }
                        quickTimeTimer = 0;
                        quickTimeCount = 0;
                        quickTimeSolved = true;
                        quickTimeRunning = false;
                        Time.timeScale = 1;
                    }
                }

                // Death during the sequence hides the buttons and labels and ends the sequence.
                if (health <= 0)
                {
                    if (quickTimeButton_1.activeSelf)
                    {
                        quickTimeButton_1.SetActive(false);
                    }
                    if (quickTimeButton_2.activeSelf)
                    {
                        quickTimeButton_2.SetActive(false);
                    }
                    if (quickTimeButton_3.activeSelf)
                    {
                        quickTimeButton_3.SetActive(false);
                    }
                    if (quickTimeButton_4.activeSelf)
                    {
                        quickTimeButton_4.SetActive(false);
                    }
                    if (quickMissTextGo.activeSelf)
                    {
                        quickMissShake.shake = 0;
                        quickMissTextGo.SetActive(false);
                    }
                    if (quickHitTextGo.activeSelf)
                    {
                        quickHitShake.shake = 0;
                        quickHitTextGo.SetActive(false);
                    }
                    if (quickSumTextGo.activeSelf)
                    {
                        quickMissShake.shake = 0;
                        quickSumTextGo.SetActive(true);
                    }
                    quickTimeTimer = 0;
                    quickTimeCount = 0;
                    quickTimeSolved = true;
                    quickTimeRunning = false;
                    Time.timeScale = 1;
                }
            }
        }
        else
        {
            // Not running: timers and labels reset and normal time is restored.
            quickTimeTimer = 0;
            quickTimeCount = 0;
            quickTimeSolved = true;
            quickTimeRunning = false;
            quickHitTextGo.SetActive(false);
            quickMissTextGo.SetActive(false);
            quickSumText.text = string.Empty;
            Time.timeScale = 1;
        }

        // Death ends any sequence and restores normal time, whichever branch ran above.
        if (health <= 0)
        {
            Time.timeScale = 1;
            quickTimeSolved = true;
            quickHitTextGo.SetActive(false);
            quickMissTextGo.SetActive(false);
            quickSumTextGo.SetActive(false);
            quickTimeRunning = false;
            if (quickTimeButton_1.activeSelf)
            {
                quickTimeButton_1.SetActive(false);
            }
            if (quickTimeButton_2.activeSelf)
            {
                quickTimeButton_2.SetActive(false);
            }
            if (quickTimeButton_3.activeSelf)
            {
                quickTimeButton_3.SetActive(false);
            }
            if (quickTimeButton_4.activeSelf)
            {
                quickTimeButton_4.SetActive(false);
            }
            if (quickMissTextGo.activeSelf)
            {
                quickMissShake.shake = 0;
                quickMissTextGo.SetActive(false);
            }
            if (quickHitTextGo.activeSelf)
            {
                quickHitShake.shake = 0;
                quickHitTextGo.SetActive(false);
            }
            if (!quickSumTextGo.activeSelf)
            {
                quickMissShake.shake = 0;
                quickSumTextGo.SetActive(false);
            }
        }
        return quickTimeRunning;
    }

    /// <summary>
    /// UI button handlers. QuickTimeEvent reads these flags and clears them.
    /// </summary>
    public void QuickTimeButton_1()
    {
        quickButton_1_Pressed = true;
    }

    public void QuickTimeButton_2()
    {
        quickButton_2_Pressed = true;
    }

    public void QuickTimeButton_3()
    {
        quickButton_3_Pressed = true;
    }

    public void QuickTimeButton_4()
    {
        quickButton_4_Pressed = true;
    }



    /// <summary>
    /// Per-frame combat state machine. With attack set, it moves to the enemy's attack point, rolls
    /// crit and counter chances, plays a random strike and deals damage after 0.1 s. It then
    /// resolves any enemy counter with a block roll and walks back home, where it resets or, with
    /// autoBattle, starts again. With attack clear, it lets the pet follow and eases the camera
    /// back out.
    /// </summary>
    void Attack()
    {
        if (attackedEnemy)
        {
            // A dead or missing target ends the attack once the player is within 0.01 of home.
            // Until then, moveBack brings the player back.
            if (attackedEnemy.health <= 0)
            {
                if (Vector3.Distance(transform.localPosition, startPos) < 0.01f || transform.localPosition == startPos)
                {
                    attack = false;
                    moveToEnemy = false;
                    moveBack = false;
                }
                else
                {
                    moveBack = true;
                }
            }
        }
        else
        {
            // Same end condition as for a dead target, applied when no enemy is set at all.
            if (Vector3.Distance(transform.localPosition, startPos) < 0.01f || transform.localPosition == startPos)
            {
                attack = false;
                moveToEnemy = false;
                moveBack = false;
            }
            else
            {
                moveBack = true;
            }
        }

        // Per-frame strength label. Blurred shows strength minus half of it, so 7 shows 4.
        // Weakened and poisoned keep the last value.
        if (debuff == DEBUFF.none)
        {
            if (globalControll)
            {
                damageValue = strength;
            }

            strenghtText.text = damageValue.ToString();
        }
        else if (debuff == DEBUFF.blurred)
        {
            if (globalControll)
            {
                damageValue = strength - (strength / 2);
            }

            strenghtText.text = damageValue.ToString();
        }

        // A present focusBoss drops the target and blocks the phases below.
        if (focusBoss)
        {
            attackedEnemy = null;
            occtoAttack = true;
        }

        if (attack)
        {
            // Every phase waits while the camera holds the player in place, a skill is running,
            // the game controller locks the player, or the player is dead.
            if (!moveCamera.securePos)
            {
                if (!occtoAttack)
                {
                    if (!useSkill)
                    {
                        if (gameController.lockPlayer == false)
                        {
                            if (health > 0)
                            {
                                // The pet stops following for the whole attack.
                                if (pet)
                                {
                                    pet.followPlayer = false;
                                }
                                if (attackedEnemy)
                                {
                                    // Faces the enemy through moveCamera.left, which Update turns
                                    // into a scale.
                                    if (transform.position.x > attackedEnemy.transform.position.x)
                                    {
                                        moveCamera.left = true;
                                    }

                                    if (transform.position.x < attackedEnemy.transform.position.x)
                                    {
                                        moveCamera.left = false;
                                    }
                                }

                                if (moveToEnemy)
                                {
                                    if (attackedEnemy)
                                    {
                                        if (!focusBoss)
                                        {
                                            // Zooms toward 1.5 at a rate of 3 × deltaTime,
                                            // snapping to 1.5 once at or below it.
                                            if (Camera.main.orthographicSize > 1.5f)
                                            {
                                                Camera.main.orthographicSize = Mathf.Lerp(Camera.main.orthographicSize, 1.5f, Time.deltaTime * 3);
                                            }
                                            else
                                            {
                                                Camera.main.orthographicSize = 1.5f;
                                            }
                                        }
                                        moveBack = false;

                                        // A Lerp by 8 × deltaTime covers a fixed share of the
                                        // remaining distance each frame. Dust is emitted while the
                                        // player is farther than 0.1 away.
                                        if (Vector2.Distance(transform.position, attackedEnemy.attackPoint.transform.position) > 0.01f)
                                        {
                                            transform.position = Vector2.Lerp(transform.position, attackedEnemy.attackPoint.transform.position, 8 * Time.deltaTime);
                                            if (moveDust)
                                            {
                                                if (Vector2.Distance(transform.position, attackedEnemy.attackPoint.transform.position) > 0.1f)
                                                {
                                                    var dustEmi = moveDust.emission;
                                                    dustEmi.enabled = true;
                                                }
                                            }

                                        }
                                        else
                                        {
                                            // Arrival: raises one debuff tick flag, snaps onto the
                                            // attack point, and opens both a new quick-time round
                                            // and the calculation phase.
                                            if (debuff == DEBUFF.weakened)
                                            {
                                                weakenedHit = true;
                                            }

                                            if (debuff == DEBUFF.blurred)
                                            {
                                                blurreddHit = true;
                                            }

                                            // Poison ticks are raised only in the Arena scene,
                                            // whatever the current debuff is.
                                            if (SceneManager.GetActiveScene().name == "Arena")
                                            {
                                                poisonHit = true;
                                            }

                                            transform.position = attackedEnemy.attackPoint.transform.position;
                                            moveToEnemy = false;
                                            quickTimeSolved = false;
                                            calcAttack = true;

                                            if (moveDust)
                                            {
                                                var dustEmi = moveDust.emission;
                                                dustEmi.enabled = false;
                                            }
                                        }
                                    }
                                }

                                // Blurred loses one tick per arrival, because HandleDebuffs clears
                                // blurreddHit later in the same frame.
                                if (blurreddHit)
                                {
                                    if (debuff == DEBUFF.blurred)
                                    {
                                        debuffTime -= 1;
                                    }
                                }

                                // Death during an attack hides any prompts and restores normal
                                // time.
                                if (health <= 0)
                                {
                                    if (quickTimeButton_1.activeSelf)
                                    {
                                        quickTimeButton_1.SetActive(false);
                                    }
                                    if (quickTimeButton_2.activeSelf)
                                    {
                                        quickTimeButton_2.SetActive(false);
                                    }
                                    if (quickTimeButton_3.activeSelf)
                                    {
                                        quickTimeButton_3.SetActive(false);
                                    }
                                    if (quickTimeButton_4.activeSelf)
                                    {
                                        quickTimeButton_4.SetActive(false);
                                    }
                                    if (quickMissTextGo.activeSelf)
                                    {
                                        quickMissShake.shake = 0;
                                        quickMissTextGo.SetActive(false);
                                    }
                                    if (quickHitTextGo.activeSelf)
                                    {
                                        quickHitShake.shake = 0;
                                        quickHitTextGo.SetActive(false);
                                    }
                                    if (quickSumTextGo.activeSelf)
                                    {
                                        quickMissShake.shake = 0;
                                        quickSumTextGo.SetActive(true);
                                    }
                                    quickTimeTimer = 0;
                                    quickTimeCount = 0;
                                    quickTimeSolved = true;
                                    quickTimeRunning = false;
                                    Time.timeScale = 1;
                                }

                                if (calcAttack)
                                {
                                    if (globalControll)
                                    {
                                        // Crit chance grows with the agility gap in either
                                        // direction. Random.Range(quickVal, 101) yields quickVal
                                        // to 100, and only 100 is a crit. A gap of 0 gives 1 in
                                        // 101, a gap of 50 gives 1 in 51, and a gap of 100 or more
                                        // is certain.
                                        int quickVal = (agility + globalControll.WeaponAgility) - attackedEnemy.agility;
                                        if (quickVal < 0)
                                        {
                                            quickVal = -quickVal;
                                        }

                                        critRandom = (quickVal * 10) * 2;
                                        if (quickVal > 100)
                                        {
                                            quickVal = 100;
                                        }
                                        critRandom = Random.Range(quickVal, 101);
                                    }

                                    if (critRandom == 100)
                                    {
                                        // Scales by 1.2 and truncates, with a minimum of 1, and
                                        // shows the crit effect at the enemy.
                                        damageValue = (int)(damageValue * 1.2f);
                                        if (damageValue < 1)
                                        {
                                            damageValue = 1;
                                        }
                                        critPrefab.SetObject(attackedEnemy.transform.position);
                                    }

                                    // A chain-type enemy gets no counter from this roll. Other
                                    // enemies roll based on the agility difference.
                                    if (attackedEnemy.type != Enemy.TYPE.chain)
                                    {
                                        int playerAgiValue = 0;
                                        if (globalControll)
                                        {
                                            playerAgiValue = (agility + globalControll.WeaponAgility) - attackedEnemy.agility;
                                        }
                                        else
                                        {
                                            playerAgiValue = agility - attackedEnemy.agility;
                                        }
                                        // Each branch compares two integer draws whose ranges
                                        // shift with the gap; a lower first draw means a counter.
                                        // Behind by more than 4, the enemy counters outright;
                                        // ahead by more than 4, it does not. Equal agility draws
                                        // 50–99 twice, a little under even odds.
                                        if (playerAgiValue < 0)
                                        {
                                            if (playerAgiValue == -1)
                                            {
                                                if (Random.Range(40, 100) < Random.Range(60, 100))
                                                {
                                                    enemyCounterAttack = true;
                                                }
                                                else
                                                {
                                                    enemyCounterAttack = false;
                                                }
                                            }
                                            else if (playerAgiValue == -2)
                                            {
                                                if (Random.Range(30, 100) < Random.Range(70, 100))
                                                {
                                                    enemyCounterAttack = true;
                                                }
                                                else
                                                {
                                                    enemyCounterAttack = false;
                                                }
                                            }
                                            else if (playerAgiValue == -3)
                                            {
                                                if (Random.Range(20, 100) < Random.Range(80, 100))
                                                {
                                                    enemyCounterAttack = true;
                                                }
                                                else
                                                {
                                                    enemyCounterAttack = false;
                                                }
                                            }
                                            else if (playerAgiValue == -4)
                                            {
                                                if (Random.Range(10, 100) < Random.Range(90, 100))
                                                {
                                                    enemyCounterAttack = true;
                                                }
                                                else
                                                {
                                                    enemyCounterAttack = false;
                                                }
                                            }
                                            else if (playerAgiValue < -4)
                                            {
                                                // Far behind in agility: the counter is certain.
                                                enemyCounterAttack = true;
                                            }
                                        }
                                        else if (playerAgiValue > 0)
                                        {
                                            // A single-statement if. Its inner if/else pair is the
                                            // whole body, so the next else-if belongs to the outer
                                            // chain.
                                            if (playerAgiValue == 1)
                                                if (Random.Range(60, 100) < Random.Range(40, 100))
                                                {
                                                    enemyCounterAttack = true;
                                                }
                                                else
                                                {
                                                    enemyCounterAttack = false;
                                                }
                                            else if (playerAgiValue == 2)
                                            {
                                                if (Random.Range(70, 100) < Random.Range(30, 100))
                                                {
                                                    enemyCounterAttack = true;
                                                }
                                                else
                                                {
                                                    enemyCounterAttack = false;
                                                }
                                            }
                                            else if (playerAgiValue == 3)
                                            {
                                                if (Random.Range(80, 100) < Random.Range(20, 100))
                                                {
                                                    enemyCounterAttack = true;
                                                }
                                                else
                                                {
                                                    enemyCounterAttack = false;
                                                }
                                            }
                                            else if (playerAgiValue == 4)
                                            {
                                                if (Random.Range(90, 100) < Random.Range(10, 100))
                                                {
                                                    enemyCounterAttack = true;
                                                }
                                                else
                                                {
                                                    enemyCounterAttack = false;
                                                }
                                            }
                                            else if (playerAgiValue > 4)
                                            {
                                                // Far ahead in agility: the enemy does not counter.
                                                enemyCounterAttack = false;
                                            }
                                        }
                                        else if (playerAgiValue == 0)
                                        {
                                            if (Random.Range(50, 100) < Random.Range(50, 100))
                                            {
                                                enemyCounterAttack = true;
                                            }
                                            else
                                            {
                                                enemyCounterAttack = false;
                                            }
                                        }
                                        // Either way, the strike phase starts on the next step.
                                        calcAttack = false;
                                        animSet = true;
                                        doAttack = true;
                                    }
                                    else
                                    {
                                        calcAttack = false;
                                        animSet = true;
                                        doAttack = true;
                                        enemyCounterAttack = false;
                                    }
                                }

                                if (doAttack)
                                {
                                    if (animSet)
                                    {
                                        // Random.Range(0, 5) gives 0 to 4. A 0 sets no animation,
                                        // so animSet stays true and the pick repeats on the next
                                        // frame.
                                        animRand = Random.Range(0, 5);
                                        if (animRand == 1)
                                        {
                                            animator.SetBool("AttackLeft_1", true);
                                        }
                                        else if (animRand == 2)
                                        {
                                            animator.SetBool("AttackLeft_2", true);
                                        }
                                        else if (animRand == 3)
                                        {
                                            animator.SetBool("AttackRight_1", true);
                                        }
                                        else if (animRand == 4)
                                        {
                                            animator.SetBool("AttackRight_2", true);
                                        }

                                        // Damage is armed only once one of the attack animation
                                        // bools is set, and the swing sound plays at that point.
                                        if (animator.GetBool("AttackLeft_1") || animator.GetBool("AttackLeft_2") || animator.GetBool("AttackRight_1") || animator.GetBool("AttackRight_2"))
                                        {
                                            animSet = false;
                                            addDamage = true;
                                            AudioSource.PlayClipAtPoint(hitClips[Random.Range(0, hitClips.Length)], Camera.main.transform.position, 0.8f);
                                        }
                                    }
                                    attackTimer += Time.deltaTime;
                                    // After 0.1 s the strike animations clear and, if armed, the
                                    // damage lands.
                                    if (attackTimer > 0.1f)
                                    {
                                        Camera.main.GetComponent<CameraShake>().shake = 0.5f;
                                        if (animator.GetBool("AttackLeft_1"))
                                        {
                                            animator.SetBool("AttackLeft_1", false);
                                        }
                                        if (animator.GetBool("AttackLeft_2"))
                                        {
                                            animator.SetBool("AttackLeft_2", false);
                                        }
                                        if (animator.GetBool("AttackRight_1"))
                                        {
                                            animator.SetBool("AttackRight_1", false);
                                        }
                                        if (animator.GetBool("AttackRight_2"))
                                        {
                                            animator.SetBool("AttackRight_2", false);
                                        }

                                        if (addDamage)
                                        {
                                            if (globalControll)
                                            {
                                                globalControll.action = true;
                                            }

                                            // Base damage is strength plus pet and weapon
                                            // strength, plus playerLevel / 4 with the talisman.
                                            // Blurred halves each part with integer division: pet
                                            // plus weapon 5 and strength 9 give 2 + 4 = 6.
                                            if (debuff == DEBUFF.none || debuff == DEBUFF.weakened || debuff == DEBUFF.poisoned)
                                            {
                                                if (globalControll)
                                                {
                                                    if (!cowTalisman)
                                                    {
                                                        damageValue = strength + (petStrenght + globalControll.weaponStrenght);
                                                    }
                                                    else
                                                    {
                                                        damageValue = strength + (petStrenght + globalControll.weaponStrenght) + ((int)globalControll.playerLevel / 4);
                                                    }
                                                }
                                            }
                                            else if (debuff == DEBUFF.blurred)
                                            {
                                                if (globalControll)
                                                {
                                                    int val = petStrenght + globalControll.weaponStrenght;
                                                    if (!cowTalisman)
                                                    {
                                                        damageValue = ((int)val / 2) + (strength / 2);
                                                    }
                                                    else
                                                    {
                                                        damageValue = UnityEngine.Mathf.RoundToInt(((((int)globalControll.playerLevel / 4) + val) / 2) + (int)(strength / 2));
                                                    }
                                                }
                                            }

                                            // Each quick-time hit adds 1. The quick-time labels
                                            // and counters reset right after.
                                            damageValue += quickTimeHitCounter;
                                            if (damageValue < 1)
                                            {
                                                damageValue = 1;
                                            }

                                            quickHitTextGo.SetActive(false);
                                            quickMissTextGo.SetActive(false);
                                            quickSumText.text = string.Empty;
                                            quickSumTextGo.SetActive(false);
                                            delayRunning = false;
                                            quickTimeDelay = 0;
                                            quickTimeHitCounter = 0;


                                            // The followed pet adds its level when its type
                                            // matches the enemy's type or when it is a damage pet.
                                            // A health pet heals up to max health instead.
                                            if (globalControll)
                                            {
                                                if (globalControll.followPetNumber == 1)
                                                {
                                                    if (globalControll)
                                                    {
                                                        if (petIntroDone)
                                                        {
                                                            if (globalControll.pet_1_set)
                                                            {
                                                                if (globalControll.pet_1.type == GlobalControll.PET.TYPE.animals)
                                                                {
                                                                    if (attackedEnemy.type == Enemy.TYPE.animal)
                                                                    {
                                                                        damageValue += globalControll.pet_1.level;
                                                                    }
                                                                }
                                                                else if (globalControll.pet_1.type == GlobalControll.PET.TYPE.monster)
                                                                {
                                                                    if (attackedEnemy.type == Enemy.TYPE.monster)
                                                                    {
                                                                        damageValue += globalControll.pet_1.level;
                                                                    }
                                                                }
                                                                else if (globalControll.pet_1.type == GlobalControll.PET.TYPE.human)
                                                                {
                                                                    if (attackedEnemy.type == Enemy.TYPE.humanoid)
                                                                    {
                                                                        damageValue += globalControll.pet_1.level;
                                                                    }
                                                                }
                                                                else if (globalControll.pet_1.type == GlobalControll.PET.TYPE.damage)
                                                                {
                                                                    damageValue += (int)globalControll.pet_1.level;
                                                                }
                                                                else if (globalControll.pet_1.type == GlobalControll.PET.TYPE.health)
                                                                {
                                                                    int val = (int)globalControll.pet_1.level;
                                                                    // Example: health 78, max 80 and level 5. The 3
                                                                    // above max is cut and 2 is healed; at full health
                                                                    // nothing is healed.
                                                                    if (health + val >= globalControll.playerStats.hlt)
                                                                    {
                                                                        int quickVal = health + val - globalControll.playerStats.hlt;
                                                                        val -= quickVal;
                                                                    }
                                                                    if (val > 0)
                                                                    {
                                                                        health += val;
                                                                        addHealthParticle.SetObject(transform.position);
                                                                        addHealthParticle.transform.SetParent(transform);
                                                                        if (!damageTextGo.activeSelf)
                                                                        {
                                                                            damageTextGo.SetActive(true);
                                                                            damageText.SetText((int)globalControll.pet_1.level, false, false, false);
                                                                        }
                                                                    }
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                                else if (globalControll.followPetNumber == 2)
                                                {
                                                    if (globalControll)
                                                    {
                                                        if (petIntroDone)
                                                        {
                                                            if (globalControll.pet_2_set)
                                                            {
                                                                // Same rules for pet slot 2.
                                                                if (globalControll.pet_2.type == GlobalControll.PET.TYPE.animals)
                                                                {
                                                                    if (attackedEnemy.type == Enemy.TYPE.animal)
                                                                    {
                                                                        damageValue += globalControll.pet_2.level;
                                                                    }
                                                                }
                                                                else if (globalControll.pet_2.type == GlobalControll.PET.TYPE.monster)
                                                                {
                                                                    if (attackedEnemy.type == Enemy.TYPE.monster)
                                                                    {
                                                                        damageValue += globalControll.pet_2.level;
                                                                    }
                                                                }
                                                                else if (globalControll.pet_2.type == GlobalControll.PET.TYPE.human)
                                                                {
                                                                    if (attackedEnemy.type == Enemy.TYPE.humanoid)
                                                                    {
                                                                        damageValue += globalControll.pet_2.level;
                                                                    }
                                                                }
                                                                else if (globalControll.pet_2.type == GlobalControll.PET.TYPE.damage)
                                                                {
                                                                    damageValue += (int)globalControll.pet_2.level;
                                                                }
                                                                else if (globalControll.pet_2.type == GlobalControll.PET.TYPE.health)
                                                                {
                                                                    int val = (int)globalControll.pet_2.level;
                                                                    if (health + val >= globalControll.playerStats.hlt)
                                                                    {
                                                                        int quickVal = health + val - globalControll.playerStats.hlt;
                                                                        val -= quickVal;
                                                                    }
                                                                    if (val > 0)
                                                                    {
                                                                        health += val;
                                                                        addHealthParticle.SetObject(transform.position);
                                                                        addHealthParticle.transform.SetParent(transform);
                                                                        if (!damageTextGo.activeSelf)
                                                                        {
                                                                            damageTextGo.SetActive(true);
                                                                            damageText.SetText((int)globalControll.pet_2.level, false, false, false);
                                                                        }
                                                                    }
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                                else if (globalControll.followPetNumber == 3)
                                                {
                                                    if (globalControll)
                                                    {
                                                        if (petIntroDone)
                                                        {
                                                            if (globalControll.pet_3_set)
                                                            {
                                                                // Same rules for pet slot 3.
                                                                if (globalControll.pet_3.type == GlobalControll.PET.TYPE.animals)
                                                                {
                                                                    if (attackedEnemy.type == Enemy.TYPE.animal)
                                                                    {
                                                                        damageValue += globalControll.pet_3.level;
                                                                    }
                                                                }
                                                                else if (globalControll.pet_3.type == GlobalControll.PET.TYPE.monster)
                                                                {
                                                                    if (attackedEnemy.type == Enemy.TYPE.monster)
                                                                    {
                                                                        damageValue += globalControll.pet_3.level;
                                                                    }
                                                                }
                                                                else if (globalControll.pet_3.type == GlobalControll.PET.TYPE.human)
                                                                {
                                                                    if (attackedEnemy.type == Enemy.TYPE.humanoid)
                                                                    {
                                                                        damageValue += globalControll.pet_3.level;
                                                                    }
                                                                }
                                                                else if (globalControll.pet_3.type == GlobalControll.PET.TYPE.damage)
                                                                {
                                                                    damageValue += (int)globalControll.pet_3.level;
                                                                }
                                                                else if (globalControll.pet_3.type == GlobalControll.PET.TYPE.health)
                                                                {
                                                                    int val = (int)globalControll.pet_3.level;
                                                                    if (health + val >= globalControll.playerStats.hlt)
                                                                    {
                                                                        int quickVal = health + val - globalControll.playerStats.hlt;
                                                                        val -= quickVal;
                                                                    }
                                                                    if (val > 0)
                                                                    {
                                                                        health += val;
                                                                        addHealthParticle.SetObject(transform.position);
                                                                        addHealthParticle.transform.SetParent(transform);
                                                                        if (!damageTextGo.activeSelf)
                                                                        {
                                                                            damageTextGo.SetActive(true);
                                                                            damageText.SetText((int)globalControll.pet_3.level, false, false, false);
                                                                        }
                                                                    }
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                            }

                                            // Float Random.Range includes both ends: damage 10
                                            // with agility 5 lands between 8 and 12. Agility below
                                            // 2 gives no spread.
                                            damageValue = Random.Range(damageValue - (int)(agility / 2), damageValue + (int)(agility / 2));

                                            if (attackedEnemy)
                                            {
                                                if (damageValue < 1)
                                                {
                                                    damageValue = 1;
                                                }
                                                // Truncated to an int when passed to Enemy.Hit.
                                                attackedEnemy.Hit((int)damageValue);
                                            }

                                            addDamage = false;
                                            // Strike done: the return phase takes over.
                                            moveBack = true;
                                            animSet = false;
                                            doAttack = false;
                                            attackTimer = 0f;
                                        }

                                        // While no debuff is running, the enemy may inflict its
                                        // own debuff, with a chance that depends on bagBackSize. A
                                        // size of 5 draws 0–6 (1 in 7 for a 3), 10 draws 1–5 (1 in
                                        // 5) and 15 draws 2–4 (1 in 3). Any other size leaves val
                                        // at 0, so no proc.
                                        if (!enemyCounterAttack)
                                        {
                                            if (attackedEnemy)
                                            {
                                                if (debuffTime <= 0)
                                                {
                                                    int val = 0;
                                                    if (globalControll.bagBackSize == 5)
                                                    {
                                                        val = Random.Range(0, 7);
                                                    }
                                                    if (globalControll.bagBackSize == 10)
                                                    {
                                                        val = Random.Range(1, 6);
                                                    }
                                                    if (globalControll.bagBackSize == 15)
                                                    {
                                                        val = Random.Range(2, 5);
                                                    }


                                                    if (val == 3)
                                                    {
                                                        animator.SetBool("Hit", true);
                                                        // A shield blocks the proc. Otherwise any remaining
                                                        // immunity is spent first. Once it is at 0, the
                                                        // debuff lands with half the enemy's time (7 gives
                                                        // 3) and immunity is refilled according to bag size.
                                                        if (shieldPower <= 0)
                                                        {
                                                            if (debuffImmunity <= 0)
                                                            {
                                                                debuff = (DEBUFF)attackedEnemy.GetDebuff();
                                                                debuffTime = attackedEnemy.GetDebuffTime() / 2;

                                                                if (globalControll.bagBackSize == 5)
                                                                {
                                                                    debuffImmunity = 2;
                                                                }
                                                                else if (globalControll.bagBackSize == 10)
                                                                {
                                                                    debuffImmunity = 1;
                                                                }
                                                                else if (globalControll.bagBackSize == 15)
                                                                {
                                                                    debuffImmunity = 0;
                                                                }
                                                            }
                                                            else
                                                            {
                                                                debuffImmunity -= 1;
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                        else if (enemyCounterAttack)
                                        {
                                            // With a counter pending, the proc chance is a flat 1
                                            // in 7 on a draw of 1, whatever the bag size. The
                                            // outcome then follows the same shield and immunity
                                            // rules.
                                            if (attackedEnemy)
                                            {
                                                if (debuffTime <= 0)
                                                {
                                                    int val = Random.Range(0, 7);
                                                    

                                                    if (val == 1)
                                                    {
                                                        animator.SetBool("Hit", true);

                                                        if (shieldPower <= 0)
                                                        {
                                                            if (debuffImmunity <= 0)
                                                            {
                                                                debuff = (DEBUFF)attackedEnemy.GetDebuff();
                                                                debuffTime = attackedEnemy.GetDebuffTime() / 2;

                                                                if (globalControll.bagBackSize == 5)
                                                                {
                                                                    debuffImmunity = 2;
                                                                }
                                                                else if (globalControll.bagBackSize == 10)
                                                                {
                                                                    debuffImmunity = 1;
                                                                }
                                                                else if (globalControll.bagBackSize == 15)
                                                                {
                                                                    debuffImmunity = 0;
                                                                }
                                                            }
                                                            else
                                                            {
                                                                debuffImmunity -= 1;
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }

                                if (enemyCounterAttack)
                                {
                                    // The target is gone, so the pending counter is dropped.
                                    if (!attackedEnemy)
                                    {
                                        enemyCounterAttack = false;
                                        playerBlock = false;
                                        animator.SetBool("Block", false);
                                        animator.SetBool("Hit", false);
                                    }
                                    else
                                    {
                                        if (globalControll)
                                        {
                                            // Block roll: each side draws below its total agility,
                                            // and the player blocks only with a strictly higher
                                            // draw, so ties go to the enemy.
                                            playerAgilityRand = Random.Range(playerAgilityRandTemp, agility + globalControll.WeaponAgility);
                                            enemyAgilityRand = Random.Range(enemyAgilityRandTemp, attackedEnemy.agility);
                                        }
                                        else
                                        {
                                            playerAgilityRand = Random.Range(playerAgilityRandTemp, agility);
                                            enemyAgilityRand = Random.Range(enemyAgilityRandTemp, attackedEnemy.agility);
                                        }

                                        if (playerAgilityRand > enemyAgilityRand)
                                        {
                                            playerBlock = true;
                                        }
                                        else
                                        {
                                            playerBlock = false;
                                        }

                                        // Only one counter hit lands per attack cycle.
                                        if (addPlayerDamage)
                                        {
                                            hitParticlePos = transform.position;
                                            hitParticlePos.z = -5;
                                            // The hit particle spawns 0.14 above the player's
                                            // current position.
                                            hitParticlePos.y = transform.position.y + 0.14f;

                                            if (playerBlock)
                                            {
                                                if (attackedEnemy)
                                                {
                                                    Camera.main.GetComponent<CameraShake>().shake = 0.5f;
                                                    AudioSource.PlayClipAtPoint(hitSounds[Random.Range(0, hitSounds.Length)], Camera.main.transform.position, 0.5f);

                                                    // GetDamage() is divided by 100 and scaled by
                                                    // (100 − total agility), as Enemy scales it. For
                                                    // example, 250 with agility 10 gives 2.5 × 90 = 225.
                                                    enemyDamage = (int)(attackedEnemy.GetDamage() / 100f * (100 - (agility + globalControll.WeaponAgility)));
                                                    // Integer Random.Range excludes the top value: 225
                                                    // with enemy agility 6 gives 222 to 227.
                                                    enemyDamage = Random.Range(enemyDamage - (int)(attackedEnemy.agility / 2), enemyDamage + (int)(attackedEnemy.agility / 2));

                                                    // quick time
                                                    enemyDamage += quickTimeMissCounter;
                                                    // Misses already added 1 each, and resetting here
                                                    // makes them count against this counter only.
                                                    quickTimeMissCounter = 0;
                                                    if (enemyDamage < 1)
                                                    {
                                                        enemyDamage = 1;
                                                    }


                                                    // Blocked damage still goes through the shield
                                                    // first, with any overflow onto health.
                                                    if (shieldPower > 0)
                                                    {
                                                        shieldPower -= enemyDamage;
                                                        if (shieldPower < 0)
                                                        {
                                                            health -= (int)-shieldPower;
                                                            setHitColor = true;
                                                            colorSet = false;
                                                            animator.SetBool("Block", true);
                                                            if (!damageTextGo.activeSelf)
                                                            {
                                                                damageTextGo.SetActive(true);
                                                                damageText.SetText((int)shieldPower, true, false, false);
                                                            }
                                                            shieldPower = 0;
                                                        }
                                                        if (globalControll)
                                                        {
                                                            globalControll.activePlayerShieldPower = shieldPower;
                                                        }
                                                    }
                                                    else
                                                    {
                                                        health -= enemyDamage;
                                                        setHitColor = true;
                                                        colorSet = false;
                                                        animator.SetBool("Block", true);
                                                        if (enemyDamage > 0)
                                                        {
                                                            if (!damageTextGo.activeSelf)
                                                            {
                                                                damageTextGo.SetActive(true);
                                                                damageText.SetText((int)enemyDamage, true, false, false);
                                                            }
                                                        }
                                                    }

                                                    hitParticle_1.SetObject(hitParticlePos);
                                                    setHitColor = true;
                                                    colorSet = false;
                                                    addPlayerDamage = false;
                                                }
                                            }
                                            else if (!playerBlock)
                                            {

                                                if (attackedEnemy)
                                                {
                                                    Camera.main.GetComponent<CameraShake>().shake = 0.5f;
                                                    AudioSource.PlayClipAtPoint(hitSounds[Random.Range(0, hitSounds.Length)], Camera.main.transform.position, 0.5f);

                                                    // An unblocked counter takes the enemy's full damage
                                                    // plus misses, with a minimum of 1.
                                                    int val = attackedEnemy.GetDamage();
                                                    // quick time
                                                    val += quickTimeMissCounter;
                                                    quickTimeMissCounter = 0;
                                                    if (val < 1)
                                                    {
                                                        val = 1;
                                                    }

                                                    if (shieldPower > 0)
                                                    {
                                                        shieldPower -= val;
                                                        if (shieldPower < 0)
                                                        {
                                                            animator.SetBool("Hit", true);
                                                            health -= (int)-shieldPower;
                                                            shieldPower = 0;
                                                            setHitColor = true;
                                                            colorSet = false;
                                                            if (!damageTextGo.activeSelf)
                                                            {
                                                                damageTextGo.SetActive(true);
                                                                damageText.SetText((int)val, true, false, false);
                                                            }
                                                        }
                                                        if (globalControll)
                                                        {
                                                            globalControll.activePlayerShieldPower = shieldPower;
                                                        }
                                                    }
                                                    else
                                                    {
                                                        health -= val;
                                                        animator.SetBool("Hit", true);
                                                        setHitColor = true;
                                                        colorSet = false;
                                                        if (val > 0)
                                                        {
                                                            if (!damageTextGo.activeSelf)
                                                            {
                                                                damageTextGo.SetActive(true);
                                                                damageText.SetText((int)val, true, false, false);
                                                            }
                                                        }
                                                    }

                                                    hitParticle_1.SetObject(hitParticlePos);
                                                    setHitColor = true;
                                                    colorSet = false;
                                                    addPlayerDamage = false;
                                                }
                                            }
                                        }

                                        // 0.1 s after the counter starts, both sides' attack,
                                        // block and hit animations clear and the counter ends.
                                        attackTimer += Time.deltaTime;
                                        if (attackTimer > 0.1f)
                                        {
                                            if (animator)
                                            {
                                                if (attackedEnemy.animator)
                                                {
                                                    attackedEnemy.animator.SetBool("Attack", false);
                                                }
                                                animator.SetBool("Block", false);
                                                animator.SetBool("Hit", false);
                                            }

                                            enemyCounterAttack = false;
                                            attackTimer = 0f;
                                        }
                                    }
                                }

                                // The return phase waits for any counter to finish, and does not
                                // run while the player is dead.
                                if (moveBack)
                                {
                                    if (!enemyCounterAttack)
                                    {
                                        if (!die)
                                        {
                                            if (!focusBoss)
                                            {
                                                // Eases the zoom back toward camOrthoStartSize at a
                                                // rate of 3 × deltaTime.
                                                if (Camera.main.orthographicSize < camOrthoStartSize)
                                                {
                                                    Camera.main.orthographicSize = Mathf.Lerp(Camera.main.orthographicSize, camOrthoStartSize, Time.deltaTime * 3);
                                                }
                                                else if (Camera.main.orthographicSize > camOrthoStartSize)
                                                {
                                                    Camera.main.orthographicSize = camOrthoStartSize;
                                                }
                                            }
                                            attackTimer += Time.deltaTime;
                                            // The walk back starts 0.2 s after the strike ends and
                                            // closes 9 × deltaTime of the remaining distance each
                                            // frame.
                                            if (attackTimer > 0.2f)
                                            {
                                                if (transform.localPosition != startPos)
                                                {
                                                    if (moveDust)
                                                    {
                                                        if (Vector2.Distance(transform.position, startPos) > 0.1f)
                                                        {
                                                            var dustEmi = moveDust.emission;
                                                            dustEmi.enabled = true;
                                                        }
                                                        else
                                                        {
                                                            var dustEmi = moveDust.emission;
                                                            dustEmi.enabled = false;
                                                        }
                                                    }

                                                    transform.localPosition = Vector3.Lerp(transform.localPosition, startPos, 9 * Time.deltaTime);
                                                }

                                                // Within 0.01 of home, every phase flag resets and
                                                // counter hits are allowed again.
                                                if (Vector3.Distance(transform.localPosition, startPos) < 0.01f || transform.localPosition == startPos)
                                                {
                                                    staminaLoaded = false;
                                                    staminaLoadSpeed = 120f;
                                                    transform.localPosition = startPos;
                                                    attack = false;
                                                    moveToEnemy = false;
                                                    calcAttack = false;
                                                    animSet = false;
                                                    addDamage = false;
                                                    enemyCounterAttack = false;
                                                    moveBack = false;
                                                    doAttack = false;
                                                    attackTimer = 0f;
                                                    addPlayerDamage = true;
                                                    // Without autoBattle the target is dropped. With it,
                                                    // the next attack starts at once on the same enemy.
                                                    if (!autoBattle)
                                                    {
                                                        attackedEnemy = null;
                                                    }
                                                    else
                                                    {
                                                        attack = true;
                                                        moveToEnemy = true;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }

                                // Unity's implicit bool conversion makes this true when the enemy
                                // reference is null or destroyed.
                                if (attackedEnemy == false)
                                {
                                    animator.SetBool("Block", false);
                                    animator.SetBool("Hit", false);
                                }

                            }
                        }
                    }
                }
            }
        }
        else
        {
            // Idle: the pet follows again except in EndBoss, and the camera eases out except in
            // the Pet and EndBoss scenes or while a boss is focused.
            if (pet)
            {
                if (SceneManager.GetActiveScene().name != "EndBoss")
                {
                    pet.followPlayer = true;
                }
            }

            if (!focusBoss)
            {
                if (SceneManager.GetActiveScene().name != "Pet")
                {
                    if (SceneManager.GetActiveScene().name != "EndBoss")
                    {
                        if (Camera.main.orthographicSize < camOrthoStartSize)
                        {
                            Camera.main.orthographicSize = Mathf.Lerp(Camera.main.orthographicSize, camOrthoStartSize, Time.deltaTime * 3);
                        }
                        else if (Camera.main.orthographicSize > camOrthoStartSize)
                        {
                            Camera.main.orthographicSize = camOrthoStartSize;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Queues one axe hit for SwingAxe to apply in the next Update. A second call before then
    /// replaces the damage.
    /// </summary>
    public void SwingingAxe(int value)
    {
        axeDamage = value;
        swingAxeHit = true;
    }

    /// <summary>
    /// Shows each hand's sword object when its weapon type is sword_1. This method only ever shows
    /// them, never hides them.
    /// </summary>
    void HandleArms()
    {
        if (leftHand.type == GameController.TYPE.sword_1)
        {
            if (!leftHandSword_1.activeSelf)
            {
                leftHandSword_1.SetActive(true);
            }
        }

        if (rightHand.type == GameController.TYPE.sword_1)
        {
            if (!rightHandSword_1.activeSelf)
            {
                rightHandSword_1.SetActive(true);
            }

        }
    }

    /// <summary>
    /// Tag-based proximity flags. Stay raises them again on each physics step, so the reset Update
    /// does while walking lasts only until the next step.
    /// </summary>
    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.tag == "Enemy")
        {
            nearEnemy = true;
        }
        if (other.tag == "Object")
        {
            nearObject = true;
        }
    }

    void OnTriggerStay2D(Collider2D other)
    {
        if (other.tag == "Enemy")
        {
            nearEnemy = true;
        }
        if (other.tag == "Object")
        {
            nearObject = true;
        }
    }

    /// <summary>
    /// Leaving an Enemy or Object trigger clears the matching flag.
    /// </summary>
    void OnTriggerExit2D(Collider2D other)
    {
        if (other.tag == "Enemy")
        {
            nearEnemy = false;
        }
        if (other.tag == "Object")
        {
            nearObject = false;
        }
    }
}
