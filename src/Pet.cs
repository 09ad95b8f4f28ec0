/*
 * Controls one pet companion in a 2D Unity scene. Start gives it a random look from sprite and
 * colour arrays, Load replaces that look with one saved on disk, and SavePet writes the current
 * look back. Each Update polls progress marker files under Application.persistentDataPath and sets
 * followPlayer on the sibling Pet scripts from GlobalControll.followPetNumber. It then runs
 * AttackEnemy and Move, which steer petGo and the transform toward an enemy, the player or a home
 * point, and switch collisions and menu buttons. SwitchPet spends a cookie to make this pet the
 * followed one, RandomSkill cycles the skill type until SkillPressed fixes it, and focus mode
 * fades the interface and zooms the camera before ending the level.
 */
using UnityEngine;
using System;
using System.IO;
using Spriter2UnityDX;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Advertisements;
using JetBrains.Annotations;

/// <summary>
/// Several copies of this component live in a scene and reach each other through the pet_*_Script
/// fields. Each copy reads the same marker files on its own, so the copies agree only as far as
/// those files and the shared GlobalControll agree.
/// </summary>
public class Pet : MonoBehaviour
{
    /// <summary>
    /// Skill type of this pet. It picks the frame sprite, decides which enemy kinds AttackEnemy
    /// chases, is stepped by RandomSkill, and is copied into PetAttribute.type when saving.
    /// </summary>
    [HeaderAttribute("Against...")]
    public TYPE type;
    /// <summary>
    /// Saved look and level of one pet, written and read as a whole object with BinaryFormatter.
    /// Its type name and field layout have to stay compatible with existing pet_N.xml files, or
    /// Deserialize in Load fails on them.
    /// </summary>
    [Serializable]

    public class PetAttribute {
        /// <summary>
        /// Each *SpriteNumber holds an index into the inspector array of the same part. Load uses
        /// it without a bounds check, so it must stay below that array's length, and reordering an
        /// array changes which sprite an old save shows.
        /// </summary>
        public int bodySpriteNumber;
        public int mouthSpriteNumber;
        public int leftEarSpriteNumber;
        public int rightEarSpriteNumber;
        public int leftEyeBallSpriteNumber;
        public int rightEyeBallSpriteNumber;
        public int hairSpriteNumber;
        /// <summary>
        /// Holds the tailParts index that SavePet finds and Load applies to the tail renderer. The
        /// tail_2 renderer only receives a colour.
        /// </summary>
        public int tail_2SpriteNumber;
        public int noseSpriteNumber;
        /// <summary>
        /// Copy of the outer skill type kept inside the save, so Load can restore type and the
        /// frame sprite from it.
        /// </summary>
        public Pet.TYPE type;
        /// <summary>
        /// Each colour array stores r, g, b, a at indexes 0 to 3. color_1 is the body group (body,
        /// ears, both tails, paws, closed eyes), color_2 is bodyInner, color_3 hair, color_4 nose,
        /// and color_5 both eyeballs.
        /// </summary>
        public float[] color_1 = new float[4];
        public float[] color_2 = new float[4];
        public float[] color_3 = new float[4];
        public float[] color_4 = new float[4];
        public float[] color_5 = new float[4];
        /// <summary>
        /// Shown as "+" followed by the level in petLevelText by both Load and Update.
        /// </summary>
        public int level = 1;

        public PetAttribute() {
            
        }
    }

    /// <summary>
    /// Member order matters. RandomSkill steps type by adding 1 and wraps after agility (value 5),
    /// and the saved PetAttribute.type is stored by value, so inserting or reordering members
    /// changes both the cycle and what old saves load as.
    /// </summary>
    public enum TYPE { human, monster, animals, damage, health, agility }

    /// <summary>
    /// False until the first Update has run Load a second time. Start already ran Load once.
    /// </summary>
    private bool petReloaded;
    /// <summary>
    /// Latched true from Player.moveToEnemy and cleared only when the pet reaches its target or the
    /// enemy does not match its type.
    /// </summary>
    public bool moveToEnemy;
    /// <summary>
    /// Set true when the pet reaches its attack target. Nothing in this class clears it.
    /// </summary>
    public bool bite;
    /// <summary>
    /// World position of the player's attacked enemy, captured on each AttackEnemy call while the
    /// enemy matches this pet's type.
    /// </summary>
    private Vector3 petAttackTargetPos;
    public Player playerController;
    /// <summary>
    /// The three done flags mirror the files petDone, pet_2_Done and pet_3_Done. They are only ever
    /// set to true, both in Start and again every Update.
    /// </summary>
    public bool pet_1_done;
    public bool pet_2_done;
    public bool pet_3_done;
    /// <summary>
    /// Mirrors the petIntroDone file. Move uses it to decide whether a pet that is not following
    /// walks back home.
    /// </summary>
    public bool petIntroDone;
    /// <summary>
    /// True once the followingPet file exists. While it is set, SwitchPet rewrites that file with
    /// the newly chosen pet number.
    /// </summary>
    public  bool followingPet;
    /// <summary>
    /// pedoPet and arenaPet are read only in Start, to decide whether this object stays active
    /// outside the Pet scene.
    /// </summary>
    public bool pedoPet;
    public bool arenaPet;
    public Transform pedoPetStartPos;
    /// <summary>
    /// Seconds since the last successful SwitchPet. Update turns off the jump animation after 0.5 s
    /// and hides the cookie after 1.5 s.
    /// </summary>
    private float switchTimer;
    public GameObject switchButton;

    public Transform exitDungeonPosTrans;
    public Transform exitArenaPosTrans;

    /// <summary>
    /// Flips which mirrored scale Move and MoveBack use when facing the target. Set it to match the
    /// direction the pet art faces.
    /// </summary>
    public bool invert = true;
    /// <summary>
    /// When set, and an entityRenderer is assigned, Move reorders sprite layers every frame
    /// depending on whether the pet stands above or below the player.
    /// </summary>
    public bool setZOrder;
    public EntityRenderer entityRenderer;
    /// <summary>
    /// Follow radius for Move. Beyond this distance the pet walks to the player, and beyond 2.5
    /// times it loses its collider. Update sets it to 1.6 in every scene except NewMain, EndBoss,
    /// Arena, CowLevel, Dungeon and FatBoss.
    /// </summary>
    public float distance = 1f;
    /// <summary>
    /// Makes focus mode show its message only once. It goes false the first time the camera zoom
    /// passes below 0.85.
    /// </summary>
    public bool showMessage = true;

    /// <summary>
    /// Save request flag. Update calls SavePet and clears it on the next frame, which lets other
    /// Pet scripts ask for a save, as SwitchPet does.
    /// </summary>
    public bool save;
    /// <summary>
    /// Blink state driven by Update: about 5 s open, then about 0.2 s closed.
    /// </summary>
    public bool blink;
    public GameObject upgradeButton;
    public GameObject skillImage;
    /// <summary>
    /// Allows Move to show the upgrade button and skill image while the pet stands near the player.
    /// Move sets it when this pet is done, and MoveBack clears it.
    /// </summary>
    public bool upgradeUIEnabled;
    /// <summary>
    /// Counts seconds the following pet has stayed within distance. Buttons appear once it passes
    /// 0.2 s, and it resets to 0 whenever the pet is moving.
    /// </summary>
    public float uiTimer;
    /// <summary>
    /// Collider of this pet. Move and MoveBack turn it off while the pet travels and set the ignore
    /// flags between it and the player and the other pet colliders.
    /// </summary>
    public Collider2D ownPetCollider;
    public Collider2D petCollider_1;
    public Collider2D petCollider_2;
    public Collider2D petCollider_3;
    public Collider2D petPedoCollider;
    public Collider2D petArenaCollider;
    public Collider2D playerCollider;
    public StoryTeller storyTeller;
    /// <summary>
    /// When true, Move walks the transform toward the player. Update overwrites this on sibling
    /// scripts every frame from GlobalControll.followPetNumber.
    /// </summary>
    public bool followPlayer;
    /// <summary>
    /// Travel speed in world units per second, used with MoveTowards.
    /// </summary>
    public float speed;
    public GameObject player;
    public Animator animator;
    public GameObject petGo;
    /// <summary>
    /// Set in Start. rightScale is the inspector scale of petGo and leftScale the same scale
    /// mirrored on x.
    /// </summary>
    public Vector3 leftScale;
    public Vector3 rightScale;
    /// <summary>
    /// Palette that Start draws random part colours from. It must not be empty, because every draw
    /// indexes it.
    /// </summary>
    public Color[] colors;
    /// <summary>
    /// Frame image that Update and Start switch by skill type. frame is the image that Load fills
    /// from the saved type.
    /// </summary>
    public Image frameSprite;
    public Text petLevelText;
    public Sprite humans;
    public Sprite monsters;
    public Sprite animals;
    public Sprite damage;
    public Sprite health;
    public Sprite agility;
    public GameObject arrow;
    /// <summary>
    /// Scratch holder for the latest palette draw in Start.
    /// </summary>
    private Color randomColor;
    public GameObject canvasGo;
    /// <summary>
    /// Child holding the animated pet. Load activates it whenever a save file is applied.
    /// </summary>
    public GameObject petAnimGo;
    //For Sprite
    //Pet Body Parts

    //Styles
    [HeaderAttribute("BodyParts")]
    public Sprite[] bodyParts;

    /// <summary>
    /// For every part array, Start picks random entries, and SavePet stores the index of the entry
    /// whose sprite name equals the renderer's sprite name. Names inside one array should therefore
    /// be unique.
    /// </summary>
    [HeaderAttribute("NoseParts")]
    public Sprite[] noseParts;

    [HeaderAttribute("EyeParts")]
    public Sprite[] eyeParts;

    [HeaderAttribute("LeftEarParts")]
    public Sprite[] leftEarParts;

    /// <summary>
    /// Start draws one ear index from leftEarParts' length and uses it for both ears, so this array
    /// needs at least as many entries as leftEarParts.
    /// </summary>
    [HeaderAttribute("RightEarParts")]
    public Sprite[] rightEarParts;

    [HeaderAttribute("MouthParts")]
    public Sprite[] mouthParts;

    [HeaderAttribute("TailParts")]
    public Sprite[] tailParts;

    [HeaderAttribute("HairParts")]
    public Sprite[] hairParts;
    [HeaderAttribute("\n")]
    

    //Eye Related
    public Sprite closedEye;

    [HeaderAttribute("\n")]
    
    //Pawn Related

    //bodyparts
    public SpriteRenderer body;
    /// <summary>
    /// bodyFlur gets its own random colour in Start but is not saved. Load always gives it the body
    /// colour.
    /// </summary>
    public SpriteRenderer bodyFlur;
    /// <summary>
    /// The closed-eye renderers are shown only during a blink, while the eyeballs and eye whites
    /// are hidden.
    /// </summary>
    public SpriteRenderer leftEyeClosed;
    public SpriteRenderer rightEyeClosed;
    public SpriteRenderer bodyInner;
    public SpriteRenderer pawn_1;
    public SpriteRenderer pawn_2;
    public SpriteRenderer pawn_3;
    public SpriteRenderer mouth;
    public SpriteRenderer leftEar;
    public SpriteRenderer rightEar;
    public SpriteRenderer leftEye;
    public SpriteRenderer rightEye;
    public SpriteRenderer leftEyeBall;
    public SpriteRenderer rightEyeBall;
    public SpriteRenderer hair;
    public SpriteRenderer tail;
    public SpriteRenderer tail_2;
    public SpriteRenderer nose;
    /// <summary>
    /// Root of the UI whose Image and Text children Start collects for the focus fade-out.
    /// </summary>
    public GameObject interFace;
    public SpriteRenderer claws_2;
    public SpriteRenderer claws_3;
    /// <summary>
    /// Live save record. Start resets its level and colour arrays, Load replaces it with the
    /// deserialized object, and SavePet fills and writes it.
    /// </summary>
    public PetAttribute petAttribute;
    /// <summary>
    /// Random part indexes chosen in Start, each drawn from the length of its own part array.
    /// </summary>
    private int bodyRand;
    private int earRand;
    private int mouthRand;
    private int hairRand;
    private int tailRand;
    private int eyeRand;
    private int noseRand;
    /// <summary>
    /// Seconds spent in the current blink phase.
    /// </summary>
    private float blinkTimer;
    /// <summary>
    /// Starts focus mode when set together with a non-null message: after 2 s the UI fades, music
    /// drops, the camera zooms onto the pet, and finally the level exit is triggered.
    /// </summary>
    public bool focus;
    public Message message;
    /// <summary>
    /// Seconds since focus was set. The fade and zoom begin once it passes 2.
    /// </summary>
    private float focusTimer;
    private bool zoomIn;
    /// <summary>
    /// Camera position being built each focus frame, with z forced to -10.
    /// </summary>
    private Vector3 tempPos;
    /// <summary>
    /// AudioSource on the main camera, read in Start. Focus mode uses it without a null check.
    /// </summary>
    private AudioSource themeMusic;
    private float volume;
    /// <summary>
    /// Filled from interFace in Start. Focus mode fades the alpha of each entry.
    /// </summary>
    public Image[] images;
    public Text[] texts;
    /// <summary>
    /// Shared scratch colour reused by Load and by the focus fade. Its value carries no meaning
    /// between uses.
    /// </summary>
    private Color color;
    private float alpha;
    /// <summary>
    /// References to sibling pets. SwitchPet and Update set their followPlayer, and SwitchPet
    /// raises their save flag.
    /// </summary>
    public Pet pet_1_Script;
    public Pet pet_2_Script;
    public Pet pet_3_Script;
    public Pet pet_Arena_Script;
    public Pet pet_Pedo_Script;
    /// <summary>
    /// pet_1 to pet_3 choose this object's home position and which pet_N.xml SavePet writes.
    /// petNumber separately chooses which file Load reads and which done flag applies.
    /// </summary>
    [HeaderAttribute("Pet Number")]
    public bool pet_1;
    public bool pet_2;
    public bool pet_3;

    /// <summary>
    /// Frame image filled by Load from the saved type. It is enabled when the pet's done file
    /// exists, and always for pet 3.
    /// </summary>
    public Image frame;
    public Text buffText;
    /// <summary>
    /// Time since the last RandomSkill step. The type advances once this passes 0.1 s.
    /// </summary>
    private float frameTimer;
    private bool showBuffMessage;
    private bool showFrame;
    private bool stopFrame;
    private bool firstPetDone;
    public bool finishFirstPet;
    /// <summary>
    /// Seconds after the focus message has closed. Above 2 the pet is saved and the level exit is
    /// flagged.
    /// </summary>
    public float exitTimer;
    public Fader fader;
    public GameController gameController;
    /// <summary>
    /// While set, RandomSkill keeps cycling or finishes a chosen skill. The finishing call clears
    /// it.
    /// </summary>
    public bool newSkill;
    /// <summary>
    /// Set by SkillPressed. The next RandomSkill call stores the currently shown type.
    /// </summary>
    public bool skillPressed;
    private GlobalControll globalControll;
    private SelectLanguage languageManager;
    /// <summary>
    /// Which saved pet this object stands for, 1 to 3. Outside NewMain, Start replaces it with
    /// GlobalControll.followPetNumber.
    /// </summary>
    public int petNumber;
    /// <summary>
    /// Home point for MoveBack. In NewMain it is rewritten to a fixed coordinate per pet flag in
    /// Start, Update and MoveBack, and otherwise it is the position the object had in Start.
    /// </summary>
    public Vector3 startPos;
    /// <summary>
    /// Object shown while a cookie switch plays and hidden 1.5 s later by Update.
    /// </summary>
    public GameObject cookie;
    /// <summary>
    /// True from a successful SwitchPet until Update's 1.5 s timer ends it.
    /// </summary>
    private bool switchPet;
    private DevLog devLog;
    /// <summary>
    /// Orthographic size that focus mode lerps the main camera toward.
    /// </summary>
    private float orthoLerb = 0.8f;




    /// <summary>
    /// Order matters here. First the scene and marker files decide whether this object stays
    /// active. Then it takes a random look, reads done flags and sets menu buttons. Last, Load may
    /// overwrite the random look with the saved one.
    /// </summary>
    void Start()
    {
        // An object tagged DevLog must exist in every scene, because its component is taken
        // without a null check.
        devLog = GameObject.FindGameObjectWithTag("DevLog").GetComponent<DevLog>();
        // Outside the Pet scene the object turns itself off until the right progress file exists.
        if (SceneManager.GetActiveScene().name != "Pet") {

            if (pedoPet) {

                // A pedo pet stays only if at least one of its three progress files exists.
                if (!File.Exists(Application.persistentDataPath + "/Pedo_Pet_Done") && !File.Exists(Application.persistentDataPath + "/pedoPetPart_1") && !File.Exists(Application.persistentDataPath + "/pedoPetInit")) {
                    gameObject.SetActive(false);
                }

            }

            if (arenaPet) {
                // An arena pet needs pet_2_Done. Every other pet, pedo pets included, needs
                // petIntroDone through the else branch.
                if (!File.Exists(Application.persistentDataPath + "/pet_2_Done")) {
                    gameObject.SetActive(false);
                }
            }
            else if (!File.Exists(Application.persistentDataPath + "/petIntroDone")) {
                gameObject.SetActive(false);
            }

           

        }

        // The switch button starts hidden. The menu block further down and MoveBack turn it back
        // on when it applies.
        if (switchButton != null && switchButton.activeSelf) {
            switchButton.SetActive(false);


        }

        if (pet_1) {
            // Fixed scene coordinates per pet flag, the same ones that Update and MoveBack write
            // in NewMain. A pet without a flag keeps its placed position as home.
            startPos = new Vector3(-51.082f, 0.873f, 0);
        }
        else if (pet_2) {
            startPos = new Vector3(-52.66f, 0.47f, 0);
        }
        else if (pet_3) {
            startPos = new Vector3(-53.12f, -0.66f, 0);
        }
        else {
            startPos = transform.position;
        }

        if (upgradeButton != null && upgradeButton.activeSelf) {
            upgradeButton.SetActive(false);
        }
        // Both managers are optional here. A missing tag leaves the field null, which SwitchPet's
        // message path and Update's sibling sync do not check.
        if (!languageManager && GameObject.FindGameObjectWithTag("Language")) {
            languageManager = GameObject.FindGameObjectWithTag("Language").GetComponent<SelectLanguage>();
        }
        if (GameObject.FindGameObjectWithTag("GlobalControll")) {
            globalControll = GameObject.FindGameObjectWithTag("GlobalControll").GetComponent<GlobalControll>();
        }

        // In NewMain, once petDone exists, the followed pet is placed at the exit transform that
        // matches how the player came back (dungeon first, then arena).
        if (SceneManager.GetActiveScene().name == "NewMain") {
            if (File.Exists(Application.persistentDataPath + "/petDone")) {


                if (globalControll) {
                    // Following only starts automatically after the oldBookStory file exists, and
                    // only for the pet that GlobalControll names as followed.
                    if (File.Exists(Application.persistentDataPath + "/oldBookStory")) {
                        if (petNumber == globalControll.followPetNumber) {
                            followPlayer = true;
                        }
                    }
                    if (petNumber == globalControll.followPetNumber) {
                        if (globalControll.exitDungeon) {
                            if (exitDungeonPosTrans != null) {
                                transform.position = exitDungeonPosTrans.position;
                            }

                        }
                        else if (globalControll.exitArena) {
                            if (exitArenaPosTrans != null) {
                                transform.position = exitArenaPosTrans.position;
                            }
                           

                        }
                    }
                }
            }
            else if (!File.Exists(Application.persistentDataPath + "/petIntroDone") && petNumber != 1 && gameObject.activeSelf) {
                gameObject.SetActive(false);
            }
            
        }
        // For example, an inspector scale of (0.5, 0.5, 1) gives rightScale (0.5, 0.5, 1) and
        // leftScale (-0.5, 0.5, 1).
        rightScale = petGo.transform.localScale;
        leftScale = petGo.transform.localScale;
        leftScale.x = -petGo.transform.localScale.x;

        if (interFace) {
            // These arrays feed the focus fade in Update. Without interFace they stay as assigned
            // in the inspector.
            images = interFace.GetComponentsInChildren<Image>();
            texts = interFace.GetComponentsInChildren<Text>();
        }


        // The record is reset before Load so that a pet with no save file still has level 1 and
        // fresh four-slot colour arrays that SavePet can write into.
        petAttribute.level = 1;

        petAttribute.color_1 = new float[4];
        petAttribute.color_2 = new float[4];
        petAttribute.color_3 = new float[4];
        petAttribute.color_4 = new float[4];
        petAttribute.color_5 = new float[4];

        if (Camera.main) {
            // The main camera's AudioSource is the music that focus mode turns down.
            themeMusic = Camera.main.GetComponent<AudioSource>();

        }
        //Hair
        hairRand = UnityEngine.Random.Range(0, hairParts.Length);
        // Integer Random.Range excludes its upper bound, so indexes run from 0 to Length-1. An
        // empty part array makes Range return 0, and the lookup then throws.
        hair.sprite = hairParts[hairRand];

        //Nose
        noseRand = UnityEngine.Random.Range(0, noseParts.Length);
        nose.sprite = noseParts[noseRand];

        //Eyeball
        eyeRand = UnityEngine.Random.Range(0, eyeParts.Length);
        // Both eyeballs share one index, and SavePet likewise stores the left eye's index for
        // both.
        leftEyeBall.sprite = eyeParts[eyeRand];
        rightEyeBall.sprite = eyeParts[eyeRand];

        //Body
        bodyRand = UnityEngine.Random.Range(0, bodyParts.Length);
        body.sprite = bodyParts[bodyRand];

        //Tail
        tailRand = UnityEngine.Random.Range(0, tailParts.Length);
        tail.sprite = tailParts[tailRand];

        //Mouth
        mouthRand = UnityEngine.Random.Range(0, mouthParts.Length);
        mouth.sprite = mouthParts[mouthRand];

        //Ear
        earRand = UnityEngine.Random.Range(0, leftEarParts.Length);
        // One index for both ears. It is drawn from leftEarParts' length, so rightEarParts must be
        // at least as long.
        leftEar.sprite = leftEarParts[earRand];
        rightEar.sprite = rightEarParts[earRand];

       

        // Six palette draws. The first colours the whole body group, which SavePet later stores as
        // color_1 read from body.
        randomColor = colors[UnityEngine.Random.Range(0, colors.Length)];
        tail.color = randomColor;
        body.color = randomColor;
        leftEyeClosed.color = randomColor;
        rightEyeClosed.color = randomColor;
        pawn_1.color = randomColor;
        pawn_2.color = randomColor;
        pawn_3.color = randomColor;
        tail_2.color = randomColor;
        rightEar.color = randomColor;
        leftEar.color = randomColor;

        randomColor = colors[UnityEngine.Random.Range(0, colors.Length)];
        bodyInner.color = randomColor;

        randomColor = colors[UnityEngine.Random.Range(0, colors.Length)];
        // This fur colour is not saved. After Load the fur takes the body colour instead.
        bodyFlur.color = randomColor;

        randomColor = colors[UnityEngine.Random.Range(0, colors.Length)];
        hair.color = randomColor;

        randomColor = colors[UnityEngine.Random.Range(0, colors.Length)];
        nose.color = randomColor;

        randomColor = colors[UnityEngine.Random.Range(0, colors.Length)];
        leftEyeBall.color = randomColor;
        rightEyeBall.color = randomColor;

        // Maps the skill type to its frame sprite. Update repeats the same mapping every frame, so
        // later type changes show up there.
        if (frameSprite) {
            if (type == TYPE.animals || type == TYPE.animals) {
                frameSprite.sprite = animals;
            }
            else if (type == TYPE.human || type == TYPE.human) {
                frameSprite.sprite = humans;
            }
            else if (type == TYPE.monster || type == TYPE.monster) {
                frameSprite.sprite = monsters;
            }
            else if (type == TYPE.damage || type == TYPE.damage) {
                frameSprite.sprite = damage;
            }
            else if (type == TYPE.health || type == TYPE.health) {
                frameSprite.sprite = health;
            }
            else if (type == TYPE.agility || type == TYPE.agility) {
                frameSprite.sprite = agility;
            }
        }
        // Outside NewMain a single pet object stands for whichever pet the player follows, so it
        // takes that number before the done flags and Load use petNumber.
        if (SceneManager.GetActiveScene().name != "NewMain" && globalControll)
        {
                petNumber = globalControll.followPetNumber;
        }

        // Done flags are read before Load, because the dungeon branch of Load requires the
        // followed pet's flag.
        if (petNumber == 1 && File.Exists(Application.persistentDataPath + "/petDone")) {
            pet_1_done = true;
        }
        if (petNumber == 2 && File.Exists(Application.persistentDataPath + "/pet_2_Done")) {
            pet_2_done = true;

        }
        if (petNumber == 3 && File.Exists(Application.persistentDataPath + "/pet_3_Done")) {
            pet_3_done = true;
        }
        if (File.Exists(Application.persistentDataPath + "/followingPet")) {
            followingPet = true;

        }
        if (File.Exists(Application.persistentDataPath + "/petIntroDone")) {
            petIntroDone = true;

        }

        // True in NewMain when petDone exists together with pet_2_Done or pet_3_Done. The third
        // clause is already covered by the first.
        if (File.Exists(Application.persistentDataPath + "/petDone") && File.Exists(Application.persistentDataPath + "/pet_2_Done") && SceneManager.GetActiveScene().name == "NewMain"
            ||File.Exists(Application.persistentDataPath + "/petDone") && File.Exists(Application.persistentDataPath + "/pet_3_Done") && SceneManager.GetActiveScene().name == "NewMain"
            || File.Exists(Application.persistentDataPath + "/petDone") && File.Exists(Application.persistentDataPath + "/pet_2_Done") && File.Exists(Application.persistentDataPath + "/pet_3_Done") && SceneManager.GetActiveScene().name == "NewMain") {
            
                // Only pets the player is not following get the switch and skill controls.
                if (globalControll && globalControll.followPetNumber != petNumber) {
                    
                   
            // The reward pet offers a switch once arenaPetDone exists. Otherwise it hides the
            // switch and shows only the skill image.
            if (name == "Pet Menu_2_Reward") {

                if (File.Exists(Application.persistentDataPath + "/arenaPetDone")) {
                    if (!switchButton.activeSelf) {
                        switchButton.SetActive(true);
                    }
                }
                else if (globalControll.followPetNumber != petNumber) {
                    if (switchButton.activeSelf) {
                        switchButton.SetActive(false);
                    }
                    if (!skillImage.activeSelf) {
                        skillImage.SetActive(true);
                    }
                }
                 
            }

            // Same rule for the pedo pet, gated on Pedo_Pet_Done.
            if (name == "Pet Menu_3_Pedo") {
                if (File.Exists(Application.persistentDataPath + "/Pedo_Pet_Done")) {
                    if (!switchButton.activeSelf) {
                        switchButton.SetActive(true);
                    }
                }
                else if (globalControll.followPetNumber != petNumber) {
                    if (switchButton.activeSelf) {
                        switchButton.SetActive(false);
                    }
                    if (!skillImage.activeSelf) {
                        skillImage.SetActive(true);
                    }
                }
            }
           else if (globalControll.followPetNumber != petNumber) {
                if (!switchButton.activeSelf) {
                    switchButton.SetActive(true);
                }
                if (!skillImage.activeSelf) {
                    skillImage.SetActive(true);
                }
            }
            
            }
        }

        // Load runs after petNumber and the done flags are settled. If a matching save file
        // exists, it overwrites the random look chosen above.
        Load();

        // The player reference is looked up here and again in AttackEnemy, so a Player that
        // appears later is still found.
        if (!playerController && GameObject.FindGameObjectWithTag("Player"))
        {
            playerController = GameObject.FindGameObjectWithTag("Player").GetComponent<Player>();
        }
    }

    /// <summary>
    /// Sends petGo, the visual child, toward the enemy the player is attacking when that enemy
    /// matches the pet's skill type. When there is no such enemy, it eases petGo back to the centre
    /// of its parent. Only petGo moves here. The transform that Move drives stays put, and
    /// followPlayer is turned off during the dash so Move stops walking it.
    /// </summary>
    private void AttackEnemy() {
        if (!playerController && GameObject.FindGameObjectWithTag("Player"))
        {
            playerController = GameObject.FindGameObjectWithTag("Player").GetComponent<Player>();
        }

        if (playerController) {

            
            // Enemies of type chain are never chased, and they send the pet into the return-home
            // branch.
            if (playerController.attackedEnemy && playerController.attackedEnemy.type != Enemy.TYPE.chain) {
                
                // Animal, humanoid and monster pets chase only their own enemy kind. Damage pets
                // chase any enemy kind, and health and agility pets chase none.
                if ((type == TYPE.animals && playerController.attackedEnemy.type == Enemy.TYPE.animal) || 
                    (type == TYPE.human && playerController.attackedEnemy.type == Enemy.TYPE.humanoid) ||
                    (type == TYPE.monster && playerController.attackedEnemy.type == Enemy.TYPE.monster) ||
                    (type == TYPE.damage)) {
                    petAttackTargetPos = playerController.attackedEnemy.transform.position;

                    // The player's flag only switches this on. It turns off when the pet arrives
                    // or the enemy stops matching.
                    if (playerController.moveToEnemy) {
                        moveToEnemy = true;
                    }
                    if (moveToEnemy) {
                        if (animator != null && !animator.GetBool("Attack")) {
                            animator.SetBool("Attack", true);
                        }
                        // Uses leftScale when the enemy lies to the right, the same pairing Move
                        // uses when invert is false.
                        if (petGo.transform.position.x < playerController.attackedEnemy.transform.position.x) {
                            petGo.transform.localScale = leftScale;
                        }
                        else petGo.transform.localScale = rightScale;
                        followPlayer = false;
                        // Each frame covers 4 × deltaTime of the remaining gap, and z becomes 0.
                        // At deltaTime 0.016 that is 6.4% per frame, so a 1-unit gap falls below
                        // 0.15 after about 29 frames.
                        if (Vector2.Distance(petGo.transform.position, petAttackTargetPos) > 0.15f) {
                            petGo.transform.position = Vector2.Lerp(petGo.transform.position, petAttackTargetPos, 4 * Time.deltaTime);

                        }
                        // Arrival sets bite, ends the dash and hands the pet back to Move by
                        // turning following on again.
                        if (Vector2.Distance(petGo.transform.position, petAttackTargetPos) < 0.15f) {
                            bite = true;
                            moveToEnemy = false;
                            followPlayer = true;
                        }

                    }

                    
                }
                else {
                    moveToEnemy = false;

                }
                
            }
            else {
                if (animator != null) {
                    // With no valid target, petGo eases back to local (0, 0) at the same 4 ×
                    // deltaTime rate and the Attack animation stops. This happens only when an
                    // animator is assigned.
                    if (Vector2.Distance(petGo.transform.localPosition, new Vector2(0, 0)) > 0.05f) {
                        petGo.transform.localPosition = Vector2.Lerp(petGo.transform.localPosition, new Vector2(0, 0), 4 * Time.deltaTime);
 
                    }
                    if (animator.GetBool("Attack")) {
                        animator.SetBool("Attack", false);
                    }
                }
               
            }
        }
    }

    /// <summary>
    /// Spends one cookie to make this pet the followed one. It stops following on the siblings,
    /// sets followPetNumber, which Update then enforces every frame, and asks the three pet scripts
    /// to save. Without cookies it shows language text 478 instead.
    /// </summary>
    public void SwitchPet() {
        if (globalControll) {
            if (globalControll.cookies > 0) {
                // The jump animation and cookie restart from zero. Update turns them off after 0.5
                // s and 1.5 s.
                switchTimer = 0;
                switchPet = true;
                if (!cookie.activeSelf) {
                    cookie.SetActive(true);
                }

                // The animator must be assigned. This call and the sibling references below are
                // used without null checks.
                animator.SetBool("Jump", true);

                if (pet_1_Script) {
                    pet_1_Script.followPlayer = false;
                }
                
                if (pet_2_Script) {
                    pet_2_Script.followPlayer = false;
                }
                
                if (pet_Arena_Script) {
                    pet_Arena_Script.followPlayer = false;
                }
                
                if (pet_3) {
                    pet_3_Script.followPlayer = false;
                }
                if (pet_Pedo_Script) {
                    pet_Pedo_Script.followPlayer = false;
                }
                // In EndBoss this pet does not start following right away. Update still sets
                // followPlayer from followPetNumber on the next frame.
                if (SceneManager.GetActiveScene().name != "EndBoss") {
                    followPlayer = true;
                }
                
                // This is the value that persists the choice across frames, because Update
                // rewrites every sibling's followPlayer from it.
                globalControll.followPetNumber = petNumber;

                globalControll.cookies--;
                // The followingPet file is rewritten with the bare pet number only if it already
                // existed when Start or Update looked.
                if (followingPet) {
                    BinaryFormatter bf = new BinaryFormatter();
                    FileStream file = File.Create(Application.persistentDataPath + "/followingPet");
                    bf.Serialize(file, petNumber);
                    file.Close();
                }

                // Each save runs in that script's own next Update, so every pet writes its current
                // look after the switch.
                pet_1_Script.save = true;
                pet_2_Script.save = true;
                pet_3_Script.save = true;
            }

            else {
                message.setMessage(languageManager.GetText(478), false, false);
            }
        }


    }
    /// <summary>
    /// Must be called every frame while newSkill is set. Each call adds deltaTime, and every 0.1 s
    /// the type advances one step through all six values, wrapping from agility to human; Update
    /// shows the matching frame sprite. After SkillPressed, the next call saves whichever type is
    /// showing and ends the roll.
    /// </summary>
    public void RandomSkill() {
        if (newSkill) {
            if (!skillPressed) {
                if (!skillImage.activeSelf) {
                    skillImage.SetActive(true);

                }
                frameSprite.enabled = true;
                frameTimer += Time.deltaTime;
                if (frameTimer > 0.1) {
                    // For example, agility (5) + 1 = 6 reaches the member count of 6 and wraps to
                    // human (0).
                    type = (TYPE)type + 1;
                    if ((int)type >= Enum.GetValues(typeof(TYPE)).Length) {
                        type = TYPE.human;
                    }
                    frameTimer = 0;
                }
            }
            else {
                // The chosen type goes into the record and to disk right away through SavePet.
                // Level text comes back on.
                petAttribute.type = type;
                SavePet();
                newSkill = false;
                petLevelText.enabled = true;
            }
        }
        
       
    }
    /// <summary>
    /// Like RandomSkill(), but after each step the type resets to human whenever it exceeds a
    /// random draw, and it then skips one excluded value. This overload does not show skillImage.
    /// </summary>
    public void RandomSkill(int excludeNumber) {
        if (newSkill) {
            if (!skillPressed) {
                
                frameSprite.enabled = true;
                frameTimer += Time.deltaTime;
                if (frameTimer > 0.1) {
                    type = (TYPE)type + 1;
                    // The draw is Random.Range(0, 5), an integer from 0 to 4. Stepping from
                    // animals (2) to damage (3) resets to human if the draw is 0, 1 or 2. Agility
                    // (5) always exceeds the draw, so it can appear only through the exclusion
                    // step from health.
                    if ((int)type > UnityEngine.Random.Range(0, Enum.GetValues(typeof(TYPE)).Length - 1)) {
                        type = TYPE.human;
                    }
                    // The exclusion is applied once and after the reset, so the next value is
                    // taken even if it is also excluded.
                    if ((int)type == excludeNumber) {
                        type = (TYPE)type + 1;
                    }
                    frameTimer = 0;
                }
            }

            else {
                petAttribute.type = type;
                SavePet();
                newSkill = false;
                petLevelText.enabled = true;
            }
        }
        
       
    }
    /// <summary>
    /// Two-exclusion variant of the stepping roll. It checks the first exclusion again after the
    /// second and wraps past agility, so the result always stays inside the enum.
    /// </summary>
    public void RandomSkill(int excludeNumber, int excludeNumber_2) {
        if (newSkill) {
            if (!skillPressed) {
                
                frameSprite.enabled = true;
                frameTimer += Time.deltaTime;
                if (frameTimer > 0.1) {
                    type = (TYPE)type + 1;
                    if ((int)type > UnityEngine.Random.Range(0, Enum.GetValues(typeof(TYPE)).Length - 1)) {
                        type = TYPE.human;
                    }
                    // For example, with exclusions 4 and 3 and a step landing on 3: the first
                    // check passes, the second bumps it to 4, and the repeated first check bumps
                    // it to 5.
                    if ((int)type == excludeNumber) {
                        type = (TYPE)type + 1;
                    }
                    if ((int)type == excludeNumber_2) {
                        type = (TYPE)type + 1;
                    }
                    if ((int)type == excludeNumber) {
                        type = (TYPE)type + 1;
                    }
                    // Bumps from agility (5) would reach 6, which wraps back to human here.
                    if ((int)type >= Enum.GetValues(typeof(TYPE)).Length) {
                        type = TYPE.human;
                    }

                    frameTimer = 0;
                }
            }

            else {
                petAttribute.type = type;
                SavePet();
                newSkill = false;
                petLevelText.enabled = true;
            }
        }
        
        
    }

    /// <summary>
    /// Called from the UI. RandomSkill notices the flag on its next call and fixes the current
    /// type.
    /// </summary>
    public void SkillPressed() {
        skillPressed = true;
    }

    /// <summary>
    /// Runs the walking side of the pet. It updates draw order, and while following it walks the
    /// transform to the player, ignoring collisions on the way and showing upgrade controls once it
    /// has stood close for 0.2 s. A pet that is not following, after the intro, walks home through
    /// MoveBack. A locking story hides all menu buttons.
    /// </summary>
    void Move() {

        if (setZOrder && entityRenderer != null) {

           
           
            // A pet higher on screen than the player draws on layers 16 to 19 and a lower one on
            // layers 22 to 25. Within each band: entity base, inner body +1, face and paws +2,
            // claws +3.
            if (transform.position.y > player.transform.position.y) {

                entityRenderer.SortingOrder = 16;
                bodyInner.sortingOrder = 17;
                pawn_1.sortingOrder = 18;
                pawn_3.sortingOrder = 18;
                mouth.sortingOrder = 18;
                leftEye.sortingOrder = 18;
                leftEyeBall.sortingOrder = 18;
                leftEyeClosed.sortingOrder = 18;
                rightEye.sortingOrder = 18;
                rightEyeBall.sortingOrder = 18;
                rightEyeClosed.sortingOrder = 18;
                nose.sortingOrder = 18;
                claws_2.sortingOrder = 19;
                claws_3.sortingOrder = 19;

            }
            else {
                entityRenderer.SortingOrder = 22;
                bodyInner.sortingOrder = 23;
                pawn_1.sortingOrder = 24;
                pawn_3.sortingOrder = 24;
                mouth.sortingOrder = 24;
                leftEye.sortingOrder = 24;
                leftEyeBall.sortingOrder = 24;
                leftEyeClosed.sortingOrder = 24;
                rightEye.sortingOrder = 24;
                rightEyeBall.sortingOrder = 24;
                rightEyeClosed.sortingOrder = 24;
                nose.sortingOrder = 24;
                claws_2.sortingOrder = 25;
                claws_3.sortingOrder = 25;


            }
        }
         
        
        
        
            // A following pet hides its switch button and becomes upgradeable once its own done
            // flag is set.
            if (followPlayer == true) {

                if (switchButton && switchButton.activeSelf) {
                    switchButton.SetActive(false);
                }
                if (petNumber == 1 && pet_1_done) {
                    upgradeUIEnabled = true;

                }
                if (petNumber == 2 && pet_2_done) {
                    upgradeUIEnabled = true;

                }
                if (petNumber == 3 && pet_3_done) {
                    upgradeUIEnabled = true;

                }
               
                // For example, with distance 1 the collider is off beyond 2.5 units. This runs
                // separately from the ignore flags below.
                if (Vector2.Distance(player.transform.position, transform.position) > distance * 2.5f) {
                    if (ownPetCollider) {
                        ownPetCollider.enabled = false;
                    }
                    
                }
                else if (ownPetCollider) {
                    ownPetCollider.enabled = true;
                }
                    // While catching up, collisions with the player and every sibling pet are
                    // ignored, so the pet can pass through them. They are restored once it is
                    // within distance.
                    if (Vector2.Distance(player.transform.position, transform.position) > distance) {

                    if (ownPetCollider) {
                        Physics2D.IgnoreCollision(ownPetCollider, playerCollider, true);
                    }

                        if (petCollider_1) {
                            Physics2D.IgnoreCollision(ownPetCollider, petCollider_1, true);

                        }
                        if (petCollider_2) {
                            Physics2D.IgnoreCollision(ownPetCollider, petCollider_2, true);

                        }
                        if (petCollider_3) {
                            Physics2D.IgnoreCollision(ownPetCollider, petCollider_3, true);

                        }
                        if (petPedoCollider) {
                            Physics2D.IgnoreCollision(ownPetCollider, petPedoCollider, true);
                        }
                        if (petArenaCollider) {
                            Physics2D.IgnoreCollision(ownPetCollider, petArenaCollider, true);
                        }
                    

                    // Moving restarts the 0.2 s delay before upgrade controls appear.
                    uiTimer = 0;


                    // Upgrade and skill controls are hidden while walking, but only for pets whose
                    // done flag is set.
                    if (upgradeButton != null && skillImage) {
                        if (upgradeButton.activeSelf ) {
                            upgradeButton.SetActive(false);
                        }
                        if (skillImage.activeSelf ) {


                            if (petNumber == 1 && pet_1_done && skillImage.activeSelf) {
                                    skillImage.SetActive(false);


                                
                            }
                            if (petNumber == 2 && pet_2_done) {
                                    if (skillImage.activeSelf) {
                                        skillImage.SetActive(false);

                                    }
                                
                            }
                            if (petNumber == 3) {
                                // Writes a fixed entry to the dev log every frame that pet 3 walks
                                // with its skill image showing.
                                devLog.AddMessage("16");
                                if (pet_3_done) {
                                if (skillImage.activeSelf) {
                                    skillImage.SetActive(false);

                                }

                            }
                            }
                        }
                    }
                    


                    // MoveTowards never overshoots and sets z to 0. For example, at speed 2 and
                    // deltaTime 0.02 the pet covers 0.04 units this frame.
                    transform.position = Vector2.MoveTowards(transform.position, player.transform.position, Time.deltaTime * speed);//Move towards player

                    animator.SetBool("walk", true);

                    // invert true gives leftScale when the player is to the left. invert false
                    // swaps the two.
                    if (invert == true) {
                        if (petGo.transform.position.x > player.transform.position.x) {
                        petGo.transform.localScale = leftScale; }
                        else {
                            petGo.transform.localScale = rightScale;
                        }
                    }
                    else {
                        if (petGo.transform.position.x > player.transform.position.x) {
                            petGo.transform.localScale = rightScale;
                        }
                        else {
                            petGo.transform.localScale = leftScale;
                        }
                    }
                
                }
                else {
                        // Within distance, collisions with siblings and the player apply again.
                        // ownPetCollider must be assigned here, since the player pair is restored
                        // without a check.
                        if (petCollider_1) {
                            Physics2D.IgnoreCollision(ownPetCollider, petCollider_1, false);

                        }
                        if (petCollider_2) {
                            Physics2D.IgnoreCollision(ownPetCollider, petCollider_2, false);

                        }
                       
                        if (petCollider_3) {
                            Physics2D.IgnoreCollision(ownPetCollider, petCollider_3, false);

                        }
                        if (petPedoCollider) {
                            Physics2D.IgnoreCollision(ownPetCollider, petPedoCollider, false);
                        }
                        if (petArenaCollider) {
                            Physics2D.IgnoreCollision(ownPetCollider, petArenaCollider, false);
                        }
                        Physics2D.IgnoreCollision(ownPetCollider, playerCollider, false);
                    
                    // uiTimer counts up while the pet stays close. After 0.2 s, and only if
                    // upgradeUIEnabled, the upgrade button and skill image are shown.
                    uiTimer += Time.deltaTime;
                if (uiTimer > 0.2f && (bool)upgradeButton && skillImage && upgradeUIEnabled) {
                    if (!upgradeButton.activeSelf) {
                        upgradeButton.SetActive(true);
                    }
                    if (!skillImage.activeSelf) {
                        skillImage.SetActive(true);

                    }
                }

                    animator.SetBool("walk", false);
                
                }

               
            }
            else if (petIntroDone) {

            // A pet that is not following walks home only after the intro. Pets 1 and 2 go once
            // either pet_1_done or pet_2_done is set, pet 3 only with pet_3_done. Any other number
            // just gets its collider back.
            if (petNumber == 1) {
                if (pet_1_done) {
                    MoveBack();

                }
                else if (pet_2_done) {
                    MoveBack();
                }
            }
            else if (petNumber == 2) {
                if (pet_1_done) {
                    MoveBack();

                }
                else if (pet_2_done) {
                    MoveBack();
                }
            }

            else if (petNumber == 3) {
                if (pet_3_done) {
                    MoveBack();
                }
            }
            else {
                if (ownPetCollider) {
                    ownPetCollider.enabled = true;
                }
            }

            
           


            }
            // While a story locks the player, every menu control of this pet is hidden, and this
            // runs whether or not the pet is following. upgradeButton and switchButton must be
            // assigned, since they are used unchecked here.
            if (storyTeller && storyTeller.lockPlayer) {
               
                    if (upgradeButton.activeSelf) {
                        upgradeButton.SetActive(false);
                    }
                    if (skillImage.activeSelf) {
                        if (petNumber == 1 && pet_1_done) {
                            if (skillImage.activeSelf) {
                                skillImage.SetActive(false);

                            }

                        }
                        if (petNumber == 2 && pet_2_done) {
                            if (skillImage.activeSelf) {
                                skillImage.SetActive(false);

                            }

                        }
                        if (petNumber == 3 && pet_3_done) {
                            if (skillImage.activeSelf) {
                                skillImage.SetActive(false);

                            }
                        }
                    }
                
                if (switchButton.activeSelf) {
                    switchButton.SetActive(false);
                }

            }

        
    }

    /// <summary>
    /// In NewMain only, walks the transform back to its home point. It shows the switch and skill
    /// controls and disables upgrades, which Move can only set again while following. Far from home
    /// the collider stays off; near home collisions return and walking stops.
    /// </summary>
    void MoveBack() {
        if (SceneManager.GetActiveScene().name == "NewMain") {
            // The same fixed coordinates as in Start and Update. A pet without a flag keeps the
            // home it took in Start.
            if (pet_1) {
                startPos = new Vector3(-51.082f, 0.873f, 0);
            }
            else if (pet_2) {
                startPos = new Vector3(-52.66f, 0.47f, 0);
            }
            else if (pet_3) {
                startPos = new Vector3(-53.12f, -0.66f, 0);
            }

        if (!skillImage.activeSelf) {
            skillImage.SetActive(true);

        }
        if (!switchButton.activeSelf) {
            switchButton.SetActive(true);
        }

        upgradeUIEnabled = false;
        // 0.3 units is the arrival radius. Inside it the pet stops, outside it keeps walking.
        if (Vector2.Distance(startPos, transform.position) > 0.3f) {
            ownPetCollider.enabled = false;
            uiTimer = 0;
            if (upgradeButton != null && skillImage && upgradeButton.activeSelf ) {
                upgradeButton.SetActive(false);
            }

            // The transform, not petGo, moves here, at speed units per second with z set to 0.
            transform.position = Vector2.MoveTowards(transform.position, startPos, Time.deltaTime * speed);//Move towards start position
            

                animator.SetBool("walk", true);

                if (invert == true) {
                    if (petGo.transform.position.x > startPos.x) {
                        petGo.transform.localScale = leftScale;
                    }
                    else {
                        petGo.transform.localScale = rightScale;
                    }
                }
                else {
                    if (petGo.transform.position.x > startPos.x) {
                        petGo.transform.localScale = rightScale;
                    }
                    else {
                        petGo.transform.localScale = leftScale;
                    }
                }

            }
            else {
            // Home reached: the collider and all collision pairs are restored. This mirrors Move's
            // close-range branch.
            ownPetCollider.enabled = true;

            if (petCollider_1) {
                    Physics2D.IgnoreCollision(ownPetCollider, petCollider_1, false);

                }
                if (petCollider_2) {
                    Physics2D.IgnoreCollision(ownPetCollider, petCollider_2, false);

                }

                if (petCollider_3) {
                    Physics2D.IgnoreCollision(ownPetCollider, petCollider_3, false);

                }
                if (petPedoCollider) {
                    Physics2D.IgnoreCollision(ownPetCollider, petPedoCollider, false);
                }
                if (petArenaCollider) {
                    Physics2D.IgnoreCollision(ownPetCollider, petArenaCollider, false);
                }
                Physics2D.IgnoreCollision(ownPetCollider, playerCollider, false);

                animator.SetBool("walk", false);
            }

            // The upgrade button stays hidden every frame the pet is at home.
            if (upgradeButton != null && upgradeButton.activeSelf) {
                upgradeButton.SetActive(false);
            }
        }
     
    }

    /// <summary>
    /// Applies a saved look from pet_N.xml. In NewMain each pet object reads its own number's file.
    /// In Dungeon, Arena, FatBoss, CowLevel and EndBoss it reads the file of the followed pet, and
    /// only if that pet's done flag is set. When no file applies, the object turns itself off,
    /// apart from two named menu pets in NewMain.
    /// </summary>
    void Load()
    {
        if (SceneManager.GetActiveScene().name == "NewMain") {

            //Load at main scene
            if (petNumber == 1) {
                // pet_1.xml holds BinaryFormatter output written by SavePet, whatever its
                // extension suggests.
                if (File.Exists(Application.persistentDataPath + "/pet_1.xml")) {
                    BinaryFormatter bf = new BinaryFormatter();
                    FileStream file = File.Open(Application.persistentDataPath + "/pet_1.xml", FileMode.Open);
                    // The deserialized object replaces petAttribute entirely, including the colour
                    // arrays Start created.
                    petAttribute = (PetAttribute)bf.Deserialize(file);
                    file.Close();
                    if (!petAnimGo.activeSelf) {
                        petAnimGo.SetActive(true);

                    }
                    // Frame and level text appear only when petDone exists. For pet 2 the check is
                    // pet_2_Done, and pet 3 always shows them.
                    if (File.Exists(Application.persistentDataPath + "/petDone")) {
                        frame.enabled = true;


                        petLevelText.enabled = true;
                    }
                    petLevelText.text = "+" + petAttribute.level.ToString();
                    // Stored indexes go straight into the part arrays. An index at or above an
                    // array's current length throws here and stops the rest of Load.
                    body.sprite = bodyParts[petAttribute.bodySpriteNumber];
                    mouth.sprite = mouthParts[petAttribute.mouthSpriteNumber];
                    leftEyeBall.sprite = eyeParts[petAttribute.leftEyeBallSpriteNumber];
                    rightEyeBall.sprite = eyeParts[petAttribute.rightEyeBallSpriteNumber];
                    leftEar.sprite = leftEarParts[petAttribute.leftEarSpriteNumber];
                    rightEar.sprite = rightEarParts[petAttribute.rightEarSpriteNumber];
                    nose.sprite = noseParts[petAttribute.noseSpriteNumber];
                    tail.sprite = tailParts[petAttribute.tail_2SpriteNumber];
                    hair.sprite = hairParts[petAttribute.hairSpriteNumber];


                    // Rebuilds each Color from r, g, b, a in the order SavePet wrote them, reusing
                    // the scratch color field.
                    color.r = petAttribute.color_1[0];
                    color.g = petAttribute.color_1[1];
                    color.b = petAttribute.color_1[2];
                    color.a = petAttribute.color_1[3];
                    body.color = color;
                    leftEyeClosed.color = color;
                    rightEyeClosed.color = color;
                    // Fur copies the body colour, since no colour of its own is saved.
                    bodyFlur.color = body.color;
                    pawn_1.color = color;
                    pawn_2.color = color;
                    pawn_3.color = color;
                    tail.color = color;
                    tail_2.color = color;
                    rightEar.color = color;
                    leftEar.color = color;
                    color.r = petAttribute.color_2[0];
                    color.g = petAttribute.color_2[1];
                    color.b = petAttribute.color_2[2];
                    color.a = petAttribute.color_2[3];
                    bodyInner.color = color;
                    color.r = petAttribute.color_3[0];
                    color.g = petAttribute.color_3[1];
                    color.b = petAttribute.color_3[2];
                    color.a = petAttribute.color_3[3];
                    hair.color = color;
                    color.r = petAttribute.color_4[0];
                    color.g = petAttribute.color_4[1];
                    color.b = petAttribute.color_4[2];
                    color.a = petAttribute.color_4[3];
                    nose.color = color;
                    color.r = petAttribute.color_5[0];
                    color.g = petAttribute.color_5[1];
                    color.b = petAttribute.color_5[2];
                    color.a = petAttribute.color_5[3];
                    leftEyeBall.color = color;
                    rightEyeBall.color = color;

                    // The saved type replaces the inspector type, so AttackEnemy and Update's
                    // frame mapping follow the save.
                    type = petAttribute.type;
                    if (petAttribute.type == TYPE.agility || petAttribute.type == TYPE.agility) {
                        frame.sprite = agility;

                    }
                    else if (petAttribute.type == TYPE.animals || petAttribute.type == TYPE.animals) {
                        frame.sprite = animals;

                    }
                    else if (petAttribute.type == TYPE.damage || petAttribute.type == TYPE.damage) {
                        frame.sprite = damage;

                    }
                    else if (petAttribute.type == TYPE.monster || petAttribute.type == TYPE.monster) {
                        frame.sprite = monsters;

                    }
                    else if (petAttribute.type == TYPE.human || petAttribute.type == TYPE.human) {
                        frame.sprite = humans;

                    }
                    else if (petAttribute.type == TYPE.health || petAttribute.type == TYPE.health) {
                        frame.sprite = health;

                    }
                   

                }
                else {
                    // Pet 1 with no save file disappears from NewMain.
                    if (gameObject.activeSelf) {

                        gameObject.SetActive(false);

                    }
                }
            }
            // Same steps for pet 2. The frame and level text depend on pet_2_Done.
            if (petNumber == 2) {
                if (File.Exists(Application.persistentDataPath + "/pet_2.xml")) {
                    BinaryFormatter bf = new BinaryFormatter();
                    FileStream file = File.Open(Application.persistentDataPath + "/pet_2.xml", FileMode.Open);
                    petAttribute = (PetAttribute)bf.Deserialize(file);
                    file.Close();
                    if (!petAnimGo.activeSelf) {
                        petAnimGo.SetActive(true);

                    }
                    if (File.Exists(Application.persistentDataPath + "/pet_2_Done")) {
                        frame.enabled = true;


                        petLevelText.enabled = true;
                    }
                    petLevelText.text = "+" + petAttribute.level.ToString();
                    body.sprite = bodyParts[petAttribute.bodySpriteNumber];
                    mouth.sprite = mouthParts[petAttribute.mouthSpriteNumber];
                    leftEyeBall.sprite = eyeParts[petAttribute.leftEyeBallSpriteNumber];
                    rightEyeBall.sprite = eyeParts[petAttribute.rightEyeBallSpriteNumber];
                    leftEar.sprite = leftEarParts[petAttribute.leftEarSpriteNumber];
                    rightEar.sprite = rightEarParts[petAttribute.rightEarSpriteNumber];
                    nose.sprite = noseParts[petAttribute.noseSpriteNumber];
                    tail.sprite = tailParts[petAttribute.tail_2SpriteNumber];
                    hair.sprite = hairParts[petAttribute.hairSpriteNumber];


                    color.r = petAttribute.color_1[0];
                    color.g = petAttribute.color_1[1];
                    color.b = petAttribute.color_1[2];
                    color.a = petAttribute.color_1[3];
                    body.color = color;
                    leftEyeClosed.color = color;
                    rightEyeClosed.color = color;
                    bodyFlur.color = body.color;
                    pawn_1.color = color;
                    pawn_2.color = color;
                    pawn_3.color = color;
                    tail.color = color;
                    tail_2.color = color;
                    rightEar.color = color;
                    leftEar.color = color;
                    color.r = petAttribute.color_2[0];
                    color.g = petAttribute.color_2[1];
                    color.b = petAttribute.color_2[2];
                    color.a = petAttribute.color_2[3];
                    bodyInner.color = color;
                    color.r = petAttribute.color_3[0];
                    color.g = petAttribute.color_3[1];
                    color.b = petAttribute.color_3[2];
                    color.a = petAttribute.color_3[3];
                    hair.color = color;
                    color.r = petAttribute.color_4[0];
                    color.g = petAttribute.color_4[1];
                    color.b = petAttribute.color_4[2];
                    color.a = petAttribute.color_4[3];
                    nose.color = color;
                    color.r = petAttribute.color_5[0];
                    color.g = petAttribute.color_5[1];
                    color.b = petAttribute.color_5[2];
                    color.a = petAttribute.color_5[3];
                    leftEyeBall.color = color;
                    rightEyeBall.color = color;

                    type = petAttribute.type;
                    if (petAttribute.type == TYPE.agility || petAttribute.type == TYPE.agility) {
                        frame.sprite = agility;

                    }
                    else if (petAttribute.type == TYPE.animals || petAttribute.type == TYPE.animals) {
                        frame.sprite = animals;

                    }
                    else if (petAttribute.type == TYPE.damage || petAttribute.type == TYPE.damage) {
                        frame.sprite = damage;

                    }
                    else if (petAttribute.type == TYPE.monster || petAttribute.type == TYPE.monster) {
                        frame.sprite = monsters;

                    }
                    else if (petAttribute.type == TYPE.human || petAttribute.type == TYPE.human) {
                        frame.sprite = humans;

                    }
                    else if (petAttribute.type == TYPE.health || petAttribute.type == TYPE.health) {
                        frame.sprite = health;

                    }

                }
                
                else {
                    // The reward menu pet stays active without a save file, so it can still be
                    // shown and offered.
                    if (name != "Pet Menu_2_Reward" && gameObject.activeSelf) {

                        gameObject.SetActive(false);

                    }
                }
            }
            // Pet 3 shows the frame and level text whenever its save file exists, with no
            // done-file check.
            if (petNumber == 3) {
                if (File.Exists(Application.persistentDataPath + "/pet_3.xml")) {
                    BinaryFormatter bf = new BinaryFormatter();
                    FileStream file = File.Open(Application.persistentDataPath + "/pet_3.xml", FileMode.Open);
                    petAttribute = (PetAttribute)bf.Deserialize(file);
                    file.Close();
                    if (!petAnimGo.activeSelf) {
                        petAnimGo.SetActive(true);

                    }

                    frame.enabled = true;


                    petLevelText.enabled = true;

                    petLevelText.text = "+" + petAttribute.level.ToString();
                    body.sprite = bodyParts[petAttribute.bodySpriteNumber];
                    mouth.sprite = mouthParts[petAttribute.mouthSpriteNumber];
                    leftEyeBall.sprite = eyeParts[petAttribute.leftEyeBallSpriteNumber];
                    rightEyeBall.sprite = eyeParts[petAttribute.rightEyeBallSpriteNumber];
                    leftEar.sprite = leftEarParts[petAttribute.leftEarSpriteNumber];
                    rightEar.sprite = rightEarParts[petAttribute.rightEarSpriteNumber];
                    nose.sprite = noseParts[petAttribute.noseSpriteNumber];
                    tail.sprite = tailParts[petAttribute.tail_2SpriteNumber];
                    hair.sprite = hairParts[petAttribute.hairSpriteNumber];


                    color.r = petAttribute.color_1[0];
                    color.g = petAttribute.color_1[1];
                    color.b = petAttribute.color_1[2];
                    color.a = petAttribute.color_1[3];
                    body.color = color;
                    leftEyeClosed.color = color;
                    rightEyeClosed.color = color;
                    bodyFlur.color = body.color;
                    pawn_1.color = color;
                    pawn_2.color = color;
                    pawn_3.color = color;
                    tail.color = color;
                    tail_2.color = color;
                    rightEar.color = color;
                    leftEar.color = color;
                    color.r = petAttribute.color_2[0];
                    color.g = petAttribute.color_2[1];
                    color.b = petAttribute.color_2[2];
                    color.a = petAttribute.color_2[3];
                    bodyInner.color = color;
                    color.r = petAttribute.color_3[0];
                    color.g = petAttribute.color_3[1];
                    color.b = petAttribute.color_3[2];
                    color.a = petAttribute.color_3[3];
                    hair.color = color;
                    color.r = petAttribute.color_4[0];
                    color.g = petAttribute.color_4[1];
                    color.b = petAttribute.color_4[2];
                    color.a = petAttribute.color_4[3];
                    nose.color = color;
                    color.r = petAttribute.color_5[0];
                    color.g = petAttribute.color_5[1];
                    color.b = petAttribute.color_5[2];
                    color.a = petAttribute.color_5[3];
                    leftEyeBall.color = color;
                    rightEyeBall.color = color;

                    type = petAttribute.type;
                    if (petAttribute.type == TYPE.agility || petAttribute.type == TYPE.agility) {
                        frame.sprite = agility;

                    }
                    else if (petAttribute.type == TYPE.animals || petAttribute.type == TYPE.animals) {
                        frame.sprite = animals;

                    }
                    else if (petAttribute.type == TYPE.damage || petAttribute.type == TYPE.damage) {
                        frame.sprite = damage;

                    }
                    else if (petAttribute.type == TYPE.monster || petAttribute.type == TYPE.monster) {
                        frame.sprite = monsters;

                    }
                    else if (petAttribute.type == TYPE.human || petAttribute.type == TYPE.human) {
                        frame.sprite = humans;

                    }
                    else if (petAttribute.type == TYPE.health || petAttribute.type == TYPE.health) {
                        frame.sprite = health;

                    }

                }
                else {
                    // The pedo menu pet likewise stays active without pet_3.xml.
                    if (name != "Pet Menu_3_Pedo" && gameObject.activeSelf) {

                        gameObject.SetActive(false);

                    }
                }
            }

        }
        else if (SceneManager.GetActiveScene().name == "Dungeon"|| SceneManager.GetActiveScene().name == "Arena"
            || SceneManager.GetActiveScene().name == "FatBoss" || SceneManager.GetActiveScene().name == "CowLevel" || SceneManager.GetActiveScene().name == "EndBoss") {

            //Load at dungeon
            if (SceneManager.GetActiveScene().name != "Pet" && globalControll) {

                // In fight scenes petNumber already equals followPetNumber after Start, so at most
                // one of these three branches loads. If none does, or GlobalControll is missing,
                // the object stays as it is unless the else below turns it off.
                if (File.Exists(Application.persistentDataPath + "/pet_1.xml") && pet_1_done && globalControll.followPetNumber == 1) {
                    BinaryFormatter bf = new BinaryFormatter();
                    FileStream file = File.Open(Application.persistentDataPath + "/pet_1.xml", FileMode.Open);
                    petAttribute = (PetAttribute)bf.Deserialize(file);
                    file.Close();
                    if (!petAnimGo.activeSelf) {
                        petAnimGo.SetActive(true);

                    }
                    petLevelText.text = "+" + petAttribute.level.ToString();
                    body.sprite = bodyParts[petAttribute.bodySpriteNumber];
                    mouth.sprite = mouthParts[petAttribute.mouthSpriteNumber];
                    leftEyeBall.sprite = eyeParts[petAttribute.leftEyeBallSpriteNumber];
                    rightEyeBall.sprite = eyeParts[petAttribute.rightEyeBallSpriteNumber];
                    leftEar.sprite = leftEarParts[petAttribute.leftEarSpriteNumber];
                    rightEar.sprite = rightEarParts[petAttribute.rightEarSpriteNumber];
                    nose.sprite = noseParts[petAttribute.noseSpriteNumber];
                    tail.sprite = tailParts[petAttribute.tail_2SpriteNumber];
                    hair.sprite = hairParts[petAttribute.hairSpriteNumber];


                    color.r = petAttribute.color_1[0];
                    color.g = petAttribute.color_1[1];
                    color.b = petAttribute.color_1[2];
                    color.a = petAttribute.color_1[3];
                    body.color = color;
                    leftEyeClosed.color = color;
                    rightEyeClosed.color = color;
                    bodyFlur.color = body.color;
                    pawn_1.color = color;
                    pawn_2.color = color;
                    pawn_3.color = color;
                    tail.color = color;
                    tail_2.color = color;
                    rightEar.color = color;
                    leftEar.color = color;
                    color.r = petAttribute.color_2[0];
                    color.g = petAttribute.color_2[1];
                    color.b = petAttribute.color_2[2];
                    color.a = petAttribute.color_2[3];
                    bodyInner.color = color;
                    color.r = petAttribute.color_3[0];
                    color.g = petAttribute.color_3[1];
                    color.b = petAttribute.color_3[2];
                    color.a = petAttribute.color_3[3];
                    hair.color = color;
                    color.r = petAttribute.color_4[0];
                    color.g = petAttribute.color_4[1];
                    color.b = petAttribute.color_4[2];
                    color.a = petAttribute.color_4[3];
                    nose.color = color;
                    color.r = petAttribute.color_5[0];
                    color.g = petAttribute.color_5[1];
                    color.b = petAttribute.color_5[2];
                    color.a = petAttribute.color_5[3];
                    leftEyeBall.color = color;
                    rightEyeBall.color = color;

                    type = petAttribute.type;
                    if (petAttribute.type == TYPE.agility) {
                        frame.sprite = agility;

                    }
                    else if (petAttribute.type == TYPE.animals) {
                        frame.sprite = animals;

                    }
                    else if (petAttribute.type == TYPE.damage) {
                        frame.sprite = damage;

                    }
                    else if (petAttribute.type == TYPE.monster) {
                        frame.sprite = monsters;

                    }
                    else if (petAttribute.type == TYPE.human ) {
                        frame.sprite = humans;

                    }
                    else if (petAttribute.type == TYPE.health) {
                        frame.sprite = health;

                    }


                }
                else if (File.Exists(Application.persistentDataPath + "/pet_2.xml") && pet_2_done && globalControll.followPetNumber == 2) {
                    BinaryFormatter bf = new BinaryFormatter();
                    FileStream file = File.Open(Application.persistentDataPath + "/pet_2.xml", FileMode.Open);
                    petAttribute = (PetAttribute)bf.Deserialize(file);
                    file.Close();
                    if (!petAnimGo.activeSelf) {
                        petAnimGo.SetActive(true);

                    }
                    petLevelText.text = "+" + petAttribute.level.ToString();
                    body.sprite = bodyParts[petAttribute.bodySpriteNumber];
                    mouth.sprite = mouthParts[petAttribute.mouthSpriteNumber];
                    leftEyeBall.sprite = eyeParts[petAttribute.leftEyeBallSpriteNumber];
                    rightEyeBall.sprite = eyeParts[petAttribute.rightEyeBallSpriteNumber];
                    leftEar.sprite = leftEarParts[petAttribute.leftEarSpriteNumber];
                    rightEar.sprite = rightEarParts[petAttribute.rightEarSpriteNumber];
                    nose.sprite = noseParts[petAttribute.noseSpriteNumber];
                    tail.sprite = tailParts[petAttribute.tail_2SpriteNumber];
                    hair.sprite = hairParts[petAttribute.hairSpriteNumber];


                    color.r = petAttribute.color_1[0];
                    color.g = petAttribute.color_1[1];
                    color.b = petAttribute.color_1[2];
                    color.a = petAttribute.color_1[3];
                    body.color = color;
                    leftEyeClosed.color = color;
                    rightEyeClosed.color = color;
                    bodyFlur.color = body.color;
                    pawn_1.color = color;
                    pawn_2.color = color;
                    pawn_3.color = color;
                    tail.color = color;
                    tail_2.color = color;
                    rightEar.color = color;
                    leftEar.color = color;
                    color.r = petAttribute.color_2[0];
                    color.g = petAttribute.color_2[1];
                    color.b = petAttribute.color_2[2];
                    color.a = petAttribute.color_2[3];
                    bodyInner.color = color;
                    color.r = petAttribute.color_3[0];
                    color.g = petAttribute.color_3[1];
                    color.b = petAttribute.color_3[2];
                    color.a = petAttribute.color_3[3];
                    hair.color = color;
                    color.r = petAttribute.color_4[0];
                    color.g = petAttribute.color_4[1];
                    color.b = petAttribute.color_4[2];
                    color.a = petAttribute.color_4[3];
                    nose.color = color;
                    color.r = petAttribute.color_5[0];
                    color.g = petAttribute.color_5[1];
                    color.b = petAttribute.color_5[2];
                    color.a = petAttribute.color_5[3];
                    leftEyeBall.color = color;
                    rightEyeBall.color = color;

                    type = petAttribute.type;
                    if (petAttribute.type == TYPE.agility) {
                        frame.sprite = agility;

                    }
                    else if (petAttribute.type == TYPE.animals) {
                        frame.sprite = animals;

                    }
                    else if (petAttribute.type == TYPE.damage) {
                        frame.sprite = damage;

                    }
                    else if (petAttribute.type == TYPE.monster) {
                        frame.sprite = monsters;

                    }
                    else if (petAttribute.type == TYPE.human) {
                        frame.sprite = humans;

                    }
                    else if (petAttribute.type == TYPE.health) {
                        frame.sprite = health;

                    }

                }
                else if (File.Exists(Application.persistentDataPath + "/pet_3.xml") && pet_3_done && globalControll.followPetNumber == 3) {
                    BinaryFormatter bf = new BinaryFormatter();
                    FileStream file = File.Open(Application.persistentDataPath + "/pet_3.xml", FileMode.Open);
                    petAttribute = (PetAttribute)bf.Deserialize(file);
                    file.Close();
                    if (!petAnimGo.activeSelf) {
                        petAnimGo.SetActive(true);

                    }
                    petLevelText.text = "+" + petAttribute.level.ToString();
                    body.sprite = bodyParts[petAttribute.bodySpriteNumber];
                    mouth.sprite = mouthParts[petAttribute.mouthSpriteNumber];
                    leftEyeBall.sprite = eyeParts[petAttribute.leftEyeBallSpriteNumber];
                    rightEyeBall.sprite = eyeParts[petAttribute.rightEyeBallSpriteNumber];
                    leftEar.sprite = leftEarParts[petAttribute.leftEarSpriteNumber];
                    rightEar.sprite = rightEarParts[petAttribute.rightEarSpriteNumber];
                    nose.sprite = noseParts[petAttribute.noseSpriteNumber];
                    tail.sprite = tailParts[petAttribute.tail_2SpriteNumber];
                    hair.sprite = hairParts[petAttribute.hairSpriteNumber];


                    color.r = petAttribute.color_1[0];
                    color.g = petAttribute.color_1[1];
                    color.b = petAttribute.color_1[2];
                    color.a = petAttribute.color_1[3];
                    body.color = color;
                    leftEyeClosed.color = color;
                    rightEyeClosed.color = color;
                    bodyFlur.color = body.color;
                    pawn_1.color = color;
                    pawn_2.color = color;
                    pawn_3.color = color;
                    tail.color = color;
                    tail_2.color = color;
                    rightEar.color = color;
                    leftEar.color = color;
                    color.r = petAttribute.color_2[0];
                    color.g = petAttribute.color_2[1];
                    color.b = petAttribute.color_2[2];
                    color.a = petAttribute.color_2[3];
                    bodyInner.color = color;
                    color.r = petAttribute.color_3[0];
                    color.g = petAttribute.color_3[1];
                    color.b = petAttribute.color_3[2];
                    color.a = petAttribute.color_3[3];
                    hair.color = color;
                    color.r = petAttribute.color_4[0];
                    color.g = petAttribute.color_4[1];
                    color.b = petAttribute.color_4[2];
                    color.a = petAttribute.color_4[3];
                    nose.color = color;
                    color.r = petAttribute.color_5[0];
                    color.g = petAttribute.color_5[1];
                    color.b = petAttribute.color_5[2];
                    color.a = petAttribute.color_5[3];
                    leftEyeBall.color = color;
                    rightEyeBall.color = color;

                    type = petAttribute.type;
                    if (petAttribute.type == TYPE.agility) {
                        frame.sprite = agility;

                    }
                    else if (petAttribute.type == TYPE.animals) {
                        frame.sprite = animals;

                    }
                    else if (petAttribute.type == TYPE.damage) {
                        frame.sprite = damage;

                    }
                    else if (petAttribute.type == TYPE.monster) {
                        frame.sprite = monsters;

                    }
                    else if (petAttribute.type == TYPE.human) {
                        frame.sprite = humans;

                    }
                    else if (petAttribute.type == TYPE.health) {
                        frame.sprite = health;

                    }

                }
                else {
                    // The followed pet has no save or is not done, so the fight-scene pet object
                    // hides itself.
                    if (gameObject.activeSelf) {

                        gameObject.SetActive(false);

                    }
                }
            }
        }
       
    }

    /// <summary>
    /// Writes the current look to disk. For each part it finds the index of the array entry whose
    /// sprite name equals the renderer's sprite name, copies five colours and the type, and
    /// serializes petAttribute to pet_1.xml, pet_2.xml or pet_3.xml depending on which pet flags
    /// are set. An object with none of the three flags writes nothing.
    /// </summary>
    public void SavePet() {
      
            if (pet_1) {
                //find sprite number and save to database
                for (int i = 0; i < bodyParts.Length; i++) {
                    // The loop does not stop at the first match, so with duplicate names the last
                    // matching index is saved. With no match, the field keeps its previous value.
                    if (bodyParts[i].name == body.sprite.name) {
                        petAttribute.bodySpriteNumber = i;
                    }
                }

                for (int i = 0; i < mouthParts.Length; i++) {
                    if (mouthParts[i].name == mouth.sprite.name) {
                        petAttribute.mouthSpriteNumber = i;
                    }
                }
                for (int i = 0; i < eyeParts.Length; i++) {
                    // Only the left eyeball is looked up, and its index is stored for both eyes.
                    if (eyeParts[i].name == leftEyeBall.sprite.name) {
                        petAttribute.leftEyeBallSpriteNumber = i;
                        petAttribute.rightEyeBallSpriteNumber = i;
                    }
                }
                for (int i = 0; i < leftEarParts.Length; i++) {
                    if (leftEarParts[i].name == leftEar.sprite.name) {
                        petAttribute.leftEarSpriteNumber = i;
                    }
                }
                for (int i = 0; i < rightEarParts.Length; i++) {
                    if (rightEarParts[i].name == rightEar.sprite.name) {
                        petAttribute.rightEarSpriteNumber = i;
                    }
                }
            for (int i = 0; i < noseParts.Length; i++) {
                    if (noseParts[i].name == nose.sprite.name) {
                        petAttribute.noseSpriteNumber = i;
                    }
                }

                for (int i = 0; i < tailParts.Length; i++) {
                    if (tailParts[i].name == tail.sprite.name) {
                        petAttribute.tail_2SpriteNumber = i;
                    }
                }
                for (int i = 0; i < hairParts.Length; i++) {
                    if (hairParts[i].name == hair.sprite.name) {
                        petAttribute.hairSpriteNumber = i;
                    }
                }

                // Colours come from one representative renderer per group: body, bodyInner, hair,
                // nose and leftEyeBall. Load fans each one out to the whole group again.
                petAttribute.color_1[0] = body.color.r;
                petAttribute.color_1[1] = body.color.g;
                petAttribute.color_1[2] = body.color.b;
                petAttribute.color_1[3] = body.color.a;
                petAttribute.color_2[0] = bodyInner.color.r;
                petAttribute.color_2[1] = bodyInner.color.g;
                petAttribute.color_2[2] = bodyInner.color.b;
                petAttribute.color_2[3] = bodyInner.color.a;
                petAttribute.color_3[0] = hair.color.r;
                petAttribute.color_3[1] = hair.color.g;
                petAttribute.color_3[2] = hair.color.b;
                petAttribute.color_3[3] = hair.color.a;
                petAttribute.color_4[0] = nose.color.r;
                petAttribute.color_4[1] = nose.color.g;
                petAttribute.color_4[2] = nose.color.b;
                petAttribute.color_4[3] = nose.color.a;
                petAttribute.color_5[0] = leftEyeBall.color.r;
                petAttribute.color_5[1] = leftEyeBall.color.g;
                petAttribute.color_5[2] = leftEyeBall.color.b;
                petAttribute.color_5[3] = leftEyeBall.color.a;
                petAttribute.type = type;

                BinaryFormatter bf = new BinaryFormatter();
                // File.Create replaces any existing pet_1.xml, so each save writes a complete new
                // file.
                FileStream file = File.Create(Application.persistentDataPath + "/pet_1.xml");
                bf.Serialize(file, petAttribute);
                file.Close();
            }

            if (pet_2) {
                //find sprite number and save to database
                for (int i = 0; i < bodyParts.Length; i++) {
                    if (bodyParts[i].name == body.sprite.name) {
                        petAttribute.bodySpriteNumber = i;
                    }
                }

                for (int i = 0; i < mouthParts.Length; i++) {
                    if (mouthParts[i].name == mouth.sprite.name) {
                        petAttribute.mouthSpriteNumber = i;
                    }
                }
                for (int i = 0; i < eyeParts.Length; i++) {
                    if (eyeParts[i].name == leftEyeBall.sprite.name) {
                        petAttribute.leftEyeBallSpriteNumber = i;
                        petAttribute.rightEyeBallSpriteNumber = i;
                    }
                }
                for (int i = 0; i < leftEarParts.Length; i++) {
                    if (leftEarParts[i].name == leftEar.sprite.name) {
                        petAttribute.leftEarSpriteNumber = i;
                    }
                }
                for (int i = 0; i < rightEarParts.Length; i++) {
                    if (rightEarParts[i].name == rightEar.sprite.name) {
                        petAttribute.rightEarSpriteNumber = i;
                    }
                }
                for (int i = 0; i < noseParts.Length; i++) {
                    if (noseParts[i].name == nose.sprite.name) {
                        petAttribute.noseSpriteNumber = i;
                    }
                }

                for (int i = 0; i < tailParts.Length; i++) {
                    if (tailParts[i].name == tail.sprite.name) {
                        petAttribute.tail_2SpriteNumber = i;
                    }
                }
                for (int i = 0; i < hairParts.Length; i++) {
                    if (hairParts[i].name == hair.sprite.name) {
                        petAttribute.hairSpriteNumber = i;
                    }
                }

                petAttribute.color_1[0] = body.color.r;
                petAttribute.color_1[1] = body.color.g;
                petAttribute.color_1[2] = body.color.b;
                petAttribute.color_1[3] = body.color.a;
                petAttribute.color_2[0] = bodyInner.color.r;
                petAttribute.color_2[1] = bodyInner.color.g;
                petAttribute.color_2[2] = bodyInner.color.b;
                petAttribute.color_2[3] = bodyInner.color.a;
                petAttribute.color_3[0] = hair.color.r;
                petAttribute.color_3[1] = hair.color.g;
                petAttribute.color_3[2] = hair.color.b;
                petAttribute.color_3[3] = hair.color.a;
                petAttribute.color_4[0] = nose.color.r;
                petAttribute.color_4[1] = nose.color.g;
                petAttribute.color_4[2] = nose.color.b;
                petAttribute.color_4[3] = nose.color.a;
                petAttribute.color_5[0] = leftEyeBall.color.r;
                petAttribute.color_5[1] = leftEyeBall.color.g;
                petAttribute.color_5[2] = leftEyeBall.color.b;
                petAttribute.color_5[3] = leftEyeBall.color.a;
                petAttribute.type = type;

                // Pet 2 deletes its old file before creating it again. The result is the same full
                // rewrite.
                if (File.Exists(Application.persistentDataPath + "/pet_2.xml")) {
                    File.Delete(Application.persistentDataPath + "/pet_2.xml");
                }
                BinaryFormatter bf = new BinaryFormatter();
                FileStream file = File.Create(Application.persistentDataPath + "/pet_2.xml");
                bf.Serialize(file, petAttribute);
                file.Close();
            }
            if (pet_3) {
                //find sprite number and save to database
                for (int i = 0; i < bodyParts.Length; i++) {
                    if (bodyParts[i].name == body.sprite.name) {
                        petAttribute.bodySpriteNumber = i;
                    }
                }

                for (int i = 0; i < mouthParts.Length; i++) {
                    if (mouthParts[i].name == mouth.sprite.name) {
                        petAttribute.mouthSpriteNumber = i;
                    }
                }
                for (int i = 0; i < eyeParts.Length; i++) {
                    if (eyeParts[i].name == leftEyeBall.sprite.name) {
                        petAttribute.leftEyeBallSpriteNumber = i;
                        petAttribute.rightEyeBallSpriteNumber = i;
                    }
                }
                for (int i = 0; i < leftEarParts.Length; i++) {
                    if (leftEarParts[i].name == leftEar.sprite.name) {
                        petAttribute.leftEarSpriteNumber = i;
                    }
                }
                for (int i = 0; i < rightEarParts.Length; i++) {
                    if (rightEarParts[i].name == rightEar.sprite.name) {
                        petAttribute.rightEarSpriteNumber = i;
                    }
                }
                for (int i = 0; i < noseParts.Length; i++) {
                    if (noseParts[i].name == nose.sprite.name) {
                        petAttribute.noseSpriteNumber = i;
                    }
                }

                for (int i = 0; i < tailParts.Length; i++) {
                    if (tailParts[i].name == tail.sprite.name) {
                        petAttribute.tail_2SpriteNumber = i;
                    }
                }
                for (int i = 0; i < hairParts.Length; i++) {
                    if (hairParts[i].name == hair.sprite.name) {
                        petAttribute.hairSpriteNumber = i;
                    }
                }

                petAttribute.color_1[0] = body.color.r;
                petAttribute.color_1[1] = body.color.g;
                petAttribute.color_1[2] = body.color.b;
                petAttribute.color_1[3] = body.color.a;
                petAttribute.color_2[0] = bodyInner.color.r;
                petAttribute.color_2[1] = bodyInner.color.g;
                petAttribute.color_2[2] = bodyInner.color.b;
                petAttribute.color_2[3] = bodyInner.color.a;
                petAttribute.color_3[0] = hair.color.r;
                petAttribute.color_3[1] = hair.color.g;
                petAttribute.color_3[2] = hair.color.b;
                petAttribute.color_3[3] = hair.color.a;
                petAttribute.color_4[0] = nose.color.r;
                petAttribute.color_4[1] = nose.color.g;
                petAttribute.color_4[2] = nose.color.b;
                petAttribute.color_4[3] = nose.color.a;
                petAttribute.color_5[0] = leftEyeBall.color.r;
                petAttribute.color_5[1] = leftEyeBall.color.g;
                petAttribute.color_5[2] = leftEyeBall.color.b;
                petAttribute.color_5[3] = leftEyeBall.color.a;
                petAttribute.type = type;

                BinaryFormatter bf = new BinaryFormatter();
                // Pet 3 is written the same way, to pet_3.xml.
                FileStream file = File.Create(Application.persistentDataPath + "/pet_3.xml");
                bf.Serialize(file, petAttribute);
                file.Close();
            }
        
    }

    

    /// <summary>
    /// Per-frame order: reload once, refresh home point and frame, poll marker files, adjust the
    /// follow distance, set siblings' followPlayer, then attack before moving, then handle switch
    /// timers, pending saves, focus mode and blinking.
    /// </summary>
    void Update()
    {
        // The second Load runs on the first frame, after every object's Start has finished. It
        // reads the files again with the flags and GlobalControll as they stand by then.
        if (!petReloaded) {
            Load();
            petReloaded = true;
        }

        if (SceneManager.GetActiveScene().name == "NewMain") {
            if (pet_1) {
                startPos = new Vector3(-51.082f, 0.873f, 0);
            }
            else if (pet_2) {
                startPos = new Vector3(-52.66f, 0.47f, 0);
            }
            else if (pet_3) {
                startPos = new Vector3(-53.12f, -0.66f, 0);
            }
        }

        // The level text and frame sprite are rewritten every frame, which is how the RandomSkill
        // cycle shows on screen. petLevelText must be assigned whenever frameSprite is.
        if (frameSprite) {
            petLevelText.text = "+" + petAttribute.level.ToString();
            if (type == TYPE.animals || type == TYPE.animals) {
                frameSprite.sprite = animals;
            }
            else if (type == TYPE.human || type == TYPE.human) {
                frameSprite.sprite = humans;
            }
            else if (type == TYPE.monster || type == TYPE.monster) {
                frameSprite.sprite = monsters;
            }
            else if (type == TYPE.damage || type == TYPE.damage) {
                frameSprite.sprite = damage;
            }
            else if (type == TYPE.health || type == TYPE.health) {
                frameSprite.sprite = health;
            }
            else if (type == TYPE.agility || type == TYPE.agility) {
                frameSprite.sprite = agility;
            }
        }
        // File.Exists is polled every frame, so a done file written elsewhere takes effect on the
        // next frame. Flags are only ever set, never cleared.
        if (petNumber == 1 && File.Exists(Application.persistentDataPath + "/petDone")) {
            pet_1_done = true;

        }
        if (petNumber == 2 && File.Exists(Application.persistentDataPath + "/pet_2_Done")) {
            pet_2_done = true;

        }
        if (petNumber == 3 && File.Exists(Application.persistentDataPath + "/pet_3_Done")) {
            pet_3_done = true;
        }
        if (File.Exists(Application.persistentDataPath + "/followingPet")) {
            followingPet = true;

        }
        if (File.Exists(Application.persistentDataPath + "/petIntroDone")) {
            petIntroDone = true;

        }

        // In any scene other than these six, distance becomes 1.6, and it is never set back.
        if (SceneManager.GetActiveScene().name != "NewMain") {
            if (SceneManager.GetActiveScene().name != "EndBoss") {
                if (SceneManager.GetActiveScene().name != "Arena") {
                    if (SceneManager.GetActiveScene().name != "CowLevel") {
                        if (SceneManager.GetActiveScene().name != "Dungeon") {
                            if (SceneManager.GetActiveScene().name != "FatBoss") {
                                distance = 1.6f;
                            }
                        }
                    }
                }
            }
        }
        



        // Enforces GlobalControll.followPetNumber: pet 1 follows on 1, pet 2 and the arena pet on
        // 2, and pet 3 and the pedo pet on 3. globalControll must exist when any sibling reference
        // is set.
        if (pet_1_Script) {
            if (globalControll.followPetNumber == 1) {
                pet_1_Script.followPlayer = true;
            }
            else {
                pet_1_Script.followPlayer = false;
            }

        }
        if (pet_2_Script) {
            if (globalControll.followPetNumber == 2) {
                pet_2_Script.followPlayer = true;
            }
            else {
                pet_2_Script.followPlayer = false;
            }

        }
        if (pet_Arena_Script) {
            if (globalControll.followPetNumber == 2) {
                pet_Arena_Script.followPlayer = true;
            }
            else {
                pet_Arena_Script.followPlayer = false;
            }

        }
        // pet_3_Script is driven only when this object has its pet_3 flag, unlike the other
        // siblings, which are checked by reference.
        if (pet_3) {
            if (globalControll.followPetNumber == 3) {
                pet_3_Script.followPlayer = true;
            }
            else {
                pet_3_Script.followPlayer = false;
            }
        }
        if (pet_Pedo_Script) {
            if (globalControll.followPetNumber == 3) {
                pet_Pedo_Script.followPlayer = true;
            }
            else {
                pet_Pedo_Script.followPlayer = false;
            }
        }

        // AttackEnemy runs first and can clear followPlayer during a dash, so Move in the same
        // frame does not walk the transform toward the player.
        AttackEnemy();
        Move();

  
       
        // Ends the cookie switch. The jump animation stops after 0.5 s and the cookie hides after
        // 1.5 s.
        if (switchPet) {
            switchTimer += Time.deltaTime;
            if (switchTimer > 0.5f) {
                animator.SetBool("Jump", false);
            }
            if (switchTimer > 1.5f) {
                switchPet = false;
                cookie.SetActive(false);
            }
        }
        // Handles save requests raised by SwitchPet on this script during the previous frame.
        if (save) {
            SavePet();
            save = false;
        }
        if (focus == true && message != null) {
            focusTimer += Time.deltaTime;

            if (focusTimer > 2f) {
                // Each Image loses deltaTime of alpha per frame, so an opaque image fades out in
                // about one second. Faded images named Exit are then deactivated.
                for (int i = 0; i < images.Length; i++) {
                    if (images[i].color.a > 0f) {
                        color = images[i].color;
                        alpha = color.a;

                        alpha -= Time.deltaTime;
                        color.a = alpha;

                        images[i].color = color;
                    }
                    else {
                        alpha = 0;
                        color.a = alpha;

                        //Disable Exit Graphic
                        if (images[i].name == "Exit") {

                            images[i].gameObject.SetActive(false);
                        }
                    }
                }
                // Texts fade at the same rate, but are never deactivated.
                for (int i = 0; i < texts.Length; i++) {
                    if (texts[i].color.a > 0f) {
                        color = texts[i].color;
                        alpha = color.a;

                        alpha -= Time.deltaTime;
                        color.a = alpha;

                        texts[i].color = color;
                    }
                    
                }
                // Music drops by 3 per second until it is 0.05 or below. For example, from 1.0 it
                // takes about a third of a second.
                if (themeMusic.volume > 0.05f) {
                    themeMusic.volume -= 3 *Time.deltaTime;
                }
                // The camera slides toward the pet at 1 × deltaTime of the gap per frame, keeping
                // z at -10.
                if (Camera.main.orthographicSize > 0.08f) {
                    tempPos = Camera.main.transform.position;
                    tempPos = Vector2.Lerp(tempPos, transform.position, 1 * Time.deltaTime);
                    tempPos.z = -10f;
                    Camera.main.transform.position = tempPos;

                    // Size approaches orthoLerb (0.8) exponentially. For example, from 5 at
                    // deltaTime 0.016 the next size is 5 + (0.8 − 5) × 0.016 ≈ 4.933, and it falls
                    // below 0.85 after about 4.4 s.
                    Camera.main.orthographicSize = Mathf.Lerp(Camera.main.orthographicSize, orthoLerb, 1 * Time.deltaTime);
                }
                // The message, language text 336, is shown once. showMessage goes false even
                // without a language manager, so the exit countdown can still start.
                if (Camera.main.orthographicSize < 0.85f && showMessage) {
                    if (languageManager) {
                        message.setMessage(languageManager.GetText(336), false, false);
                    }
                    showMessage = false;
                }
                // Once the message has closed, exitTimer runs. After 2 s the pet is saved and the
                // game controller's key and exit flags are set, and this repeats on every frame
                // after that.
                if (message.show == false && showMessage == false) {
                    exitTimer += Time.deltaTime;
                    if ( exitTimer > 2) {
                        SavePet();
                        gameController.playerHaveKey = true;
                        gameController.exitLevel = true;
                    }
                }
               
                
                
            }
        }

        //blinking
           if(blink){
            // Closed phase: closed-eye sprites on, eyeballs and eye whites off. blinkTimer is
            // checked before it grows, so this phase lasts one frame past 0.2 s.
            leftEyeClosed.enabled = true;
            rightEyeClosed.enabled = true;
            leftEyeBall.enabled = false;
            rightEyeBall.enabled = false;
            leftEye.enabled = false;
            rightEye.enabled = false;
            if (blinkTimer > 0.2f){
                blinkTimer = 0;
                blink = false;}
            blinkTimer += Time.deltaTime;
        }else if(!blink){
            // Open phase: eyes shown until blinkTimer passes 5 s, then the next frame begins a
            // blink.
            blinkTimer += Time.deltaTime;
            leftEyeClosed.enabled = false;
            rightEyeClosed.enabled = false;
            leftEyeBall.enabled = true;
            rightEyeBall.enabled = true;
            leftEye.enabled = true;
            rightEye.enabled = true;
            if (blinkTimer > 5f){
                blinkTimer = 0;
                blink = true;
            }
        }
        
        
        

    }
}
