/*
 * A Unity MonoBehaviour whose body here is made up only of state: references to scene objects,
 * animators, audio sources and clips, UI elements and transforms that are meant to be assigned in
 * the Inspector, plus bool flags, step counters and timers. Unity serializes the public fields, so
 * values saved in the scene or prefab replace the declared initializers when the object loads. The
 * private fields are not serialized, so they start from their C# defaults each time the component
 * is created.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using GameAnalyticsSDK;
using UnityEngine.Purchasing;
using UnityEngine.Advertisements;
using Spriter2UnityDX;
using System;

public partial class StoryTeller : MonoBehaviour {

	public GameObject pedoPetArrow;

	public GameObject arenaPetArrow;

	public float barrelExploTime;

	public GameObject blackBars;

	/// <summary>
	/// Private and unserialized, so it starts at 0 on every load and can only be changed from code.
	/// </summary>
	private float lockPlayerTimer;

	public GameObject bagArrowGo;

	/// <summary>
	/// A Color field that is never set in the Inspector stays at the struct default, which is fully
	/// transparent black (0, 0, 0, 0).
	/// </summary>
	public Color noConnectionColor;

	public Color connectionColor;

	public Image addFoodImage;

	public Image addFoodImage_2;



	public GameObject endSceneGo;

	public Animator endScenePlayerAnimator;

	/// <summary>
	/// The true initializer only applies when the component is first added or reset. For an
	/// instance already saved in a scene, the serialized Inspector value is used instead.
	/// </summary>
	public bool init = true;

	/// <summary>
	/// Private, so Unity does not serialize it, and it is true on every new instance whatever the
	/// scene holds.
	/// </summary>
	bool getRndAttackAnim = true;

	/// <summary>
	/// These progress flags are private and unserialized, so each one starts false whenever the
	/// component is created. Unity does not keep their runtime values between sessions.
	/// </summary>
	private bool bankGuy;
	private bool smithDone;
	private bool churchman;
	private bool arenaIntro;
	private bool first_weapon;
	private bool crackDone;
	private bool first_debuff;
	private bool shop_intro;
	private bool dungeon_3;
	private bool dungeon_6;
	private bool dungeon_10;

	// Pedo
	public GameObject pet_1_GO;
	public Animator pedoPetAnimator;
	public Animator pedoJumpOutPetAnimator;
	public GameObject pedoPetRewardArrow;
	/// <summary>
	/// Private string with no initializer, so it is null until code assigns it.
	/// </summary>
	string persistentDataPath;
	public GameObject pedoPetGO;
	public GameObject pedoPetCookie;
	public  Pet pedoPet;
	public bool getPedoPet;

	// Dungeon Type
	public GameObject dungeonTypeArrow;
	/// <summary>
	/// Public int counters like this one start at whatever value is serialized in the scene.
	/// Changes made in Play mode are not written back to the scene.
	/// </summary>
	public int dungeonTypeIntroStoryStep;

	//arena pet
	public GameObject arenaGuyFlipGO;
	public GameObject arenaPetCookie;
	public GameObject arenaPetRewardArrow;
	public int arenaPetStoryStep;
	public GameObject arenaGuyGO;
	public GameObject arenaPetRewardGO;
	public Pet arenaPetReward;
	public bool getSecondPet;

	//addfood
	public GameObject addFoodArrow;
	public GameObject addFoodButton;

	//swamp
	public AudioSource swampGuargRunSound;
	public GameObject swampFailMoodImageGo;
	public EntityRenderer priestEntityRenderer;
	public GameObject priestOldHut;
	public GameObject priestNewHut;
	public GameObject priestGo;
	public Transform newPriestPos;
	/// <summary>
	/// Starts at 0 for a newly added component. After that, the serialized value is the one loaded.
	/// </summary>
	public int spawnedSwampMonstersCounter = 0;
	public GameObject swampFailHole;
	public AudioClip explosion;
	public GameObject destroyedHut;
	public GameObject hut;
	public FlewTrigger flewTrigger;
	public GameObject SwampFailBorder;
	public GameObject SwampFailTrigger;
	public GameObject playerFlewPos;

	public GameObject smithGo;
	public GameObject shopGo;
	public GameObject loginGo;

	//swamp
	public GameObject swampTimerGO;
	public SwampCounter swampCounter;
	public Transform[] swampMonsterSpawnPoint;
	public GameObject swampMonster;
	public Transform[] swampMonstersTarget;
	public FightingGuard[] swampFightGuard;
	public SwampMonster[] fightingSwampMonster;
	public GameObject fuseArrow;

	/// <summary>
	/// Being public, these guard flags show in the Inspector, and their starting state comes from
	/// the saved scene rather than from code.
	/// </summary>
	public bool guard_1_Alive;
	public bool guard_2_Alive;
	public bool guard_3_Alive;
	public bool guard_4_Alive;
	public bool guard_5_Alive;

	/// <summary>
	/// Unity's serializer does not keep null for a serialized List, so these lists load as empty
	/// lists when nothing is assigned.
	/// </summary>
	public List<GameObject> spawnedSwampMonstersGO;
	public List<SwampMonster> spawnedSwampMonsters;

	public Text MainQuestText;
	public Text MainQuestReqText;

	/// <summary>
	/// Serialized public flags: toggling them in Play mode changes only the running instance, not
	/// the saved scene.
	/// </summary>
	public bool swampDone;
	public bool swampFailed;

	public GameObject fuse;
	public GameObject fuseParticles;

	public GameObject playerSword;
	public GameObject playerTorch;
	public GameObject swampMainGuard;

	public GameObject swampFailPlayerPos;
	public GameObject swampFailGuardTargetPos;

	public GameObject carriagZombieHit_1;
	public GameObject carriagZombieHit_2;
	public GameObject carriagZombieHit_3;
	public GameObject carriagZombieHit_4;

	public  bool rune;

	public GameObject aimingGO;
	public MoveTarget aimTarget;

	public Cannon cannon;

	public  Transform bankGuyTrans;

	public GameObject fairyGo;

	public Animator camIntroAnim;

	public overworldRune rune_1;
	public overworldRune rune_2;
	public overworldRune rune_3;
	public int rune_StoryStep;

	/// <summary>
	/// A float, unlike smithStoryStep and the other int step counters nearby, so it can hold
	/// fractional values.
	/// </summary>
	public float storyStep;
	public int smithStoryStep;
	public float storyTimer;
	public float tempStoryTimer;

	/// <summary>
	/// Private and unserialized, so it stays null until code assigns it. It is not set from the
	/// Inspector.
	/// </summary>
	SelectLanguage languageManager;
	public Pet firstPet;
	public GameObject MainCamGO;
	public Camera MainCam;
	public Animator swampMessageAnimator;
	public GameObject swampInfo_1;
	public GameObject swampInfo_2;
	public bool closeSwampMessage;

	public GameObject EventCam;
	public GameObject EventCam_2;
	public GameObject EventCam_3;
	public GameObject EventCam_4;

	public GameObject exchangeGo;
	public GameObject IAPGo;
	public GameObject firstBuyGo;

	public AudioClip fairySound;

	public Transform playerSwampFirePos;
	public GameObject swampMonster_1;
	public GameObject swampMonster_2;
	public GameObject swampMonster_3;
	public GameObject swampMonster_4;
	public GameObject swampMonster_5;
	public GameObject priest;
	public Transform swampCamTarget;
	public Camera swampCam;
	public GameObject swampAttack;
	public GameObject swampAttackPart_1;
	public GameObject swampAttackPart_2;
	public GameObject swampGuardArrow;
	public GameObject swampCannonArrow;
	public GameObject swampCamGO;
	public GameObject bankGuyArrow;
	public GameObject firstBuyArrow;
	public GameObject IAPArrow;
	public GameObject exchangeArrow;
	public GameObject exchangeButtonsArrow;
	public GameObject exchangeButtonsArrow_2;
	public GameObject shopExit;
	public Fader fader;
	public Transform oldManTrans;
	public Transform smithTrans;
	public Transform CryptTrans ;
	public Transform priestTrans;
	public PointingArrow arrow;
	public Transform exitPos;
	public Transform arenaExitPos;
	public Transform cowExitPos;
	public Transform spawnPos;
	public UpdateTimes updateTimes;
	public CameraShake camShake;
	public CameraShake camShake_2;
	public CameraShake camShake_3;
	public CameraShake camShake_4;
	public CameraShake swampCamShake;

	public Animator pet_1_animator;
	public GameObject pet_1_coockie;
	public Pet pet_1;

	public Animator pet_2_animator;
	public GameObject pet_2_coockie;
	public Pet pet_2;

	public Animator pet_3_animator;
	public GameObject pet_3_coockie;
	public Pet pet_3;
	/// <summary>
	/// Defaults to 1 only when the component is first added. The loaded value otherwise comes from
	/// the scene.
	/// </summary>
	public int followPetNumber = 1;
	public GameObject petArrow;
	public GameObject petUpgradeArrow;
	public GameObject petUpgrade;
	public AudioClip pssstClip;

	public ArenaEntrance arenaEntrance;
	public GameObject arenaDoorArrow;

	public bool smithActive ;
	public bool questsActive;
	public bool churchmanActive;
	public bool cryptActive;

	public SignInGuyReward[] signInGuyReward;
	public MainPotions mainPotions;
	public EnterDungoenNewMain enterDungeon;
	public FastTravel fastTravel;
	public Guard guard;
	public GameObject swampGuard;
	public GameObject villageGuards;

	public GameObject carriageGuards;

	public GameObject afterCrackGuards;

	public CariageTrigger cariageTrigger;
	public GameObject[] zombieArrows;
	public Transform playerPosTrans;
	public GameObject swampFailedTheme;
	public GameObject mainTheme;
	public GameObject swampThemeGO;
	public AudioSource swampTheme;
	public GameObject arenaGuyTheme;
	public GameObject sideCollidersGo;
	public GameObject cariageColliderGo;
	public GameObject triggerGo;
	public GameObject father;
	public GameObject centerOldMan;
	public GameObject petOldMan;
	public GameObject petInfoGo;
	public Vector3 replacerPos;
	public GameObject replacer;

	public GameObject skillUpgradeButton;
	public GameObject skillCost;
	public GameObject skillDiscriper;
	public GameObject skillsGo;


	public GameObject skillsArrow;
	public GameObject upgradeArrow;
	public GameObject costArrow;
	public GameObject discriperArrow;





	public GameObject arenaArrow;

	/// <summary>
	/// Public and serialized, so each flag starts at its saved Inspector value. That is false
	/// unless it was ticked in the scene.
	/// </summary>
	public bool mouseOverFather;
	public bool mouseOverSwampGuard;
	public bool mouseOverOldMan;
	public bool mouseOverSmith;
	public bool mouseOverPriest;
	public bool mouseOverShop;
	public bool mouseOverFuse;
	public bool mouseOverBank;
	public bool mouseOverGuard;
	public bool mouseOverCrack;
	public bool mouseOverSignInGuy;
	public bool mouseOverArenaGuy;
	public bool mouseOverCannon;
	public bool mouseOverCharButton;

	/// <summary>
	/// Serialized like the other public flags, so its saved value applies at load before any code
	/// changes it.
	/// </summary>
	public bool lockPlayer;

	public Message message;

	public PlayerMenuMovement playerMenu;

	public GameObject elderArrow;
	public GameObject elderPetArrow;
	public GameObject churchmanArrow;
	public GameObject smithArrow;
	public GameObject priestArrow;
	public GameObject priestArrow_2;
	public GameObject cryptArrow;
	public GameObject charStatsArrow;
	public GameObject foodPanel;
	public GameObject cariageArrow;
	public GameObject crackArrow;
	public Transform crackExitPos;
	public Transform stablePos;
	public Transform oldManPos;
	public Transform smithPos;
	public Transform shopPos;
	public Transform fatherPos;
	public Transform enterDungeonPos;
	public Transform questPos;
	public Transform priestPos;

	public Transform arenaGuyTalkPos;
	public Transform arenaGuyTalkPos_2;

	public GameObject crackExitGuardArrow;
	/// <summary>
	/// Serialized arrays load as empty arrays rather than null when nothing is assigned, and their
	/// lengths are set in the Inspector. Unity does not check or enforce any matching length across
	/// these arrays.
	/// </summary>
	public BoxCollider2D[] zombieColliders;
	public bool[] overZombie;
	public FightingZombie[] fightingZombie;
	public FightingGuard[] fightingGuard;
	public Transform[] attackPos;
	public bool[] zombie_alive;
	public bool attackZombie;
	/// <summary>
	/// Private counters with no initializer: both start at 0 on every new instance and are not
	/// visible in the Inspector.
	/// </summary>
	private int zombieNumber;
	private int killCounter;
	public AudioClip attackClip;
	public AudioClip zombieHitClip;
	public AudioSource fightSound_1;
	public AudioSource fightSound_2;

	public bool atStartPos;

	public Quest[] quests;
	public UIQuestText[] uiQuests;

	public GameObject foodArrow;
	public GameObject foodLevelArrow;
	public GameObject exitArrow;
	public GameObject questsArrow;
	public GameObject questsSign;
	public GameObject potionsShopArrow;
	public GameObject potionsShopGo;
	public GameObject potionsArrow;
	public GameObject smithArrow_1;
	public GameObject smithArrow_2;
	public GameObject smithArrow_3;
	public GameObject smithArrow_4;
	public GameObject smithUpgradeGo;
	public GlobalControll globalControll;
	public GameObject levelUpArrow;
	public HandleMenus handleMenus;
	public GameObject characterButton;
	public CharacterWindow characterWindow;
	/// <summary>
	/// Public floats whose starting values come from the serialized scene, or 0 when the component
	/// is newly added.
	/// </summary>
	public float signInGuyIntro;
	public SignInGuy signInGuy;
	public float bankGuyIntro;
}
