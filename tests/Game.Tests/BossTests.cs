using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Spriter2UnityDX;
using UnityStandardAssets.ImageEffects;
using Xunit;

/// <summary>
/// The three boss fights, each in its scene built the way the level holds it: the camera rig with
/// the hero as its child, the GameController and the pools the hero and the enemies look up, and
/// the fight's own objects.
/// </summary>
public class BossTests : LoggedTest
{
	GlobalControll global;
	Message message;
	GameController gc;
	MoveCamera moveCamera;
	Player hero;
	AudioClip clip;

	// ---- the parts every boss scene holds

	// the hero the next scene starts with: strength, agility, health (of 200)
	int strength = 8, agility = 4, health = 200;

	// GlobalControll, Language, Message; a hero of level 10.
	void Persistent(int dungeonNumber)
	{
		clip = new AudioClip("clip", 0.1f);
		global = MakeGlobal();
		MakeLanguage();
		message = MakeMessage();
		global.dungeonNumber = dungeonNumber;
		global.playerLevel = 10;
		global.playerStrenght = strength;
		global.playerAgility = agility;
		global.playerHealth = health;
		global.playerStats.hlt = 200;
		global.autoBattle = false;
	}

	// A child object at the given local point (local scale 1), as the scene's hierarchy holds it.
	static GameObject Part(string name, GameObject parent, float x = 0f, float y = 0f, string tag = null)
	{
		GameObject go = new GameObject(name);
		if (tag != null) go.tag = tag;
		go.transform.SetParent(parent.transform, false);
		go.transform.localPosition = new Vector3(x, y, 0f);
		return go;
	}

	// A trigger box of the given size.
	static BoxCollider2D Box(GameObject go, float w, float h)
	{
		BoxCollider2D box = go.AddComponent<BoxCollider2D>();
		box.size = new Vector2(w, h);
		box.isTrigger = true;
		return box;
	}

	// The camera rig (MoveCamera, CameraShake, theme), the GameController, the pools and the hero
	// as the camera's child.
	Camera Rig()
	{
		moveCamera = CameraRig();
		Camera cam = moveCamera.GetComponent<Camera>();
		moveCamera.footSteps = clip;

		gc = MakeGameController();
		gc.bossFight = true;

		HeroPools();
		Add<MapHandler>("Map", "Map").mapGo = Go("MapPanel");
		GameObject.FindGameObjectWithTag("Map").GetComponent<MapHandler>().mapObjects = Go("MapObjects");
		// closed; MoveCamera only reads isOpen
		Add<LootWindow>("LootWindow", "LootWindow").enabled = false;

		hero = MakeHero(moveCamera, clip, 0.1f);
		GameObject go = hero.gameObject;
		moveCamera.player = hero;
		moveCamera.gameController = gc;
		// the body the axes, bricks and chains strike
		Box(Part("PlayerBody", go, 0f, 0f, "PlayerBodyHitDetection"), 4f, 8f);
		return cam;
	}

	// A door checker on the camera.
	DoorChecker Checker(Camera cam, string name, Vector2 local)
	{
		GameObject go = Part(name, cam.gameObject, local.x, local.y);
		Box(go, 0.1f, 0.1f);
		return go.AddComponent<DoorChecker>();
	}

	static void Door(Vector2 at)
	{
		GameObject door = Go("Door", "Door");
		door.transform.position = new Vector3(at.x, at.y, 0f);
		Box(door, 0.2f, 0.2f);
	}

	// An enemy body with its collider under a root at the given world point.
	Enemy Foe(string name, Vector2 at, GameObject parent = null)
	{
		GameObject root = Go(name + "Root");
		root.transform.position = new Vector3(at.x, at.y, 0f);
		if (parent != null) root.transform.SetParent(parent.transform, true);
		Enemy enemy = MakeEnemy(name, root, 0.3f, clip);
		// the bar on the root's point
		enemy.healthBarRect.localPosition = Vector3.zero;
		return enemy;
	}

	// Hits the enemy through its own Hit until it is gone or has no health left.
	static void Kill(Enemy enemy)
	{
		for (int i = 0; i < 50 && enemy && enemy.health > 0; i++)
		{
			enemy.Hit(enemy.health);
			EngineHost.RunFrames(2);
		}
	}

	// ---- the octopus (scene OcctoBoss)

	OcctoBoss occto;
	FocusBoss focus;

	// The room below (camera at 0) and the boss room 2.8 above; a door between them.
	void OcctoScene()
	{
		EngineHost.RegisterScene("OcctoBoss", () =>
		{
			Persistent(9);
			Camera cam = Rig();
			moveCamera.occtoBoss = true;
			moveCamera.doorCheckerUp = Checker(cam, "DoorCheckerUp", new Vector2(0f, 1f));
			moveCamera.doorCheckerDown = Checker(cam, "DoorCheckerDown", new Vector2(0f, -1f));
			moveCamera.doorCheckerLeft = Checker(cam, "DoorCheckerLeft", new Vector2(-1f, 0f));
			moveCamera.doorCheckerRight = Checker(cam, "DoorCheckerRight", new Vector2(1f, 0f));
			Door(new Vector2(0f, 1f));
			Box(cam.gameObject, 0.2f, 0.2f);
			gc.faderGo = MakeFader().gameObject;
			// switched on by the step into the boss room
			focus = cam.gameObject.AddComponent<FocusBoss>();
			focus.focusSize = 2.5f;
			focus.speed = 2f;
			focus.focusTime = 1f;
			focus.enabled = false;
			moveCamera.focusBoss = focus;
			hero.focusBoss = focus;

			GameObject go = Go("OcctoGO");
			go.transform.position = new Vector3(0f, 4.6f, 0f);
			occto = go.AddComponent<OcctoBoss>();
			occto.animator = go.AddComponent<Animator>();
			occto.boxCollider = Box(go, 1f, 1f);
			occto.player = hero;
			occto.gameController = gc;
			occto.focusBoss = focus;
			occto.lightGO = Part("Light", go);
			occto.attackPoint = Part("OcctoAttackPoint", go);
			occto.statsGo = Part("Stats", go);
			occto.headCanvas = Part("HeadCanvas", go);
			occto.monsterBook = Hidden("MonsterBook");
			occto.message = message;
			occto.hitSounds = new[] { clip, clip };
			occto.moveSound = clip;
			occto.rumbleSound = clip;
			occto.occtoHeadGo = Part("HeadGo", go);
			occto.occtoHeadGo.transform.localScale = new Vector3(0.5f, 0.5f, 1f);
			occto.occtoHead = Foe("OcctoHead", new Vector2(0f, 4.6f), occto.occtoHeadGo);
			occto.occtoHead.boss = true;
			// the Inspector's value until its Start rolls the real one as it comes in
			occto.occtoHead.health = 100f;
			occto.arm_1 = Arm(new Vector2(-0.7f, 2.4f));
			occto.arm_2 = Arm(new Vector2(0.7f, 2.4f));
			occto.arm_3 = Arm(new Vector2(-0.9f, 2.9f));
			occto.arm_4 = Arm(new Vector2(0.9f, 2.9f));
			FallingBrick[] bricks = new FallingBrick[5];
			for (int i = 0; i < 5; i++)
			{
				GameObject brick = Go("Brick" + i);
				brick.transform.position = new Vector3(-0.4f + 0.2f * i, 3.6f, 0f);
				Box(brick, 0.1f, 0.1f);
				bricks[i] = brick.AddComponent<FallingBrick>();
				bricks[i].damageValue = 7;
				bricks[i].speed = 2f;
				bricks[i].fallTime = 1f;
			}
			occto.brick_1 = bricks[0];
			occto.brick_2 = bricks[1];
			occto.brick_3 = bricks[2];
			occto.brick_4 = bricks[3];
			occto.brick_5 = bricks[4];
			occto.securePos_1 = Secure(new Vector2(-2f, 2.8f), new Vector2(-2f, 0f));
			occto.securePos_2 = Secure(new Vector2(2f, 2.8f), new Vector2(2f, 0f));
		});
		EngineHost.LoadScene("OcctoBoss");
	}

	Enemy Arm(Vector2 at)
	{
		Enemy arm = Foe("Arm", at);
		arm.occtoArm = true;
		arm.gameObject.AddComponent<OcctoArmCycleOffset>();
		return arm;
	}

	static securePosPoint Secure(Vector2 at, Vector2 safe)
	{
		GameObject go = Go("SecurePos");
		go.transform.position = new Vector3(at.x, at.y, 0f);
		Box(go, 0.3f, 0.3f);
		securePosPoint point = go.AddComponent<securePosPoint>();
		point.securePoint = Go("SecurePoint").transform;
		point.securePoint.position = new Vector3(safe.x, safe.y, 0f);
		return point;
	}

	// The step up into the boss room, once the door checker sees the door.
	void EnterOcctoRoom()
	{
		EngineHost.RunSeconds(1.2f);
		Assert.True(moveCamera.doorCheckerUp.doorExists);
		moveCamera.MoveUp();
		EngineHost.RunSeconds(2f);
	}

	// One tap on the enemy: frames until the hero is home again, then past the enemy's tap delay.
	void Strike(Enemy enemy)
	{
		EngineHost.Click(enemy.gameObject);
		for (int i = 0; i < 300 && hero.attack; i++)
			EngineHost.Frame();
		EngineHost.RunSeconds(1.1f);
	}

	[Fact]
	public void OcctoFightArmsThenHeadEndsWithTheBookTheTextAndTheKilledMarker()
	{
		strength = 60;
		OcctoScene();
		EnterOcctoRoom();
		Assert.True(Vector2.Distance(Camera.main.transform.position, new Vector2(0f, 2.8f)) < 0.02f);
		Assert.True(focus == null);
		Assert.True(global.boss);
		// a room down and up again: 2.8 each way
		Door(new Vector2(0f, 1.8f));
		EngineHost.RunSeconds(0.6f);
		moveCamera.MoveDown();
		EngineHost.RunSeconds(2f);
		Assert.True(Vector2.Distance(Camera.main.transform.position, Vector2.zero) < 0.02f);
		moveCamera.MoveUp();
		EngineHost.RunSeconds(2f);
		Assert.True(Vector2.Distance(Camera.main.transform.position, new Vector2(0f, 2.8f)) < 0.02f);

		Enemy[] arms = { occto.arm_1, occto.arm_2, occto.arm_3, occto.arm_4 };
		foreach (Enemy arm in arms)
			for (int i = 0; i < 10 && arm; i++)
				Strike(arm);
		Assert.True(arms.All(a => a == null));
		// the head comes in, then takes taps
		EngineHost.RunSeconds(5f);
		Assert.True(occto.occtoHead.enabled);
		Assert.True(occto.headCanvas.activeSelf);
		Assert.True(occto.statsGo.activeSelf);
		for (int i = 0; i < 10 && occto.occtoHead.health > 0; i++)
			Strike(occto.occtoHead);
		Assert.True(occto.dead);
		Assert.True(occto.animator.GetBool("Die"));
		Assert.True(global.dungeonComplete);
		Assert.True(global.dungeonDeedComplete);
		for (int i = 0; i < 200 && !message.show; i++)
			EngineHost.Frame();
		Assert.True(occto.monsterBook.activeSelf);
		Assert.Equal(TableText(355), message.messageText.text);
		Assert.False(Saved("occtoKilled"));

		// a tap closes the text; the level end marks the boss beaten and goes back to town
		TapMessage();
		EngineHost.RunSeconds(2f);
		Assert.True(Saved("occtoKilled"));
		Assert.Equal("NewMain", SceneManager.GetActiveScene().name);
		Assert.True(Errors() == "", Errors());
	}

	// Frames until the octopus's next attack starts; a tap on the enemy then; the seconds its
	// head holds Move.
	float OcctoAttack(Enemy tapped)
	{
		for (int i = 0; i < 400 && !occto.animator.GetBool("Move"); i++)
			EngineHost.Frame();
		Assert.True(occto.animator.GetBool("Move"));
		// the frame it starts it still holds the hero for its spot
		Assert.True(occto.lockPlayer);
		EngineHost.Frame();
		Assert.False(occto.lockPlayer);
		EngineHost.Click(tapped.gameObject);
		int frames = 3;
		for (; frames < 200 && occto.animator.GetBool("Move"); frames++)
			EngineHost.Frame();
		return frames * EngineHost.FrameTime;
	}

	[Fact]
	public void OcctoAttackComesUnderTheHeadDropsTheBricksAndHoldsTheHerosStrikeTillItEnds()
	{
		OcctoScene();
		EnterOcctoRoom();
		// 4 to 9 s after the focus
		Assert.True(occto.randomSet);
		Assert.InRange(occto.randomOcctoAttackTimer, 4f, 9f);
		// the head takes nothing before the arms are gone
		occto.occtoHead.Hit(50f);
		EngineHost.RunFrames(2);
		Assert.Equal(100f, occto.occtoHead.health);
		// once the focus is gone the hero strikes
		Enemy arm = occto.arm_1;
		float armHealth = arm.health;
		Strike(arm);
		Assert.True(arm.health < armHealth);
		armHealth = arm.health;
		int health = hero.health;

		// a tap during the attack waits for its end; one brick strikes the hero under the head
		float hold = OcctoAttack(arm);
		Assert.Equal(1.5f, hold, 1);
		Assert.True(hero.attack);
		Assert.Equal(armHealth, arm.health);
		Assert.Equal(health - 7, hero.health);
		EngineHost.RunSeconds(2f);
		Assert.False(hero.occtoAttack);
		Assert.True(arm.health < armHealth);
		health = hero.health;

		// the next attack holds as long and strikes once again
		hold = OcctoAttack(arm);
		Assert.Equal(1.5f, hold, 1);
		EngineHost.RunSeconds(1f);
		Assert.True(hero.health < health);
		Assert.False(hero.occtoAttack);
		Assert.True(Errors() == "", Errors());
	}

	[Fact]
	public void OcctoAttackSendsTheCameraFromARoomInRangeToItsSecurePointAndLetsItGoAfter()
	{
		OcctoScene();
		Door(new Vector2(-1f, 2.8f));
		EnterOcctoRoom();
		moveCamera.MoveLeft();
		EngineHost.RunSeconds(1f);
		Assert.True(Vector2.Distance(Camera.main.transform.position, new Vector2(-2f, 2.8f)) < 0.02f);

		for (int i = 0; i < 400 && !occto.attack; i++)
			EngineHost.Frame();
		EngineHost.RunFrames(2);
		Assert.True(moveCamera.securePos);
		Assert.Equal(new Vector2(-2f, 0f), moveCamera.position);
		for (int i = 0; i < 100 && occto.attack; i++)
			EngineHost.Frame();
		EngineHost.RunFrames(2);
		Assert.False(moveCamera.securePos);
		Assert.False(occto.securePos_1.active);
		Assert.True(Vector2.Distance(Camera.main.transform.position, new Vector2(-2f, 0f)) < 0.02f);
		Assert.True(Errors() == "", Errors());
	}

	// ---- the end boss (scene EndBoss)

	EndBossController endBoss;
	EndBossPlayerController fighter;
	InGameSkills skills;
	LavaBall lava;
	endBossPlattform[] plattforms;
	MouseOverEndBoss overBoss;
	FollowPlayer fairy;

	static Transform Point(string name, float x, float y)
	{
		Transform t = Go(name).transform;
		t.position = new Vector3(x, y, 0f);
		return t;
	}

	static void Skill(GlobalControll.Skill skill, float power, int coolDown)
	{
		skill.active = true;
		skill.level = 1;
		skill.power = power;
		skill.coolDown = coolDown;
		skill.coolDownCounter = coolDown;
	}

	// The room below (camera at 0) and the boss's hall above it: the trigger where the step up
	// ends, three platforms on the way to the boss at the right, the second camera for the fight.
	void EndBossScene(float bossHealth)
	{
		EngineHost.RegisterScene("EndBoss", () =>
		{
			Persistent(20);
			Touch("churchman");
			Skill(global.swirlAttack, 5f, 5);
			Skill(global.shield, 10f, 8);
			Skill(global.heavyAttack, 10f, 5);
			Camera cam = Rig();
			hero.transform.localPosition = new Vector3(0f, 0.2f, 10f);
			moveCamera.doorCheckerUp = Checker(cam, "DoorCheckerUp", new Vector2(0f, 1f));
			moveCamera.doorCheckerDown = Checker(cam, "DoorCheckerDown", new Vector2(0f, -1f));
			moveCamera.doorCheckerLeft = Checker(cam, "DoorCheckerLeft", new Vector2(-1f, 0f));
			moveCamera.doorCheckerRight = Checker(cam, "DoorCheckerRight", new Vector2(1f, 0f));
			Door(new Vector2(0f, 1f));
			Fader fader = MakeFader();
			gc.faderGo = fader.gameObject;
			skills = SkillBar();
			GodsHammer hammer = Add<GodsHammer>("GodsHammer");
			hammer.endBoss = true;
			hammer.fader = fader;
			hammer.gc = gc;
			hammer.hammerGO = Hidden("Hammer");
			hero.godsHammer = hammer;
			GameObject prefabs = Hidden("Prefabs");

			// the second camera, switched on for the fight
			GameObject second = Hidden("SecondCamera");
			second.transform.position = new Vector3(0f, 2f, -10f);
			Camera secondCam = second.AddComponent<Camera>();
			secondCam.orthographicSize = 2f;
			secondCam.enabled = false;
			second.AddComponent<AudioSource>();
			CameraShake bossShake = second.AddComponent<CameraShake>();
			bossShake.shakeAmount = 0.01f;
			hammer.shake = bossShake;

			GameObject go = Go("EndBossController");
			go.transform.position = new Vector3(0f, 2.2f, 0f);
			Box(go, 0.5f, 0.5f);
			go.AddComponent<EntityRenderer>();
			endBoss = go.AddComponent<EndBossController>();
			endBoss.health = bossHealth;
			endBoss.startHealth = bossHealth;
			endBoss.agility = 10f;
			endBoss.player = hero;
			endBoss.playerGO = hero.gameObject;
			endBoss.playerAnimator = hero.animator;
			endBoss.gameController = gc;
			endBoss.skills = skills;
			endBoss.fader = fader;
			endBoss.stunnTime = 5f;
			endBoss.grapTime = 0.5f;
			endBoss.trowTime = 0.5f;
			endBoss.idleAnimName = "Idle";
			endBoss.hitAnimName = "Hit";
			endBoss.growlAnimName = "Growl";
			endBoss.smashlAnimName = "Smash";
			endBoss.trowPlayerAnimName = "TrowPlayer";
			endBoss.endBossStartColor = new Color(1f, 1f, 1f, 0f);
			endBoss.endBossFinalColor = Color.white;
			endBoss.monsterSounds = new[] { clip };
			endBoss.damageClips = new[] { clip };
			endBoss.bossDamageClips = new[] { clip };
			endBoss.playerFinishSound = endBoss.playerFinishSound_1 = endBoss.playerFinishSound_2 = clip;
			endBoss.fairyHey = endBoss.burning = endBoss.rumble = endBoss.smash = endBoss.flame = clip;
			endBoss.monsterOpeneingSound = endBoss.monsterRoar_1 = endBoss.fairySound = clip;

			GameObject bossGo = Go("EndBoss");
			bossGo.transform.position = new Vector3(2.6f, 3.2f, 0f);
			Box(bossGo, 0.8f, 1.2f);
			overBoss = bossGo.AddComponent<MouseOverEndBoss>();
			endBoss.endBossGo = bossGo;
			endBoss.endBossSpriteRenderer = bossGo.AddComponent<EntityRenderer>();
			endBoss.endBossAnimator = bossGo.AddComponent<Animator>();
			endBoss.leftArm = Part("LeftArm", bossGo);
			Part("Hand", endBoss.leftArm).AddComponent<SpriteRenderer>();
			endBoss.headTransform = Point("Head", 2.6f, 3.6f);
			endBoss.monsterHeadZoomInPos = Point("HeadZoom", 2.6f, 3.4f);
			endBoss.fireBallSpawnPos = Point("FireBallSpawn", 2.2f, 3.0f);
			endBoss.bloodSpawnPos = new[] { Point("Blood1", 0.5f, 2.2f), Point("Blood2", 1f, 2.2f) };
			endBoss.BloodGo = Part("BloodDrop", prefabs);
			endBoss.bossPlattform_1 = Add<SpriteRenderer>("BossPlattform1");
			endBoss.bossPlattform_2 = Add<SpriteRenderer>("BossPlattform2");
			endBoss.spitt = Hidden("Spitt");
			endBoss.victoryThemeGo = Hidden("VictoryTheme");
			endBoss.bottomBlackFade = Go("BottomBlackFade");
			endBoss.playerExplosionGo = Hidden("PlayerExplosion");
			endBoss.blackMask = Hidden("BlackMask");
			endBoss.fireBurstGo = Hidden("FireBurst");

			// the interface that slides in for the fight
			endBoss.healthBarGo = Go("HealthBarGo");
			endBoss.healthBarRect = Part("HealthBar", endBoss.healthBarGo).AddComponent<RectTransform>();
			endBoss.healthBarRect.sizeDelta = new Vector2(400f, 20f);
			endBoss.bossHealthText = Label("BossHealth");
			endBoss.healtBarStartPosGo = Point("HealthBarStart", 0f, 6f).gameObject;
			endBoss.healtBarTargetPosGo = Point("HealthBarTarget", 1.3f, 4.5f).gameObject;
			endBoss.interFaceGo = Go("Interface");
			endBoss.interFaceTargetPosGo = Point("InterfaceTarget", 0f, -1f).gameObject;
			endBoss.interFaceTopGo = Go("InterfaceTop");
			endBoss.interFaceTopTargetPosGo = Point("InterfaceTopTarget", 0f, 1f).gameObject;
			endBoss.interfaceCanvas = endBoss.interFaceGo.AddComponent<Canvas>();
			Text[] texts = new Text[5];
			GameObject[] textGos = new GameObject[5];
			for (int i = 0; i < 5; i++)
			{
				textGos[i] = Hidden("BossDamage" + i);
				texts[i] = textGos[i].AddComponent<Text>();
			}
			endBoss.damageText_1 = texts[0]; endBoss.damageText_1_Go = textGos[0];
			endBoss.damageText_2 = texts[1]; endBoss.damageText_2_Go = textGos[1];
			endBoss.damageText_3 = texts[2]; endBoss.damageText_3_Go = textGos[2];
			endBoss.damageText_4 = texts[3]; endBoss.damageText_4_Go = textGos[3];
			endBoss.damageText_5 = texts[4]; endBoss.damageText_5_Go = textGos[4];

			// the cameras
			endBoss.mainCamera = cam;
			endBoss.mainCamNoise = cam.gameObject.AddComponent<NoiseAndGrain>();
			endBoss.mainCamContrastEnhance = cam.gameObject.AddComponent<ContrastEnhance>();
			endBoss.mainCamAudioListener = cam.gameObject.AddComponent<AudioListener>();
			endBoss.mainTheme = cam.GetComponent<AudioSource>();
			endBoss.mainTheme.volume = 0.2f;
			endBoss.fightTheme = Add<AudioSource>("FightTheme");
			endBoss.fightTheme.enabled = false;
			endBoss.secondCamersGO = second;
			endBoss.secondCamera = secondCam;
			endBoss.shake = bossShake;
			endBoss.orthograpicTargetSize = 3.2f;
			endBoss.fightCameraTargetPos = Point("FightCamera", 1.3f, 2.9f);
			endBoss.lightGO = Go("Light");
			endBoss.lightGO.transform.position = new Vector3(0f, 2f, 0f);
			endBoss.lightTargetPos = Point("LightTarget", 1.3f, 3f);

			// the fairy and the pet that follow the hero
			fairy = Add<FollowPlayer>("Fairy");
			fairy.transform.position = new Vector3(-0.3f, 2.5f, -1f);
			fairy.maxDistance = 0.4f;
			fairy.speed = 2f;
			endBoss.fairy = fairy.gameObject;
			endBoss.fairyFollowPlayer = fairy;
			// there, as the level holds it; its own following is not part of the fight
			endBoss.pet = Add<Pet>("Pet");
			endBoss.pet.enabled = false;

			// the lava ball
			GameObject ball = Go("LavaBall");
			ball.transform.position = endBoss.fireBallSpawnPos.position;
			lava = ball.AddComponent<LavaBall>();
			lava.spriteRenderer = ball.AddComponent<SpriteRenderer>();
			lava.par_1 = Part("Particles1", ball).AddComponent<ParticleSystemRenderer>();
			lava.par_2 = Part("Particles2", ball).AddComponent<ParticleSystemRenderer>();
			lava.playerPos = hero.transform;
			lava.player = hero;
			lava.playerAnimator = hero.animator;
			lava.skills = skills;
			lava.shake = bossShake;
			lava.bossHead = endBoss.headTransform.gameObject;
			lava.bossExplosionGo = Hidden("BossExplosion");
			lava.playerExplosionGo = Hidden("BallExplosion");
			lava.endBossController = endBoss;
			lava.speed = 3f;
			lava.damageClips = new[] { clip };
			lava.bossDamageClips = new[] { clip };
			lava.burning = lava.fire_1 = lava.fire_2 = lava.fire_3 = lava.swordHit = clip;
			endBoss.lavaBall = lava;
			endBoss.fireBall = ball;

			// the platforms on the way: each rises at its start spot, its symbol on top
			plattforms = new endBossPlattform[3];
			for (int i = 0; i < 3; i++)
			{
				GameObject p = Go("Plattform" + (i + 1));
				p.transform.position = new Vector3(0.6f * (i + 1), 2f + 0.2f * i, 0f);
				Box(p, 0.4f, 0.2f);
				plattforms[i] = p.AddComponent<endBossPlattform>();
				plattforms[i].endBossController = endBoss;
				plattforms[i].shake = bossShake;
				plattforms[i].offset = 1f;
				plattforms[i].startPositionsGO = new[] { Point("PlattformSpot" + (i + 1), 0.6f * (i + 1), 2f + 0.2f * i).gameObject };
				plattforms[i].symbol = Part("Symbol", p, 0f, 0.2f);
			}
			endBoss.endPlattform_1 = plattforms[0];
			endBoss.endPlattform_2 = plattforms[1];
			endBoss.endPlattform_3 = plattforms[2];

			// the hero's part of the fight
			fighter = hero.gameObject.AddComponent<EndBossPlayerController>();
			fighter.player = hero;
			fighter.damageTextGo = hero.damageTextGo;
			fighter.damageText = hero.damageText;
			fighter.hitSounds = new[] { clip };
			fighter.bossHitSounds = new[] { clip };
			fighter.endBossEntityRenderer = endBoss.endBossSpriteRenderer;
			fighter.endBossGo = bossGo;
			fighter.endBossAnimator = endBoss.endBossAnimator;
			fighter.mouseOverEndBoss = overBoss;
			fighter.endPlattform_1 = plattforms[0];
			fighter.endPlattform_2 = plattforms[1];
			fighter.endPlattform_3 = plattforms[2];
			fighter.playerStartPos = Point("PlayerStart", 0f, 2.2f).gameObject;
			fighter.playerAnimator = hero.animator;
			fighter.moveSound = clip;
			fighter.shake = bossShake;
			fighter.endBossController = endBoss;
			endBoss.playerController = fighter;
		});
		EngineHost.LoadScene("EndBoss");
	}

	// Frames until the condition holds (at most the given seconds); whether it holds.
	static bool Until(Func<bool> condition, float seconds)
	{
		for (int i = 0; i < seconds * 30 && !condition(); i++)
			EngineHost.Frame();
		return condition();
	}

	// A tap on an empty spot once the message may close.
	void TapMessage()
	{
		Assert.True(Until(() => message.show && message.timer > 0.5f, 10f));
		EngineHost.ClickWorld(new Vector2(-40f, -40f));
	}

	// The fairy's three lines, then the step up into the boss's trigger.
	void EndBossIntro()
	{
		Assert.True(Until(() => message.show, 3f));
		Assert.Equal(TableText(519), message.messageText.text);
		TapMessage();
		Assert.True(Until(() => message.messageText.text == TableText(520), 2f));
		TapMessage();
		Assert.True(Until(() => message.messageText.text == TableText(521), 2f));
		TapMessage();
		EngineHost.Frame();
		Assert.False(message.show);
		Assert.Equal(0, endBoss.fightStep);
		moveCamera.MoveUp();
		Assert.True(Until(() => endBoss.endFightBegin, 2f));
		// the camera show; the animator's own growl when the boss has woken, then its idle
		Assert.True(Until(() => endBoss.fightStep == 6, 20f));
		EngineHost.RunSeconds(1.4f);
		endBoss.endBossAnimator.Play(endBoss.growlAnimName, 0, 0f);
		Assert.True(Until(() => endBoss.fightStep == 7, 1f));
		endBoss.endBossAnimator.Play(endBoss.idleAnimName, 0, 0f);
		Assert.True(Until(() => endBoss.endBossIntroDone, 20f));
	}

	// One round as the hero plays it: the shield against the fire, the swirl as the lava ball
	// comes, the hammer on the stunned boss, the three platforms in order, then taps on the boss
	// until it is down or back on its feet.
	void EndBossRound()
	{
		Assert.True(Until(() => endBoss.fire || endBoss.trow, 10f));
		if (endBoss.fire)
		{
			hero.Shield();
			Assert.True(Until(() => !endBoss.fire, 10f));
			return;
		}
		Assert.True(Until(() => lava.active, 3f));
		Assert.True(Until(() => Vector2.Distance(lava.transform.position, hero.transform.position) < 0.4f, 5f));
		hero.SwirlAttack();
		Assert.True(Until(() => endBoss.stunned, 5f));
		hero.HeavyAttack();
		Assert.True(Until(() => plattforms.All(p => p.moveDown), 3f));
		for (int i = 0; i < 3; i++)
		{
			EngineHost.Click(plattforms[i].gameObject);
			Assert.True(Until(() => fighter.currentPlattform == i + 1, 3f));
		}
		while (endBoss.health > 1 && endBoss.stunned)
			StrikeBoss();
	}

	// The pointer rests on the boss, then a tap: the hero's timed attack.
	void StrikeBoss()
	{
		EngineHost.SetMouseWorld(endBoss.endBossGo.transform.position);
		EngineHost.RunSeconds(0.4f);
		EngineHost.Click(endBoss.endBossGo);
		Assert.True(Until(() => !fighter.attack, 2f));
	}

	[Fact]
	public void EndBossFightFromTheFairysLinesToTheEndMarkerAndTheWayOut()
	{
		strength = 12;
		EndBossScene(30f);
		EndBossIntro();
		Assert.True(endBoss.secondCamera.enabled);
		Assert.Equal("MainCamera", endBoss.secondCamera.tag);
		Assert.False(gc.lockPlayer);
		for (int i = 0; i < 6 && endBoss.health > 1; i++)
			EndBossRound();
		EngineHost.Frame();
		Assert.True(endBoss.dead);
		Assert.Equal(1f, endBoss.health);

		Assert.True(Until(() => message.show, 3f));
		Assert.Equal(TableText(517), message.messageText.text);
		TapMessage();
		Assert.True(Until(() => message.show, 3f));
		Assert.Equal(TableText(518), message.messageText.text);
		TapMessage();
		// the fairy flies to the boss's head, then the camera goes back to the hero
		Assert.False(fairy.follow);
		Assert.True(Until(() => Vector2.Distance(fairy.transform.position, endBoss.headTransform.position) < 0.1f, 5f));
		Assert.True(Until(() => message.show, 20f));
		Assert.True(endBoss.victoryThemeGo.activeSelf);
		Assert.True(fairy.follow);
		Assert.Equal(TableText(522), message.messageText.text);
		TapMessage();
		Assert.True(Until(() => message.messageText.text == TableText(523), 2f));
		TapMessage();
		Assert.True(Until(() => message.messageText.text == TableText(524), 2f));
		Assert.False(Saved("endBossDone"));
		TapMessage();
		Assert.True(Until(() => Saved("endBossDone"), 3f));
		Assert.True(gc.exitLevel || SceneManager.GetActiveScene().name == "NewMain");
		Assert.True(Until(() => SceneManager.GetActiveScene().name == "NewMain", 3f));
		Assert.True(global.exitDungeon);
		Assert.True(Errors() == "", Errors());
	}

	[Fact]
	public void EndBossStrikeIsStrengthAndWeaponCritsPastAFullAgilityGapAndAPetHealStopsAtMaxHealth()
	{
		Pet.PetAttribute pet = new Pet.PetAttribute();
		pet.type = Pet.TYPE.health;
		pet.level = 20;
		WriteSave("pet_1.xml", pet);
		WriteSave("followingPet", 1);
		strength = 12;
		agility = 110;
		health = 190;
		EndBossScene(100f);
		global.weaponStrenght = 3;
		EndBossIntro();
		// a round until the hero stands at the boss
		Assert.True(Until(() => endBoss.trow, 10f));
		Assert.True(Until(() => lava.active && Vector2.Distance(lava.transform.position, hero.transform.position) < 0.4f, 8f));
		hero.SwirlAttack();
		Assert.True(Until(() => endBoss.stunned, 5f));
		// the ball that struck the boss rests at its start and strikes no more
		EngineHost.Frame();
		Assert.Equal(endBoss.fireBallSpawnPos.position, lava.transform.position);
		hero.HeavyAttack();
		Assert.True(Until(() => plattforms.All(p => p.moveDown), 3f));
		// the platforms go in order: the second before the first does nothing
		EngineHost.Click(plattforms[1].gameObject);
		EngineHost.RunSeconds(1f);
		Assert.Equal(0, fighter.currentPlattform);
		for (int i = 0; i < 3; i++)
		{
			EngineHost.Click(plattforms[i].gameObject);
			Assert.True(Until(() => fighter.currentPlattform == i + 1, 3f));
		}
		Assert.True(Vector2.Distance(hero.transform.position, plattforms[2].symbol.transform.position) < 0.1f);

		// a swirl by the boss does it no harm: only the lava ball carries it back
		EngineHost.RunSeconds(1.2f);
		hero.SwirlAttack();
		EngineHost.RunSeconds(0.5f);
		Assert.Equal(100f, endBoss.health);

		// strength 12 + weapon 3; the agility gap of 100 makes it critical: 15 × 1.2
		PoolObject crit = GameObject.FindGameObjectWithTag("Crit").GetComponent<PoolObject>();
		StrikeBoss();
		Assert.Equal(100f - 18f, endBoss.health);
		Assert.Equal("18", endBoss.damageText_1.text);
		Assert.True(crit.inUse);
		// the health pet heals up to the most health, no further
		Assert.Equal(200, hero.health);
		Assert.Equal("+10", hero.damageText.text.text);
		Assert.True(Errors() == "", Errors());
	}

	[Fact]
	public void EndBossLavaBallHitsWithoutASwirlFireBurnsTillTheShieldAndTheHammerNeedsTheBossStunned()
	{
		EndBossScene(30f);
		EndBossIntro();
		// the hammer while the boss stands raises no platform
		hero.HeavyAttack();
		Assert.True(Until(() => skills.hammerUsed, 1f));
		EngineHost.RunSeconds(1f);
		Assert.DoesNotContain(plattforms, p => p.active);

		// the attacks come as they fall: each kind once
		bool burnt = false, struck = false;
		for (int i = 0; i < 10 && !(burnt && struck); i++)
		{
			Assert.True(Until(() => endBoss.fire || endBoss.trow, 12f));
			int before = hero.health;
			if (endBoss.fire)
			{
				// a fifth of the health the hero came with, every half second, until the shield
				Assert.True(Until(() => hero.health < before, 3f));
				Assert.Equal(before - 40, hero.health);
				Assert.True(endBoss.playerExplosionGo.activeSelf);
				hero.Shield();
				Assert.True(Until(() => !endBoss.fire, 8f));
				Assert.Equal(before - 40, hero.health);
				burnt = true;
			}
			else
			{
				// a quarter of it; the ball goes back to its start, the boss is not hurt
				Assert.True(Until(() => lava.playerHit, 6f));
				Assert.Equal(before - 50, hero.health);
				Assert.True(lava.playerExplosionGo.activeSelf);
				Assert.False(endBoss.hit);
				Assert.True(Until(() => !lava.active, 5f));
				Assert.Equal(endBoss.fireBallSpawnPos.position, lava.transform.position);
				Assert.False(endBoss.stunned);
				struck = true;
			}
		}
		Assert.True(burnt && struck);
		Assert.Equal(30f, endBoss.health);
		Assert.True(Errors() == "", Errors());
	}

	// ---- the fat boss (scene FatBoss)

	FirstBossLockDoors fat;
	DoorRunes runes;

	// A Door trigger; its collider.
	static BoxCollider2D DoorBox(string name, float x, float y, float w, float h)
	{
		GameObject door = Go(name, "Door");
		door.transform.position = new Vector3(x, y, 0f);
		return Box(door, w, h);
	}

	static void Room(string name, float y)
	{
		GameObject room = Go(name, "Room");
		// behind what stands in it
		room.transform.position = new Vector3(0f, y, 5f);
		Box(room, 1.5f, 1.5f);
	}

	Enemy Chain(string name, float x, float y)
	{
		Enemy chain = Foe(name, new Vector2(x, y));
		chain.type = Enemy.TYPE.chain;
		chain.arrorGO = Part("Arrow", chain.gameObject);
		chain.chainSpriteRenderer = chain.gameObject.AddComponent<SpriteRenderer>();
		chain.chainBrokenSprite = new Sprite("chainBroken");
		return chain;
	}

	// The start room (camera at 0), the info room (2) and the boss's hall (4.4) above, the two
	// side rooms with the chains beside the hall behind their rocks, the second camera of the
	// cut scenes.
	void FatBossScene()
	{
		EngineHost.RegisterScene("FatBoss", () =>
		{
			Persistent(14);
			Camera cam = Rig();
			cam.orthographicSize = 1.8f;
			hero.fatBoss = true;
			Box(cam.gameObject, 0.2f, 0.2f);
			gc.faderGo = MakeFader().gameObject;
			runes = MakeDoorRunes("DoorRunes");
			moveCamera.doorRunes = runes;
			moveCamera.doorCheckers = Part("DoorCheckers", cam.gameObject);
			moveCamera.doorCheckerUp = Checker(moveCamera.doorCheckers, "DoorCheckerUp", 0f, 1.2f);
			moveCamera.doorCheckerDown = Checker(moveCamera.doorCheckers, "DoorCheckerDown", 0f, -0.8f);
			moveCamera.doorCheckerLeft = Checker(moveCamera.doorCheckers, "DoorCheckerLeft", -1f, 0.35f);
			moveCamera.doorCheckerRight = Checker(moveCamera.doorCheckers, "DoorCheckerRight", 1f, 0.35f);
			moveCamera.moveButtons = Go("MoveButtons");
			Room("StartRoom", 0f);
			Room("InfoRoom", 2f);
			Room("BossRoom", 4.4f);
			DoorBox("DoorStart", 0f, 1f, 0.4f, 0.6f);
			BoxCollider2D bottomDoor = DoorBox("DoorBoss", 0f, 3f, 0.4f, 0.6f);

			GameObject second = Go("SecondCamera");
			second.transform.position = new Vector3(0f, 0f, -10f);
			Camera secCam = second.AddComponent<Camera>();
			secCam.orthographicSize = 1.8f;
			secCam.enabled = false;
			CameraShake secShake = second.AddComponent<CameraShake>();
			secShake.shakeAmount = 0.002f;

			GameObject go = Go("FatBossScript");
			go.transform.position = new Vector3(0f, 4.2f, 0f);
			fat = go.AddComponent<FirstBossLockDoors>();
			fat.fatBossRoomCollider = Box(go, 0.6f, 0.6f);
			moveCamera.fatBossScript = fat;
			fat.player = hero;
			fat.message = message;
			fat.gameController = gc;
			fat.moveCamera = moveCamera;
			fat.shake = cam.GetComponent<CameraShake>();
			fat.secCamShake = secShake;
			fat.clips = new[] { clip, clip, clip, clip, clip };
			fat.theme = cam.GetComponent<AudioSource>();
			fat.mainCam = cam;
			fat.secCam = secCam;
			fat.secCamGO = second;
			fat.playerCollider = hero.boxCollider2D;
			fat.camCollider = cam.GetComponent<BoxCollider2D>();
			fat.doorCheckerDown = moveCamera.doorCheckerDown;
			fat.doorCheckerCollider = moveCamera.doorCheckerDown.GetComponent<BoxCollider2D>();
			fat.bottomRoomBoxCollider2D = bottomDoor;
			fat.leftRoomBoxCollider2D = DoorBox("DoorLeft", -1f, 4.4f, 0.4f, 0.6f);
			fat.rightRoomBoxCollider2D = DoorBox("DoorRight", 1f, 4.4f, 0.4f, 0.6f);
			fat.interfaceGo = Go("Interface");
			fat.interFacceCanvas = fat.interfaceGo.AddComponent<Canvas>();
			fat.lights = Go("Lights");
			fat.lights.transform.localScale = new Vector3(1.6f, 1.6f, 1f);
			fat.backGroundGO = Go("Background");
			fat.rocks = Hidden("Rocks");
			fat.fallingRocksBoss = Hidden("FallingRocks");
			fat.nameTextGO = Hidden("BossName");
			fat.knightGO = Go("Knight");
			fat.fatBossGO = Go("FatBoss");
			fat.fatBossGO.transform.position = new Vector3(0f, 5.4f, 0f);
			fat.bossAnimator = fat.fatBossGO.AddComponent<Animator>();
			fat.schlund = Point("Schlund", 0f, 5.2f).gameObject;
			fat.camFightPos = Point("CamFightPos", 0f, 4.6f).gameObject;
			fat.fatBossTheme = Add<AudioSource>("FatBossTheme");
			fat.fatBossTheme.enabled = false;
			fat.enemyColumn_1 = new[] { Point("Column1", -0.6f, 4.6f).gameObject };
			fat.enemyColumn_2 = new[] { Point("Column2", 0f, 4.7f).gameObject };
			fat.enemyColumn_3 = new[] { Point("Column3", 0.6f, 4.6f).gameObject };
			GameObject prefabs = Hidden("Prefabs");
			Enemy minion = Foe("Zombie", Vector2.zero);
			minion.transform.parent.SetParent(prefabs.transform, false);
			fat.enemyPrefabs = new[] { minion.transform.parent.gameObject };

			// the blocked doors, their arrows and rocks, the chains behind them
			fat.doorArrows = Hidden("DoorArrows");
			fat.leftChecker = Part("ArrowLeft", fat.doorArrows, -0.8f, 4.4f).AddComponent<BlockedDoorArrowChecker>();
			Box(fat.leftChecker.gameObject, 0.3f, 0.3f);
			fat.rightChecker = Part("ArrowRight", fat.doorArrows, 0.8f, 4.4f).AddComponent<BlockedDoorArrowChecker>();
			Box(fat.rightChecker.gameObject, 0.3f, 0.3f);
			fat.leftExplosion = Hidden("ExplosionLeft");
			fat.leftExplosion.transform.position = new Vector3(-1f, 4.4f, 0f);
			fat.rightExplosion = Hidden("ExplosionRight");
			fat.rightExplosion.transform.position = new Vector3(1f, 4.4f, 0f);
			fat.leftRocks = Go("RocksLeft");
			fat.rightRocks = Go("RocksRight");
			fat.leftChainTop = Chain("ChainLeftTop", -2.3f, 4.6f);
			fat.leftChainBottom = Chain("ChainLeftBottom", -2.3f, 4.2f);
			fat.rightChainTop = Chain("ChainRightTop", 2.3f, 4.6f);
			fat.rightChainBottom = Chain("ChainRightBottom", 2.3f, 4.2f);
			// an axe swinging where one comes into the right room
			GameObject axe = Go("Axe");
			axe.transform.position = new Vector3(2f, 4.2f, 0f);
			Box(axe, 0.2f, 0.2f);
			axe.AddComponent<AudioSource>();
			SwingingAxe swing = axe.AddComponent<SwingingAxe>();
			swing.player = hero;
			swing.damageValue = 9;
			swing.fatBossScript = fat;

			// the fairy, shown once the first wave is out
			fat.fairyGO = Hidden("Fairy");
			fat.fairyGO.transform.position = new Vector3(0.4f, 4.4f, -1f);
			fat.fairyFollow = fat.fairyGO.AddComponent<FollowPlayer>();
			fat.fairyFollow.maxDistance = 0.4f;
			fat.fairyFollow.speed = 2f;
			fat.fairyAnimator = fat.fairyGO.AddComponent<Animator>();
		});
		EngineHost.LoadScene("FatBoss");
	}

	DoorChecker Checker(GameObject parent, string name, float x, float y)
	{
		GameObject go = Part(name, parent, x, y);
		Box(go, 0.1f, 0.1f);
		return go.AddComponent<DoorChecker>();
	}

	// The rooms up to the hall, the step into its trigger.
	void EnterFatBossHall()
	{
		EngineHost.RunSeconds(1.2f);
		Assert.Equal(MoveCamera.ROOMS.start, moveCamera.room);
		moveCamera.MoveUp();
		EngineHost.RunSeconds(1.5f);
		Assert.Equal(MoveCamera.ROOMS.info, moveCamera.room);
		moveCamera.MoveUp();
		Assert.True(Until(() => fat.state != FirstBossLockDoors.STATE.none, 3f));
	}

	// Waits for the state, then for the text and closes it with a tap.
	void FatText(int number)
	{
		Assert.True(Until(() => message.show && message.messageText.text == TableText(number), 30f), "text " + number + " in " + fat.state);
		TapMessage();
	}

	// From the hall's trigger to the choice of a door: the texts, the first wave killed.
	void FatOpening()
	{
		EnterFatBossHall();
		Assert.True(gc.lockPlayer);
		FatText(219);
		FatText(220);
		Assert.True(fat.rocks.activeSelf);
		Assert.False(fat.doorCheckerDown.doorExists);
		// the boss shows itself and spits out the first wave
		Assert.True(Until(() => fat.state == FirstBossLockDoors.STATE.state_8, 30f));
		FatText(221);
		FatText(222);
		FatText(223);
		Assert.True(Until(() => fat.state == FirstBossLockDoors.STATE.state_13, 10f));
		Assert.False(gc.lockPlayer);
		KillAll("Zombie");
		FatText(224);
		FatText(225);
	}

	static void KillAll(string name)
	{
		foreach (Enemy e in GameObject.FindObjectsOfType<Enemy>().Where(e => e.name.StartsWith(name)))
			Kill(e);
	}

	[Fact]
	public void FatBossFightFromTheHallThroughBothDoorsToTheKilledMarkerAndTheWayOut()
	{
		Touch("Rune_1");
		Touch("Rune_2");
		Touch("Rune_3");
		FatBossScene();
		FatOpening();
		// the left door
		Assert.True(fat.doorArrows.activeSelf);
		EngineHost.Click(fat.leftChecker.gameObject);
		Assert.True(fat.leftDoorSelected);
		FatText(226);
		Assert.True(Until(() => fat.state == FirstBossLockDoors.STATE.state_22, 10f));
		Assert.False(fat.leftRocks.activeSelf);
		Assert.True(fat.rightRocks.activeSelf);
		FatText(227);
		Kill(fat.leftChainTop);
		FatText(228);
		Kill(fat.leftChainBottom);
		// the second wave
		FatText(229);
		Assert.True(Until(() => fat.state == FirstBossLockDoors.STATE.state_33, 20f));
		KillAll("Zombie");
		FatText(230);
		// then the other door
		Assert.True(Until(() => fat.state == FirstBossLockDoors.STATE.state_41, 20f));
		Assert.False(fat.rightRocks.activeSelf);
		FatText(227);
		Kill(fat.rightChainTop);
		Kill(fat.rightChainBottom);
		Assert.True(Until(() => fat.fallingRocksBoss.activeSelf, 20f));
		FatText(231);
		FatText(232);
		FatText(233);
		Assert.True(Until(() => message.messageText.text == TableText(234), 2f));
		Assert.True(Saved("FatKilled"));
		TapMessage();
		Assert.True(Until(() => gc.exitLevel, 2f));
		Assert.True(global.exitDungeon);
		Assert.True(gc.playerHaveKey);
		Assert.True(Until(() => SceneManager.GetActiveScene().name == "NewMain", 3f));
		Assert.True(Errors() == "", Errors());
	}

	[Fact]
	public void FatBossHallDoorOpensOnlyWithAllRunesAndEachRoomHasItsStep()
	{
		Touch("Rune_1");
		Touch("Rune_2");
		FatBossScene();
		EngineHost.RunSeconds(1.2f);
		Assert.Equal(MoveCamera.ROOMS.start, moveCamera.room);
		Assert.Equal(-535f, moveCamera.moveButtonsPos.y);
		Assert.Equal(-0.35f, moveCamera.doorCheckerPos.y);
		moveCamera.MoveUp();
		EngineHost.Frame();
		Assert.True(message.show);
		Assert.Equal(TableText(408), message.messageText.text);
		Assert.Equal(0f, moveCamera.position.y);
		TapMessage();

		// the third rune lit: the start room steps 2.0 and sets where the hero stands next
		runes.rune_3_activated = true;
		EngineHost.RunSeconds(0.2f);
		Assert.True(runes.allRunesActiveted);
		Assert.Equal("rune3_on", runes.rune_3_SpriteRendere.sprite.name);
		moveCamera.MoveUp();
		Assert.Equal(2f, moveCamera.position.y);
		Assert.Equal(-0.3f, hero.startPos.y);
		EngineHost.RunSeconds(1.5f);
		Assert.Equal(MoveCamera.ROOMS.info, moveCamera.room);
		Assert.Equal(-516f, moveCamera.moveButtonsPos.y);
		// down from the info room: 2 and the hero's spot back at 0
		moveCamera.MoveDown();
		Assert.Equal(0f, moveCamera.position.y);
		Assert.Equal(0f, hero.startPos.y);
		EngineHost.RunSeconds(1.5f);
		moveCamera.MoveUp();
		EngineHost.RunSeconds(1.5f);
		// up from the info room: 2.4, into the hall's trigger
		moveCamera.MoveUp();
		Assert.Equal(4.4f, moveCamera.position.y, 3);
		Assert.True(Until(() => fat.state != FirstBossLockDoors.STATE.none, 3f));
		Assert.True(gc.lockPlayer);
		Assert.False(fat.bottomRoomBoxCollider2D.enabled);
		EngineHost.Frame();
		Assert.Equal(MoveCamera.ROOMS.none, moveCamera.room);
		Assert.True(Errors() == "", Errors());
	}

	[Fact]
	public void FatBossRightDoorFirstTheAxeInItsRoomTheWayBackToTheHallThenTheLeftDoor()
	{
		Touch("Rune_1");
		Touch("Rune_2");
		Touch("Rune_3");
		FatBossScene();
		FatOpening();
		// a tap beside the arrows picks nothing
		EngineHost.ClickWorld(new Vector2(0.4f, 3.6f));
		EngineHost.RunSeconds(0.5f);
		Assert.Equal(FirstBossLockDoors.STATE.state_16, fat.state);
		Assert.False(fat.leftDoorSelected || fat.rightDoorSelected);
		EngineHost.Click(fat.rightChecker.gameObject);
		Assert.True(fat.rightDoorSelected);
		Assert.False(fat.doorArrows.activeSelf);
		FatText(226);
		Assert.True(Until(() => fat.state == FirstBossLockDoors.STATE.state_22, 10f));
		Assert.True(fat.rightExplosion.activeSelf);
		Assert.False(fat.rightRocks.activeSelf);
		Assert.True(fat.rightRoomBoxCollider2D.enabled);
		Assert.True(fat.leftRocks.activeSelf);
		Assert.False(fat.leftRoomBoxCollider2D.enabled);
		FatText(227);

		// into the right room: the axe swings into the hero, then his taps break the chains
		EngineHost.RunSeconds(0.6f);
		moveCamera.MoveRight();
		EngineHost.RunSeconds(1f);
		Assert.Equal(200 - 9, hero.health);
		Strike(fat.rightChainTop);
		Assert.Equal("chainBroken", fat.rightChainTop.chainSpriteRenderer.sprite.name);
		Assert.Equal("Untagged", fat.rightChainTop.tag);
		FatText(228);
		Strike(fat.rightChainBottom);
		// the second wave: back into the hall
		FatText(229);
		Assert.Equal(FirstBossLockDoors.STATE.state_31, fat.state);
		moveCamera.MoveLeft();
		Assert.True(Until(() => fat.state == FirstBossLockDoors.STATE.state_33, 20f));
		KillAll("Zombie");
		FatText(230);
		// the fairy now blasts the left door
		Assert.True(Until(() => fat.state == FirstBossLockDoors.STATE.state_41, 20f));
		Assert.True(fat.leftDoorSelected);
		Assert.False(fat.leftRocks.activeSelf);
		Assert.True(fat.leftRoomBoxCollider2D.enabled);
		FatText(227);
		GameObject axe = GameObject.Find("Axe");
		Kill(fat.leftChainTop);
		Kill(fat.leftChainBottom);
		Assert.True(Until(() => fat.fallingRocksBoss.activeSelf, 20f));
		// the axes stop with the boss's end
		Assert.False(axe.activeSelf);
		Assert.True(Errors() == "", Errors());
	}
}
