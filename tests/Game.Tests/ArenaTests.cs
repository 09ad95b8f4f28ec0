using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The arena (the town's button and gate, the arena guy, the waves, the record both exits write)
/// and the cow level (its entry, the straws, the boss cow's amulet, the talisman's bonus in town).
/// </summary>
public class ArenaTests : LoggedTest
{
	GlobalControll global;
	Message message;
	Fader fader;

	// An object the mouse can tap, at x.
	static GameObject Tappable(string name, float x, string tag = null)
	{
		GameObject go = Go(name, tag);
		go.transform.position = new Vector3(x, 0f, 0f);
		go.AddComponent<BoxCollider2D>().size = new Vector2(0.5f, 0.5f);
		return go;
	}

	// a script whose state is only read here: its object stays switched off
	static T Inactive<T>(string name) where T : Component
	{
		GameObject go = Go(name);
		go.SetActive(false);
		return go.AddComponent<T>();
	}

	// The persistent objects of the Init scene and the camera.
	void Persistent()
	{
		MakeCamera();
		global = MakeGlobal();
		MakeLanguage();
		message = MakeMessage();
		fader = MakeFader();
	}

	// A scene loaded; what the test builds after it belongs to that scene.
	// The game started anew on the same save folder.
	void Restart()
	{
		EngineHost.Reset();
		EngineHost.PersistentDataPath = SaveDir;
	}

	// ---- 1. arena entry

	// The town menu's arena button.
	OpenArena ArenaButton()
	{
		OpenArena button = Add<OpenArena>("ArenaButton");
		button.image = Add<Image>("ArenaButtonImage", null, button.gameObject);
		button.button = Add<Button>("ArenaButtonButton", null, button.gameObject);
		button.fader = fader;
		button.message = message;
		button.arrow = Hidden("ArenaArrow");
		return button;
	}

	[Fact]
	public void AfterTheFourthDungeonTheArenaButtonIntroducesTheArenaOnceThenEntersBehindTheFade()
	{
		Touch("Dungeon_4");
		Load("NewMain");
		Persistent();
		OpenArena button = ArenaButton();
		EngineHost.RunSeconds(2.6f);
		Assert.True(Saved("firstArena"));
		Assert.True(button.arrow.activeSelf);
		Assert.False(message.show);
		EngineHost.RunSeconds(1f);
		Assert.True(message.show);
		Assert.Equal("YOU UNLOCKED THE ARENE, THERE YOU CAN PRECTICE, COLLET GOLD AND PROPABLY NET WEAPONS!", message.messageText.text);

		message.CloseMessage();
		EngineHost.RunSeconds(1.1f);
		Assert.False(button.arrow.activeSelf);
		button.Open();
		EngineHost.Frame();
		Assert.Equal("ENTER ARENA!", fader.text.text);
		Assert.Equal("NewMain", SceneManager.GetActiveScene().name);
		EngineHost.RunSeconds(1.1f);
		Assert.Equal("Arena", SceneManager.GetActiveScene().name);
		Assert.True(Errors() == "", Errors());
	}

	[Fact]
	public void TheArenaButtonStaysOffBeforeTheFourthDungeonAndItsIntroRunsOnlyOnce()
	{
		Load("NewMain");
		Persistent();
		OpenArena button = ArenaButton();
		EngineHost.RunSeconds(4f);
		Assert.False(button.image.enabled);
		Assert.False(button.button.enabled);
		Assert.False(Saved("firstArena"));
		Assert.False(message.show);

		// the next visit after the intro: no intro
		Touch("Dungeon_4");
		Touch("firstArena");
		Restart();
		Load("NewMain");
		Persistent();
		button = ArenaButton();
		EngineHost.RunSeconds(4f);
		Assert.True(button.image.enabled);
		Assert.True(button.button.enabled);
		Assert.False(message.show);
		Assert.False(button.arrow.activeSelf);
		Assert.True(Errors() == "", Errors());
	}

	// The story of the town, only read here (it doesn't run).
	static StoryTeller Story(float storyStep)
	{
		StoryTeller story = Inactive<StoryTeller>("StoryTeller");
		story.storyStep = storyStep;
		return story;
	}

	// The arena's gate in the town, with the arena guy beside it.
	ArenaEntrance Gate(StoryTeller story)
	{
		GameObject go = Tappable("ArenaEntrance", 0f);
		ArenaEntrance gate = go.AddComponent<ArenaEntrance>();
		gate.entranceSpriteRenderer = go.AddComponent<SpriteRenderer>();
		gate.entranceSpriteRenderer.sprite = new Sprite("gate_shut");
		gate.openSprite = new Sprite("gate_open");
		gate.openSound = new AudioClip("open", 0.5f);
		gate.arenaGuyGo = Go("ArenaGuyGo");
		gate.storyTeller = story;
		gate.message = message;
		gate.fader = fader;
		gate.arenaEnable = true;
		gate.arenaGuyEnable = true;
		return gate;
	}

	[Fact]
	public void TheArenaGateReadsTheRecordOpensOnTheFirstTapAndEntersOnTheNext()
	{
		WriteSave("arenaRecord", 6);
		Load("NewMain");
		Persistent();
		ArenaEntrance gate = Gate(Story(110f));
		EngineHost.RunSeconds(1.1f);
		Assert.Equal(6, gate.waveRecord);

		EngineHost.Click(gate.gameObject);
		Assert.True(gate.open);
		Assert.Equal("gate_open", gate.entranceSpriteRenderer.sprite.name);
		EngineHost.RunSeconds(1f);
		Assert.True(fader.fadeIn);
		Assert.Equal("NewMain", SceneManager.GetActiveScene().name);

		EngineHost.Click(gate.gameObject);
		Assert.False(fader.fadeIn);
		Assert.Equal(TableText(186), fader.text.text);
		EngineHost.RunSeconds(1.1f);
		Assert.Equal("Arena", SceneManager.GetActiveScene().name);
		Assert.True(Errors() == "", Errors());
	}

	[Fact]
	public void TheArenaGateWaitsForTheStoryAndForTheMessageToClose()
	{
		Load("NewMain");
		Persistent();
		StoryTeller story = Story(109.5f);
		ArenaEntrance gate = Gate(story);
		gate.arenaEnable = false;
		EngineHost.RunSeconds(1.1f);
		// no record yet
		Assert.Equal(0, gate.waveRecord);
		EngineHost.Click(gate.gameObject);
		Assert.False(gate.open);

		// while the story holds the player, only its own step opens the gate
		gate.arenaEnable = true;
		story.lockPlayer = true;
		EngineHost.Click(gate.gameObject);
		Assert.False(gate.open);
		story.storyStep = 109.55f;
		EngineHost.Click(gate.gameObject);
		Assert.True(gate.open);
		EngineHost.Click(gate.gameObject);
		Assert.True(fader.fadeIn);

		// free again, before the step that lets the player in
		story.lockPlayer = false;
		story.storyStep = 109.56f;
		EngineHost.Click(gate.gameObject);
		Assert.True(fader.fadeIn);

		// a question up: no entry until it is answered
		story.storyStep = 110f;
		message.SetIsQuestion(true);
		message.setMessage("?");
		EngineHost.Click(gate.gameObject);
		Assert.True(fader.fadeIn);
		message.Decline();
		EngineHost.Click(gate.gameObject);
		Assert.False(fader.fadeIn);
		Assert.True(Errors() == "", Errors());
	}

	// The arena guy as the town holds him; the story's flag says the mouse is over him.
	ArenaGuy Guy(StoryTeller story, ArenaEntrance gate)
	{
		ArenaGuy guy = Tappable("ArenaGuy", 2f).AddComponent<ArenaGuy>();
		guy.storyTeller = story;
		guy.message = message;
		guy.arenaEntrance = gate;
		story.mouseOverArenaGuy = true;
		return guy;
	}

	// What the arena guy says of a record: one of his three lines, with the waves cleared.
	static string[] RecordLines(int cleared)
	{
		if (cleared == 1)
			return new[] { TableText(187) + " 1 " + TableText(188), TableText(189) + " 1 " + TableText(190), "\"1 " + TableText(191) };
		return new[] { TableText(187) + " " + cleared + " " + TableText(192), TableText(189) + " " + cleared + " " + TableText(193), "\"" + cleared + " " + TableText(194) };
	}

	[Fact]
	public void TheArenaGuyInvitesAFirstFightOrTellsTheWavesOfTheRecord()
	{
		Load("NewMain");
		Persistent();
		StoryTeller story = Story(110f);
		ArenaEntrance gate = Gate(story);
		ArenaGuy guy = Guy(story, gate);
		EngineHost.RunSeconds(1.1f);
		EngineHost.Click(guy.gameObject);
		Assert.True(message.show);
		Assert.Equal(TableText(195), message.messageText.text);

		// a record of wave 2: one wave cleared
		message.CloseMessage();
		gate.waveRecord = 2;
		EngineHost.Click(guy.gameObject);
		Assert.Contains(message.messageText.text, RecordLines(1));

		// only once the story has come that far
		message.CloseMessage();
		story.storyStep = 109.9f;
		EngineHost.Click(guy.gameObject);
		Assert.False(message.show);

		// with the pet's part of the story: the record again, once no message is up
		story.storyStep = 110f;
		Touch("arenePetPart_1");
		Touch("pet_2_Done");
		gate.waveRecord = 12;
		message.setMessage("open");
		EngineHost.Click(guy.gameObject);
		Assert.Equal("open", message.messageText.text);
		message.CloseMessage();
		EngineHost.Click(guy.gameObject);
		Assert.Contains(message.messageText.text, RecordLines(11));
		Assert.True(Errors() == "", Errors());
	}

	// ---- 2. and 3. the arena: waves and the record

	Player hero;
	GameController gc;
	AudioClip clip = new AudioClip("clip", 0.1f);

	// The level: camera with the hero, GameController, the hero's and the enemies' pools.
	Player Hero()
	{
		MoveCamera moveCamera = CameraRig();

		fader = MakeFader();
		gc = Level();
		gc.enemys = 0;

		HeroPools();
		hero = MakeHero(moveCamera, clip);
		return hero;
	}

	// An enemy prefab as the arena holds it: body with collider under a root, attack point beside it.
	GameObject EnemyPrefab(string name, GameObject holder)
	{
		GameObject root = Go(name + "Root", null, holder);
		MakeEnemy(name, root, -0.3f, clip);
		return root;
	}

	// The arena at the given wave: its spawn points in a row away from the hero, a puff for each,
	// three kinds of enemy, the banner, countdown and skip button.
	Arena MakeArena(int wave, int spawnPoints)
	{
		GameObject prefabs = Hidden("Prefabs");
		Arena arena = Add<Arena>("Arena", "Arena");
		arena.waveCounter = wave;
		arena.skipButton = Go("Skip");
		arena.countdownText = Label("Countdown");
		arena.waveText = Label("Wave");
		arena.textAnimator = arena.gameObject.AddComponent<Animator>();
		arena.SpawnPoints = Enumerable.Range(0, spawnPoints).Select(i => Go("SpawnPoint_" + i, null, arena.gameObject)).ToArray();
		for (int i = 0; i < spawnPoints; i++)
			arena.SpawnPoints[i].transform.position = new Vector3(3f + i, 0.2f, 0f);
		arena.puffParticle = Enumerable.Range(0, spawnPoints).Select(i => Pool("Puff_" + i, null)).ToArray();
		arena.enemyPrefabs = new[] { EnemyPrefab("Zombie", prefabs), EnemyPrefab("Bat", prefabs), EnemyPrefab("Slime", prefabs) };
		arena.player = hero;
		arena.message = message;
		return arena;
	}

	// The arena scene as it loads, at the given wave.
	Arena ArenaScene(int wave, int spawnPoints = 0, Action<Arena> more = null)
	{
		Arena arena = null;
		EngineHost.RegisterScene("Arena", () =>
		{
			MakeLanguage();
			message = MakeMessage();
			Hero();
			MakeLootWindow(message, clip);
			arena = MakeArena(wave, spawnPoints);
			if (more != null)
				more(arena);
		});
		EngineHost.LoadScene("Arena");
		return arena;
	}

	ArenaGuy arenaGuy;

	// The town with the arena's gate and its guy, the story past the arena's opening.
	void TownWithArenaGuy()
	{
		EngineHost.RegisterScene("NewMain", () =>
		{
			MakeCamera();
			MakeLanguage();
			message = MakeMessage();
			fader = MakeFader();
			StoryTeller story = Story(110f);
			arenaGuy = Guy(story, Gate(story));
		});
	}

	// The town's guy, asked about the record.
	string AskArenaGuy()
	{
		Assert.Equal("NewMain", SceneManager.GetActiveScene().name);
		EngineHost.RunSeconds(0.2f);
		EngineHost.Click(arenaGuy.gameObject);
		return message.messageText.text;
	}

	// The enemies of the wave, by their slots.
	static Enemy[] Spawned(Arena arena)
	{
		return arena.enemys.Where(e => e).Select(e => e.GetComponentInChildren<Enemy>()).ToArray();
	}

	[Fact]
	public void TheArenaSpawnsAWaveOnItsPointsThenCountsTenSecondsToTheNext()
	{
		Touch("firstRunDone");
		Touch("first_weapon_info");
		global = MakeGlobal();
		global.playerStats.hlt = 50;
		global.playerHealth = 50;
		Arena arena = ArenaScene(1, 8);
		// the banner a second after the first two, half a second long
		EngineHost.RunSeconds(3.1f);
		Assert.Equal(TableText(185) + " 1", arena.waveText.text);
		Assert.True(arena.textAnimator.GetBool("show"));
		EngineHost.RunSeconds(0.6f);
		Assert.False(arena.textAnimator.GetBool("show"));
		Assert.Empty(Spawned(arena));

		// four seconds on: an enemy on each point that rolled one, in a puff, at the wave's level
		EngineHost.RunSeconds(4f);
		Enemy[] wave = Spawned(arena);
		Assert.NotEmpty(wave);
		for (int i = 0; i < 8; i++)
		{
			Assert.Equal(arena.enemys[i] != null, arena.puffParticle[i].inUse);
			if (arena.enemys[i])
				Assert.Equal(arena.SpawnPoints[i].transform.position, arena.enemys[i].transform.position);
		}
		Assert.All(wave, e => Assert.InRange(e.level, 1, 2));
		Assert.False(arena.skipButton.activeSelf);

		// the last one down: ten seconds to the next wave
		foreach (Enemy enemy in wave)
			enemy.health = 0;
		EngineHost.RunFrames(3);
		Assert.Empty(Spawned(arena));
		Assert.True(arena.skipButton.activeSelf);
		Assert.InRange(float.Parse(arena.countdownText.text), 9.8f, 10f);
		EngineHost.RunSeconds(9.7f);
		Assert.Equal(1, arena.waveCounter);
		EngineHost.RunSeconds(0.3f);
		Assert.Equal(2, arena.waveCounter);
		Assert.False(arena.skipButton.activeSelf);
		Assert.Equal(string.Empty, arena.countdownText.text);
		EngineHost.RunSeconds(1.1f);
		Assert.Equal(TableText(185) + " 2", arena.waveText.text);
		EngineHost.RunSeconds(4.5f);
		Assert.NotEmpty(Spawned(arena));
		Assert.All(Spawned(arena), e => Assert.InRange(e.level, 2, 3));
		Assert.True(Errors() == "", Errors());
	}

	[Fact]
	public void TheCountdownHoldsWhileTheHeroIsDownOrAMessageIsUpAndSkipStartsTheNextWave()
	{
		Touch("firstRunDone");
		global = MakeGlobal();
		global.playerStats.hlt = 50;
		global.playerHealth = 50;
		// no spawn point: the wave is empty, the countdown starts at once
		Arena arena = ArenaScene(3, 0);
		EngineHost.RunSeconds(7.7f);
		Assert.True(arena.skipButton.activeSelf);
		EngineHost.RunSeconds(1f);
		float left = arena.countDown;
		Assert.InRange(left, 8.5f, 9.5f);

		message.setMessage("open");
		EngineHost.RunSeconds(0.3f);
		message.CloseMessage();
		hero.health = 0;
		EngineHost.RunSeconds(0.3f);
		Assert.Equal(left, arena.countDown);
		Assert.Equal(left.ToString("F2"), arena.countdownText.text);

		hero.health = 50;
		arena.SkipTime();
		EngineHost.Frame();
		Assert.Equal(4, arena.waveCounter);
		Assert.False(arena.skipButton.activeSelf);
		EngineHost.RunSeconds(1.1f);
		Assert.Equal(TableText(185) + " 4", arena.waveText.text);
		Assert.True(Errors() == "", Errors());
	}

	// A chest lying in the arena, at x on the hero's line.
	LootObject Chest(float x)
	{
		GameObject go = Tappable("Object", x, "Object");
		go.transform.position = new Vector3(x, 0.2f, 0f);
		LootObject chest = go.AddComponent<LootObject>();
		chest.sprite = go.AddComponent<SpriteRenderer>();
		chest.randomObject = false;
		chest.type = LootObject.TYPE.treasure_1;
		chest.dontDestroy = true;
		chest.treasure_1_value = 10;
		chest.treasure_1_Sprite = new Sprite("treasure_1");
		chest.gems_3_Sprite = new Sprite("gems_3");
		chest.coinsSound = chest.gemsSound = clip;
		return chest;
	}

	[Fact]
	public void ArenaLootWaitsForTheLastEnemyIsTakenFromFurtherAndGoesWithTheNextWave()
	{
		Touch("firstRunDone");
		Touch("first_weapon_info");
		global = MakeGlobal();
		global.dungeonNumber = 1;
		global.playerStats.hlt = 50;
		global.playerHealth = 50;
		Arena arena = ArenaScene(1, 8);
		EngineHost.RunSeconds(7.7f);
		Enemy[] wave = Spawned(arena);
		Assert.NotEmpty(wave);
		LootObject near = Chest(-1.5f);
		LootObject left = Chest(-3f);
		EngineHost.RunFrames(2);

		// 1.5 from the hero: in reach in the arena, but not while an enemy stands
		EngineHost.Click(near.gameObject);
		Assert.True(near);
		foreach (Enemy enemy in wave)
			enemy.health = 0;
		EngineHost.RunFrames(3);
		EngineHost.Click(near.gameObject);
		Assert.False(near);
		// five times the dungeon's gold; gems at least 5
		Assert.Equal(near.isGem ? 5 : 50, near.isGem ? gc.playerGems : gc.playerGold);

		// what is left lying goes as the next wave starts
		EngineHost.Click(left.gameObject);
		Assert.True(left);
		arena.SkipTime();
		EngineHost.RunFrames(2);
		Assert.False(left);
		Assert.True(Errors() == "", Errors());
	}

	[Fact]
	public void LeavingOrFallingTheArenaGuyCountsTheWavesClearedFromTheRecord()
	{
		Touch("firstRunDone");
		Touch("InjuredKnight");
		global = MakeGlobal();
		global.playerStats.hlt = 50;
		global.playerHealth = 50;
		TownWithArenaGuy();

		// left through the exit button while wave 8 is fought: seven cleared
		ExitGame exit = null;
		ArenaScene(8, 0, arena =>
		{
			exit = Add<ExitGame>("ExitButton", "Exit");
			exit.message = message;
			exit.fader = fader;
			exit.arena = arena;
		});
		EngineHost.RunSeconds(1.1f);
		exit.Exit();
		EngineHost.Frame();
		Assert.Equal(TableText(460), message.messageText.text);
		message.Accept();
		EngineHost.RunSeconds(1.2f);
		Assert.True(global.exitArena);
		Assert.Equal(8, ReadSave<int>("arenaRecord"));
		Assert.Contains(AskArenaGuy(), RecordLines(7));

		// fallen in wave 10 and given up: nine cleared
		GameOver over = null;
		ArenaScene(10, 0, arena =>
		{
			over = MakeDefeat(fader, gc, clip);
			over.arena = arena;
		});
		EngineHost.RunSeconds(0.5f);
		hero.health = 0;
		EngineHost.RunSeconds(0.5f);
		over.Exit();
		EngineHost.RunSeconds(1.2f);
		Assert.True(global.exitArena);
		Assert.Equal(10, ReadSave<int>("lastArena"));
		Assert.Equal(10, ReadSave<int>("arenaRecord"));
		Assert.Contains(AskArenaGuy(), RecordLines(9));
		Assert.True(Errors() == "", Errors());
	}

	// ---- 4. the cow level

	// The town's entry to the cow level.
	EnterCowLevel CowEntry()
	{
		EnterCowLevel entry = Tappable("EnterCowLevel", 0f).AddComponent<EnterCowLevel>();
		entry.fader = fader;
		entry.faderText = fader.text;
		return entry;
	}

	// The town's talisman bonus.
	MenuCowAmulett MenuAmulet()
	{
		MenuCowAmulett menu = Add<MenuCowAmulett>("MenuCowAmulett");
		menu.amulettText = Add<Text>("AmulettText", null, menu.gameObject);
		return menu;
	}

	[Fact]
	public void TheMilkCanOpensTheCowLevelAtThePlayersLevel()
	{
		// the file the picked-up milk can writes (PoolObject)
		Touch("milkcan");
		Load("NewMain");
		Persistent();
		global.playerLevel = 12;
		global.dungeonNumber = 3;
		EnterCowLevel entry = CowEntry();
		EngineHost.RunSeconds(1.1f);
		Assert.True(entry.gameObject.activeSelf);

		EngineHost.Click(entry.gameObject);
		Assert.Equal(12, global.dungeonNumber);
		Assert.Equal(TableText(453), fader.text.text);
		Assert.False(fader.fadeIn);
		Assert.Equal("NewMain", SceneManager.GetActiveScene().name);
		EngineHost.RunSeconds(1.1f);
		Assert.Equal("CowLevel", SceneManager.GetActiveScene().name);
		Assert.True(Errors() == "", Errors());
	}

	[Fact]
	public void TheCowEntryAndTheTalismanBonusFollowTheirFiles()
	{
		Load("NewMain");
		Persistent();
		global.playerLevel = 13;
		EnterCowLevel entry = CowEntry();
		MenuCowAmulett menu = MenuAmulet();
		EngineHost.RunSeconds(0.5f);
		Assert.False(entry.gameObject.activeSelf);
		Assert.False(menu.gameObject.activeSelf);

		// the talisman won: no way back in; the bonus shows a quarter of the level
		Touch("milkcan");
		Touch("cowTalisman");
		Restart();
		Load("NewMain");
		Persistent();
		global.playerLevel = 13;
		entry = CowEntry();
		menu = MenuAmulet();
		EngineHost.RunSeconds(0.5f);
		Assert.False(entry.gameObject.activeSelf);
		Assert.True(menu.gameObject.activeSelf);
		Assert.Equal("+3", menu.amulettText.text);
		Assert.True(Errors() == "", Errors());
	}
	// The cow level's parts a straw looks up: the hero (only read: its script is off), the map and
	// the pools by their tags.
	Player CowLevel()
	{
		Load("CowLevel");
		Persistent();
		Player player = Add<Player>("Player", "Player", Camera.main.gameObject);
		player.enabled = false;
		player.bodySprite = Add<SpriteRenderer>("Body", null, player.gameObject);
		player.bodySprite.sprite = new Sprite("body");
		Add<MapHandler>("Map", "Map").mapGo = Go("MapPanel");
		GameObject.FindGameObjectWithTag("Map").GetComponent<MapHandler>().mapObjects = Go("MapObjects");
		PoolObjectsIndex index = Add<PoolObjectsIndex>("PoolObjectsIndex", "PoolObjectsIndex");
		index.crit = Pooled("Crit", null);
		index.hitParticle = Pooled("EnemyHit", null);
		index.buffParticle = Pooled("Buff", null);
		Pooled("MilkCan", "Milk").loot = true;
		Pooled("Loot_1", "Loot").loot = true;
		Pooled("Loot_2", "Loot").loot = true;
		return player;
	}

	CowLevelStraw Straw(Player player, float x)
	{
		GameObject go = Tappable("Straw", x);
		CowLevelStraw straw = go.AddComponent<CowLevelStraw>();
		straw.player = player;
		straw.message = message;
		straw.map = GameObject.FindGameObjectWithTag("Map").GetComponent<MapHandler>();
		straw.poolObjectsIndex = GameObject.FindGameObjectWithTag("PoolObjectsIndex").GetComponent<PoolObjectsIndex>();
		straw.particles = Hidden("StrawParticles", go);
		straw.boxCollider = go.GetComponent<BoxCollider2D>();
		straw.spriteRenderer = go.AddComponent<SpriteRenderer>();
		straw.straws = new[] { new Sprite("straw_1"), new Sprite("straw_2") };
		return straw;
	}

	[Fact]
	public void AStrawTappedWithinReachGivesLootAndGoesOthersStay()
	{
		Player player = CowLevel();
		CowLevelStraw straw = Straw(player, 0f);
		PoolObject[] loot = GameObject.FindGameObjectsWithTag("Loot").Select(g => g.GetComponent<PoolObject>()).ToArray();
		EngineHost.RunSeconds(0.5f);
		Assert.StartsWith("straw_", straw.spriteRenderer.sprite.name);

		// too far, or an enemy near: the straw stays as it is
		player.transform.position = new Vector3(1.5f, 0f, 0f);
		EngineHost.Click(straw.gameObject);
		player.transform.position = new Vector3(0.5f, 0f, 0f);
		player.nearEnemy = true;
		EngineHost.Click(straw.gameObject);
		Assert.All(loot, l => Assert.False(l.inUse));
		Assert.True(straw.spriteRenderer.enabled);
		Assert.True(straw.boxCollider.enabled);
		Assert.False(straw.particles.activeSelf);

		player.nearEnemy = false;
		EngineHost.Click(straw.gameObject);
		PoolObject dropped = loot.Single(l => l.inUse);
		Assert.Equal(straw.transform.position, dropped.transform.position);
		Assert.False(straw.spriteRenderer.enabled);
		Assert.False(straw.boxCollider.enabled);
		Assert.True(straw.particles.activeSelf);
		Assert.True(Errors() == "", Errors());
	}
	// The level's GameController, with a cow still about.
	GameController Level()
	{
		GameController gc = MakeGameController();
		gc.gemsText = Label("Gems");
		gc.faderGo = fader.gameObject;
		gc.enemys = 1;
		return gc;
	}

	// The boss cow's amulet (its own root) and the level's way out, waiting switched off.
	CowAmulett Amulet(Player player, GameController gc)
	{
		CameraShake shake = Camera.main.gameObject.AddComponent<CameraShake>();
		Enemy bossCow = Inactive<Enemy>("BossCow");
		bossCow.health = 40f;
		GameObject exitGo = Hidden("ExitLevel");
		ExitLevel exit = exitGo.AddComponent<ExitLevel>();
		exit.delay = 2f;
		exit.gameController = gc;

		GameObject go = Tappable("CowAmulett", 1f);
		CowAmulett amulet = go.AddComponent<CowAmulett>();
		amulet.exitLevel = exitGo;
		amulet.drop_1 = amulet.drop_2 = new AudioClip("drop", 0.5f);
		amulet.amulettBody = new Sprite("amulett_body");
		amulet.bodySprite = player.bodySprite;
		amulet.message = message;
		amulet.amulettGo = Go("Amulett", null, go);
		amulet.bossCow = bossCow;
		amulet.shake = shake;
		return amulet;
	}

	// A tap on the message, a while after it opened.
	void TapMessage()
	{
		EngineHost.RunSeconds(0.6f);
		EngineHost.ClickWorld(new Vector2(-1.5f, -1.5f));
	}

	[Fact]
	public void TheBossCowsAmuletGivesTheTalismanAndOpensTheWayBackToTown()
	{
		Player player = CowLevel();
		GameController gc = Level();
		CowAmulett amulet = Amulet(player, gc);
		MenuCowAmulett menu = null;
		EngineHost.RegisterScene("NewMain", () => menu = MenuAmulet());
		global.playerLevel = 9;
		EngineHost.RunSeconds(0.5f);
		Assert.False(amulet.amulettGo.activeSelf);
		Assert.False(amulet.GetComponent<BoxCollider2D>().enabled);

		amulet.bossCow.health = 0;
		EngineHost.Frame();
		Assert.True(amulet.amulettGo.activeSelf);
		Assert.True(amulet.GetComponent<BoxCollider2D>().enabled);
		Assert.True(amulet.shake.shake > 0f);
		EngineHost.RunSeconds(1f);
		Assert.False(message.show);

		EngineHost.Click(amulet.gameObject);
		Assert.Equal(TableText(455), message.messageText.text);
		TapMessage();
		Assert.Equal(TableText(456), message.messageText.text);
		TapMessage();
		Assert.Equal(TableText(457), message.messageText.text);
		Assert.False(Saved("cowTalisman"));
		TapMessage();
		Assert.False(message.show);
		Assert.True(Saved("cowTalisman"));
		Assert.Equal("amulett_body", player.bodySprite.sprite.name);
		Assert.True(amulet.exitLevel.activeSelf);
		Assert.False(amulet.gameObject.activeSelf);

		// two seconds on the way out opens; the fade, then the town with its bonus
		EngineHost.RunSeconds(1.8f);
		Assert.False(gc.exitLevel);
		EngineHost.RunSeconds(0.3f);
		Assert.True(global.exitCowLevel);
		EngineHost.RunSeconds(1.1f);
		Assert.Equal("NewMain", SceneManager.GetActiveScene().name);
		Assert.True(global.exitCowLevel);
		Assert.False(global.exitDungeon);
		EngineHost.RunSeconds(0.2f);
		Assert.Equal("+2", menu.amulettText.text);
		Assert.True(Errors() == "", Errors());
	}
}
