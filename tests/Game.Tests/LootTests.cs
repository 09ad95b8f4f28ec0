/*
 * Tests loot in a dungeon: spots rolling their contents, picking up chests, cookies, keys,
 * potions, the rune and the milk can, the sword loot window, the potion bar and the bag upgrade.
 * MakeDungeon builds the scene parts that loot reads and keeps them in the test's fields.
 * MakePools adds the pooled coins, gems, cookies and pickups, and Spot places an "Object" spot
 * wired to the room, enemy prefabs and potion pickup from MakeDungeon, so MakeDungeon must run
 * first. RoomsComplete marks every room done, after which spots roll; Pick then moves the player
 * beside a spot and clicks it. A restart is EngineHost.Reset, SaveDir set again and a new
 * MakeDungeon, and Touch beforehand writes marker files that unlock later behaviour.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class LootTests : GameTest
{
	GlobalControll global;
	GameController game;
	Player player;
	Message message;
	MapHandler map;
	LootWindow window;
	PoolObjectsIndex pools;
	DungeonRoom room;
	GameObject prefabs;
	GameObject potionPickUp;
	GameObject[] enemyPrefabs;
	/// <summary>
	/// This is the running count of spots placed in this test. Spots turns it into a grid position
	/// and never resets it, so spots from several calls do not overlap.
	/// </summary>
	int places;
	/// <summary>
	/// The red channels differ so a test can tell which part's color was copied: blade 0.1, guard
	/// 0.2, hold 0.3.
	/// </summary>
	static readonly Color[] partColors = { new Color(0.1f, 0.5f, 0.5f, 1f), new Color(0.2f, 0.5f, 0.5f, 1f), new Color(0.3f, 0.5f, 0.5f, 1f) };

	// ---- the dungeon scene's parts that loot looks up

	// GameController, Player, MoveCamera and the map run switched off: loot only reads their fields.
	void MakeDungeon(int dungeonNumber, int gems = 5)
	{
		MakeLanguage();
		message = MakeMessage();
		global = MakeGlobal();
		global.dungeonNumber = dungeonNumber;
		Camera camera = MakeCamera();
		MoveCamera moveCamera = camera.gameObject.AddComponent<MoveCamera>();
		moveCamera.enabled = false;
		// The player is a child of the camera's object and gets the MoveCamera made above.
		player = Add<Player>("Player", "Player", camera.gameObject);
		player.enabled = false;
		player.moveCamera = moveCamera;
		player.damageTextGo = Go("DamageText", null, player.gameObject);
		player.damageText = player.damageTextGo.AddComponent<DamageText>();
		// Pickups and heals write their amount, such as "+45", into this Text, and the tests read
		// it back.
		player.damageText.text = Go("Text", null, player.damageTextGo).AddComponent<Text>();
		player.damageTextGo.SetActive(false);
		game = Add<GameController>("GameController", "GameController");
		game.enabled = false;
		// There are three rooms, and RoomsComplete sets currentRooms to this value to finish the
		// dungeon.
		game.maxRooms = 3;
		map = Add<MapHandler>("Map", "Map");
		map.enabled = false;
		room = Add<DungeonRoom>("Room");
		room.enabled = false;
		window = MakeLootWindow(message, Clip());
		// The pool gets 20 coins but only the given number of gems, five by default, which the
		// gem-pool test relies on.
		pools = MakePools(20, gems);

		// prefabs wait under an inactive root, as assets do outside the scene
		prefabs = Go("Prefabs");
		prefabs.SetActive(false);
		potionPickUp = Go("PotionPickUp", null, prefabs);
		PotionToPlayer toPlayer = potionPickUp.AddComponent<PotionToPlayer>();
		toPlayer.spriteRenderer = potionPickUp.AddComponent<SpriteRenderer>();
		// There are six enemy prefabs, Enemy_0 to Enemy_5. Their spawned copies carry the
		// "(Clone)" suffix the enemy assertions search for.
		enemyPrefabs = Enumerable.Range(0, 6).Select(i => Go("Enemy_" + i, null, prefabs)).ToArray();
		// Potion pickups fly to these targets, all at (3, 3), which the bag test reads back as the
		// flying potion's target.
		foreach (string target in new[] { "HealTarget", "PoisonTarget", "BlurredTarget", "WeakenedTarget" })
			Go(target).transform.position = new Vector3(3f, 3f, 0f);
	}

	// The pools by their tags; PoolObjectsIndex collects them at start.
	PoolObjectsIndex MakePools(int coins, int gems)
	{
		PoolObjectsIndex index = Add<PoolObjectsIndex>("PoolObjectsIndex", "PoolObjectsIndex");
		GameObject root = Go("Pools");
		// The effect pools are kept on the index directly and carry no tag.
		index.crit = Pooled("Crit", null, false, root);
		index.hitParticle = Pooled("EnemyHit", null, false, root);
		index.buffParticle = Pooled("Buff", null, false, root);
		for (int i = 0; i < coins; i++)
			Pooled("Coin", "Coin", false, root);
		for (int i = 0; i < gems; i++)
			Pooled("Gem", "Gem", false, root);
		// There are ten cookies; after one cookie pickup all ten are in use, as the cookie test
		// asserts.
		for (int i = 0; i < 10; i++)
			Pooled("Cookie", "Cookie", false, root);
		// The milk can, rune and sword pickups get a collider so a click can reach them.
		Pooled("MilkCan", "Milk", true, root).gameObject.AddComponent<BoxCollider2D>().size = new Vector2(0.4f, 0.4f);
		index.rune_1 = Pooled("Rune_1", null, true, root);
		index.rune_1.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(0.4f, 0.4f);
		PoolObject sword = Pooled("LootSword", "LootSword", true, root);
		sword.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(0.4f, 0.4f);
		string[] parts = { "blade", "guard", "hold" };
		for (int i = 0; i < parts.Length; i++)
		{
			// The parts go under the pooled sword's child, which the loot window takes as swordGO,
			// with sprites named loot_blade, loot_guard and loot_hold.
			SpriteRenderer part = Add<SpriteRenderer>(parts[i], null, sword.child);
			part.sprite = new Sprite("loot_" + parts[i]);
			part.color = partColors[i];
		}
		return index;
	}

	static AudioClip Clip()
	{
		return new AudioClip("sound", 0.5f);
	}

	// An "Object" spot as the room prefab holds it.
	LootObject Spot(LootObject.TYPE type, Vector2 at, bool randomObject = false, bool dontDestroy = true, string name = "Object")
	{
		LootObject spot = Add<LootObject>(name, "Object");
		spot.transform.position = at;
		spot.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(0.4f, 0.4f);
		spot.sprite = spot.gameObject.AddComponent<SpriteRenderer>();
		spot.type = type;
		spot.randomObject = randomObject;
		spot.dontDestroy = dontDestroy;
		spot.dungeonRoom = room;
		spot.enemysPrefaps = enemyPrefabs;
		spot.potionsPickUpGo = potionPickUp;
		// Chests are worth 10, 20 and 30 by tier; the pickup tests derive gold and gems from these
		// values.
		spot.treasure_1_value = 10;
		spot.treasure_2_value = 20;
		spot.treasure_3_value = 30;
		spot.treasure_1_Sprite = new Sprite("treasure_1");
		spot.treasure_2_Sprite = new Sprite("treasure_2");
		spot.treasure_3_Sprite = new Sprite("treasure_3");
		spot.gems_1_Sprite = new Sprite("gems_1");
		spot.gems_2_Sprite = new Sprite("gems_2");
		spot.gems_3_Sprite = new Sprite("gems_3");
		spot.key = new Sprite("key");
		spot.potion_Sprite = new Sprite("potion");
		spot.large_potion_Sprite = new Sprite("large_potion");
		spot.poison_Sprite = new Sprite("poison");
		spot.blurred_Sprite = new Sprite("blurred");
		spot.weakened_Sprite = new Sprite("weakened");
		spot.cockie_Sprite = new Sprite("cookie");
		// One clip serves every pickup sound.
		spot.coinsSound = spot.gemsSound = spot.potionSound = spot.keySound = spot.cookieSound = Clip();
		return spot;
	}

	/// <summary>
	/// Position uses the count before it is incremented: at count 15, x = 2·5 − 9 = 1 and y = 2·1 −
	/// 9 = −7, and the count becomes 16. Ten spots fill a row from −9 to 9.
	/// </summary>
	List<LootObject> Spots(int count, LootObject.TYPE type, bool randomObject = false, bool dontDestroy = true)
	{
		// each spot a place of its own, 2 apart
		return Enumerable.Range(0, count).Select(i => Spot(type, new Vector2(2f * (places % 10) - 9f, 2f * (places++ / 10) - 9f), randomObject, dontDestroy)).ToList();
	}

	void RoomsComplete()
	{
		// Spots wait for currentRooms to reach maxRooms before rolling, and the two frames give
		// them time to react.
		game.currentRooms = game.maxRooms;
		EngineHost.RunFrames(2);
	}

	// The player steps beside the spot and taps it.
	void Pick(Component spot)
	{
		// Half a unit to the right is in reach; the tests below treat 1.2 and 2 units away as out
		// of reach.
		player.transform.position = spot.transform.position + new Vector3(0.5f, 0f, 0f);
		EngineHost.Click(spot.gameObject);
	}

	int SavedField(string file, string field)
	{
		// The save is read untyped and the named public int field is taken by reflection, so the
		// test need not name the save's class.
		object saved = ReadSave<object>(file);
		return (int)saved.GetType().GetField(field, BindingFlags.Public | BindingFlags.Instance).GetValue(saved);
	}

	// ---- 1. loot spots

	[Fact]
	public void SpotsRollTheirLootOnceTheRoomsAreComplete()
	{
		MakeDungeon(3);
		global.dungeonMonsterType = GlobalControll.DUNGEONMONSTERTYPE.animals;
		// There are 40 random spots without dontDestroy. Spots that roll nothing or an enemy are
		// removed, so some remain but not all.
		List<LootObject> spots = Spots(40, LootObject.TYPE.none, true, false);
		LootObject key = Spot(LootObject.TYPE.key, new Vector2(12f, 0f), true, false, "Key");

		// Half a second lets each spot initialise, but none rolls before the rooms are complete.
		EngineHost.RunSeconds(0.5f);
		Assert.All(spots, s => Assert.True(s && s.init));

		RoomsComplete();

		// Unity's bool conversion is false for a destroyed object, so this keeps the spots still
		// alive.
		List<LootObject> kept = spots.Where(s => s).ToList();
		Assert.NotEmpty(kept);
		Assert.True(kept.Count < spots.Count);
		Assert.All(kept, s => Assert.False(s.init));
		// dungeon 1 to 4: treasure and potions only; no key, cookie, rune, none or enemy stays
		Assert.All(kept, s => Assert.Contains(s.type, new[] { LootObject.TYPE.treasure_1, LootObject.TYPE.treasure_2, LootObject.TYPE.treasure_3, LootObject.TYPE.small_potion }));
		Assert.All(kept.Where(s => s.type == LootObject.TYPE.treasure_2), s => Assert.Equal(s.isGem ? "gems_2" : "treasure_2", s.sprite.sprite.name));
		Assert.All(kept.Where(s => s.type == LootObject.TYPE.small_potion), s => Assert.Equal("potion", s.sprite.sprite.name));
		// The fixed key spot keeps its key type and sprite even though it is marked random.
		Assert.Equal("key", key.sprite.sprite.name);
		Assert.Equal(LootObject.TYPE.key, key.type);
		// enemy spots become enemies, each one counted; an animal dungeon up to 10 takes mostly the
		// animal (prefab 1), else one of the first three
		List<string> spawned = Object.FindObjectsOfType<Transform>().Select(t => t.name).Where(n => n.StartsWith("Enemy_") && n.EndsWith("(Clone)")).ToList();
		Assert.NotEmpty(spawned);
		Assert.Equal(spawned.Count, game.enemys);
		Assert.All(spawned, n => Assert.Contains(n, new[] { "Enemy_0(Clone)", "Enemy_1(Clone)", "Enemy_2(Clone)" }));
		// More than half of the spawned enemies must be Enemy_1.
		Assert.True(spawned.Count(n => n == "Enemy_1(Clone)") * 2 > spawned.Count);
	}

	[Fact]
	public void PotionSpotsHoldAilmentPotionsOnceTheFirstPotionAndTheShopIntroAreDone()
	{
		MakeDungeon(5);
		global.dungeonMonsterType = GlobalControll.DUNGEONMONSTERTYPE.animals;
		List<LootObject> potions = Spots(20, LootObject.TYPE.small_potion);
		RoomsComplete();
		// Without the marker files every potion spot holds a heal potion.
		Assert.All(potions, p => Assert.Equal(LootObject.POTIONTYPE.heal, p.potionType));
		Assert.All(potions, p => Assert.Equal("potion", p.sprite.sprite.name));

		// then the dungeon's own ailment (animals: blurred) comes one time in two; after the
		// large potion is bought the heal potion shows large
		EngineHost.Reset();
		EngineHost.PersistentDataPath = SaveDir;
		// These files mark the first potion picked up, the shop intro seen and the large potion
		// bought.
		Touch("firstPotionPickedUp");
		Touch("shop_Intro");
		Touch("largePotion");
		MakeDungeon(5);
		global.dungeonMonsterType = GlobalControll.DUNGEONMONSTERTYPE.animals;
		potions = Spots(40, LootObject.TYPE.small_potion);
		RoomsComplete();
		string[] sprites = { "large_potion", "weakened", "poison", "blurred" };
		// Sprite names are indexed by the POTIONTYPE value. Heal (0) shows large_potion once the
		// large potion is bought, then come weakened, poison and blurred.
		Assert.All(potions, p => Assert.Equal(sprites[(int)p.potionType], p.sprite.sprite.name));
		// More than 12 blurred potions out of 40 is the check for about one in two.
		Assert.True(potions.Count(p => p.potionType == LootObject.POTIONTYPE.blurred) > 12);
		Assert.Contains(potions, p => p.potionType == LootObject.POTIONTYPE.heal);
	}

	[Fact]
	public void EnemiesDoNotSpawnInTheStartRoom()
	{
		MakeDungeon(3);
		room.startRoom = true;
		List<LootObject> spots = Spots(40, LootObject.TYPE.none, true, false);
		RoomsComplete();
		Assert.Equal(0, game.enemys);
		Assert.DoesNotContain(Object.FindObjectsOfType<Transform>(), t => t.name.EndsWith("(Clone)") && t.name.StartsWith("Enemy_"));
	}

	[Fact]
	public void CookiesAndRunesRollOnlyInTheirDungeons()
	{
		MakeDungeon(7);
		List<LootObject> spots = Spots(60, LootObject.TYPE.none, true, true);
		RoomsComplete();
		// Dungeon 7 rolls cookies but no rune type, and the rune pickup stays unused.
		Assert.Contains(spots, s => s && s.type == LootObject.TYPE.cockie);
		Assert.DoesNotContain(spots, s => s && s.type >= LootObject.TYPE.rune_1);
		Assert.False(pools.rune_1.inUse);

		// dungeon 11 from level 3 on: the first rune, while Rune_1 does not exist
		EngineHost.Reset();
		EngineHost.PersistentDataPath = SaveDir;
		MakeDungeon(11);
		// The rune also needs dungeon level 3.
		global.dungeonLevel = 3;
		spots = Spots(60, LootObject.TYPE.none, true, false);
		List<Vector3> places = spots.Select(s => s.transform.position).ToList();
		RoomsComplete();
		Assert.True(pools.rune_1.inUse);
		// The rune is placed on one of the spots' own positions.
		Assert.Contains(pools.rune_1.transform.position, places);
		// picked up, it is owned: Rune_1
		Pick(pools.rune_1);
		Assert.True(Saved("Rune_1"));

		EngineHost.Reset();
		EngineHost.PersistentDataPath = SaveDir;
		// With Rune_1 already owned, dungeon 11 at level 3 no longer places the rune.
		Touch("Rune_1");
		MakeDungeon(11);
		global.dungeonLevel = 3;
		Spots(60, LootObject.TYPE.none, true, false);
		RoomsComplete();
		Assert.False(pools.rune_1.inUse);
	}

	// ---- the milk can: rolled in dungeon 14 on until the milkcan file exists; picking it up writes the file

	[Fact]
	public void PickingUpTheMilkCanOpensTheCowLevel()
	{
		MakeDungeon(14);
		List<LootObject> spots = Spots(40, LootObject.TYPE.none, true, false);
		List<Vector3> places = spots.Select(s => s.transform.position).ToList();
		RoomsComplete();

		PoolObject can = pools.milkCan;
		Assert.True(game.milkCanSet);
		Assert.True(can.inUse);
		Assert.Contains(can.transform.position, places);

		// out of reach: nothing
		player.transform.position = can.transform.position + new Vector3(2f, 0f, 0f);
		// At two units away the click does nothing: the can stays and no milkcan file is written.
		EngineHost.Click(can.gameObject);
		Assert.True(can);
		Assert.False(Saved("milkcan"));

		Pick(can);
		Assert.False(can);
		Assert.True(Saved("milkcan"));

		// the town's cow level entry shows now
		EnterCowLevel entry = Add<EnterCowLevel>("EnterCowLevel");
		// This entry is made after the milkcan file exists and is active after one frame.
		EngineHost.Frame();
		Assert.True(entry.gameObject.activeSelf);

		// once the file exists no spot rolls the can
		EngineHost.Reset();
		EngineHost.PersistentDataPath = SaveDir;
		MakeDungeon(14);
		Spots(40, LootObject.TYPE.none, true, false);
		RoomsComplete();
		Assert.False(game.milkCanSet);
		Assert.False(pools.milkCan.inUse);
	}

	// ---- 2. loot pickup

	[Fact]
	public void ClickingAChestNearThePlayerPaysGoldOrGems()
	{
		MakeDungeon(5);
		// Eight treasure_1 chests are expected to include both a gold chest and a gem chest.
		List<LootObject> chests = Spots(8, LootObject.TYPE.treasure_1);
		RoomsComplete();
		LootObject gold = chests.First(c => !c.isGem);
		LootObject gems = chests.First(c => c.isGem);
		Assert.Equal("treasure_1", gold.sprite.sprite.name);
		// A treasure_1 gem chest shows the gems_3 sprite.
		Assert.Equal("gems_3", gems.sprite.sprite.name);

		// before the first weapon: (10 - 1) * (int)(5 * 1.1) = 45
		Pick(gold);
		Assert.False(gold);
		Assert.Equal(45, game.playerGold);
		Assert.Equal(45, global.inGameGoldCollectet);
		Assert.Equal(45, global.allGoldCollectedConuter);
		Assert.Equal(1, global.inGameTreasureChestCollectet);
		Assert.Equal(1, global.allTreasuresCollectedConuter);
		Assert.Equal("+45", player.damageText.text.text);
		// A gold pickup puts five pooled coins in use.
		Assert.Equal(5, pools.coins.Count(c => c.inUse));

		// 10 * (int)(5 * 0.9) / 5 = 8
		player.damageTextGo.SetActive(false);
		Pick(gems);
		Assert.False(gems);
		Assert.Equal(8, game.playerGems);
		Assert.Equal(8, global.inGameGemsCollectet);
		Assert.Equal(8, global.allGemsCollectedConuter);
		Assert.Equal("+8", player.damageText.text.text);
		Assert.Equal(5, pools.gems.Count(g => g.inUse));
	}

	[Fact]
	public void GoldCountsInFullOnceTheFirstWeaponExistsAndGemsHaveAFloor()
	{
		// The first_weapon file makes gold count at the full chest value.
		Touch("first_weapon");
		MakeDungeon(1);
		List<LootObject> chests = Spots(12, LootObject.TYPE.treasure_3);
		RoomsComplete();
		// 30 * (int)1.1 = 30
		Pick(chests.First(c => !c.isGem));
		Assert.Equal(30, game.playerGold);
		// 30 * (int)0.9 = 0, raised to the treasure_3 floor of 2
		Pick(chests.First(c => c.isGem));
		Assert.Equal(2, game.playerGems);
	}

	// The gem effects run over the coin pool's length; the gem pool is smaller.
	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void GemChestsPayWhileEveryPooledGemIsInUse(bool arena)
	{
		// Dungeon 10 runs with only five pooled gems against twenty coins.
		MakeDungeon(10, 5);
		if (arena)
		{
			// A disabled Arena tagged "Arena" is found by GlobalControll, as the assert below
			// checks; the theory runs both with and without it.
			Arena arenaScript = Add<Arena>("Arena", "Arena");
			arenaScript.enabled = false;
			arenaScript.enemys = new GameObject[8];
			arenaScript.countDown = 10f;
		}
		List<LootObject> tier1 = Spots(12, LootObject.TYPE.treasure_1);
		List<LootObject> tier2 = Spots(8, LootObject.TYPE.treasure_2);
		List<LootObject> tier3 = Spots(8, LootObject.TYPE.treasure_3);
		RoomsComplete();
		Assert.Equal(arena, global.arena != null);

		// The first gem chest puts all five pooled gems in use. The loop then checks that a chest
		// of every tier still pays while no gem is free.
		Pick(tier1.First(c => c.isGem));
		Assert.All(pools.gems, g => Assert.True(g.inUse));
		int paid = game.playerGems;

		foreach (List<LootObject> tier in new[] { tier1, tier2, tier3 })
		{
			LootObject chest = tier.First(c => c && c.isGem);
			Pick(chest);
			Assert.False(chest);
			Assert.True(game.playerGems > paid);
			paid = game.playerGems;
		}
		Assert.Equal(paid, global.inGameGemsCollectet);
	}

	[Fact]
	public void CookiesAndTheKeyAreCollectedWithTheirFirstHints()
	{
		MakeDungeon(7);
		List<LootObject> cookies = Spots(8, LootObject.TYPE.cockie);
		LootObject key = Spot(LootObject.TYPE.key, new Vector2(12f, 0f), false, true, "Key");
		RoomsComplete();
		List<LootObject> kept = cookies.Where(c => c).ToList();
		// At least two cookies must remain for the first and second pickups.
		Assert.True(kept.Count >= 2);

		Pick(kept[0]);
		Assert.False(kept[0]);
		Assert.Equal(1, global.cookies);
		Assert.Equal(1, global.inGameCookieCollected);
		Assert.True(Saved("firstCookie"));
		// The first cookie saves firstCookie and shows its hint, while the second shows none.
		Assert.True(message.show);
		Assert.Equal("A cookie! Pets love cookies.", message.messageText.text);
		Assert.Equal(10, pools.cookies.Count(c => c.inUse));

		message.CloseMessage();
		Pick(kept[1]);
		Assert.Equal(2, global.cookies);
		Assert.False(message.show);

		Pick(key);
		Assert.False(key);
		Assert.True(game.playerHaveKey);
		Assert.Equal(1, global.inGameKeysColledcted);
		Assert.True(Saved("firstKey"));
		Assert.Equal("You found a key! It opens the door to the next level.", message.messageText.text);
	}

	[Fact]
	public void NothingIsPickedUpOutOfReachOrWhileSomethingIsOpen()
	{
		// The first_weapon_info file lets the sword window open without its hint, leaving the
		// message free for the checks below.
		Touch("first_weapon_info");
		MakeDungeon(5);
		LootObject key = Spot(LootObject.TYPE.key, new Vector2(0f, 0f), false, true, "Key");
		RoomsComplete();

		// Each try below meets one blocker: out of reach at 1.2, the map shown, the loot window
		// open, or a message open. None of them picks the key up.
		player.transform.position = new Vector3(1.2f, 0f, 0f);
		EngineHost.Click(key.gameObject);
		map.show = true;
		Pick(key);
		map.show = false;
		DropSword(key.transform.position + new Vector3(0.3f, 0.3f, 0f));
		EngineHost.Click(pools.swords[0].gameObject);
		Assert.True(window.isOpen);
		Pick(key);
		window.Decline();
		message.setMessage("open");
		Pick(key);
		message.CloseMessage();
		Assert.True(key);
		Assert.False(game.playerHaveKey);

		// an enemy near: "Kill the monsters first!", at most twice
		player.nearEnemy = true;
		// In three tries the hint shows for the first two only, and mustKillInfoCount is saved as
		// 2.
		for (int i = 0; i < 3; i++)
		{
			Pick(key);
			Assert.Equal(i < 2, message.show);
			if (i < 2)
				Assert.Equal("Kill the monsters first!", message.messageText.text);
			message.CloseMessage();
		}
		Assert.Equal(2, SavedInt("mustKillInfoCount"));
		Assert.True(key);

		player.nearEnemy = false;
		Pick(key);
		Assert.False(key);
		Assert.True(game.playerHaveKey);
	}

	[Fact]
	public void PotionsFlyToTheirIconUntilTheBagIsFull()
	{
		MakeDungeon(5);
		// A bag of five already holds four heal potions, so one pickup fills it and the next is
		// refused.
		global.bagBackSize = 5;
		global.healCounter = 4;
		List<LootObject> potions = Spots(2, LootObject.TYPE.small_potion);
		RoomsComplete();

		Pick(potions[0]);
		Assert.False(potions[0]);
		Assert.Equal(5, global.healCounter);
		Assert.Equal(1, global.inGamePotionCollected);
		Assert.Equal(5, SavedField("potions.xml", "healCounter"));
		PotionToPlayer flying = Object.FindObjectOfType<PotionToPlayer>();
		Assert.Equal(PotionToPlayer.POTIONTYPE.heal, flying.potionType);
		Assert.Equal(new Vector3(3f, 3f, 0f), flying.target);
		// One second is enough for the flying potion to arrive and be removed.
		EngineHost.RunSeconds(1f);
		Assert.False(flying);

		// bag full: the potion stays, "Your bag is full!" at most twice
		for (int i = 0; i < 3; i++)
		{
			Pick(potions[1]);
			Assert.Equal(i < 2, message.show);
			if (i < 2)
				Assert.Equal("Your bag is full! A bigger bag holds more potions.", message.messageText.text);
			message.CloseMessage();
		}
		Assert.Equal(2, SavedInt("backBagCount"));
		Assert.True(potions[1]);
		Assert.Equal(5, global.healCounter);
	}

	// ---- 3. the sword loot window

	// An enemy's drop as Enemy makes it: the first free pooled sword, at the enemy.
	PoolObject DropSword(Vector3 at)
	{
		// The `s &&` check skips pooled swords that were destroyed.
		PoolObject sword = pools.swords.First(s => s && !s.inUse);
		sword.SetObject(at);
		return sword;
	}

	SwordItemPlayer MakePlayerSword()
	{
		SwordItemPlayer sword = Add<SwordItemPlayer>("SwordItemPlayer");
		sword.blade = Add<SpriteRenderer>("Blade", null, sword.gameObject);
		sword.guard = Add<SpriteRenderer>("Guard", null, sword.gameObject);
		sword.hold = Add<SpriteRenderer>("Hold", null, sword.gameObject);
		return sword;
	}

	// A slain enemy as the level holds it: body with collider under a root, attack point beside it.
	Enemy Foe(float x)
	{
		GameObject root = Go("ZombieRoot");
		root.transform.position = new Vector3(x, 0f, 0f);
		GameObject body = Go("Zombie", "Enemy", root);
		body.transform.localPosition = Vector3.zero;
		Enemy enemy = body.AddComponent<Enemy>();
		enemy.animator = body.AddComponent<Animator>();
		enemy.attackPoint = Go("AttackPoint", null, root);
		enemy.healthBarRect = Go("HealthBar", null, root).AddComponent<RectTransform>();
		enemy.skin = new SpriteRenderer[0];
		enemy.clothes_1 = new SpriteRenderer[0];
		enemy.clothes_2 = new SpriteRenderer[0];
		return enemy;
	}

	// Enemies slain together; each drops the first free pooled sword one time in seven.
	List<Vector3> Slay(int count)
	{
		// The player gets a collider for the fight.
		player.boxCollider2D = player.gameObject.AddComponent<BoxCollider2D>();
		player.boxCollider2D.size = new Vector2(0.3f, 0.5f);
		List<Enemy> foes = Enumerable.Range(0, count).Select(i => Foe(3f * i + 3f)).ToList();
		List<Vector3> places = foes.Select(f => f.transform.position).ToList();
		// One frame starts the foes before their health drops to 0, and two more let them die.
		EngineHost.Frame();
		foreach (Enemy foe in foes)
			foe.health = 0;
		EngineHost.RunFrames(2);
		Assert.All(foes, f => Assert.False(f));
		return places;
	}

	// Swords drop only after the first run and the shop intro, from dungeon 3 on.
	[Theory]
	[InlineData(false, true, 8)]
	[InlineData(true, false, 8)]
	[InlineData(true, true, 2)]
	public void NoSwordDropsBeforeItsTime(bool firstRunDone, bool shopIntro, int dungeonNumber)
	{
		// Each case lacks one condition: no first run, no shop intro, or dungeon 2.
		if (firstRunDone)
			Touch("firstRunDone");
		if (shopIntro)
			Touch("shop_Intro");
		MakeDungeon(dungeonNumber);
		Slay(12);
		Assert.False(pools.swords[0].inUse);
	}

	[Fact]
	public void ASlainEnemysSwordOpensTheLootWindowAndAcceptEquipsIt()
	{
		Touch("firstRunDone");
		Touch("shop_Intro");
		MakeDungeon(8);
		SwordItemPlayer playerSword = MakePlayerSword();
		global.weaponStrenght = 2;
		global.WeaponAgility = 2;

		// With 12 foes at a one-in-seven chance a drop is likely, and the first free pooled sword
		// is the one dropped.
		List<Vector3> places = Slay(12);
		PoolObject sword = pools.swords[0];
		Assert.True(sword.inUse);
		Assert.Contains(sword.transform.position, places);
		Assert.False(window.isOpen);

		Pick(sword);

		Assert.True(window.isOpen);
		Assert.Same(sword.child, window.swordGO);
		Assert.Equal("loot_blade", window.newBladeImage.sprite.name);
		Assert.Equal("loot_guard", window.newGuardImage.sprite.name);
		Assert.Equal("loot_hold", window.newHoldImage.sprite.name);
		// The guard image gets partColors[1], the guard part's color.
		Assert.Equal(partColors[1], window.newGuardImage.color);
		// dungeon 8: stats from 3 to 7
		Assert.InRange(window.newStrenght, 3, 7);
		Assert.InRange(window.newAility, 3, 7);
		Assert.True(window.animator.GetBool("PopIn"));
		Assert.Equal("A new weapon! Compare it with yours, then take it or leave it.", message.messageText.text);
		Assert.True(Saved("first_weapon_info"));

		// equipping waits for the hint to be closed
		window.Accept();
		Assert.True(window.isOpen);
		// Accept did nothing while the first-weapon hint was open. After 0.6 seconds a click off
		// the window closes the hint, and only then does Accept equip the sword.
		EngineHost.RunSeconds(0.6f);
		EngineHost.ClickWorld(new Vector2(-5f, 3f));
		Assert.False(message.show);

		int strenght = window.newStrenght, agility = window.newAility;
		window.Accept();
		EngineHost.Frame();
		Assert.False(window.isOpen);
		Assert.False(sword);
		// Accept copies the sprites, colors and stats to GlobalControll, the player's sword and
		// weapon.xml, and saves first_weapon.
		Assert.Equal("loot_blade", global.blade.name);
		Assert.Equal("loot_hold", global.hold.name);
		Assert.Equal(partColors[1], global.guardColor);
		Assert.Equal(strenght, global.weaponStrenght);
		Assert.Equal(agility, global.WeaponAgility);
		Assert.Equal("loot_blade", playerSword.blade.sprite.name);
		Assert.Equal(partColors[2], playerSword.hold.color);
		Assert.Equal(strenght, SavedField("weapon.xml", "weaponStrenght"));
		Assert.True(Saved("first_weapon"));
		Assert.False(window.animator.GetBool("PopIn"));
	}

	[Fact]
	public void DeclineSellsTheSwordForGold()
	{
		Touch("first_weapon_info");
		MakeDungeon(3);
		MakePlayerSword();
		EngineHost.Frame();

		// The sword drops half a unit right of the origin, so the player at the origin is in
		// reach.
		PoolObject sword = DropSword(new Vector3(0.5f, 0f, 0f));
		// out of reach or near an enemy: the window stays shut
		player.transform.position = new Vector3(2f, 0f, 0f);
		EngineHost.Click(sword.gameObject);
		player.transform.position = Vector3.zero;
		player.nearEnemy = true;
		EngineHost.Click(sword.gameObject);
		Assert.False(window.isOpen);
		player.nearEnemy = false;

		EngineHost.Click(sword.gameObject);
		Assert.True(window.isOpen);
		// the hint shows the first time only
		Assert.False(message.show);
		// dungeon 3: stats from 1 to 4
		Assert.InRange(window.newStrenght, 1, 4);
		Assert.InRange(window.newAility, 1, 4);

		// This is the sale range: with strength plus agility of 5 the gold lies between 50 and
		// 123.
		int low = (window.newAility + window.newStrenght) * 10;
		int high = (window.newAility + window.newStrenght) * 25 - 2;
		window.Decline();
		EngineHost.Frame();
		Assert.False(window.isOpen);
		Assert.False(sword);
		Assert.InRange(game.playerGold, low, high);
		Assert.Equal(game.playerGold, global.inGameGoldCollectet);
		Assert.Equal(game.playerGold, global.allGoldCollectedConuter);
		Assert.Equal("+" + game.playerGold, player.damageText.text.text);
		// Declining leaves the equipped blade unset.
		Assert.Null(global.blade);
	}

	// ---- 4. potions

	InGamePotions MakePotionBar()
	{
		InGamePotions bar = Add<InGamePotions>("Potions");
		bar.player = player;
		bar.healCounterText = Add<Text>("Heal", null, Go("HealSlot", null, bar.gameObject));
		bar.poisonCounterText = Add<Text>("Poison", null, Go("PoisonSlot", null, bar.gameObject));
		bar.weakenedCounterText = Add<Text>("Weakened", null, Go("WeakenedSlot", null, bar.gameObject));
		bar.blurredCounterText = Add<Text>("Blurred", null, Go("BlurredSlot", null, bar.gameObject));
		bar.healPotionImage = Add<Image>("HealImage", null, bar.gameObject);
		bar.bigPotion = new Sprite("big_potion");
		bar.potionSoundClip = Clip();
		// The starter potion stays hidden until the first heal potion is held.
		bar.firstRunPotionsGo = new[] { Go("StarterPotion", null, bar.gameObject) };
		bar.firstRunPotionsGo[0].SetActive(false);
		return bar;
	}

	[Fact]
	public void PotionsCureTheirAilmentAndHealUpToMaxHealth()
	{
		MakeDungeon(5);
		InGamePotions bar = MakePotionBar();
		// Max health is 100 and the player has 50, poisoned, holding one poison and one blurred
		// potion.
		global.playerStats.hlt = 100;
		global.poisonCounter = 1;
		global.blurredCounter = 1;
		player.health = 50;
		player.debuff = Player.DEBUFF.poisoned;
		player.debuffTime = 5;
		EngineHost.RunSeconds(0.3f);
		// Each counter reads held/bag size, and the bag holds 5 by default.
		Assert.Equal("0/5", bar.healCounterText.text);
		Assert.Equal("1/5", bar.poisonCounterText.text);
		// the ailment slots wait for the shop intro; the starter potions for the first heal potion
		Assert.False(bar.poisonCounterText.transform.parent.gameObject.activeSelf);
		Assert.True(bar.healCounterText.transform.parent.gameObject.activeSelf);
		Assert.False(bar.firstRunPotionsGo[0].activeSelf);
		// Holding a heal potion saves firstPotionPickedUp and shows the starter potion.
		global.healCounter = 2;
		EngineHost.RunSeconds(0.2f);
		Assert.True(Saved("firstPotionPickedUp"));
		Assert.True(bar.firstRunPotionsGo[0].activeSelf);

		// blurred potion without being blurred: nothing used
		bar.UsePotion(3);
		Assert.Equal(1, global.blurredCounter);
		// Slot 1 is the poison potion, 3 the blurred one and 4 heal. Curing poison also clears
		// debuffTime and saves the counter.
		bar.UsePotion(1);
		Assert.Equal(0, global.poisonCounter);
		Assert.Equal(0, player.debuffTime);
		Assert.Equal(0, SavedField("potions.xml", "poisonCounter"));

		// The small heal gives 10, taking health from 50 to 60.
		bar.UsePotion(4);
		Assert.Equal(60, player.health);
		Assert.Equal("+10", player.damageText.text.text);
		Assert.Equal(1, global.healCounter);
		Assert.Equal(1, SavedField("potions.xml", "healCounter"));
		EngineHost.RunSeconds(0.2f);
		Assert.Equal("1/5", bar.healCounterText.text);

		// the large potion heals 25, never past max health
		Touch("largePotion");
		EngineHost.RunSeconds(0.2f);
		Assert.True(global.bigPotionsBuyed);
		Assert.Equal("big_potion", bar.healPotionImage.sprite.name);
		global.healCounter = 3;
		player.health = 90;
		// The large heal gives 25 capped at max health: 90 becomes 100, and later 60 becomes 85.
		bar.UsePotion(4);
		Assert.Equal(100, player.health);
		Assert.Equal(2, global.healCounter);
		// full health or dead: nothing used
		bar.UsePotion(4);
		player.health = 0;
		bar.UsePotion(4);
		Assert.Equal(2, global.healCounter);
		player.health = 60;
		bar.UsePotion(4);
		Assert.Equal(85, player.health);
	}

	[Fact]
	public void LockedPotionShopCoversItsButtons()
	{
		MainPotions shop = Add<MainPotions>("MainPotions");
		shop.lockGo = Go("Lock", null, shop.gameObject);
		shop.potionsLocked = true;
		EngineHost.Frame();
		Assert.True(shop.lockGo.activeSelf);
		shop.potionsLocked = false;
		EngineHost.Frame();
		Assert.False(shop.lockGo.activeSelf);
	}

	// ---- 5. the bag

	BagBackHandler MakeBag()
	{
		BagBackHandler bag = Add<BagBackHandler>("Bag");
		// There are two upgrades, costing 20 and then 50 diamonds.
		bag.bagPrice = new[] { 20, 50 };
		bag.bagPriceText = Add<Text>("Price", null, bag.gameObject);
		bag.bagImage = Add<Image>("BagImage", null, bag.gameObject);
		bag.diamonds = Add<Image>("Diamond", null, bag.gameObject);
		bag.medBag = new Sprite("med_bag");
		bag.bigBag = new Sprite("big_bag");
		bag.message = message;
		bag.cristals = bag.upgradeSound = Clip();
		return bag;
	}

	[Fact]
	public void UpgradeBagBuysTenThenFifteenSlotsForDiamonds()
	{
		MakeCamera();
		MakeLanguage();
		message = MakeMessage();
		global = MakeGlobal();
		global.diamonds = 75;
		BagBackHandler bag = MakeBag();
		// 1.2 seconds run before the first price is read from the text.
		EngineHost.RunSeconds(1.2f);
		Assert.Equal("20", bag.bagPriceText.text);

		// 75 − 20 leaves 55 and 55 − 50 leaves 5, while the bag goes from 5 to 10 to 15 and each
		// size is saved.
		bag.UpgradeBag();
		Assert.Equal(10, global.bagBackSize);
		Assert.Equal(55, global.diamonds);
		Assert.Equal(10, ReadSave<int>("bagBackSize.xml"));
		EngineHost.RunSeconds(0.2f);
		Assert.Equal("50", bag.bagPriceText.text);
		Assert.Equal("med_bag", bag.bagImage.sprite.name);

		bag.UpgradeBag();
		Assert.Equal(15, global.bagBackSize);
		Assert.Equal(5, global.diamonds);
		Assert.Equal(15, ReadSave<int>("bagBackSize.xml"));
		EngineHost.RunSeconds(0.2f);
		Assert.Equal("big_bag", bag.bagImage.sprite.name);
		// At the largest bag the price text is emptied and the diamond icon disabled.
		Assert.Equal(string.Empty, bag.bagPriceText.text);
		Assert.False(bag.diamonds.enabled);

		// the largest bag: nothing more to buy
		bag.UpgradeBag();
		Assert.Equal(15, global.bagBackSize);
		Assert.Equal(5, global.diamonds);
	}

	[Fact]
	public void TooFewDiamondsForTheBagShowTheHint()
	{
		MakeCamera();
		MakeLanguage();
		message = MakeMessage();
		global = MakeGlobal();
		// 19 is one short of the first price of 20; later 49 is one short of the second price at
		// bag size 10.
		global.diamonds = 19;
		BagBackHandler bag = MakeBag();
		EngineHost.Frame();

		bag.UpgradeBag();
		Assert.Equal(5, global.bagBackSize);
		Assert.Equal(19, global.diamonds);
		Assert.False(Saved("bagBackSize.xml"));
		Assert.True(message.show);
		Assert.Equal("You don't have enough gems for a bigger bag.", message.messageText.text);

		message.CloseMessage();
		global.bagBackSize = 10;
		global.diamonds = 49;
		bag.UpgradeBag();
		Assert.Equal(10, global.bagBackSize);
		Assert.True(message.show);
	}
}
