/*
 * Builds the scene objects that the game tests share, assigning each component's fields by hand as
 * a scene's Inspector would. Level helpers make the camera rig, the hero as a child of that
 * camera, the GameController, the pools looked up by tag, the HUD pieces and the enemies. Town
 * helpers must run in order: MakeMapPlayer, then MakeOptions, then MakeMenus, because each later
 * helper reads references the earlier ones stored on the PlayerMenuMovement. LoggedTest captures
 * Console.Error so a test can assert on what was written there.
 */
using System;
using System.IO;
using System.Linq;
using CnControls;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Scene pieces several test classes build alike: the English table, labels, pools, timers, the
/// level's camera rig, GameController, hero and enemies, its HUD pieces, and the town's NewMain.
/// </summary>
public abstract partial class GameTest
{
	// the line of the English table, read from the file shipped beside the game
	protected static string TableText(int number)
	{
		// The tab in the prefix keeps number 1 from matching a line for 10. For example, 12 gives
		// the prefix "12\t", so the line "12\tHello" returns "Hello".
		string prefix = number + "\t";
		// The file is read again on every call. Single throws when no line has the prefix, and
		// also when two lines share it.
		return File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "Texts", "English.txt"))
			.Single(line => line.StartsWith(prefix)).Substring(prefix.Length);
	}

	// The scene build makes (an empty one without build), loaded and active.
	protected static void Load(string scene, Action build = null)
	{
		// A null build becomes an empty action, so the scene still loads with nothing in it.
		// Registering comes first so that LoadScene can find the scene by name.
		EngineHost.RegisterScene(scene, build ?? (() => { }));
		EngineHost.LoadScene(scene);
	}

	protected static Text Label(string name)
	{
		return Add<Text>(name);
	}

	protected static GameObject Hidden(string name, GameObject parent = null)
	{
		GameObject go = Go(name, null, parent);
		// Deactivated only after it is created and parented, so the object exists in the hierarchy
		// but starts off.
		go.SetActive(false);
		return go;
	}

	protected static DamageText Popup(string name, GameObject parent)
	{
		GameObject go = Go(name, null, parent);
		DamageText popup = go.AddComponent<DamageText>();
		popup.text = go.AddComponent<Text>();
		// The popup turns itself off half a second after it is shown. Until then it stays
		// inactive, as set just below.
		go.AddComponent<DisableAfterTime>().time = 0.5f;
		go.SetActive(false);
		return popup;
	}

	protected static PoolObject Pool(string name, string tag)
	{
		PoolObject pool = Add<PoolObject>(name, tag);
		// Unlike Pooled, this child stays active.
		pool.child = Go(name + "Effect", null, pool.gameObject);
		// Parked at (1000,1000,1000), well away from the test's objects near the origin.
		pool.transform.position = new Vector3(1000f, 1000f, 1000f);
		pool.duration = 1f;
		return pool;
	}

	// A file the game writes with BinaryWriter.Write(int).
	protected int SavedInt(string file)
	{
		// BinaryReader reads a little-endian Int32 from the first four bytes. A file shorter than
		// four bytes throws EndOfStreamException.
		using (BinaryReader reader = new BinaryReader(File.OpenRead(PathOf(file))))
			return reader.ReadInt32();
	}

	// The food, login and quest timers, with the time records the Inspector holds.
	protected static UpdateTimes MakeUpdateTimes(int foodTimerInSeconds, string foodText = "FoodText", string foodCounting = "FoodCounting")
	{
		UpdateTimes times = Add<UpdateTimes>("UpdateTimes");
		times.foodText = Add<Text>(foodText);
		times.foodCountingText = Add<Text>(foodCounting);
		times.foodTimerInSeconds = foodTimerInSeconds;
		// All six time records get fresh objects, so none of the three timers starts with a null
		// record.
		times.lastTimUpdateFood = new UpdateTimes.LASTTIMEUPDATE();
		times.lastTimUpdateLogIn = new UpdateTimes.LASTTIMEUPDATE();
		times.lastTimUpdateQuests = new UpdateTimes.LASTTIMEUPDATE();
		times.lastTimUpdateDifferenceFood = new UpdateTimes.LASTTIMEUPDATEDIFFERENCE();
		times.lastTimUpdateDifferenceLogIn = new UpdateTimes.LASTTIMEUPDATEDIFFERENCE();
		times.lastTimUpdateDifferenceQuests = new UpdateTimes.LASTTIMEUPDATEDIFFERENCE();
		return times;
	}

	// A pooled effect whose child starts hidden, far from the scene.
	protected static PoolObject Pooled(string name, string tag, bool loot = false, GameObject root = null)
	{
		PoolObject pooled = Add<PoolObject>(name, tag, root);
		pooled.loot = loot;
		pooled.duration = 1f;
		pooled.transform.position = new Vector3(1000f, 1000f, 1000f);
		// Hidden, so the effect's child shows only once the pool turns it on.
		pooled.child = Hidden(name + "Child", pooled.gameObject);
		return pooled;
	}

	// The door's three rune renderers and their lit sprites.
	protected static DoorRunes MakeDoorRunes(string name)
	{
		DoorRunes runes = Add<DoorRunes>(name);
		runes.rune_1_SpriteRendere = Add<SpriteRenderer>("Rune1");
		runes.rune_2_SpriteRendere = Add<SpriteRenderer>("Rune2");
		runes.rune_3_SpriteRendere = Add<SpriteRenderer>("Rune3");
		runes.rune_1_activated_Sprite = new Sprite("rune1_on");
		runes.rune_2_activated_Sprite = new Sprite("rune2_on");
		runes.rune_3_activated_Sprite = new Sprite("rune3_on");
		return runes;
	}

	// The camera (MoveCamera, CameraShake, theme AudioSource) the hero stands under.
	protected static MoveCamera CameraRig()
	{
		Camera cam = MakeCamera();
		// At z -10 the camera looks at the plane z 0 where the scene sits. An orthographic size of
		// 2 makes the view 4 units tall.
		cam.transform.position = new Vector3(0f, 0f, -10f);
		cam.orthographicSize = 2f;
		cam.gameObject.AddComponent<AudioSource>();
		CameraShake shake = cam.gameObject.AddComponent<CameraShake>();
		shake.shakeAmount = 0.01f;
		// fixedZ matches the camera's z, so shaking does not move the camera along z.
		shake.fixedZ = -10f;
		MoveCamera moveCamera = cam.gameObject.AddComponent<MoveCamera>();
		moveCamera.speed = 5f;
		return moveCamera;
	}

	// The level's GameController with empty hands, no weapons, and its gold text.
	protected static GameController MakeGameController()
	{
		GameController gc = Add<GameController>("GameController", "GameController");
		// An empty array rather than null, so code that loops over weapons finds nothing instead
		// of throwing.
		gc.weapons = new GameController.Weapon[0];
		gc.leftHand = new GameController.Weapon();
		gc.rightHand = new GameController.Weapon();
		gc.goldText = Label("Gold");
		return gc;
	}

	// The pools the hero and the enemies look up by tag.
	protected static void HeroPools()
	{
		Pool("PlayerHit", "PlayerHit");
		// The second argument is the tag, which can differ from the name, as here and for
		// CritEnemy below. The swirl effect's child also gets an Animator.
		Pool("Swirl", "SwirlAttack").child.AddComponent<Animator>();
		Pool("AddHealth", "AddHealth");
		Pool("Crit", "Crit");
		Add<PoolObjectsIndex>("PoolObjectsIndex", "PoolObjectsIndex");
		// Milk is the only pool here marked as loot.
		Pool("Milk", "Milk").loot = true;
		Pool("CritEnemy", "Crit_Enemy");
		Pool("EnemyHit", "EnemyHit");
		Pool("Buff", "Buff");
	}

	// The hero as the camera's child, y above its middle.
	protected static Player MakeHero(MoveCamera moveCamera, AudioClip clip, float y = 0.2f)
	{
		GameObject go = Go("Player", "Player", moveCamera.gameObject);
		// The local z of 10 under the camera at z -10 puts the hero at z 0 in the world. With
		// orthographic size 2, the default y of 0.2 is just above the middle of the view.
		go.transform.localPosition = new Vector3(0f, y, 10f);
		// The 0.05 scale shrinks the 6x10 collider below to 0.3x0.5 world units.
		go.transform.localScale = new Vector3(0.05f, 0.05f, 1f);
		Player hero = go.AddComponent<Player>();
		hero.animator = go.AddComponent<Animator>();
		hero.bodySprite = Go("Body", null, go).AddComponent<SpriteRenderer>();
		Go("shadow", null, go).AddComponent<SpriteRenderer>();
		hero.boxCollider2D = go.AddComponent<BoxCollider2D>();
		hero.boxCollider2D.size = new Vector2(6f, 10f);
		hero.boxCollider2D.isTrigger = true;
		hero.moveCamera = moveCamera;
		// One clip fills every sound slot, so any sound the hero picks is that clip.
		hero.hitSounds = new[] { clip };
		hero.hitClips = new[] { clip };
		hero.damageClips = new[] { clip };
		hero.weakenedSoundClip = clip;
		hero.damageText = Popup("DamageText", go);
		// Both fields point at the same popup, one through its component and one through its
		// GameObject.
		hero.damageTextGo = hero.damageText.gameObject;
		hero.leftHand = new GameController.Weapon();
		hero.rightHand = new GameController.Weapon();
		hero.strenghtText = Label("Strength");
		hero.agilityText = Label("Agility");
		hero.agilityPlusText = Label("AgilityPlus");
		hero.strenghtPlusText = Label("StrengthPlus");
		hero.levelText = Label("Level");
		hero.shieldCounterText = Label("ShieldCounter");
		hero.debuffTimeText = Label("DebuffTime");
		hero.debuffDiscription = Label("DebuffDiscription");
		hero.shineGo = Hidden("Shine", go);
		hero.shieldGo = Go("Shield", null, go);
		Go("ShieldAnimation", null, hero.shieldGo).AddComponent<Animator>();
		hero.debuffGO = Go("Debuff", null, go);
		// The three debuff markers start hidden under an active Debuff parent.
		hero.poisonedGO = Hidden("Poisoned", hero.debuffGO);
		hero.weakenedGO = Hidden("Weakened", hero.debuffGO);
		hero.blurredGO = Hidden("Blurred", hero.debuffGO);
		// The quick-time buttons and texts sit at the root, not under the hero.
		hero.quickTimeButton_1 = Hidden("QuickTimeButton1");
		hero.quickTimeButton_2 = Hidden("QuickTimeButton2");
		hero.quickTimeButton_3 = Hidden("QuickTimeButton3");
		hero.quickTimeButton_4 = Hidden("QuickTimeButton4");
		hero.quickHitTextGo = Hidden("QuickHit");
		hero.quickMissTextGo = Hidden("QuickMiss");
		hero.quickSumText = Label("QuickSum");
		hero.quickSumTextGo = hero.quickSumText.gameObject;
		return hero;
	}


	// What the town's scripts look up in NewMain, wired as the scene's Inspector would.
	protected class NewMain
	{
		public GlobalControll global;
		public SelectLanguage language;
		public Message message;
		public Fader fader;
		public StoryTeller story;
		public Camera camera;
		public PlayerMenuMovement player;
		public SimpleJoystick joystick;
		public OptionsScreen options;
		public HandleMenus menus;
		public FastTravel travel;

		// the persistent objects; dark: the fader starts black and fades in, as after a scene change
		public void MakePersistent(bool dark)
		{
			// GlobalControll outlives a scene change
			GameObject go = GameObject.FindGameObjectWithTag("GlobalControll");
			// An object tagged GlobalControll that survived an earlier scene is reused; otherwise
			// a new one is made. The language, message and fader are rebuilt on every call.
			global = go ? go.GetComponent<GlobalControll>() : MakeGlobal();
			language = MakeLanguage();
			message = MakeMessage();
			fader = MakeFader();
			// When dark is false, the fader is set to transparent black (alpha 0) and so hides
			// nothing. When dark is true, it keeps whatever colour MakeFader gave it.
			if (!dark)
				fader.faderColor = new Color(0f, 0f, 0f, 0f);
		}
	}

	// The map player on the town's camera: the body child shows and faces, the joystick walks it.
	protected static PlayerMenuMovement MakeMapPlayer(Camera cam, Message message, StoryTeller story, Fader fader)
	{
		// The movement script sits on the camera object, while the walking body is a separate
		// child of that camera.
		PlayerMenuMovement p = cam.gameObject.AddComponent<PlayerMenuMovement>();
		Animator walk = Add<Animator>("Player", null, cam.gameObject);
		SimpleJoystick joystick = Add<SimpleJoystick>("Joystick");
		p.joystickGo = joystick.gameObject;
		p.joyStick = joystick;
		p.moveDust = Add<ParticleSystem>("MoveDust", null, cam.gameObject);
		p.footSteps = Add<AudioSource>("FootSteps", null, cam.gameObject);
		// The body sprite shares its GameObject with the Animator, so animation and facing act on
		// the same object.
		p.bodySprite = walk.gameObject.AddComponent<SpriteRenderer>();
		p.UIbodySprite = Add<SpriteRenderer>("UIBody");
		p.playerMoveSpeed = 2f;
		p.cameraTransform = cam.transform;
		p.playerTransform = walk.transform;
		p.animator = walk;
		p.message = message;
		p.storyTeller = story;
		p.fader = fader;
		return p;
	}

	// The town's options screen with its three checks.
	protected static OptionsScreen MakeOptions(PlayerMenuMovement p)
	{
		OptionsScreen options = Add<OptionsScreen>("Options");
		options.gearMove = new AudioClip("gear", 0.5f);
		options.cklickClip = new AudioClip("click", 0.1f);
		// Copies the story and message from p, so MakeMapPlayer must have filled them first.
		options.storyTeller = p.storyTeller;
		options.message = p.message;
		options.player = p;
		options.check_1_GO = Go("VibrateCheck", null, options.gameObject);
		options.check_2_GO = Go("BattleCheck", null, options.gameObject);
		options.check_3_GO = Go("BloomCheck", null, options.gameObject);
		options.screenGo = new[] { Go("TopButtons") };
		// Stores the back-reference that MakeMenus reads.
		p.optionsScreen = options;
		return options;
	}

	protected static FastTravel MakeTravel(PlayerMenuMovement p)
	{
		FastTravel travel = Add<FastTravel>("TravelButton");
		travel.travelGo = Go("TravelPoints");
		travel.player = p;
		return travel;
	}

	// The town's panels (all closed) and the bank's signs.
	protected static HandleMenus MakeMenus(PlayerMenuMovement p, FastTravel travel, string bankGuy)
	{
		HandleMenus m = Add<HandleMenus>("HandleMenus");
		// Throws NullReferenceException unless MakeOptions already set p.optionsScreen.
		m.optionsScreenGo = p.optionsScreen.gameObject;
		m.player = p;
		m.message = p.message;
		m.storyTeller = p.storyTeller;
		m.fastTravel = travel;
		m.uiQuestPos = Add<UIQuestPossition>("QuestList");
		m.dungeonsGo = Go("DungeonsPanel");
		m.questsGo = Go("QuestsPanel");
		m.characterGo = Go("CharacterPanel");
		m.shopGo = Go("BankPanel");
		// All four panels start closed.
		foreach (GameObject panel in new[] { m.dungeonsGo, m.questsGo, m.characterGo, m.shopGo })
			panel.SetActive(false);
		// The bank clerk's object takes the name the caller passes.
		m.bankGuy = Go(bankGuy);
		m.closedSign = Go("ClosedSign");
		m.ecOn = Go("ExchangeOn");
		m.ecOff = Go("ExchangeOff");
		m.questSign = Go("QuestSign");
		p.handleMenus = m;
		return m;
	}

	protected static CharacterWindow MakeCharacterWindow(HandleMenus m, Transform player)
	{
		CharacterWindow window = Add<CharacterWindow>("CharacterWindow", "CharacterWindow");
		window.handleMenus = m;
		window.buttonIntroGo = Go("CharButtonIntro");
		window.playerTrans = player;
		window.priestTrans = Go("PriestSpot").transform;
		window.shopTrans = Go("ShopSpot").transform;
		window.smithTrans = Go("SmithSpot").transform;
		window.fatherTrans = Go("FatherSpot").transform;
		return window;
	}
	// The skill bar of the level's HUD (InGameSkills).
	protected static InGameSkills SkillBar()
	{
		InGameSkills bar = Add<InGameSkills>("InGameSkills");
		bar.skillButtons = Go("SkillButtons");
		// Each of the four skill slots gets a dark image, a sand clock, a counter and a level
		// label, numbered 1 to 4.
		bar.dark_1 = Add<Image>("Dark1");
		bar.dark_2 = Add<Image>("Dark2");
		bar.dark_3 = Add<Image>("Dark3");
		bar.dark_4 = Add<Image>("Dark4");
		bar.sandClock_1 = Add<Image>("SandClock1");
		bar.sandClock_2 = Add<Image>("SandClock2");
		bar.sandClock_3 = Add<Image>("SandClock3");
		bar.sandClock_4 = Add<Image>("SandClock4");
		bar.counter_1 = Label("Counter1");
		bar.counter_2 = Label("Counter2");
		bar.counter_3 = Label("Counter3");
		bar.counter_4 = Label("Counter4");
		bar.level_1 = Label("Level1");
		bar.level_2 = Label("Level2");
		bar.level_3 = Label("Level3");
		bar.level_4 = Label("Level4");
		return bar;
	}

	// The defeat screen of the level.
	protected static GameOver MakeDefeat(Fader fader, GameController gc, AudioClip clip)
	{
		GameOver over = Add<GameOver>("GameOver");
		over.AdsRevive = Go("AdsRevive");
		Go("Image", null, over.AdsRevive).AddComponent<Image>();
		over.diamondReviveGo = Go("DiamondRevive");
		GameObject gems = Go("Diamonds", null, over.diamondReviveGo);
		Go("Gem", null, gems).AddComponent<Image>();
		over.reviveCountDown = Add<ReviveCountDown>("ReviveCountDown");
		over.reviveCountDown.counterText = Label("ReviveCounter");
		over.diamondsText = Label("DiamondsText");
		over.exitButton = Go("ExitButton");
		over.animator = over.gameObject.AddComponent<Animator>();
		over.fader = fader;
		over.gameController = gc;
		over.healSound = clip;
		// Creates the ReviveEffect pool, tagged ReviveEffect, together with the defeat screen.
		Pool("ReviveEffect", "ReviveEffect");
		return over;
	}

	protected static LootWindow MakeLootWindow(Message message, AudioClip clip)
	{
		LootWindow lootWindow = Add<LootWindow>("LootWindow", "LootWindow");
		lootWindow.animator = lootWindow.gameObject.AddComponent<Animator>();
		lootWindow.message = message;
		// The gold and equip sounds share one clip.
		lootWindow.goldSoundClip = lootWindow.equipSoundClip = clip;
		// These images and texts are children of the window, unlike most helpers' labels, which
		// sit at the root.
		lootWindow.newBladeImage = Add<Image>("NewBlade", null, lootWindow.gameObject);
		lootWindow.newGuardImage = Add<Image>("NewGuard", null, lootWindow.gameObject);
		lootWindow.newHoldImage = Add<Image>("NewHold", null, lootWindow.gameObject);
		lootWindow.currentBladeImage = Add<Image>("CurrentBlade", null, lootWindow.gameObject);
		lootWindow.currentGuardImage = Add<Image>("CurrentGuard", null, lootWindow.gameObject);
		lootWindow.currentHoldImage = Add<Image>("CurrentHold", null, lootWindow.gameObject);
		lootWindow.newAgilityText = Add<Text>("NewAgility", null, lootWindow.gameObject);
		lootWindow.newStrenghtText = Add<Text>("NewStrenght", null, lootWindow.gameObject);
		lootWindow.currentAgilityText = Add<Text>("CurrentAgility", null, lootWindow.gameObject);
		lootWindow.currentStrenghtText = Add<Text>("CurrentStrenght", null, lootWindow.gameObject);
		return lootWindow;
	}

	// An enemy body with its collider under root, its attack point attackX beside it.
	protected static Enemy MakeEnemy(string name, GameObject root, float attackX, AudioClip clip)
	{
		GameObject body = Go(name, "Enemy", root);
		// The body sits at root's origin, so the attack point below ends up attackX along x from
		// it.
		body.transform.localPosition = Vector3.zero;
		BoxCollider2D collider = body.AddComponent<BoxCollider2D>();
		collider.size = new Vector2(0.4f, 0.4f);
		collider.isTrigger = true;
		Enemy enemy = body.AddComponent<Enemy>();
		enemy.animator = body.AddComponent<Animator>();
		// The attack point is the body's sibling under root, not its child, so it does not follow
		// the body's own transform.
		enemy.attackPoint = Go("AttackPoint", null, root);
		enemy.attackPoint.transform.localPosition = new Vector3(attackX, 0f, 0f);
		enemy.healthBarRect = Go("HealthBar", null, root).AddComponent<RectTransform>();
		enemy.healthBarRect.sizeDelta = new Vector2(100f, 10f);
		enemy.hitText = Popup("HitText", root);
		enemy.hitTextGo = enemy.hitText.gameObject;
		// Empty arrays rather than null, so loops that colour the enemy find nothing to do.
		enemy.skin = new SpriteRenderer[0];
		enemy.clothes_1 = new SpriteRenderer[0];
		enemy.clothes_2 = new SpriteRenderer[0];
		enemy.color_1 = new Color[0];
		enemy.damageClips = new[] { clip };
		enemy.gruntSoundClips = new AudioClip[0];
		return enemy;
	}
}

/// <summary>
/// A test that reads what the stand-in logs for exceptions the scripts throw inside Update and the like.
/// </summary>
public abstract class LoggedTest : GameTest, IDisposable
{
	/// <summary>
	/// Collects everything written to Console.Error while the test runs.
	/// </summary>
	protected readonly StringWriter errors = new StringWriter();
	/// <summary>
	/// Holds the previous error stream so that Dispose can restore it.
	/// </summary>
	readonly TextWriter stdErr = Console.Error;

	protected LoggedTest()
	{
		// Swaps the error stream at construction, so output from scene setup is captured too.
		Console.SetError(errors);
	}

	void IDisposable.Dispose()
	{
		// Restores the error stream before the further Dispose call, so anything written during
		// that call goes to the previous stream.
		Console.SetError(stdErr);
		Dispose();
	}

	protected string Errors()
	{
		return errors.ToString();
	}

	protected void NoErrors()
	{
		// Passes only when nothing at all was written, not even a newline.
		Xunit.Assert.Equal("", errors.ToString());
	}
}
