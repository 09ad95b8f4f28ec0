/*
 * Combat, skills, defeat screens and level exits are exercised by building small scenes in a
 * simulated engine host and then advancing it frame by frame or by seconds. Run fills the
 * persistent GlobalControll with the hero's stats. Hero then builds the camera rig, the
 * GameController, the pools and the hero. Foe adds enemies that the tests drive with taps. The
 * order Run, Hero, then Foe or MakeArena matters, because each step reads the global, gc, hero and
 * fader fields the earlier ones set. Every test ends by requiring an empty error log.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The hero against enemies in a dungeon scene built the way the level would hold it: the camera
/// (MoveCamera, CameraShake, theme AudioSource) with the hero as its child, the GameController, the
/// pools the hero and the enemies look up by tag, and the enemies (body with collider under a root
/// that moves, attack point beside it).
/// </summary>
public class CombatTests : LoggedTest
{
	/// <summary>
	/// Made by MakeGlobal in Run or directly in a test. LevelWithDefeat relies on it keeping its
	/// values across scene loads.
	/// </summary>
	GlobalControll global;
	/// <summary>
	/// Set only by Hero. Foe increments its enemys count, so Foe must come after Hero.
	/// </summary>
	GameController gc;
	Player hero;
	/// <summary>
	/// Created in Hero and handed to the controller. The defeat, exit and hammer setups reuse it.
	/// </summary>
	Fader fader;
	/// <summary>
	/// A shared 0.1 s clip. The defeat tests create it themselves because they skip Run.
	/// </summary>
	AudioClip clip;

	// The persistent objects and the run: a hero of level 1, strength 3, agility 0, 50 health.
	void Run(int dungeonNumber)
	{
		// The clip is made first because Hero passes it to MakeHero.
		clip = new AudioClip("clip", 0.1f);
		global = MakeGlobal();
		MakeLanguage();
		MakeMessage();
		// Enemy levels and stats are derived from this number, so it must be set before any Foe is
		// built.
		global.dungeonNumber = dungeonNumber;
		global.playerLevel = 1;
		global.playerStrenght = 3;
		global.playerAgility = 0;
		global.playerHealth = 50;
		// The maximum health matches the starting 50. A revive gives back 25 (half of it) and the
		// heal test takes 25 % of it.
		global.playerStats.hlt = 50;
	}

	// The level: camera with the hero, GameController, the hero's and the enemies' pools.
	Player Hero()
	{
		// The hero is made a child of this camera rig, so the tests compare its localPosition.
		MoveCamera moveCamera = CameraRig();

		gc = MakeGameController();
		// one room and no boxes: the controller waits for no rooms (room counting, gate and key
		// are the dungeon's job)
		gc.bossFight = true;
		// The controller is given its gem label and the fader before the hero exists.
		gc.gemsText = Label("Gems");
		fader = MakeFader();
		gc.faderGo = fader.gameObject;

		// The pools come before the hero because the hero and the enemies look them up by tag.
		HeroPools();
		hero = MakeHero(moveCamera, clip);
		return hero;
	}

	// An enemy whose root stands at x, level with the hero; its attack point is 0.3 towards the hero.
	Enemy Foe(string name, float x)
	{
		GameObject root = Go(name + "Root");
		// y 0.2 keeps the root level with the hero. The melee test expects the root to return to
		// exactly (x, 0.2) after a lunge.
		root.transform.position = new Vector3(x, 0.2f, 0f);
		Enemy enemy = MakeEnemy(name, root, 0.3f, clip);
		// Each Foe adds one live enemy. The auto-battle test expects this count to fall back to 0
		// after the kill.
		gc.enemys++;
		return enemy;
	}

	// One manual attack: the tap, then frames until the hero is home again.
	void Strike(Enemy enemy)
	{
		// The tap on the enemy's body starts the attack.
		EngineHost.Click(enemy.gameObject);
		// Frames run until hero.attack clears, capped at 90 so a stuck attack cannot loop forever.
		// The seven extra frames let the return settle.
		for (int i = 0; i < 90 && hero.attack; i++)
			EngineHost.Frame();
		EngineHost.RunFrames(7);
	}

	Arena MakeArena(int wave)
	{
		// The wave counter drives enemy levels in the arena: wave 4 gives level 4 or 5 in the
		// stats test, and wave 8 gives a gem price of 40.
		Arena arena = Add<Arena>("Arena", "Arena");
		arena.waveCounter = wave;
		arena.skipButton = Go("Skip");
		arena.countdownText = Label("Countdown");
		arena.waveText = Label("Wave");
		arena.textAnimator = arena.gameObject.AddComponent<Animator>();
		// Spawn points, puffs and prefabs are empty arrays, so the arena has no entries to spawn
		// from.
		arena.SpawnPoints = new GameObject[0];
		arena.puffParticle = new PoolObject[0];
		arena.enemyPrefabs = new GameObject[0];
		arena.player = hero;
		// Found by tag, so MakeMessage in Run must already have built the Message.
		arena.message = GameObject.FindGameObjectWithTag("Message").GetComponent<Message>();
		return arena;
	}

	[Fact]
	public void TapOnAnEnemyStrikesItTakesTheCounterThroughTheShieldAndWalksBack()
	{
		// These two saved flags take the run past the first-run and first-weapon stage, so the
		// stats come from the later enemy table.
		Touch("firstRunDone");
		Touch("first_weapon_info");
		Load("Dungeon");
		Run(6);
		global.autoBattle = false;
		global.weaponStrenght = 1;
		global.activePlayerShieldPower = 3;
		Hero();
		Enemy enemy = Foe("Zombie", 1f);
		EngineHost.RunFrames(2);
		// dungeon 6: level 6 to 8, the stats from the table after the first weapon
		Assert.InRange(enemy.level, 6, 8);
		// At level 6 this is (int)7.6 = 7, and at level 8 it is (int)9.8 = 9.
		Assert.Equal((int)(1f + enemy.level * 1.1f), enemy.agility);
		float startHealth = enemy.health;
		Vector3 home = hero.transform.localPosition;

		// One tap is enough: the attack flag and the target are set before any frame runs.
		EngineHost.Click(enemy.gameObject);
		Assert.True(hero.attack);
		Assert.Same(enemy, hero.attackedEnemy);
		// Half a second covers the approach and the strike, leaving the hero on the way back.
		EngineHost.RunSeconds(0.5f);
		Assert.True(hero.moveBack);

		// strength 3 + weapon 1, no spread at agility 0
		Assert.Equal(startHealth - 4, enemy.health);
		Assert.Equal("-4", enemy.hitText.text.text);
		// far slower than the enemy: always countered, never blocked; the shield takes 3 of it
		int counter = enemy.strength;
		// The shield's 3 is taken first. A counter of 9, for example, leaves 50 - 6 = 44.
		Assert.Equal(50 - (counter - 3), hero.health);
		Assert.Equal(0, hero.shieldPower);
		Assert.Equal(0, global.activePlayerShieldPower);
		// Here the text shows the whole counter, not only the part that got past the shield.
		Assert.Equal("-" + counter, hero.damageText.text.text);

		EngineHost.RunSeconds(1f);
		// A further second brings the hero back to within 0.001 of where it started.
		Assert.True(Vector3.Distance(home, hero.transform.localPosition) < 0.001f);
		Assert.False(hero.attack);
		Assert.Null(hero.attackedEnemy);
		// With autoBattle off, the enemy's health is unchanged since the one strike, so there was
		// no second attack.
		Assert.Equal(startHealth - 4, enemy.health);
		// The loss is written through to the global health that carries across scenes.
		Assert.Equal(50 - (counter - 3), global.playerHealth);
		Assert.True(Errors() == "", Errors());
	}

	[Fact]
	public void ABlockedCounterTakesTheAgilityShareAndABrokenShieldShowsWhatHealthLost()
	{
		Touch("firstRunDone");
		Touch("first_weapon_info");
		Load("Dungeon");
		Run(6);
		global.autoBattle = false;
		global.playerStrenght = 1;
		global.playerAgility = 2;
		global.playerHealth = 400;
		global.playerStats.hlt = 400;
		Hero();
		Enemy enemy = Foe("Zombie", 1f);
		EngineHost.RunFrames(2);
		// one slower than the hero: sometimes countered, and then blocked half the time
		enemy.agility = 1;
		enemy.health = 1000;
		bool blocked = false;
		int before = 0;
		// Up to 40 rounds run, stopping at the first round whose counter was blocked.
		for (int i = 0; i < 40 && !blocked; i++)
		{
			// The shield is reset to 3 each round, so any change to it marks the frame the counter
			// landed.
			hero.shieldPower = 3;
			before = hero.health;
			EngineHost.Click(enemy.gameObject);
			// Frames run until the strike ends or the shield changes. That way the block flag is
			// read on the very frame of the hit.
			for (int f = 0; f < 90 && hero.attack && hero.shieldPower == 3; f++)
				EngineHost.Frame();
			// the frame that took the counter blocked it or not
			blocked = hero.shieldPower != 3 && hero.playerBlock;
			// A second lets the hero get home before the next tap.
			EngineHost.RunSeconds(1f);
		}
		// the strength less the hero's agility in percent, 3 of it into the shield
		int lost = (int)(enemy.strength / 100f * 98) - 3;
		Assert.True(blocked);
		// before holds the health from the start of the last round, the blocked one.
		Assert.Equal(before - lost, hero.health);
		Assert.Equal("-" + lost, hero.damageText.text.text);
		Assert.True(Errors() == "", Errors());
	}

	[Fact]
	public void AutoBattleFightsOnUntilTheEnemyDiesThenCountsTheKill()
	{
		// No saved flags are touched, so this is the first run, in which every enemy is level 1.
		Load("Dungeon");
		Run(1);
		Hero();
		Enemy enemy = Foe("Zombie", 1f);
		// The root is kept because the whole enemy is destroyed along with it.
		GameObject root = enemy.transform.parent.gameObject;
		EngineHost.RunFrames(2);
		// the first run: every enemy is level 1, dungeon 1 table
		Assert.Equal(1, enemy.level);
		Assert.Equal(6f, enemy.health);
		Assert.Equal(1, enemy.strength);
		Assert.Equal(2, enemy.agility);

		EngineHost.Click(enemy.gameObject);
		EngineHost.RunSeconds(1f);
		// 3 per strike: the hero has come back and gone again by itself
		Assert.Equal(3f, enemy.health);
		Assert.True(hero.attack);
		Assert.True(hero.autoBattle);

		EngineHost.RunSeconds(1.5f);
		// Unity's overloaded == reports a destroyed object as null. A plain reference check would
		// not.
		Assert.True(root == null);
		// Each kill counter, including the per-type zombie count, goes up by exactly one.
		Assert.Equal(1, global.inGameKilledEnemys);
		Assert.Equal(1, global.inGameKilledEnemysDeeds);
		Assert.Equal(1, global.inGameZombieKilled);
		Assert.Equal(1, global.allEnemysKilledConuter);
		Assert.Equal(0, gc.enemys);
		Assert.False(hero.nearEnemy);
		// The Buff pool object being in use shows the kill dropped a buff.
		Assert.True(GameObject.FindGameObjectWithTag("Buff").GetComponent<PoolObject>().inUse);
		Assert.False(hero.attack);
		Assert.True(hero.attackedEnemy == null);
		Assert.True(Errors() == "", Errors());
	}

	[Fact]
	public void EnemyLevelAndStatsFollowTheArenaWaveEliteAndChain()
	{
		Touch("firstRunDone");
		Touch("first_weapon_info");
		Load("Arena");
		Run(3);
		Hero();
		MakeArena(4);
		Enemy plain = Foe("Bat", 1f);
		Enemy elite = Foe("Spider", -1f);
		// elite and type are set before any frame runs, so they are in place when the stats below
		// are taken.
		elite.elite = true;
		Enemy chain = Foe("Chain", 3f);
		chain.type = Enemy.TYPE.chain;
		EngineHost.RunFrames(2);

		// Worked at level 4: a plain enemy gets (int)4.8 = 4 strength, (int)5.4 = 5 agility and
		// (int)15.32 = 15 health.
		Assert.InRange(plain.level, 4, 5);
		Assert.Equal((int)(1f + plain.level * 0.95f), plain.strength);
		Assert.Equal((int)(1f + plain.level * 1.1f), plain.agility);
		Assert.Equal((int)(4f + plain.level * 2.83f), plain.health);
		// At level 4 an elite gets (int)7.4 = 7 strength, (int)10.6 = 10 agility and (int)17.52 =
		// 17 health.
		Assert.InRange(elite.level, 4, 5);
		Assert.Equal((int)(2f + elite.level * 1.35f), elite.strength);
		Assert.Equal((int)(2f + elite.level * 2.15f), elite.agility);
		Assert.Equal((int)(5f + elite.level * 3.13f), elite.health);
		// The chain type ignores the wave: it is level 1 with 1 health and deals 0.
		Assert.Equal(1, chain.level);
		Assert.Equal(0, chain.strength);
		Assert.Equal(1f, chain.health);
		Assert.Equal(0, chain.GetDamage());
		Assert.True(Errors() == "", Errors());
	}

	[Fact]
	public void EnemiesStrikeWithinReachAndShootFromRangeThroughBullet()
	{
		Load("Dungeon");
		Run(2);
		global.dungeonLevel = 3;
		Hero();
		// The map and exit objects are wired up by tag before any enemy exists.
		Add<MapHandler>("Map", "Map").mapGo = Go("MapPanel");
		GameObject.FindGameObjectWithTag("Map").GetComponent<MapHandler>().mapObjects = Go("MapObjects");
		ExitGame exit = Add<ExitGame>("Exit", "Exit");
		exit.message = GameObject.FindGameObjectWithTag("Message").GetComponent<Message>();
		exit.fader = fader;
		// A child tagged PlayerBody under the hero.
		Go("PlayerBody", "PlayerBodyHitDetection", hero.gameObject).tag = "PlayerBody";
		PoolObject shot = Pool("BloodBullet", "BloodBullet");
		// Ten seconds is well beyond the 45 frames the shot's flight is allowed below.
		shot.duration = 10f;
		// The bullet sits on the pool's inactive child and points back to its pool, so a hit can
		// hand it back.
		shot.child.SetActive(false);
		Bullet bullet = shot.child.AddComponent<Bullet>();
		bullet.rotTrans = shot.child.transform;
		bullet.rootPool = shot;
		Enemy melee = Foe("Skelett", 0.6f);
		EngineHost.RunFrames(2);
		// The strength is read after the first frames, once the stats exist.
		int strike = melee.strength;
		// Four seconds cover the 1 to 3 s wait, the lunge and the way home.
		EngineHost.RunSeconds(4f);
		// a lunge after 1 to 3 s, the full strike at agility 0, then back home
		Assert.Equal(50 - strike, hero.health);
		Assert.Equal("-" + strike, hero.damageText.text.text);
		Assert.False(melee.attackPlayer);
		Assert.True(Vector2.Distance(melee.transform.parent.position, new Vector2(0.6f, 0.2f)) < 0.01f);

		// The melee enemy is removed so that only the ranged one can hurt the hero from here on.
		UnityEngine.Object.Destroy(melee.transform.parent.gameObject);
		Enemy ranged = Foe("Spider", 0.9f);
		ranged.useBullets = true;
		// Loading speed, bar images and a sound are all set before its first frame.
		ranged.bulletLoadSpeed = 98f;
		ranged.bar = Add<Image>("Bar");
		ranged.redBar = Add<Image>("RedBar");
		ranged.bulletFireSound = clip;
		// the wait, then the bar charges (rerolled each frame), then the shot
		for (int i = 0; i < 300 && !shot.inUse; i++)
			EngineHost.Frame();
		// The health has not changed yet: taking the shot does not hurt the hero.
		Assert.Equal(50 - strike, hero.health);
		Assert.True(shot.inUse);
		// Frames run until the health drops, capped at 45.
		for (int i = 0; i < 45 && hero.health == 50 - strike; i++)
			EngineHost.Frame();
		// the frame the shot arrives: dungeon 2, level 3 give 1 + (int)(5 * 1.3)
		Assert.Equal(50 - strike - 7, hero.health);
		// The shot is handed back on the same frame it hits.
		Assert.False(shot.inUse);
		// handed back, it hits no more before the pool parks it
		EngineHost.Frame();
		Assert.Equal(50 - strike - 7, hero.health);
		Assert.True(Errors() == "", Errors());
	}

	[Fact]
	public void SwirlTakesItsPowerOnceFromTheEnemiesInReachAndCoolsDown()
	{
		Touch("firstRunDone");
		Touch("first_weapon_info");
		// The churchman flag is what lets the skill bar show.
		Touch("churchman");
		Load("Dungeon");
		Run(6);
		global.autoBattle = false;
		global.swirlAttack.level = 1;
		global.swirlAttack.active = true;
		// Power 5 is the exact loss expected below. The cooldown of 2 is what the counter shows
		// after use.
		global.swirlAttack.power = 5f;
		global.swirlAttack.coolDown = 2;
		global.swirlAttack.coolDownCounter = 2;
		Hero();
		InGameSkills bar = SkillBar();
		Enemy near = Foe("Zombie", 0.8f);
		// At -1.6 the second enemy is outside the swirl's reach; at 0.8 the first is inside.
		Enemy far = Foe("Bat", -1.6f);
		EngineHost.RunFrames(2);
		// Level 1 and active: the buttons show, the slot is not dark, and its level label reads 1.
		Assert.True(bar.skillButtons.activeSelf);
		Assert.False(bar.dark_1.enabled);
		Assert.Equal("1", bar.level_1.text);

		// a strike first: the enemy has taken 3 from the hero's hand
		EngineHost.Click(near.gameObject);
		EngineHost.RunSeconds(1.5f);
		Assert.False(hero.attack);
		float nearHealth = near.health;
		float farHealth = far.health;

		// The skill is called directly, not through the bar's button.
		hero.SwirlAttack();
		EngineHost.RunSeconds(0.5f);
		Assert.Equal(nearHealth - 5, near.health);
		Assert.Equal("-5", near.hitText.text.text);
		Assert.Equal(farHealth, far.health);
		Assert.False(hero.useSkill);
		// the cooldown starts: two actions until the next swirl
		Assert.True(bar.dark_1.enabled);
		Assert.True(bar.counter_1.enabled);
		Assert.Equal("2", bar.counter_1.text);
		// A second swirl during the cooldown changes nothing.
		hero.SwirlAttack();
		EngineHost.RunSeconds(0.5f);
		Assert.Equal(nearHealth - 5, near.health);
		Assert.True(Errors() == "", Errors());
	}

	[Fact]
	public void WeaknessTakenFromAnEnemyIsExplainedOnceKeptInGlobalAndCostsHealthEachAttack()
	{
		Touch("firstRunDone");
		Touch("first_weapon_info");
		Load("Dungeon");
		Run(4);
		global.autoBattle = false;
		global.playerStrenght = 1;
		global.playerHealth = 400;
		global.playerStats.hlt = 400;
		Hero();
		Enemy enemy = Foe("Zombie", 1f);
		// The debuff lasts 8 on the enemy, and the hero receives half of that.
		enemy.debuff = Enemy.DEBUFF.weakened;
		enemy.debuffTime = 8;
		Message message = GameObject.FindGameObjectWithTag("Message").GetComponent<Message>();
		EngineHost.RunFrames(2);

		// Strikes repeat until the debuff passes to the hero, capped at 40.
		for (int i = 0; i < 40 && hero.debuff == Player.DEBUFF.none; i++)
			Strike(enemy);
		Assert.Equal(Player.DEBUFF.weakened, hero.debuff);
		// the hero suffers half the enemy's time
		Assert.Equal(4, hero.debuffTime);
		// The first debuff shows its message and saves first_debuff, so it is explained only once.
		Assert.True(message.show);
		Assert.Equal(TableText(326), message.messageText.text);
		Assert.True(Saved("first_debuff"));
		// Global holds the same debuff and count, so they outlast the scene.
		Assert.Equal(GlobalControll.DEBUFF.weakened, global.debuff);
		Assert.Equal(4, global.debuffTime);
		Assert.True(hero.weakenedGO.activeSelf);
		Assert.Equal(TableText(329), hero.debuffDiscription.text);
		Assert.Equal("4", hero.debuffTimeText.text);

		// each attack: a tenth of the health on top of the counter, and one count less
		message.CloseMessage();
		int before = hero.health;
		Strike(enemy);
		// With 385 health, for example, this is 385 - 38 - strength, using integer division.
		Assert.Equal(before - before / 10 - enemy.strength, hero.health);
		// The count drops by one per attack, from 4 to 3, in both the hero and global.
		Assert.Equal(3, hero.debuffTime);
		Assert.Equal(3, global.debuffTime);
		Assert.False(message.show);
		Assert.True(Errors() == "", Errors());
	}

	[Fact]
	public void AilmentCarriedIntoTheFirstTwoDungeonsWaitsForTheExplanation()
	{
		// No flags are saved: first run, with first_debuff unsaved, in dungeon 2.
		Load("Dungeon");
		Run(2);
		global.debuff = GlobalControll.DEBUFF.poisoned;
		global.debuffTime = 3;
		Hero();
		EngineHost.RunSeconds(0.5f);
		// Half a second in, the carried poison has been dropped from both the hero and global, not
		// applied, and first_debuff is still unsaved.
		Assert.Equal(Player.DEBUFF.none, hero.debuff);
		Assert.Equal(GlobalControll.DEBUFF.none, global.debuff);
		Assert.False(hero.poisonedGO.activeSelf);
		Assert.False(Saved("first_debuff"));
		Assert.True(Errors() == "", Errors());
	}

	[Fact]
	public void BlurHalvesTheStrikeAndWearsOffAttackByAttack()
	{
		Touch("firstRunDone");
		Touch("first_weapon_info");
		Touch("first_debuff");
		Load("Dungeon");
		Run(4);
		global.autoBattle = false;
		global.playerStrenght = 7;
		global.weaponStrenght = 3;
		global.debuff = GlobalControll.DEBUFF.blurred;
		global.debuffTime = 2;
		Hero();
		Enemy enemy = Foe("Zombie", 1f);
		EngineHost.RunFrames(2);
		Assert.Equal(Player.DEBUFF.blurred, hero.debuff);
		Assert.True(hero.blurredGO.activeSelf);
		// the strength shown loses its half; the text names the halved total (7 + 3) / 2
		Assert.Equal("4", hero.strenghtText.text);
		// The description joins two table texts around the halved total, (7 + 3) / 2 = 5.
		Assert.Equal(TableText(330) + " 5 " + TableText(354), hero.debuffDiscription.text);
		float health = enemy.health;

		Strike(enemy);
		// 3 / 2 + 7 / 2
		Assert.Equal(health - 4, enemy.health);
		// The strike used one of the 2 counts.
		Assert.Equal(1, hero.debuffTime);
		// the last count goes as the hero reaches the enemy
		Strike(enemy);
		Assert.Equal(Player.DEBUFF.none, hero.debuff);
		Assert.Equal(GlobalControll.DEBUFF.none, global.debuff);
		Assert.False(hero.blurredGO.activeSelf);
		// With the debuff gone, the shown strength is back to the full 7.
		Assert.Equal("7", hero.strenghtText.text);
		health = enemy.health;
		Strike(enemy);
		// The full 7 + 3 = 10 lands again.
		Assert.Equal(health - 10, enemy.health);
		Assert.True(Errors() == "", Errors());
	}

	[Fact]
	public void PoisonCostsATenthOfTheHealthPerAttackInTheArena()
	{
		Touch("firstRunDone");
		Touch("first_debuff");
		Load("Arena");
		Run(1);
		global.autoBattle = false;
		// Agility 9 against a level-1 enemy means no counter in this fight.
		global.playerAgility = 9;
		global.debuff = GlobalControll.DEBUFF.poisoned;
		global.debuffTime = 1;
		Hero();
		MakeArena(1);
		Enemy enemy = Foe("Slime", 1f);
		EngineHost.RunFrames(2);
		Assert.True(hero.poisonedGO.activeSelf);
		Assert.Equal(TableText(328), hero.debuffDiscription.text);

		// far faster than the enemy: no counter
		Strike(enemy);
		// A tenth of 50 is 5, and that is the only loss.
		Assert.Equal(50 - 5, hero.health);
		// The single count is used up by this attack.
		Assert.Equal(Player.DEBUFF.none, hero.debuff);
		Assert.Equal(GlobalControll.DEBUFF.none, global.debuff);
		Assert.True(Errors() == "", Errors());
	}

	[Fact]
	public void StrikeAddsWeaponPetFollowingPetAndTalismanBonuses()
	{
		Touch("firstRunDone");
		Touch("cowTalisman");
		Touch("petIntroDone");
		Touch("oldBookStory");
		Pet.PetAttribute pet = new Pet.PetAttribute();
		pet.type = Pet.TYPE.damage;
		pet.level = 2;
		// A damage pet of level 2 is saved as pet 1 and chosen as the following pet.
		WriteSave("pet_1.xml", pet);
		WriteSave("followingPet", 1);
		Load("Dungeon");
		Run(3);
		global.autoBattle = false;
		global.playerLevel = 8;
		global.weaponStrenght = 1;
		Hero();
		// With cowTalisman saved, the body sprite is taken from amulettBody.
		hero.amulettBody = new Sprite("amulett");
		Enemy enemy = Foe("Zombie", 1f);
		EngineHost.RunSeconds(0.3f);
		Assert.Equal("amulett", hero.bodySprite.sprite.name);
		// shown bonus: level 8 / 4 + pet 2 + weapon 1
		Assert.Equal("+5", hero.strenghtPlusText.text);
		float health = enemy.health;

		Strike(enemy);
		// 3 + (pet 2 + weapon 1) + 8 / 4 + the following pet's level 2
		Assert.Equal(health - 10, enemy.health);
		Assert.True(Errors() == "", Errors());
	}

	[Fact]
	public void GodsHammerKillsTheEnemiesNearbyAndOpensTheExitOncePerRun()
	{
		Touch("churchman");
		Load("Dungeon");
		Run(1);
		global.heavyAttack.level = 1;
		global.heavyAttack.active = true;
		Hero();
		InGameSkills bar = SkillBar();
		// The hammer gets the camera's shake, the fader, the controller and a hidden hammer
		// object.
		GodsHammer hammer = Add<GodsHammer>("GodsHammer");
		hammer.shake = Camera.main.GetComponent<CameraShake>();
		hammer.fader = fader;
		hammer.gc = gc;
		hammer.hammerGO = Hidden("Hammer");
		hero.godsHammer = hammer;
		// The first enemy at 1.2 is within the hammer's reach; the one at -2 is not.
		Enemy near = Foe("Zombie", 1.2f);
		Enemy far = Foe("Bat", -2f);
		GameObject nearRoot = near.transform.parent.gameObject;
		EngineHost.RunFrames(2);
		Assert.False(bar.dark_4.enabled);

		hero.HeavyAttack();
		EngineHost.RunSeconds(0.5f);
		// Unity's == shows the near enemy's root was destroyed, and the kill is counted as a
		// zombie.
		Assert.True(nearRoot == null);
		Assert.Equal(1, global.inGameZombieKilled);
		Assert.True(far.health > 0);
		Assert.True(hammer.hammerGO.activeSelf);
		Assert.True(hammer.shake.shake > 0);
		Assert.True(global.godsHammerUsed);
		// The heavy slot darkens, and godsHammerUsed marks the one use for the run.
		Assert.True(bar.dark_4.enabled);
		Assert.False(gc.exitLevel);

		// after a second the level's exit opens
		EngineHost.RunSeconds(0.7f);
		// 0.5 + 0.7 = 1.2 s after the blow, the exit is open, the key is given and the player is
		// locked.
		Assert.True(gc.exitLevel);
		Assert.True(gc.playerHaveKey);
		Assert.True(gc.lockPlayer);

		// once per run
		EngineHost.RunSeconds(0.2f);
		// A second HeavyAttack leaves enemyHammerUse off and the far enemy alive.
		Assert.False(hero.enemyHammerUse);
		hero.HeavyAttack();
		EngineHost.Frame();
		Assert.False(hero.enemyHammerUse);
		Assert.True(far.health > 0);
		Assert.True(Errors() == "", Errors());
	}

	[Fact]
	public void HealGivesItsShareOfMaxHealthOncePerRunAndShieldTakesTheHitsFirst()
	{
		Touch("churchman");
		Load("Dungeon");
		Run(1);
		// The health is 20 while the maximum stays 50 from Run.
		global.playerHealth = 20;
		global.heal.level = 1;
		global.heal.active = true;
		global.heal.power = 25f;
		global.shield.level = 2;
		global.shield.active = true;
		global.shield.power = 2f;
		Hero();
		InGameSkills bar = SkillBar();
		EngineHost.RunFrames(2);

		hero.Heal();
		EngineHost.RunFrames(4);
		// 25 % of 50
		Assert.Equal(32, hero.health);
		// 25 % of 50 is 12.5, shown and applied as 12, so 20 becomes 32.
		Assert.Equal("+12", hero.damageText.text.text);
		Assert.True(global.healUsed);
		Assert.True(bar.dark_2.enabled);
		// The heal is once per run: a second call adds nothing.
		hero.Heal();
		EngineHost.Frame();
		Assert.Equal(32, hero.health);

		hero.Shield();
		EngineHost.RunFrames(4);
		// Shield level 2 with power 2 gives 4, written to both the hero and global.
		Assert.Equal(4, hero.shieldPower);
		Assert.Equal(4, global.activePlayerShieldPower);
		Assert.True(hero.shineGo.activeSelf);
		Assert.Equal("4", hero.shieldCounterText.text);
		Assert.True(bar.dark_3.enabled);
		// an enemy within reach strikes 1 (level 1, dungeon 1) into the shield
		Enemy enemy = Foe("Zombie", 0.6f);
		// Frames run until the shield changes, capped at 150.
		for (int i = 0; i < 150 && hero.shieldPower == 4; i++)
			EngineHost.Frame();
		Assert.Equal(3, hero.shieldPower);
		Assert.Equal(3, global.activePlayerShieldPower);
		// The whole strike went into the shield, so health is untouched.
		Assert.Equal(32, hero.health);
		Assert.True(Errors() == "", Errors());
	}

	// The town's skill panel. StoryTeller, CharacterWindow and HandleMenus are the town's own
	// drivers; the panel only reads their state, so they stand here switched off.
	SkillButton SkillShop(int storyStep, float churchmanDistance)
	{
		// The story step and the player's distance from the churchman are the inputs the panel's
		// availability depends on.
		MakeCamera();
		StoryTeller story = Add<StoryTeller>("StoryTeller");
		story.enabled = false;
		story.storyStep = storyStep;
		story.churchmanActive = true;
		story.characterWindow = Add<CharacterWindow>("CharacterWindow", "CharacterWindow");
		story.characterWindow.enabled = false;
		story.characterWindow.charWindowOpen = true;
		HandleMenus menus = Add<HandleMenus>("HandleMenus");
		menus.enabled = false;
		SkillButton shop = Add<SkillButton>("SkillButton");
		shop.storyTeller = story;
		shop.handleMenus = menus;
		shop.churchmanTrans = Go("Churchman").transform;
		shop.playerTrans = Go("TownPlayer").transform;
		// The town player is placed at x = churchmanDistance. The tests show 2 is near enough and
		// 5 is not.
		shop.playerTrans.position = new Vector3(churchmanDistance, 0f, 0f);
		shop.priestTrans = Go("Priest").transform;
		shop.priestTrans_2 = Go("Priest2").transform;
		shop.upgradeButtonText = Label("UpgradeButton");
		shop.skillText = Label("SkillText");
		shop.valueText = Label("ValueText");
		shop.valueBG = Add<Image>("ValueBG");
		GameObject costPanel = Go("CostPanel");
		// The cost label sits under CostPanel so a test can reach the panel through its parent.
		shop.upgradeCost = Go("UpgradeCost", null, costPanel).AddComponent<Text>();
		shop.upgradeGo = Go("Upgrade");
		shop.skillShopButton = Go("SkillShopButton");
		shop.upgradeParticles = Go("UpgradeParticles");
		shop.image_1 = Add<Image>("Image1");
		shop.image_2 = Add<Image>("Image2");
		shop.image_3 = Add<Image>("Image3");
		shop.image_4 = Add<Image>("Image4");
		shop.dark_image_1 = Add<Image>("DarkImage1");
		shop.dark_image_2 = Add<Image>("DarkImage2");
		shop.dark_image_3 = Add<Image>("DarkImage3");
		shop.dark_image_4 = Add<Image>("DarkImage4");
		shop.skill_1_Level = Label("Skill1Level");
		shop.skill_2_Level = Label("Skill2Level");
		shop.skill_3_Level = Label("Skill3Level");
		shop.skill_1_Needed_Level = Label("Skill1Needed");
		shop.skill_2_Needed_Level = Label("Skill2Needed");
		shop.skill_3_Needed_Level = Label("Skill3Needed");
		shop.skill_4_Needed_Level = Label("Skill4Needed");
		shop.selected = new Sprite("selected");
		shop.nonSelected = new Sprite("nonSelected");
		return shop;
	}

	// Level 5 with 1000 gold; swirl level 1 (needs 2), heal 0 (needs 3), shield locked (needs 9),
	// heavy 0 (needs 4); every level costs 10.
	void Skills()
	{
		global.playerLevel = 5;
		global.playerGold = 1000;
		// The slot order is swirl, heal, shield, heavy, matching SetActiveButton's indexes 0 to 3.
		GlobalControll.Skill[] skills = { global.swirlAttack, global.heal, global.shield, global.heavyAttack };
		int[] needed = { 2, 3, 9, 4 };
		for (int i = 0; i < 4; i++)
		{
			skills[i].levelCost = 10;
			skills[i].neededLevel = needed[i];
		}
		global.swirlAttack.level = 1;
		global.swirlAttack.active = true;
	}

	[Fact]
	public void SkillShopChargesTheShownPriceRaisesTheLevelAndSavesIt()
	{
		Touch("churchman");
		Run(1);
		Skills();
		SkillButton shop = SkillShop(110, 1f);
		// 0.6 s lets the panel fill its texts for the selected first slot.
		EngineHost.RunSeconds(0.6f);
		// swirl: 10 × (1 + 1) × 3.5
		Assert.Equal(TableText(337), shop.skillText.text);
		Assert.Equal("70", shop.upgradeCost.text);
		Assert.True(shop.upgradeGo.activeSelf);
		shop.Upgrade();
		// 1000 - 70 = 930. Level 2 is saved to swirlAttack.xml.
		Assert.Equal(930, global.playerGold);
		Assert.Equal(2, global.swirlAttack.level);
		Assert.Equal(2, ReadSave<int>("swirlAttack.xml"));

		shop.SetActiveButton(1);
		EngineHost.RunSeconds(0.2f);
		// heal: 10 × 1 × 3, to learn first
		Assert.Equal(TableText(508), shop.upgradeButtonText.text);
		Assert.Equal("30", shop.upgradeCost.text);
		shop.Upgrade();
		// 930 - 30 = 900, and heal becomes active at level 1.
		Assert.Equal(900, global.playerGold);
		Assert.True(global.heal.active);
		Assert.Equal(1, ReadSave<int>("heal.xml"));

		shop.SetActiveButton(3);
		EngineHost.RunSeconds(0.2f);
		Assert.Equal(TableText(340), shop.skillText.text);
		// The heavy price is read from the label, not worked out, and then checked against the
		// gold taken.
		int shown = int.Parse(shop.upgradeCost.text);
		shop.Upgrade();
		Assert.Equal(900 - shown, global.playerGold);
		Assert.Equal(1, global.heavyAttack.level);
		Assert.Equal(1, ReadSave<int>("heavyAttack.xml"));
		// bought once: no second heavy level
		EngineHost.RunSeconds(0.2f);
		// After one heavy level the upgrade button stays hidden.
		Assert.False(shop.upgradeGo.activeSelf);
		Assert.True(Errors() == "", Errors());
	}

	[Fact]
	public void SkillShopWaitsForTheStoryTheChurchmanAndTheLevelAndAsksForGold()
	{
		Run(1);
		Skills();
		// Story step 100 and distance 5: before the unlock and away from the churchman.
		SkillButton shop = SkillShop(100, 5f);
		GameObject costPanel = shop.upgradeCost.transform.parent.gameObject;
		Message message = GameObject.FindGameObjectWithTag("Message").GetComponent<Message>();
		EngineHost.RunSeconds(0.6f);
		// before the churchman's file and story step 109 only the first slot shows
		shop.SetActiveButton(2);
		// The choice of slot 2 is refused and the selection stays at 0.
		Assert.Equal(0, shop.activeButton);
		Assert.False(costPanel.activeSelf);

		Touch("churchman");
		shop.SetActiveButton(2);
		EngineHost.RunSeconds(0.2f);
		// The shield needs level 9, so at level 5 there is no button, and Upgrade spends nothing.
		Assert.Equal("LEVEL 9", shop.skill_3_Needed_Level.text);
		Assert.False(shop.upgradeGo.activeSelf);
		shop.Upgrade();
		Assert.Equal(0, global.shield.level);
		Assert.Equal(1000, global.playerGold);

		// away from the churchman there is no upgrade button
		shop.SetActiveButton(1);
		EngineHost.RunSeconds(0.2f);
		Assert.False(shop.upgradeGo.activeSelf);
		Assert.False(costPanel.activeSelf);
		// Moving to x = 2 brings the player near enough for the button and the cost to show.
		shop.playerTrans.position = new Vector3(2f, 0f, 0f);
		EngineHost.RunSeconds(0.2f);
		Assert.True(shop.upgradeGo.activeSelf);
		Assert.True(costPanel.activeSelf);

		// 5 gold is below heal's 30. The refusal shows one of four table texts, and nothing is
		// saved.
		global.playerGold = 5;
		shop.Upgrade();
		Assert.Contains(message.messageText.text, new[] { TableText(391), TableText(392), TableText(393), TableText(394) });
		Assert.Equal(0, global.heal.level);
		Assert.Equal(5, global.playerGold);
		Assert.False(Saved("heal.xml"));
		Assert.True(Errors() == "", Errors());
	}

	// The level as a scene: each load builds it anew; GlobalControll stays.
	GameOver LevelWithDefeat(string scene, int dungeonNumber, int wave = 0)
	{
		// The lambda assigns over each time the scene loads, so it is filled in when this method
		// returns.
		GameOver over = null;
		global.dungeonNumber = dungeonNumber;
		// Each load rebuilds language, message, hero and defeat screen. Global keeps its values
		// across loads.
		EngineHost.RegisterScene(scene, () =>
		{
			MakeLanguage();
			MakeMessage();
			Hero();
			over = MakeDefeat(fader, gc, clip);
			if (wave > 0)
				over.arena = MakeArena(wave);
		});
		EngineHost.LoadScene(scene);
		EngineHost.RunFrames(2);
		return over;
	}

	[Fact]
	public void FirstRunDefeatRevivesTheHeroAfterItsMessage()
	{
		Load("Dungeon");
		Run(1);
		global.playerHealth = 1;
		Hero();
		GameOver over = MakeDefeat(fader, gc, clip);
		Enemy enemy = Foe("Zombie", 0.6f);
		Message message = GameObject.FindGameObjectWithTag("Message").GetComponent<Message>();
		EngineHost.RunFrames(2);
		// The level-1 enemy's strikes bring the hero from 1 health to 0. The extra frame lets the
		// death register.
		for (int i = 0; i < 150 && hero.health > 0; i++)
			EngineHost.Frame();
		EngineHost.Frame();
		Assert.Equal(0, hero.health);
		Assert.True(hero.animator.GetBool("Die"));

		EngineHost.RunSeconds(1.1f);
		Assert.True(message.show);
		Assert.Equal(TableText(382), message.messageText.text);
		// One more second and the hero is still at 0: the revive waits for a tap.
		EngineHost.RunSeconds(1f);
		Assert.Equal(0, hero.health);

		// A tap in the world revives the hero to 25, half of 50, and clears the Die flag.
		EngineHost.ClickWorld(new Vector2(0f, -1.5f));
		EngineHost.RunSeconds(0.6f);
		Assert.Equal(25, hero.health);
		Assert.False(hero.animator.GetBool("Die"));
		Assert.True(GameObject.FindGameObjectWithTag("ReviveEffect").GetComponent<PoolObject>().inUse);
		Assert.False(over.reviveCountDown.enabled);
		Assert.True(Errors() == "", Errors());
	}

	[Fact]
	public void DefeatOffersOneAdReviveAndDoublingGemRevivesThenTheCountdownLeavesTheRun()
	{
		Touch("firstRunDone");
		WriteSave("diamonds.xml", 100);
		// The global is built here instead of in Run, so LevelWithDefeat can set the dungeon on
		// it.
		clip = new AudioClip("clip", 0.1f);
		global = MakeGlobal();
		global.playerHealth = 50;
		global.playerStats.hlt = 50;
		global.diamondsCost = 5;
		bool town = false;
		// The town scene only raises a flag, so the test can tell when it loads.
		EngineHost.RegisterScene("NewMain", () => town = true);
		GameOver over = LevelWithDefeat("Dungeon", 2);
		// dungeon 2: twice the price
		Assert.Equal("10", over.diamondsText.text);

		hero.health = 0;
		EngineHost.RunSeconds(0.5f);
		Assert.True(over.show);
		Assert.True(over.animator.GetBool("show"));
		Assert.True(over.reviveCountDown.enabled);
		// The revive countdown is running and below 12.
		Assert.True(over.reviveCountDown.counter < 12f);
		over.ReviveAds();
		EngineHost.RunSeconds(0.6f);
		Assert.Equal(25, hero.health);
		Assert.True(global.adsUsed);
		Assert.False(over.show);

		// The second ad revive is refused, since adsUsed is set.
		hero.health = 0;
		EngineHost.RunSeconds(0.5f);
		over.ReviveAds();
		EngineHost.RunSeconds(0.6f);
		Assert.Equal(0, hero.health);
		over.ReviveDiamonts();
		EngineHost.RunSeconds(0.2f);
		Assert.Equal(25, hero.health);
		// The gem revive costs 10 of the 100, and the price doubles to 20.
		Assert.Equal(90, global.diamonds);
		Assert.Equal("20", over.diamondsText.text);

		hero.health = 0;
		// After 11 s the screen is closed but the town has not loaded; by 13 s it has, with the
		// dungeon exit flag.
		EngineHost.RunSeconds(11f);
		Assert.False(town);
		Assert.False(over.show);
		EngineHost.RunSeconds(2f);
		Assert.True(town);
		Assert.Equal("NewMain", SceneManager.GetActiveScene().name);
		Assert.True(global.exitDungeon);
		Assert.False(global.exitArena);
		Assert.True(Errors() == "", Errors());
	}

	[Fact]
	public void GemRevivePriceDoublesOnceAndDoesNotCompoundOnTheNextLevel()
	{
		Touch("firstRunDone");
		WriteSave("diamonds.xml", 100);
		clip = new AudioClip("clip", 0.1f);
		global = MakeGlobal();
		global.playerHealth = 50;
		global.playerStats.hlt = 50;
		global.diamondsCost = 5;
		GameOver over = LevelWithDefeat("Dungeon", 2);
		Assert.Equal(10, over.diamondsCost);
		hero.health = 0;
		EngineHost.RunSeconds(0.5f);
		over.ReviveDiamonts();
		EngineHost.RunSeconds(0.2f);
		Assert.Equal(20, over.diamondsCost);
		// with fewer gems left in the run than the price, a press revives nothing
		hero.health = 0;
		// 15 run gems are fewer than the price of 20, so the press does nothing and takes nothing.
		gc.playerGems = 15;
		over.ReviveDiamonts();
		Assert.Equal(0, hero.health);
		Assert.Equal(15, gc.playerGems);

		// the next level, dungeon 3: the doubled price of one level, 2 × 5 × 3
		over = LevelWithDefeat("Dungeon", 3);
		// Not 20 × 3: the doubling counts once on the base 5.
		Assert.Equal(30, over.diamondsCost);
		Assert.Equal("30", over.diamondsText.text);
		Assert.True(Errors() == "", Errors());
	}

	[Fact]
	public void DefeatInTheArenaPricesGemsByTheWaveAndLeavesWithTheArenaFlag()
	{
		Touch("firstRunDone");
		clip = new AudioClip("clip", 0.1f);
		global = MakeGlobal();
		global.playerHealth = 50;
		global.playerStats.hlt = 50;
		global.diamondsCost = 5;
		EngineHost.RegisterScene("NewMain", () => { });
		GameOver over = LevelWithDefeat("Arena", 1, 8);
		// the arena's price goes by the wave (its saved waves are the arena's)
		Assert.Equal("40", over.diamondsText.text);

		hero.health = 0;
		// 14 s is enough for the countdown and the load, and only exitArena is set.
		EngineHost.RunSeconds(14f);
		Assert.Equal("NewMain", SceneManager.GetActiveScene().name);
		Assert.True(global.exitArena);
		Assert.False(global.exitDungeon);
		Assert.True(Errors() == "", Errors());
	}

	// A level left through the exit button: the question accepted, then the fade to the town.
	ExitGame Leave(string scene)
	{
		ExitGame exit = null;
		EngineHost.RegisterScene(scene, () =>
		{
			MakeLanguage();
			exit = Add<ExitGame>("ExitButton");
			exit.message = MakeMessage();
			exit.fader = MakeFader();
		});
		EngineHost.LoadScene(scene);
		// The wait lets the scene's first second pass before the exit is asked for.
		EngineHost.RunSeconds(1.1f);
		exit.Exit();
		EngineHost.Frame();
		// Accepting the question starts the fade; the frame after it lets that begin.
		exit.message.Accept();
		EngineHost.Frame();
		return exit;
	}

	[Fact]
	public void LeavingTheCowLevelSetsItsOwnExitFlagAndQuitEndsTheApp()
	{
		Touch("InjuredKnight");
		global = MakeGlobal();
		EngineHost.RegisterScene("NewMain", () => { });
		ExitGame exit = Leave("CowLevel");
		// The cow level asks with its own text and shows its own fade text.
		Assert.Equal(TableText(201), exit.message.messageText.text);
		Assert.True(exit.exitGame);
		Assert.Equal(TableText(198), exit.fader.text.text);
		Assert.False(EngineHost.QuitCalled);
		// Quit is checked apart from the fade: it only sets the host's quit flag.
		exit.Quit();
		Assert.True(EngineHost.QuitCalled);
		EngineHost.RunSeconds(1.1f);
		Assert.Equal("NewMain", SceneManager.GetActiveScene().name);
		// Only the cow level's exit flag is set after the load.
		Assert.True(global.exitCowLevel);
		Assert.False(global.exitArena);
		Assert.False(global.exitDungeon);
		Assert.True(Errors() == "", Errors());
	}

	[Fact]
	public void SwingingAxeHitsTheHeroBodyThroughTheShieldEachTimeItSwingsIn()
	{
		Load("Dungeon");
		Run(1);
		global.activePlayerShieldPower = 4;
		Hero();
		GameObject body = Go("PlayerBodyHitDetection", "PlayerBodyHitDetection", hero.gameObject);
		body.transform.localPosition = Vector3.zero;
		body.transform.localScale = new Vector3(1f, 1f, 1f);
		// A 4 × 4 body collider at the hero's origin catches the axe anywhere near the hero.
		body.AddComponent<BoxCollider2D>().size = new Vector2(4f, 4f);
		body.AddComponent<PlayerBodyHitDetection>();
		// the blade swings down from above the hero
		Vector3 up = new Vector3(0.2f, 0.9f, 0f);
		SwingingAxe axe = Add<SwingingAxe>("SwingingAxe");
		axe.transform.position = up;
		AudioSource sound = axe.gameObject.AddComponent<AudioSource>();
		axe.gameObject.AddComponent<BoxCollider2D>().isTrigger = true;
		axe.player = hero;
		axe.damageValue = 6;
		// the fat boss fight's script, read for its state only
		axe.fatBossScript = Add<FirstBossLockDoors>("FatBossScript");
		axe.fatBossScript.enabled = false;
		EngineHost.RunSeconds(0.3f);
		Assert.Equal(50, hero.health);
		// near the camera: the loudest it gets
		Assert.Equal(0.2f, sound.volume);

		// The blade is moved into the body: 6 damage, 4 into the shield, 2 into health, and the
		// text shows -2.
		axe.transform.position = new Vector3(0.1f, 0.2f, 0f);
		EngineHost.RunFrames(3);
		// the shield's 4 first
		Assert.Equal(48, hero.health);
		Assert.Equal(0, hero.shieldPower);
		Assert.Equal(0, global.activePlayerShieldPower);
		Assert.Equal("-2", hero.damageText.text.text);
		// While the blade stays inside, ten more frames cost nothing.
		EngineHost.RunFrames(10);
		Assert.Equal(48, hero.health);

		// Swinging out and back in counts as a new hit: the full 6 with no shield left, so 48
		// becomes 42.
		axe.transform.position = up;
		EngineHost.RunFrames(3);
		axe.transform.position = new Vector3(-0.1f, 0.2f, 0f);
		EngineHost.RunFrames(3);
		Assert.Equal(42, hero.health);
		Assert.True(Errors() == "", Errors());
	}

	[Fact]
	public void CannonFiresThenDropsABarrelOnItsTargetAfterItsFlight()
	{
		Camera cam = MakeCamera();
		// A shake amount of 0 keeps the camera still while the shake value is checked.
		cam.gameObject.AddComponent<CameraShake>().shakeAmount = 0f;
		MakeGlobal();
		Cannon cannon = Add<Cannon>("Cannon");
		cannon.animator = cannon.gameObject.AddComponent<Animator>();
		cannon.shake = cam.GetComponent<CameraShake>();
		cannon.cam = cam;
		cannon.cannonFireSound = new AudioClip("cannon", 1f);
		cannon.barrel = Go("Barrel");
		// The barrel template stays far away; only its clone at the target is checked.
		cannon.barrel.transform.position = new Vector3(50f, 50f, 0f);
		cannon.moveTarget = Add<MoveTarget>("Target");
		cannon.moveTarget.targetPos = new Vector3(1f, -0.5f, 0f);
		EngineHost.RunFrames(2);

		cannon.fire = true;
		EngineHost.Frame();
		Assert.True(cannon.animator.GetBool("Fire"));
		Assert.True(cannon.shake.shake > 0.9f);
		// 4.4 s after firing there is no barrel yet; 4.7 s after, the clone stands on the target
		// and fire is cleared.
		EngineHost.RunSeconds(4.4f);
		Assert.Null(GameObject.Find("Barrel(Clone)"));
		EngineHost.RunSeconds(0.3f);
		GameObject barrel = GameObject.Find("Barrel(Clone)");
		Assert.NotNull(barrel);
		Assert.Equal(new Vector3(1f, -0.5f, 0f), barrel.transform.position);
		Assert.False(cannon.fire);
		EngineHost.Frame();
		// The Fire parameter turns off on the frame after fire clears.
		Assert.False(cannon.animator.GetBool("Fire"));
		Assert.True(Errors() == "", Errors());
	}

	[Fact]
	public void BloodMonsterLatchesOnTheHeroAndDiesAfterTenTaps()
	{
		Load("EndBoss");
		Run(1);
		Hero();
		// the end boss fight's scripts, read for their state only
		EndBossController boss = Add<EndBossController>("EndBossController");
		boss.enabled = false;
		boss.health = 100f;
		hero.gameObject.AddComponent<EndBossPlayerController>().enabled = false;
		BloodMonster monster = Add<BloodMonster>("BloodMonster");
		monster.transform.position = new Vector3(1.5f, 0.2f, 0f);
		monster.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(0.3f, 0.3f);
		monster.anim = monster.gameObject.AddComponent<Animator>();
		monster.idlelAnimName = "Idle";
		monster.speed = 1f;
		monster.buffSpawnPos = Go("BuffSpawn", null, monster.gameObject).transform;
		monster.damageClips = new[] { clip };
		monster.hitParticle = Go("HitParticle");
		EngineHost.RunFrames(2);
		Assert.False(monster.moveToPlayer);

		// its spawn animation ends in the idle state
		monster.anim.Play("Idle", 0, 0f);
		// Frames run until the monster latches on, capped at 300, and one more lets it settle.
		for (int i = 0; i < 300 && !monster.eatPlayer; i++)
			EngineHost.Frame();
		EngineHost.Frame();
		Assert.True(monster.eatPlayer);
		Assert.True(hero.bloodTrop);
		Assert.Equal((Vector2)monster.transform.position, monster.eatPos);

		// Nine taps count up and play the hit animation without killing it.
		for (int i = 0; i < 9; i++)
			EngineHost.Click(monster.gameObject);
		Assert.Equal(9, monster.tapCounter);
		Assert.True(monster.anim.GetBool("hit"));
		// The tenth tap destroys it (Unity's == reports null), frees the hero, counts a kill and
		// drops a buff.
		EngineHost.Click(monster.gameObject);
		Assert.True(monster == null);
		Assert.False(hero.bloodTrop);
		Assert.Equal(1, global.inGameKilledEnemys);
		Assert.True(GameObject.FindGameObjectWithTag("Buff").GetComponent<PoolObject>().inUse);
		Assert.True(Errors() == "", Errors());
	}

	[Fact]
	public void DyingTextNamesTheHeroWithABirthDayAndTodayAThousandYearsBack()
	{
		DyingText dying = Add<DyingText>("DyingText");
		dying.text = dying.gameObject.AddComponent<Text>();
		EngineHost.Frame();
		DateTime now = DateTime.Now;
		// The pattern asks for a fixed name line, then a day from 1 to 30, a month from 1 to 11
		// and a year from 930 to 999, then " -", then today's day and month with the year less
		// 1000.
		Assert.Matches(@"^DAVE\n([1-9]|[12][0-9]|30)\.([1-9]|1[01])\.9[3-9][0-9] -\n" + now.Day + "\\." + now.Month + "\\." + (now.Year - 1000) + "$", dying.text.text);
	}
}
