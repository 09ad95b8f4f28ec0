using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class DungeonTests : GameTest
{
	[Fact]
	public void ADungeonIsPlayedFloorByFloorFromTheTownBackToTheTown()
	{
		Touch("firstRunDone");
		WriteSave("food.xml", 5);
		GlobalControll global = MakeGlobal();
		global.playerStats.hlt = 30;
		global.playerHealth = 30;
		MakeLanguage().gameObject.AddComponent<DontDestroy>();
		MakeMessage().gameObject.AddComponent<DontDestroy>();
		EnterDungoenNewMain entry = null;
		DungeonButtons second = null;
		EngineHost.RegisterScene("NewMain", () => { entry = BuildTown(2); second = entry.dungeonButtons[1]; });
		GameController gc = null;
		EngineHost.RegisterScene("Dungeon", () => gc = BuildDungeonLevel(2));
		EngineHost.Frame();
		EngineHost.LoadScene("NewMain");
		EngineHost.RunSeconds(1.5f);
		Assert.False(second.active);

		entry.FoodCost(1);
		entry.Enter(1);
		EngineHost.RunSeconds(1.5f);
		Assert.Equal("Dungeon", SceneManager.GetActiveScene().name);

		// three floors: key picked, gate clicked, each time
		for (int floor = 1; floor <= 3; floor++)
		{
			Assert.Equal(floor, global.dungeonLevel);
			EngineHost.RunSeconds(1.5f);
			Assert.Equal(gc.maxRooms, gc.currentRooms);
			CloseMessage();	// all monsters defeated (none were placed)
			LootObject key = GameObject.Find("Key").GetComponent<LootObject>();
			WalkTo(key.transform.position);
			EngineHost.Click(key.gameObject);
			Assert.True(gc.playerHaveKey);
			CloseMessage();	// the first key's hint
			DropDoor gate = UnityEngine.Object.FindObjectOfType<DropDoor>();
			WalkTo(gate.transform.position);
			EngineHost.Click(gate.gameObject);
			Assert.True(gc.exitLevel);
			EngineHost.RunSeconds(1.5f);
		}

		Assert.Equal("NewMain", SceneManager.GetActiveScene().name);
		Assert.True(Saved("Dungeon_1"));
		Assert.Equal(1, ReadSave<int>("cleanedDungeon"));
		Assert.True(global.exitDungeon);
		Assert.Equal(1, global.dungeonLevel);
		Assert.True(second.active);
		Assert.Equal(4, ReadSave<int>("food.xml"));
	}

	[Fact]
	public void EnteringTakesTheFoodAndGoesToTheBossUntilItIsBeaten()
	{
		// (first run, the boss's marker, dungeon, the scene it leads to)
		var cases = new (bool, string, int, string)[] {
			(false, null, 3, "Dungeon"), (true, null, 3, "FirstRun1_1"),
			(false, null, 14, "FatBoss"), (false, "FatKilled", 14, "Dungeon"),
			(false, null, 9, "OcctoBoss"), (false, "occtoKilled", 9, "Dungeon"),
			(false, null, 20, "EndBoss"), (false, "endBossDone", 20, "Dungeon") };
		foreach (var (firstRun, marker, dungeon, scene) in cases)
		{
			GlobalControll global = OpenTown(firstRun ? null : "firstRunDone", marker, "petDone", "pet_2_Done");
			EnterDungoenNewMain entry = UnityEngine.Object.FindObjectOfType<EnterDungoenNewMain>();
			entry.FoodCost(2);
			entry.Enter(dungeon);
			EngineHost.RunSeconds(0.1f);
			Assert.Equal(3, entry.updateTimes.food);
			Assert.Equal(dungeon, global.dungeonNumber);
			Assert.Equal("ENTERING THE DUNGEON...", entry.fader.text.text);
			Assert.Equal(SavedInt("Dungeon_" + dungeon + "_type"), (int)global.dungeonMonsterType);
			EngineHost.RunSeconds(1.5f);
			Assert.Equal(scene, SceneManager.GetActiveScene().name);
			Assert.Equal(scene.EndsWith("Boss"), global.boss);
		}

		// too little food: the warning, and no way in
		GlobalControll poor = OpenTown("firstRunDone");
		EnterDungoenNewMain poorEntry = UnityEngine.Object.FindObjectOfType<EnterDungoenNewMain>();
		poorEntry.updateTimes.food = 1;
		poorEntry.FoodCost(2);
		Assert.Equal("You don't have enough food for this dungeon.", poorEntry.message.messageText.text);
		poorEntry.Enter(3);
		EngineHost.RunSeconds(1.5f);
		Assert.Equal("NewMain", SceneManager.GetActiveScene().name);
		Assert.Equal(1, poorEntry.updateTimes.food);

		// the crack: the story pays for it outside the menu, and the abyss text shows
		GlobalControll crack = OpenTown("firstRunDone");
		EnterDungoenNewMain crackEntry = UnityEngine.Object.FindObjectOfType<EnterDungoenNewMain>();
		crackEntry.handleMenus.activeMenu = HandleMenus.ACTIVEMENU.none;
		crack.crackDungeon = true;
		crackEntry.FoodCost(0);
		crackEntry.foodPaid = true;
		crackEntry.Enter(5);
		EngineHost.RunSeconds(0.1f);
		Assert.Equal("CLIMBING DOWN INTO THE ABYSS...", crackEntry.fader.text.text);
		EngineHost.RunSeconds(1.5f);
		Assert.Equal("Dungeon", SceneManager.GetActiveScene().name);
		Assert.Equal(5, crack.dungeonNumber);
	}

	[Fact]
	public void TheOldDungeonPanelChargesTheFoodAndEnters()
	{
		foreach (bool firstRun in new[] { false, true })
		{
			GlobalControll global = OpenTown(firstRun ? null : "firstRunDone");
			EnterDungeon panel = MakeOldPanel();
			EngineHost.RunSeconds(0.1f);
			panel.FoodCost(2);
			panel.Enter(4);
			EngineHost.RunSeconds(0.1f);
			Assert.Equal(3, panel.updateTimes.food);
			Assert.Equal(4, global.dungeonNumber);
			Assert.Equal("Entering the dungeon...", panel.fader.text.text);
			EngineHost.RunSeconds(1.5f);
			Assert.Equal(firstRun ? "FirstRun1_1" : "Dungeon", SceneManager.GetActiveScene().name);
		}

		OpenTown("firstRunDone");
		EnterDungeon poor = MakeOldPanel();
		EngineHost.RunSeconds(0.1f);
		poor.updateTimes.food = 1;
		poor.FoodCost(2);
		Assert.Equal("You don't have enough food for this dungeon.", poor.message.messageText.text);
		Assert.False(poor.foodPaid);
	}

	[Fact]
	public void FoodRefillsEveryPeriodAndCountsDownToTheNext()
	{
		Touch("firstRunDone");
		WriteSave("food.xml", 1);
		// the last refill was two and a half periods of 60 s ago
		WriteSave("foodTime.xml", Stamp(-150));
		UpdateTimes times = MakeUpdateTimes(60);
		EngineHost.RunSeconds(0.5f);
		Assert.Equal(3, times.food);
		Assert.Equal("3/5", times.foodText.text);
		Assert.Equal("1:00", times.foodCountingText.text);	// counted from this refill
		Assert.Equal(3, ReadSave<int>("food.xml"));

		// the clock goes on: a second, then the rest of the period, then two more
		times.lastTimUpdateFood = Stamp(-1);
		EngineHost.RunSeconds(1f);
		Assert.Matches("^0:5[89]$", times.foodCountingText.text);
		times.lastTimUpdateFood = Stamp(-60);
		EngineHost.RunSeconds(1f);
		Assert.Equal(4, times.food);
		Assert.Equal("1:00", times.foodCountingText.text);
		times.lastTimUpdateFood = Stamp(-125);
		EngineHost.RunSeconds(1f);
		Assert.Equal(5, times.food);
		Assert.Equal("MAX", times.foodCountingText.text);

		// food taken for a dungeon starts the count again; an ad gives one back once ads are up
		times.food -= 2;
		times.updateFoodTime = true;
		EngineHost.RunSeconds(1f);
		Assert.Equal("3/5", times.foodText.text);
		Assert.Equal("1:00", times.foodCountingText.text);
		GameObject town = Go("Town");
		town.SetActive(false);
		StoryTeller story = town.AddComponent<StoryTeller>();
		story.updateTimes = times;
		story.AddFood();
		Assert.Equal(3, times.food);
		UnityEngine.Advertisements.Advertisement.Initialize("game");	// as the town's StoryTeller does
		story.AddFood();
		EngineHost.RunSeconds(1f);
		Assert.Equal(4, ReadSave<int>("food.xml"));
	}

	[Fact]
	public void RoomsGrowToMaxRoomsThenCloseTheDoorsThatLeadNowhere()
	{
		// seed 22: the start room opens one door and the room behind it rolls only the door back
		foreach (int seed in new[] { 3, 22 })
		{
			EngineHost.Reset();
			EngineHost.PersistentDataPath = SaveDir;
			MakeGlobal().dungeonNumber = 3;
			GameController gc = null;
			EngineHost.RegisterScene("Dungeon", () => gc = BuildLevel(5));
			UnityEngine.Random.InitState(seed);
			EngineHost.LoadScene("Dungeon");
			EngineHost.RunSeconds(2f);

			GameObject[] rooms = GameObject.FindGameObjectsWithTag("Room");
			Assert.Equal(gc.maxRooms, gc.currentRooms);
			Assert.Equal(gc.currentRooms, rooms.Length);
			if (seed == 3)
				Assert.Equal(8, gc.maxRooms);	// the Inspector's 5 + dungeon 3
			Assert.All(rooms, r => Assert.False(r.GetComponent<BoxCollider2D>().enabled));
			Assert.All(rooms, r => Assert.True(r.transform.Find("Torch").gameObject.activeSelf));

			// every door left joins two rooms, and every room can be reached through them
			var cells = rooms.Select(r => Cell(r.transform.position)).Distinct().ToList();
			var doors = GameObject.FindGameObjectsWithTag("Door").Select(d => (Vector2)d.transform.position).ToList();
			Assert.All(doors, d => Assert.Equal(2, cells.Count(c => Vector2.Distance(c, d) < 1.01f)));
			var reached = new List<Vector2> { Vector2.zero };
			for (int i = 0; i < reached.Count; i++)
				foreach (Vector2 d in doors.Where(d => Vector2.Distance(d, reached[i]) < 1.01f))
				{
					Vector2 next = Cell(reached[i] + (d - reached[i]) * 2f);
					if (!reached.Contains(next))
						reached.Add(next);
				}
			Assert.Equal(cells.Count, reached.Count);
		}
	}

	[Fact]
	public void TheMapShowsTheRoomsEnteredAndFollowsTheCamera()
	{
		EnterLevel();
		MapHandler map = GameObject.FindGameObjectWithTag("Map").GetComponent<MapHandler>();
		CloseMessage();	// all monsters defeated
		var cells = GameObject.FindGameObjectsWithTag("Room").Select(r => Cell(r.transform.position)).Distinct().ToList();
		Vector2 far = cells.OrderBy(c => c.magnitude).Last();
		var visited = WalkTo(far);
		visited.Add(Vector2.zero);

		// the markers, under the map: one a room at its place x 300, shown once the player has been
		// there; one a door left
		map.ShowMap();
		EngineHost.RunFrames(2);
		Assert.True(map.mapGo.activeSelf);
		var markers = map.mapObjects.transform.Cast<Transform>().ToList();
		var rooms = markers.Where(m => m.GetComponent<RelatedRoom>()).ToList();
		Assert.Equal(cells.Count, rooms.Count);
		Assert.All(rooms, m => Assert.Equal(visited.Contains((Vector2)m.localPosition / 300f), m.GetComponent<Image>().enabled));
		Assert.Equal(GameObject.FindGameObjectsWithTag("MapDoor").Length, markers.Count(m => m.GetComponent<RelatedDoor>()));
		// the layer follows the camera so the player's room sits in the middle
		Assert.Equal((Vector3)(far * -300f), map.mapObjects.transform.localPosition);
		map.ShowMap();
		EngineHost.Frame();
		Assert.False(map.mapGo.activeSelf);
	}

	[Fact]
	public void ARoomStepIsTwoUnitsThroughADoorButNotPastMonsters()
	{
		EnterLevel(0.5f);
		MoveCamera camera = Camera.main.GetComponent<MoveCamera>();
		DoorChecker[] checkers = { camera.doorCheckerUp, camera.doorCheckerDown, camera.doorCheckerLeft, camera.doorCheckerRight };
		Assert.All(checkers, c => Assert.False(c.doorExists));	// not in the first second
		EngineHost.RunSeconds(1f);
		CloseMessage();	// all monsters defeated
		Message message = GameObject.FindGameObjectWithTag("Message").GetComponent<Message>();
		MapHandler map = GameObject.FindGameObjectWithTag("Map").GetComponent<MapHandler>();
		Action[] moves = { camera.MoveUp, camera.MoveDown, camera.MoveLeft, camera.MoveRight };
		Vector2[] steps = { new Vector2(0f, 2f), new Vector2(0f, -2f), new Vector2(-2f, 0f), new Vector2(2f, 0f) };
		// a door other than down (down counts as the way back before the first step), and a wall
		int door = Array.FindIndex(checkers, c => c.doorExists && c != camera.doorCheckerDown);
		int back = door ^ 1;
		int wall = Array.FindIndex(checkers, c => !c.doorExists);

		moves[wall]();
		EngineHost.RunSeconds(1.2f);
		Assert.Equal(Vector2.zero, Cell(camera.position));

		// a monster near: no step, and the hint (text 301) at most twice
		GameObject monster = MakeMonster(new Vector2(0f, 0.2f));
		EngineHost.RunSeconds(0.2f);
		for (int tries = 0; tries < 3; tries++)
		{
			moves[door]();
			Assert.Equal(tries < 2, message.show);
			if (tries < 2)
				Assert.Equal("You can't leave the room while monsters are still alive!", message.messageText.text);
			CloseMessage();
		}
		Assert.Equal(Vector2.zero, Cell(camera.position));
		UnityEngine.Object.Destroy(monster);
		EngineHost.RunSeconds(0.6f);

		// a step is 2 units (a second tap within 0.5 s is the same step); the map layer follows
		moves[door]();
		moves[door]();
		EngineHost.RunSeconds(1.2f);
		Assert.Equal(steps[door], Cell(camera.position));
		Assert.Equal((Vector3)(steps[door] * -300f), map.mapObjects.transform.localPosition);

		// the way back stays open next to a monster
		monster = MakeMonster(steps[door] + new Vector2(0f, 0.2f));
		EngineHost.RunSeconds(0.3f);
		moves[back]();
		EngineHost.RunSeconds(1.2f);
		Assert.Equal(Vector2.zero, Cell(camera.position));
		UnityEngine.Object.Destroy(monster);

		// a monster more than 2.5 away is hidden, and shows again when the player comes near
		Vector2 far = GameObject.FindGameObjectsWithTag("Room").Select(r => Cell(r.transform.position)).OrderBy(c => c.magnitude).Last();
		monster = MakeMonster(far + new Vector2(0f, 0.2f));
		GameObject body = monster.transform.Find("Body").gameObject;
		EngineHost.RunSeconds(0.3f);
		Assert.False(monster.activeSelf);
		WalkTo(far);
		Assert.True(monster.activeSelf);
		Assert.True(body.activeSelf);
		UnityEngine.Object.Destroy(monster);
		WalkTo(Vector3.zero);

		// a LockPlayer holds the player while it exists (text 302 until the knight is helped)
		GameObject knight = Go("Knight");
		knight.AddComponent<LockPlayer>();
		EngineHost.RunSeconds(0.6f);
		moves[door]();
		Assert.Equal("Help the wounded knight first!", message.messageText.text);
		CloseMessage();
		Assert.Equal(Vector2.zero, Cell(camera.position));
		UnityEngine.Object.Destroy(knight);
		EngineHost.Frame();
		moves[door]();
		EngineHost.RunSeconds(1.2f);
		Assert.Equal(steps[door], Cell(camera.position));
		// a swipe drags the view: swiped the way of the door, the step goes back
		EngineHost.Swipe(steps[door], steps[door] + steps[door] * 0.5f);
		EngineHost.RunSeconds(1.2f);
		Assert.Equal(Vector2.zero, Cell(camera.position));

		// the fat boss's blocked-door arrows tell when the pointer is on them
		BlockedDoorArrowChecker arrow = Add<BlockedDoorArrowChecker>("Arrow");
		arrow.transform.position = new Vector3(0.6f, -0.6f, -5f);
		arrow.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(0.2f, 0.2f);
		EngineHost.SetMouseWorld(arrow.transform.position);
		EngineHost.Frame();
		Assert.True(arrow.mouseOver);
		EngineHost.SetMouseWorld(Vector2.zero);
		EngineHost.Frame();
		Assert.False(arrow.mouseOver);
	}

	[Fact]
	public void TheGateKeyAndRuneGoOnThreeDifferentSpots()
	{
		// (dungeon, floor, rune): runes lie from floor dungeon/2 + 1 of dungeons 12, 15 and 18, until
		// found (-1: Rune_1 is found)
		var cases = new (int, int, int)[] { (12, 7, 1), (15, 8, 2), (18, 10, 3), (15, 7, 0), (12, 7, -1) };
		foreach (var (dungeon, floor, rune) in cases)
		{
			EngineHost.Reset();
			EngineHost.PersistentDataPath = SaveDir;
			// rooms that grow in the same tick can stand twice on one cell; seed 1 lays none under the gate
			UnityEngine.Random.InitState(1);
			if (rune < 0)
				Touch("Rune_" + -rune);
			GlobalControll global = MakeGlobal();
			global.dungeonNumber = dungeon;
			global.dungeonLevel = floor;
			PoolObjectsIndex pools = null;
			EngineHost.RegisterScene("Dungeon", () => { BuildLevel(1); pools = MakePools(); });
			EngineHost.LoadScene("Dungeon");
			EngineHost.RunSeconds(1.5f);

			GameObject gate = GameObject.Find("Gate(Clone)");
			LootObject key = GameObject.Find("Key").GetComponent<LootObject>();
			Assert.Equal(LootObject.TYPE.key, key.type);
			Assert.Equal("key", key.sprite.sprite.name);
			Assert.NotEqual(gate.transform.position, key.transform.position);
			// two spots a room but none in the start room: the gate's spot and the rune's are gone
			int rooms = GameObject.FindGameObjectsWithTag("Room").Length;
			Assert.Equal(2 * (rooms - 1) - (rune > 0 ? 2 : 1), GameObject.FindGameObjectsWithTag("Object").Length);
			// the rune spot hands over to the pooled rune
			PoolObject[] runes = { pools.rune_1, pools.rune_2, pools.rune_3 };
			Assert.Equal(Enumerable.Range(1, 3).Select(n => n == rune), runes.Select(r => r.inUse));
			if (rune > 0)
			{
				Vector3 at = runes[rune - 1].transform.position;
				Assert.NotEqual(gate.transform.position, at);
				Assert.NotEqual(key.transform.position, at);
				Assert.Contains(GameObject.FindGameObjectsWithTag("Room"), r => Vector2.Distance(r.transform.position, at) < 1f);
			}
		}
	}

	[Fact]
	public void ALevelWithTooFewSpotsPlacesWhatFitsAndDoesNotHang()
	{
		// (dungeon, the Inspector's rooms): the start room alone has no spot; two rooms have two,
		// the gate's and the key's, and no third for the rune of dungeon 12
		foreach (var (dungeon, rooms) in new[] { (1, 0), (12, -10) })
		{
			EngineHost.Reset();
			EngineHost.PersistentDataPath = SaveDir;
			GlobalControll global = MakeGlobal();
			global.dungeonNumber = dungeon;
			global.dungeonLevel = dungeon / 2 + 1;
			EngineHost.RegisterScene("Dungeon", () => BuildLevel(rooms));
			EngineHost.LoadScene("Dungeon");
			EngineHost.RunSeconds(1.5f);
			GameObject key = GameObject.Find("Key");
			if (dungeon == 1)
				Assert.True(GameObject.Find("Gate(Clone)") == null && key == null);
			else
			{
				Assert.NotNull(GameObject.Find("Gate(Clone)"));
				Assert.Equal(LootObject.TYPE.key, key.GetComponent<LootObject>().type);
			}
		}
	}

	[Fact]
	public void TheLevelEndTakesTheNextFloorOrTheTownWithTheMarkers()
	{
		GlobalControll global = MakeGlobal();
		Message message = MakeMessage();
		message.gameObject.AddComponent<DontDestroy>();
		foreach (string scene in new[] { "Dungeon", "FirstRun1_1", "FirstRun1_2", "hint_1", "OcctoBoss" })
			EngineHost.RegisterScene(scene, () => BuildPlainLevel());
		EngineHost.Frame();

		// dungeon 6 has 5 floors: the 4th leads to the 5th, the 5th to the town
		global.dungeonNumber = 6;
		global.dungeonLevel = 4;
		WriteSave("cleanedDungeon", 4);
		LeaveLevel("Dungeon");
		Assert.Equal("Dungeon", SceneManager.GetActiveScene().name);
		Assert.Equal(5, global.dungeonLevel);
		Assert.False(Saved("Dungeon_6"));
		LeaveLevel(null);
		Assert.Equal("NewMain", SceneManager.GetActiveScene().name);
		Assert.True(Saved("Dungeon_6"));
		Assert.Equal(5, ReadSave<int>("cleanedDungeon"));
		Assert.True(global.exitDungeon);

		// the first run: FirstRun1_1, FirstRun1_2, hint_1, then the town with dungeon 1 done
		global.dungeonNumber = 1;
		LeaveLevel("FirstRun1_1");
		Assert.Equal("FirstRun1_2", SceneManager.GetActiveScene().name);
		LeaveLevel(null);
		Assert.Equal("hint_1", SceneManager.GetActiveScene().name);
		Assert.Equal(3, global.dungeonLevel);
		LeaveLevel(null);
		Assert.Equal("NewMain", SceneManager.GetActiveScene().name);
		Assert.True(Saved("Dungeon_1"));

		// the crack is done after its one floor; it unlocks no dungeon
		global.dungeonNumber = 5;
		global.crackDungeon = true;
		LeaveLevel("Dungeon");
		Assert.Equal("NewMain", SceneManager.GetActiveScene().name);
		Assert.True(Saved("crackDone"));
		Assert.False(Saved("Dungeon_5"));
		Assert.Equal(6, ReadSave<int>("cleanedDungeon"));
		global.crackDungeon = false;

		// the octopus only marks the dungeon complete: its last message opens the exit
		global.dungeonNumber = 9;
		EngineHost.LoadScene("OcctoBoss");
		global.dungeonComplete = true;
		message.setMessage("The octopus is defeated", false, false);
		EngineHost.RunSeconds(1.5f);
		Assert.Equal("OcctoBoss", SceneManager.GetActiveScene().name);
		CloseMessage();
		EngineHost.RunSeconds(1.5f);
		Assert.Equal("NewMain", SceneManager.GetActiveScene().name);
		Assert.True(Saved("occtoKilled"));
		Assert.False(global.dungeonComplete);
		Assert.False(Saved("Dungeon_9"));
	}

	[Fact]
	public void TheLevelHudShowsTheFloorTheKeyTheCookiesAndTheClearedLevel()
	{
		GlobalControll global = MakeGlobal();
		global.playerStats.hlt = 40;
		global.playerHealth = 40;
		MakeLanguage().gameObject.AddComponent<DontDestroy>();
		Message message = MakeMessage();
		message.gameObject.AddComponent<DontDestroy>();
		GameController gc = null;
		Text floor = null, cookies = null;
		Image key = null;
		AudioSource music = null;
		SpriteRenderer darkness = null;
		foreach (string scene in new[] { "Dungeon", "FatBoss", "CowLevel", "EndBoss" })
			EngineHost.RegisterScene(scene, () =>
			{
				gc = BuildPlainLevel();
				MakePlayer(MakeMoveCamera(gc));
				floor = Add<dungeonLevel>("DungeonLevel").dungeonLevelText = Add<Text>("DungeonLevelText");
				ShowKey showKey = Add<ShowKey>("ShowKey");
				key = showKey.img = Add<Image>("KeyImage");
				key.enabled = false;
				Cookies counter = Add<Cookies>("Cookies");
				cookies = counter.cookiesCounterText = Add<Text>("CookiesText");
				counter.cookeiImage = Add<Image>("CookieImage");
				ChangeTheme theme = Add<ChangeTheme>("ChangeTheme");
				music = theme.audioSource = Camera.main.GetComponent<AudioSource>();
				theme.theme = new AudioClip("deep", 60f);
				darkness = Add<SpriteRenderer>("Darkness");
				darkness.color = new Color(0f, 0f, 0f, 0.6f);
				darkness.gameObject.AddComponent<DarknessOverlay>();
			});
		EngineHost.Frame();

		global.dungeonNumber = 1;
		global.dungeonLevel = 2;
		EngineHost.LoadScene("Dungeon");
		EngineHost.RunSeconds(0.3f);
		Assert.Equal("1 - 2/3", floor.text);
		global.dungeonNumber = 6;
		global.dungeonLevel = 3;
		EngineHost.RunSeconds(0.2f);
		Assert.Equal("6 - 3/5", floor.text);
		global.dungeonNumber = 9;
		EngineHost.RunSeconds(0.2f);
		Assert.Equal("???", floor.text);	// until the octopus is beaten
		Touch("occtoKilled");
		EngineHost.RunSeconds(0.2f);
		Assert.Equal("9 - 3/6", floor.text);
		global.crackDungeon = true;
		EngineHost.RunSeconds(0.2f);
		Assert.Equal("ABYSS", floor.text);

		// the key icon shows once the key is held, but not in the crack
		gc.playerHaveKey = true;
		EngineHost.RunSeconds(0.2f);
		Assert.False(key.enabled);
		global.crackDungeon = false;
		EngineHost.RunSeconds(0.2f);
		Assert.True(key.enabled);

		// cookies show once there are any, large counts in thousands
		Assert.False(cookies.enabled);
		global.cookies = 12;
		EngineHost.RunSeconds(0.2f);
		Assert.True(cookies.enabled);
		Assert.Equal("12", cookies.text);
		global.cookies = 12345;
		EngineHost.RunSeconds(0.2f);
		Assert.Equal("12K", cookies.text);

		// the darkness reddens as health drops; the deep theme plays from dungeon 11
		Assert.Equal(new Color(0f, 0f, 0f, 0.6f), darkness.color);
		UnityEngine.Object.FindObjectOfType<Player>().health = 10;
		EngineHost.RunSeconds(0.2f);
		Assert.Equal(new Color(0.25f, 0f, 0f, 0.6f), darkness.color);
		Assert.Null(music.clip);
		global.dungeonNumber = 11;
		EngineHost.Frame();
		Assert.Equal("deep", music.clip.name);
		Assert.True(music.isPlaying);

		// the last monster killed: text 296, once
		gc.enemys = 0;
		EngineHost.RunSeconds(1f);
		Assert.Equal("All monsters in this dungeon are defeated!", message.messageText.text);
		Assert.True(message.reward);
		CloseMessage();
		EngineHost.RunSeconds(1f);
		Assert.False(message.show);

		// the boss levels hide the floor or name the level
		global.dungeonNumber = 14;
		Touch("FatKilled");
		EngineHost.LoadScene("FatBoss");
		EngineHost.RunSeconds(0.3f);
		Assert.Equal("???", floor.text);
		EngineHost.LoadScene("CowLevel");
		EngineHost.RunSeconds(0.3f);
		Assert.Equal("COW LEVEL", floor.text);
		EngineHost.LoadScene("EndBoss");
		EngineHost.RunSeconds(0.3f);
		Assert.Equal("ENDBOSS", floor.text);
	}

	[Fact]
	public void TheGateOpensWithTheKeyAndTellsWhyNot()
	{
		GameController gc = EnterLevel();
		Message message = GameObject.FindGameObjectWithTag("Message").GetComponent<Message>();
		CloseMessage();	// all monsters defeated
		DropDoor gate = UnityEngine.Object.FindObjectOfType<DropDoor>();
		Assert.True(gate.closedSprite.enabled);
		Assert.True(gate.transform.Find("Exit").gameObject.activeSelf);	// only on the first floors of dungeons 1-3

		// out of reach a tap does nothing; closed, the hint (text 352) at most twice
		EngineHost.Click(gate.gameObject);
		Assert.False(message.show);
		WalkTo(gate.transform.position);
		for (int tries = 0; tries < 3; tries++)
		{
			EngineHost.Click(gate.gameObject);
			Assert.Equal(tries < 2, message.show);
			if (tries < 2)
				Assert.Equal("The door is locked. Find the key first!", message.messageText.text);
			CloseMessage();
		}
		Assert.False(gc.exitLevel);

		LootObject key = GameObject.Find("Key").GetComponent<LootObject>();
		WalkTo(key.transform.position);
		EngineHost.Click(key.gameObject);
		CloseMessage();	// the first key's hint
		WalkTo(gate.transform.position);
		Assert.True(gate.openSprite.enabled);
		Assert.True(gate.particles.activeSelf);
		// open, but a monster near: text 353
		GameObject monster = MakeMonster((Vector2)Camera.main.transform.position + new Vector2(0f, 0.2f));
		EngineHost.RunSeconds(0.2f);
		EngineHost.Click(gate.gameObject);
		Assert.Equal("Kill the monsters near the door first!", message.messageText.text);
		CloseMessage();
		Assert.False(gc.exitLevel);
		UnityEngine.Object.Destroy(monster);
		EngineHost.RunSeconds(0.2f);
		EngineHost.Click(gate.gameObject);
		Assert.True(gc.exitLevel);

		// in the crack (dungeon 5) no key opens it, only the last monster's death, from anywhere
		EngineHost.Reset();
		EngineHost.PersistentDataPath = SaveDir;
		gc = EnterLevel(1.5f, 5);
		message = GameObject.FindGameObjectWithTag("Message").GetComponent<Message>();
		GameObject.FindGameObjectWithTag("GlobalControll").GetComponent<GlobalControll>().crackDungeon = true;
		gc.enemys = 1;
		key = GameObject.Find("Key").GetComponent<LootObject>();
		EngineHost.RunSeconds(0.2f);
		Assert.False(key.gameObject.activeSelf);	// no key in the crack
		gate = UnityEngine.Object.FindObjectOfType<DropDoor>();
		Assert.False(gate.transform.Find("Exit").gameObject.activeSelf);
		EngineHost.Click(gate.gameObject);
		Assert.Equal("There are no keys in the abyss. Defeat every monster to open the way out!", message.messageText.text);
		CloseMessage();
		gc.enemys = 0;
		EngineHost.RunSeconds(0.2f);
		EngineHost.Click(gate.gameObject);
		Assert.True(gc.exitLevel);
		Assert.True(gc.playerHaveKey);
	}

	[Fact]
	public void TheCowLevelIsLeftOnceItsExitIsUp()
	{
		MakeGlobal();
		MakeMessage().gameObject.AddComponent<DontDestroy>();
		ExitLevel exit = null;
		EngineHost.RegisterScene("CowLevel", () =>
		{
			BuildPlainLevel();
			exit = Add<ExitLevel>("ExitLevel");
			exit.delay = 2f;
			exit.gameController = UnityEngine.Object.FindObjectOfType<GameController>();
			MapHandler map = Add<MapHandler>("Map", "Map");
			map.mapGo = Go("MapPanel", null, map.gameObject);
			map.mapObjects = Go("MapObjects", null, map.mapGo);
		});
		EngineHost.Frame();
		EngineHost.LoadScene("CowLevel");
		EngineHost.RunSeconds(1.5f);
		Assert.False(exit.gameController.exitLevel);
		EngineHost.RunSeconds(1f);
		Assert.True(exit.gameController.exitLevel);
		EngineHost.RunSeconds(1.5f);
		// back in the town by the cow level's way
		Assert.Equal("NewMain", SceneManager.GetActiveScene().name);
		GlobalControll global = GameObject.FindGameObjectWithTag("GlobalControll").GetComponent<GlobalControll>();
		Assert.True(global.exitCowLevel);
		Assert.False(global.exitDungeon);
	}

	[Fact]
	public void DoorRunesShowTheRunesWhoseFilesExist()
	{
		Touch("Rune_1");
		Touch("Rune_3");
		DoorRunes runes = MakeDoorRunes("Door");

		EngineHost.RunSeconds(0.2f);

		Assert.Equal("rune1_on", runes.rune_1_SpriteRendere.sprite.name);
		Assert.Null(runes.rune_2_SpriteRendere.sprite);
		Assert.Equal("rune3_on", runes.rune_3_SpriteRendere.sprite.name);
		Assert.False(runes.allRunesActiveted);

		runes.rune_2_activated = true;
		EngineHost.RunSeconds(0.2f);
		Assert.Equal("rune2_on", runes.rune_2_SpriteRendere.sprite.name);
		Assert.True(runes.allRunesActiveted);
	}

	[Fact]
	public void TheRunesHintComesOnceAfterTheFirstRune()
	{
		Message message = MakeMessage();
		ShowRunes hint = Add<ShowRunes>("ShowRunes");
		hint.message = message;
		hint.arrow = Go("Arrow");
		hint.arrow.SetActive(false);
		EngineHost.RunSeconds(6f);
		Assert.False(hint.arrow.activeSelf);	// no rune yet

		Touch("Rune_1");
		EngineHost.RunSeconds(3.2f);
		Assert.True(hint.arrow.activeSelf);
		Assert.False(message.show);
		EngineHost.RunSeconds(2f);
		Assert.Equal("Here you can see wich runes you already found!", message.messageText.text);
		Assert.True(Saved("firstRune"));
		// its clock stands while the hint is up; at 7 s it goes
		EngineHost.RunSeconds(3f);
		CloseMessage();
		EngineHost.RunSeconds(1.5f);
		Assert.True(hint);
		EngineHost.RunSeconds(1f);
		Assert.False(hint);
	}

	// ---- driving the game

	// Loads the scene (null: stays), opens its exit as DropDoor, Plate or a boss does, and waits for the fade.
	static void LeaveLevel(string scene)
	{
		if (scene != null)
			EngineHost.LoadScene(scene);
		EngineHost.RunSeconds(0.1f);
		UnityEngine.Object.FindObjectOfType<GameController>().exitLevel = true;
		EngineHost.RunSeconds(1.5f);
	}

	// A saved time, seconds from now.
	static UpdateTimes.LASTTIMEUPDATE Stamp(int seconds)
	{
		DateTime t = DateTime.Now.AddSeconds(seconds);
		return new UpdateTimes.LASTTIMEUPDATE { year = t.Year, month = t.Month, day = t.Day, hours = t.Hour, minutes = t.Minute, seconds = t.Second };
	}

	// Taps once a message is up long enough to close.
	void CloseMessage()
	{
		Message message = GameObject.FindGameObjectWithTag("Message").GetComponent<Message>();
		EngineHost.RunSeconds(0.6f);
		if (message.show)
			EngineHost.ClickWorld(new Vector2(50f, 50f));
		Assert.False(message.show);
	}

	// Walks the camera room by room through the doors (the Move buttons) to the room holding the point.
	List<Vector2> WalkTo(Vector3 point)
	{
		MoveCamera camera = Camera.main.GetComponent<MoveCamera>();
		Vector2 target = Cell(point);
		var doors = GameObject.FindGameObjectsWithTag("Door").Select(d => (Vector2)d.transform.position).ToList();
		var from = new Dictionary<Vector2, Vector2>();
		var todo = new List<Vector2> { Cell(camera.position) };
		for (int i = 0; i < todo.Count; i++)
			foreach (Vector2 d in doors.Where(d => Vector2.Distance(d, todo[i]) < 1.01f))
			{
				Vector2 next = Cell(todo[i] + (d - todo[i]) * 2f);
				if (!from.ContainsKey(next) && next != todo[0])
				{
					from[next] = todo[i];
					todo.Add(next);
				}
			}
		var path = new List<Vector2>();
		for (Vector2 c = target; c != todo[0]; c = from[c])
			path.Insert(0, c);
		foreach (Vector2 step in path)
		{
			Vector2 d = step - Cell(camera.position);
			if (d.y > 0) camera.MoveUp();
			else if (d.y < 0) camera.MoveDown();
			else if (d.x > 0) camera.MoveRight();
			else camera.MoveLeft();
			EngineHost.RunSeconds(1.2f);
			Assert.Equal(step, Cell(camera.position));
		}
		return path;
	}

	static Vector2 Cell(Vector3 p) { return new Vector2(MathF.Round(p.x), MathF.Round(p.y)); }

	// A fresh world in the town, with these save files and 5 food, its fader clear.
	GlobalControll OpenTown(params string[] files)
	{
		EngineHost.Reset();
		EngineHost.PersistentDataPath = SaveDir;
		foreach (string file in Directory.GetFiles(SaveDir))
			File.Delete(file);
		foreach (string file in files.Where(f => f != null))
			Touch(file);
		WriteSave("food.xml", 5);
		GlobalControll global = MakeGlobal();
		MakeLanguage().gameObject.AddComponent<DontDestroy>();
		MakeMessage().gameObject.AddComponent<DontDestroy>();
		EngineHost.RegisterScene("NewMain", () => BuildTown(20));
		EngineHost.Frame();
		EngineHost.LoadScene("NewMain");
		EngineHost.RunSeconds(1.5f);
		return global;
	}

	// A fresh world in a level of dungeon 1 (five rooms) with its minimap, the player in the start room.
	GameController EnterLevel(float wait = 1.5f, int dungeon = 1)
	{
		GlobalControll global = MakeGlobal();
		global.dungeonNumber = dungeon;
		global.playerStats.hlt = 30;
		global.playerHealth = 30;
		MakeLanguage().gameObject.AddComponent<DontDestroy>();
		MakeMessage().gameObject.AddComponent<DontDestroy>();
		GameController gc = null;
		EngineHost.RegisterScene("Dungeon", () => { gc = BuildDungeonLevel(4); MakeBuildMap(gc); });
		EngineHost.Frame();
		EngineHost.LoadScene("Dungeon");
		EngineHost.RunSeconds(wait);
		return gc;
	}

	// A monster the player's trigger meets (Enemy tag), with DisableEnemy and a body.
	static GameObject MakeMonster(Vector2 at)
	{
		GameObject monster = Go("Monster", "Enemy");
		monster.transform.position = at;
		monster.AddComponent<BoxCollider2D>().isTrigger = true;
		Go("Body", null, monster);
		monster.AddComponent<DisableEnemy>();
		return monster;
	}

	// ---- the town, built as its scene is wired

	// The town's dungeon menu, open: the entry, the food timer and the buttons of the dungeons.
	EnterDungoenNewMain BuildTown(int dungeons)
	{
		MakeCamera();
		DevLog devLog = Add<DevLog>("DevLog", "DevLog");
		devLog.devPanel = Go("DevPanel", null, devLog.gameObject);
		Add<Text>("DevText", null, devLog.gameObject);
		// the menu state only: the dungeons menu open for 2 s
		GameObject menus = Go("Menus");
		menus.SetActive(false);
		HandleMenus handleMenus = menus.AddComponent<HandleMenus>();
		handleMenus.activeMenu = HandleMenus.ACTIVEMENU.dungeons;
		handleMenus.timeOut = 2f;
		UpdateTimes times = MakeUpdateTimes(600);
		EnterDungoenNewMain entry = Add<EnterDungoenNewMain>("EnterDungeon");
		entry.updateTimes = times;
		entry.handleMenus = handleMenus;
		entry.message = GameObject.FindGameObjectWithTag("Message").GetComponent<Message>();
		entry.fader = MakeFader();
		entry.deadOccto = Add<Image>("DeadOccto");
		entry.deadFat = Add<Image>("DeadFat");
		entry.rune_1 = Add<Image>("Rune1");
		entry.rune_2 = Add<Image>("Rune2");
		entry.rune_3 = Add<Image>("Rune3");
		entry.dungeonButtons = Enumerable.Range(1, dungeons).Select(n => MakeDungeonButton(n, handleMenus)).ToArray();
		return entry;
	}

	static DungeonButtons MakeDungeonButton(int number, HandleMenus handleMenus)
	{
		DungeonButtons button = Add<DungeonButtons>("Dungeon_" + number);
		button.dungeonNumber = number;
		button.handleMenus = handleMenus;
		button.frameSprites = new[] { new Sprite("animals"), new Sprite("monster"), new Sprite("human") };
		button.frame = Go("Frame", null, button.gameObject).AddComponent<Image>();
		button.button = button.gameObject.AddComponent<Button>();
		button.image = button.gameObject.AddComponent<Image>();
		button.text = Go("Text", null, button.gameObject).AddComponent<Text>();
		button.foodImage = new[] { Go("Food", null, button.gameObject).AddComponent<Image>() };
		return button;
	}

	// The main menu's older dungeon panel, beside the town's food timer and fader.
	static EnterDungeon MakeOldPanel()
	{
		EnterDungeon panel = Add<EnterDungeon>("EnterDungeon");
		panel.dungeonPanel = Go("DungeonPanel", null, panel.gameObject);
		panel.top = Go("Top", null, panel.gameObject);
		panel.gear_1 = Add<gearRotate>("Gear1", null, panel.gameObject);
		panel.gear_2 = Add<gearRotate>("Gear2", null, panel.gameObject);
		panel.updateTimes = UnityEngine.Object.FindObjectOfType<UpdateTimes>();
		panel.fader = UnityEngine.Object.FindObjectOfType<Fader>();
		panel.message = GameObject.FindGameObjectWithTag("Message").GetComponent<Message>();
		return panel;
	}

	// ---- the dungeon levels, built as their scenes and prefabs are wired

	// A dungeon floor to play: the level with its fader, map, loot window, the player under the
	// moving camera and the gate prefab.
	GameController BuildDungeonLevel(int maxRooms)
	{
		GameController gc = BuildLevel(maxRooms);
		Fader fader = MakeFader();
		gc.faderGo = fader.gameObject;
		MapHandler map = Add<MapHandler>("Map", "Map");
		map.mapGo = Go("MapPanel", null, map.gameObject);
		map.mapObjects = Go("MapObjects", null, map.mapGo);
		LootWindow lootWindow = Add<LootWindow>("LootWindow", "LootWindow");
		lootWindow.animator = lootWindow.gameObject.AddComponent<Animator>();
		lootWindow.currentAgilityText = Add<Text>("CurrentAgility", null, lootWindow.gameObject);
		lootWindow.currentStrenghtText = Add<Text>("CurrentStrenght", null, lootWindow.gameObject);
		lootWindow.newAgilityText = Add<Text>("NewAgility", null, lootWindow.gameObject);
		lootWindow.newStrenghtText = Add<Text>("NewStrenght", null, lootWindow.gameObject);
		lootWindow.currentBladeImage = Add<Image>("CurrentBlade", null, lootWindow.gameObject);
		lootWindow.currentGuardImage = Add<Image>("CurrentGuard", null, lootWindow.gameObject);
		lootWindow.currentHoldImage = Add<Image>("CurrentHold", null, lootWindow.gameObject);
		MoveCamera camera = MakeMoveCamera(gc);
		MakePlayer(camera);

		GameObject prefabs = gc.roomPrefab.transform.parent.gameObject;
		GameObject gate = Go("DropDoor", null, prefabs);
		gate.AddComponent<BoxCollider2D>().size = new Vector2(0.3f, 0.3f);
		DropDoor drop = gate.AddComponent<DropDoor>();
		drop.openSprite = Add<SpriteRenderer>("Open", null, gate);
		drop.closedSprite = Add<SpriteRenderer>("Closed", null, gate);
		drop.lightSprite = Add<SpriteRenderer>("Light", null, gate);
		drop.particles = Go("Particles", null, gate);
		Go("Exit", null, gate);
		gc.gatePrefab = gate;
		return gc;
	}

	// The main camera with MoveCamera and its four door checkers on the room's edges.
	static MoveCamera MakeMoveCamera(GameController gc)
	{
		GameObject go = Camera.main.gameObject;
		go.transform.position = new Vector3(0f, 0f, -10f);
		go.AddComponent<AudioSource>();	// the theme
		MoveCamera camera = go.AddComponent<MoveCamera>();
		camera.gameController = gc;
		camera.speed = 5f;
		camera.footSteps = new AudioClip("steps", 0.3f);
		camera.doorCheckers = Go("DoorCheckers", null, go);
		camera.doorCheckers.transform.localPosition = new Vector3(0f, 0f, 10f);
		camera.doorCheckerUp = MakeDoorChecker(camera.doorCheckers, new Vector2(0f, 1f));
		camera.doorCheckerDown = MakeDoorChecker(camera.doorCheckers, new Vector2(0f, -1f));
		camera.doorCheckerLeft = MakeDoorChecker(camera.doorCheckers, new Vector2(-1f, 0f));
		camera.doorCheckerRight = MakeDoorChecker(camera.doorCheckers, new Vector2(1f, 0f));
		camera.moveButtons = Go("MoveButtons");
		return camera;
	}

	static DoorChecker MakeDoorChecker(GameObject parent, Vector2 at)
	{
		GameObject go = Go("DoorChecker", null, parent);
		go.transform.localPosition = new Vector3(at.x, at.y, 0f);
		BoxCollider2D box = go.AddComponent<BoxCollider2D>();
		box.size = new Vector2(0.1f, 0.1f);
		box.isTrigger = true;
		return go.AddComponent<DoorChecker>();
	}

	// The hero stands in the camera's room, with the HUD texts Player writes.
	static Player MakePlayer(MoveCamera camera)
	{
		Player player = Add<Player>("Player", "Player", camera.gameObject);
		player.transform.localPosition = new Vector3(0f, 0.2f, 10f);
		player.moveCamera = camera;
		player.boxCollider2D = player.gameObject.AddComponent<BoxCollider2D>();
		player.boxCollider2D.size = new Vector2(0.2f, 0.2f);
		player.animator = player.gameObject.AddComponent<Animator>();
		player.healthText = Add<Text>("Health");
		player.levelText = Add<Text>("Level");
		player.strenghtText = Add<Text>("Strenght");
		player.agilityText = Add<Text>("Agility");
		player.agilityPlusText = Add<Text>("AgilityPlus");
		player.strenghtPlusText = Add<Text>("StrenghtPlus");
		player.shineGo = Go("Shine", null, player.gameObject);
		player.shieldCounterText = Add<Text>("ShieldCounter");
		player.debuffTimeText = Add<Text>("DebuffTime");
		player.debuffDiscription = Add<Text>("DebuffDiscription");
		player.debuffGO = Go("Debuff", null, player.gameObject);
		player.poisonedGO = Go("Poisoned", null, player.debuffGO);
		player.weakenedGO = Go("Weakened", null, player.debuffGO);
		player.blurredGO = Go("Blurred", null, player.debuffGO);
		player.leftHand = new GameController.Weapon();
		player.rightHand = new GameController.Weapon();
		camera.player = player;
		return player;
	}

	// The minimap builder with its room and door marker prefabs, drawing into the Map's marker layer.
	static BuildMap MakeBuildMap(GameController gc)
	{
		GameObject prefabs = gc.roomPrefab.transform.parent.gameObject;
		BuildMap builder = Add<BuildMap>("BuildMap");
		builder.buildMap = true;
		builder.delay = 1f;
		builder.gameController = gc;
		builder.rooms = new List<GameObject>();
		builder.doors = new GameObject[0];
		builder.mapObjects = GameObject.FindGameObjectWithTag("Map").GetComponent<MapHandler>().mapObjects;
		builder.viewPort = Go("ViewPort", null, builder.mapObjects.transform.parent.gameObject);
		builder.room = Go("RoomMarker", null, prefabs);
		builder.room.AddComponent<RectTransform>().sizeDelta = new Vector2(100f, 100f);
		builder.room.AddComponent<Image>();
		builder.room.AddComponent<RelatedRoom>();
		builder.door = Go("DoorMarker", null, prefabs);
		builder.door.AddComponent<RectTransform>().sizeDelta = new Vector2(10f, 10f);
		builder.door.AddComponent<Image>();
		return builder;
	}

	// A level whose rooms are done, with its fader and two loot spots; a monster is still alive.
	GameController BuildPlainLevel()
	{
		MakeCamera();
		GameController gc = MakeGameController();
		gc.objects = new GameObject[0];
		gc.enemys = 1;
		gc.faderGo = MakeFader().gameObject;
		GameObject prefabs = Go("Prefabs");
		prefabs.SetActive(false);
		gc.gatePrefab = Go("Gate", null, prefabs);
		GameObject room = Go("Room");
		MakeSpot(room, new Vector2(-0.5f, 0.4f));
		MakeSpot(room, new Vector2(0.5f, 0.4f));
		return gc;
	}

	// The pools LootObject hands the runes to, with the effects PoolObjectsIndex looks up by tag.
	static PoolObjectsIndex MakePools()
	{
		PoolObjectsIndex pools = Add<PoolObjectsIndex>("PoolObjectsIndex", "PoolObjectsIndex");
		foreach (string tag in new[] { "Milk", "Crit_Enemy", "EnemyHit", "Buff" })
			MakePool(tag, tag, false);
		pools.rune_1 = MakePool("Rune_1", null, true);
		pools.rune_2 = MakePool("Rune_2", null, true);
		pools.rune_3 = MakePool("Rune_3", null, true);
		return pools;
	}

	static PoolObject MakePool(string name, string tag, bool loot)
	{
		PoolObject pool = Add<PoolObject>(name, tag);
		pool.transform.position = new Vector3(1000f, 1000f, 1000f);
		pool.loot = loot;
		pool.child = Go("Child", null, pool.gameObject);
		pool.child.SetActive(false);
		return pool;
	}


	// The level: camera, GameController with the room prefab, the start room at (0, 0).
	GameController BuildLevel(int maxRooms)
	{
		MakeCamera();
		GameObject prefabs = Go("Prefabs");
		prefabs.SetActive(false);
		GameController gc = MakeGameController();
		gc.objects = new GameObject[0];
		gc.maxRooms = maxRooms;
		gc.currentRooms = 1;
		gc.roomPrefab = MakeRoom("Room", prefabs, false);
		gc.gatePrefab = Go("Gate", null, prefabs);
		MakeRoom("StartRoom", null, true);
		return gc;
	}

	// A room as BuildDungeon and DungeonRoom use it: a Room-tagged 2x2 collider, a RoomChecker on each
	// neighbour cell, a Door-tagged door on each edge (with a MapDoor marker and a Destroy helper),
	// the PlayerInRoomChecker, two loot spots (kept treasures, one may become the key) and a torch
	// that wakes when the layout is done. Every room rolls its own doors (initDungeon), as the prefab
	// must for rooms to grow past the start room.
	GameObject MakeRoom(string name, GameObject parent, bool start)
	{
		GameObject go = Go(name, "Room", parent);
		go.AddComponent<BoxCollider2D>().size = new Vector2(2f, 2f);
		DungeonRoom room = go.AddComponent<DungeonRoom>();
		room.roomSpriteRendere = go.AddComponent<SpriteRenderer>();
		room.startRoom = start;
		room.roomEnable = true;
		room.doorsEnable = new bool[4];
		room.doorNorhtGO = MakeDoor(go, new Vector2(0f, 1f));
		room.doorSouthGO = MakeDoor(go, new Vector2(0f, -1f));
		room.doorEastGO = MakeDoor(go, new Vector2(1f, 0f));
		room.doorWestGO = MakeDoor(go, new Vector2(-1f, 0f));
		BuildDungeon build = go.AddComponent<BuildDungeon>();
		build.room = room;
		build.initDungeon = true;
		build.roomCheckerNorth = MakeChecker(go, new Vector2(0f, 2f));
		build.roomCheckerSouth = MakeChecker(go, new Vector2(0f, -2f));
		build.roomCheckerEast = MakeChecker(go, new Vector2(2f, 0f));
		build.roomCheckerWest = MakeChecker(go, new Vector2(-2f, 0f));
		build.northDestroy = room.doorNorhtGO.AddComponent<Destroy>();
		build.southDestroy = room.doorSouthGO.AddComponent<Destroy>();
		build.eastDestroy = room.doorEastGO.AddComponent<Destroy>();
		build.westDestroy = room.doorWestGO.AddComponent<Destroy>();
		GameObject inRoom = Go("PlayerInRoomChecker", null, go);
		BoxCollider2D inBox = inRoom.AddComponent<BoxCollider2D>();
		inBox.size = new Vector2(1.8f, 1.8f);
		inBox.isTrigger = true;
		inRoom.AddComponent<CheckIfPlayerEnterRoom>();
		room.objects = new[] { MakeSpot(go, new Vector2(-0.5f, 0.4f)), MakeSpot(go, new Vector2(0.5f, 0.4f)) };
		GameObject torch = Go("Torch", null, go);
		torch.SetActive(false);
		build.objects = new[] { torch };
		return go;
	}

	static GameObject MakeDoor(GameObject room, Vector2 at)
	{
		GameObject door = Go("Door", "Door", room);
		door.transform.localPosition = at;
		BoxCollider2D box = door.AddComponent<BoxCollider2D>();
		box.size = at.x == 0f ? new Vector2(0.4f, 0.2f) : new Vector2(0.2f, 0.4f);
		box.isTrigger = true;
		Go("MapDoor", "MapDoor", door).transform.localPosition = Vector3.zero;
		return door;
	}

	static RoomChecker MakeChecker(GameObject room, Vector2 at)
	{
		GameObject go = Go("RoomChecker", null, room);
		go.transform.localPosition = at;
		BoxCollider2D box = go.AddComponent<BoxCollider2D>();
		box.size = new Vector2(0.5f, 0.5f);
		box.isTrigger = true;
		return go.AddComponent<RoomChecker>();
	}

	static GameObject MakeSpot(GameObject room, Vector2 at)
	{
		GameObject spot = Go("Spot", "Object", room);
		spot.transform.localPosition = new Vector3(at.x, at.y, -1f);
		spot.AddComponent<BoxCollider2D>().size = new Vector2(0.3f, 0.3f);
		LootObject loot = spot.AddComponent<LootObject>();
		loot.randomObject = false;
		loot.dontDestroy = true;
		loot.type = LootObject.TYPE.treasure_1;
		loot.sprite = spot.AddComponent<SpriteRenderer>();
		loot.key = new Sprite("key");
		loot.keySound = new AudioClip("key", 0.5f);
		return spot;
	}
}
