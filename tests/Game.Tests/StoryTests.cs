/*
 * Tests for the village story and several tutorial pieces. Each test builds the village scene in
 * code, then seeds progress with marker files and saved values. BuildVillage makes the player,
 * menus and travel points, and Wire fills every StoryTeller reference the test left null. An
 * optional callback then swaps in the objects that one chain needs. The tests drive the scene with
 * frames, clicks and taps below the player, and check which text ids the message shows, the story
 * step, and which objects are active. The helpers Said, Tap and Until poll frames with a fixed
 * cap, so a stalled chain fails with the current step in the message instead of hanging.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using CnControls;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The village story (StoryTeller) on a NewMain scene each test builds: progress restored from the
/// marker files, the main chain from a fresh save and from later markers, the side chains; and the
/// tutorial pieces (InjuredKnight, Plate, Shovel/TreassureDigging, BookOfMnsters).
/// </summary>
public class StoryTests : LoggedTest
{
	// ---- restoring progress

	[Fact]
	public void StartRebuildsTheStepAndTheVillageFromTheMarkerFiles()
	{
		// the markers of a run, the step its first frame shows (a step that acts at once has
		// moved on by one) and what the village shows
		(string[] markers, float step, Func<Village, bool> village)[] sets =
		{
			(new string[0], 0f, v => v.story.updateTimes.food == 5 && v.story.mainPotions.lockGo.activeSelf && !v.story.signInGuy.gameObject.activeSelf),
			(new[] { "hint_1_done" }, 8f, v => v.travel.OldManGo.activeSelf && v.travel.dungeonGo.activeSelf && v.story.signInGuy.gameObject.activeSelf),
			(new[] { "hint_1_done", "priest_intro_done" }, 29.1f, v => v.travel.travelEnabled && v.window.charButtonActive && v.story.characterButton.activeSelf),
			(new[] { "hint_1_done", "priest_intro_done", "food_Intro" }, 33.1f, v => v.story.foodPanel.activeSelf && v.story.cryptActive),
			(new[] { "food_Intro", "quest_Intro" }, 40.1f, v => v.story.questsActive),
			(new[] { "quest_Intro", "Quest_1.xml", "Quest_2.xml", "Quest_3.xml" }, 40.2f, v => v.story.uiQuests.All(q => q.reload)),
			(new[] { "quest_Intro", "first_debuff" }, 41f, v => v.story.potionsShopGo.activeSelf),
			(new[] { "quest_Intro", "first_debuff", "shop_Intro" }, 54.1f, v => !v.story.mainPotions.lockGo.activeSelf && v.travel.bestGo.activeSelf),
			(new[] { "shop_Intro", "first_weapon", "crackDone" }, 67f, v => v.story.afterCrackGuards.activeSelf && !v.story.villageGuards.activeSelf),
			(new[] { "first_weapon", "crackDone", "smithDone" }, 86f, v => v.story.smithActive && v.travel.smithGo.activeSelf),
			(new[] { "smithDone", "pet_1.xml" }, 87f, v => v.story.petOldMan.activeSelf && v.story.pet_1_GO.activeSelf),
			(new[] { "pet_1.xml", "petIntroDone" }, 94f, v => v.story.centerOldMan.activeSelf && !v.story.petOldMan.activeSelf),
			(new[] { "Dungeon_5", "smithDone", "churchman" }, 109f, v => v.story.father.activeSelf && v.story.churchmanActive),
			(new[] { "churchman", "arenaIntroDone" }, 109.91f, v => v.travel.arenaGo.activeSelf && v.story.arenaEntrance.arenaEnable),
			(new[] { "arenaIntroDone", "occtoKilled" }, 110f, v => v.story.arenaEntrance.arenaGuyEnable),
			(new[] { "occtoKilled", "bookFound" }, 118f, v => v.story.cryptActive),
			(new[] { "bookFound", "oldBookStory" }, 130.1f, v => v.story.pet_1.frame.enabled && v.story.pet_1.petLevelText.enabled),
			(new[] { "oldBookStory", "petDone" }, 144f, v => v.story.petUpgrade.activeSelf),
			(new[] { "petDone", "swampAttackDone", "swampDone" }, 200f, v => v.story.pet_1.upgradeUIEnabled),
			(new[] { "swampAttackDone", "swampFailed" }, 200f, v => v.story.swampFailHole.activeSelf && v.story.destroyedHut.activeSelf && !v.story.mainTheme.activeSelf),
			// the end scene plays and, once played, is not shown again
			(new[] { "petDone", "endBossDone" }, 251f, v => v.story.endSceneGo.activeSelf && !v.story.MainCamGO.activeSelf && File.Exists(Application.persistentDataPath + "/OutroDone")),
			(new[] { "endBossDone", "OutroDone" }, 252f, v => !v.story.endSceneGo.activeSelf && v.story.MainQuestText.text == ""),
		};
		// Each set describes a whole run: marker files written before the load, the float step
		// expected after loading, and a predicate over the rebuilt village.
		foreach (var set in sets)
		{
			// The save folder is emptied before each set, so a marker from the previous set cannot
			// push the restored step further along.
			ClearSave();
			foreach (string marker in set.markers)
				Touch(marker);
			// A fresh scene is built for every set, so the predicate only sees what the story's
			// startup set from this set's markers.
			Village v = LoadVillage();
			// The joined marker list names the failing set in both assertion messages, for example
			// "quest_Intro,first_debuff -> 40.2".
			string name = string.Join(",", set.markers);
			// This is an exact float comparison, so a restored step such as 54.1 must be the same
			// float value the table holds. A near miss fails and prints the actual step.
			Assert.True(set.step == v.story.storyStep, name + " -> " + v.story.storyStep);
			Assert.True(set.village(v), name + errors);
		}
		// without GlobalControll no marker is read: the story starts from the beginning
		ClearSave();
		Touch("food_Intro");
		// The tag is changed inside the build callback, so it is already gone when the story looks
		// for the "GlobalControll" object on startup.
		Assert.Equal(0f, LoadVillage(v => v.global.gameObject.tag = "Untagged").story.storyStep);
		NoErrors();
	}

	/// <summary>
	/// The saved following pet picks which pet follows. The exit flags on the global pick where the
	/// camera starts: the spawn, one of three exits, or the scene's own place.
	/// </summary>
	[Fact]
	public void TheFollowingPetFileAndTheExitFlagsPlaceThePetAndThePlayer()
	{
		// hint_1_done moves the story past its fresh start. The no-marker case further down shows
		// that exit placement only happens once this marker exists.
		Touch("hint_1_done");
		// Pet number 2 must reach both the story and the global, and only pet_2 may follow; pets 1
		// and 3 must not.
		WriteSave("followingPet", 2);
		// Places puts the spawn and the exits at x 1 to 4, so the camera's x alone shows which
		// position the story used.
		Village v = LoadVillage(Places);
		Assert.Equal(2, v.story.followPetNumber);
		Assert.Equal(2, v.global.followPetNumber);
		Assert.True(v.story.pet_2.followPlayer);
		Assert.False(v.story.pet_1.followPlayer || v.story.pet_3.followPlayer);
		// no exit flag: at the spawn
		Assert.Equal(new Vector2(1f, 0f), (Vector2)v.camera.transform.position);

		// back from the dungeon, the arena, the cow level; two flags at once leave the scene's place
		(Action<GlobalControll> exit, float x)[] exits =
		{
			(g => g.exitDungeon = true, 2f),
			(g => g.exitArena = true, 3f),
			(g => g.exitCowLevel = true, 4f),
			(g => { g.exitDungeon = true; g.exitArena = true; }, 0f),
		};
		// Each flag is set on the global from the previous load, so the test depends on that
		// object reaching the next scene. The third case expects x 3 after the first case set
		// exitDungeon, so each load must clear the flag it consumed; two flags at once leave the
		// camera at its built x of 0.
		foreach (var e in exits)
		{
			e.exit(v.global);
			v = LoadVillage(Places);
			Assert.Equal(e.x, v.camera.transform.position.x);
		}
		// before the first dungeon the player stays where the scene has him
		ClearSave();
		// ClearSave removed hint_1_done and the pet file, so exitDungeon is ignored and the camera
		// stays at x 0 from BuildVillage, not the spawn at x 1.
		v.global.exitDungeon = true;
		v = LoadVillage(Places);
		Assert.Equal(0f, v.camera.transform.position.x);

		// an arena record of 10 or more, fresh from the arena, starts the arena guy's pet scene
		foreach (int record in new[] { 9, 10 })
		{
			// The save is rebuilt on each pass: pet 1 following, the arena intro done, and this
			// pass's record.
			ClearSave();
			WriteSave("followingPet", 1);
			Touch("arenaIntroDone");
			WriteSave("arenaRecord", record);
			v.global.exitArena = true;
			v = LoadVillage(Places);
			// With record 10 the second-pet scene starts and locks the player; with 9 nothing
			// starts.
			Assert.Equal(record >= 10, v.story.getSecondPet);
			Assert.Equal(record >= 10, v.story.lockPlayer);
			Assert.Equal(record >= 10, v.story.arenaPetRewardGO.activeSelf);
			// While the arena guy's pet scene runs, no pet follows, so the number drops from the
			// saved 1 to 0. With record 9 it stays 1.
			Assert.Equal(record >= 10 ? 0 : 1, v.global.followPetNumber);
			// Both records still place the camera at the arena exit, x 3, because exitArena was
			// set either way.
			Assert.Equal(3f, v.camera.transform.position.x);
		}
		NoErrors();
	}

	// the spawn and the exits, one unit apart
	static void Places(Village v)
	{
		// Each position keeps z at -10, the camera's depth from BuildVillage, so moving the camera
		// there does not change how it renders. The tests compare only x.
		v.story.spawnPos.position = new Vector3(1f, 0f, -10f);
		v.story.exitPos.position = new Vector3(2f, 0f, -10f);
		v.story.arenaExitPos.position = new Vector3(3f, 0f, -10f);
		v.story.cowExitPos.position = new Vector3(4f, 0f, -10f);
	}

	// ---- the main chain

	[Fact]
	public void AFreshSaveRunsTheEldersIntroWithTapsUpToTheCrypt()
	{
		// The elder is created inside the build callback and captured here so the test can click
		// it later.
		GameObject oldMan = null;
		Village v = LoadVillage(village =>
		{
			// The elder stands at x 3 on the row above the path. The story also gets his
			// transform, presumably as a walk target.
			oldMan = Npc(village, "OldMan", 3f);
			village.story.oldManTrans = oldMan.transform;
		});
		StoryTeller s = v.story;
		// One frame lets the story's first step run; the player is locked from the start of the
		// intro.
		EngineHost.Frame();
		Assert.True(s.lockPlayer);
		// seven quiet seconds, then the elder speaks: each dialog line waits for a tap
		Said(v, 1);
		Assert.True(s.elderArrow.activeSelf);
		Tap(v);
		Said(v, 2);
		Tap(v);
		Said(v, 3);
		Assert.False(s.lockPlayer);
		Assert.True(s.arrow.enable);
		// a plain line: the tap closes it and the quest text shows
		Tap(v);
		EngineHost.Frame();
		// The quest line is shown in upper case, so it is compared with the translated text for
		// 358 upper-cased.
		Assert.Equal(v.language.GetText(358).ToUpper(), s.MainQuestText.text);
		Assert.Equal(3f, s.storyStep);

		// Step 3 waits for this click on the elder; the elder's arrow then turns off and the
		// player is locked again.
		EngineHost.Click(oldMan);
		Said(v, 4);
		Assert.True(s.lockPlayer);
		Assert.False(s.elderArrow.activeSelf);
		foreach (int line in new[] { 5, 6, 7, 8 })
		{
			Tap(v);
			Said(v, line);
		}
		Assert.True(s.cryptActive);
		Assert.True(s.cryptArrow.activeSelf);
		Tap(v);
		Said(v, 215);
		Assert.True(v.travel.travelEnabled);
		Assert.True(v.travel.OldManGo.activeSelf);
		// The elder's travel point sparkles while it is new. The sparkle is checked before and
		// after the 3.5 seconds that take the step to 7.2.
		Assert.True(v.travel.OldManGo.GetComponent<ParticleSystem>().emission.enabled);
		Tap(v);
		EngineHost.RunSeconds(3.5f);
		Assert.Equal(7.2f, s.storyStep);
		// Unity's overloaded equality makes a destroyed object equal null, so this passes whether
		// the travel arrow was destroyed or cleared.
		Assert.True(v.travel.arrow == null);
		Assert.False(v.travel.OldManGo.GetComponent<ParticleSystem>().emission.enabled);
		Assert.Equal(v.language.GetText(360).ToUpper(), s.MainQuestText.text);
		// the crypt opens the dungeons
		v.menus.OpenPanel("Dungeons");
		Assert.Equal(HandleMenus.ACTIVEMENU.dungeons, v.menus.activeMenu);
		Assert.False(Saved("firstRunDone"));
		NoErrors();
	}

	/// <summary>
	/// The elder's talk after the first dungeon sends the player to the priest. The priest walks
	/// through the character window and waits for a level-up, then the food tutorial runs when the
	/// dungeons panel opens.
	/// </summary>
	[Fact]
	public void AfterTheFirstDungeonThePriestTheCharacterWindowAndTheFoodTutorialRun()
	{
		Touch("hint_1_done");
		GameObject oldMan = null, priest = null;
		Village v = LoadVillage(village =>
		{
			oldMan = Npc(village, "OldMan", 3f);
			priest = Npc(village, "Priest", -3f);
			village.story.oldManTrans = oldMan.transform;
			village.story.priestTrans = priest.transform;
		});
		StoryTeller s = v.story;
		// hint_1_done alone restores step 8, where the first-dungeon talk starts.
		Assert.Equal(8f, s.storyStep);
		Said(v, 10);
		Assert.True(Saved("firstRunDone"));
		Assert.True(s.elderArrow.activeSelf);
		Tap(v);
		EngineHost.Click(oldMan);
		Said(v, 11);
		Assert.True(s.lockPlayer);
		foreach (int line in new[] { 12, 13, 14 })
		{
			Tap(v);
			Said(v, line);
		}
		Assert.True(s.priestArrow.activeSelf);
		Assert.False(s.lockPlayer);
		Tap(v);

		// the priest shows the character window
		EngineHost.Click(priest);
		Said(v, 16);
		// Travel is switched off while the priest talks and is not checked again in this test.
		Assert.False(v.travel.travelEnabled);
		Tap(v);
		Said(v, 17);
		Tap(v);
		Said(v, 18);
		Assert.True(s.characterButton.activeSelf);
		Tap(v);
		Assert.True(v.window.buttonIntroGo.activeSelf);
		// The story waits for the character window button shown by buttonIntroGo; opening the
		// window directly satisfies that wait.
		v.window.OpenCharacterWindow();
		Assert.Equal(HandleMenus.ACTIVEMENU.character, v.menus.activeMenu);
		Said(v, 20);
		Assert.True(s.charStatsArrow.activeSelf);
		Assert.False(v.menus.closeButtonEnable);
		foreach (int line in new[] { 21, 22, 23, 24, 25, 26, 27, 28, 29, 30 })
		{
			Tap(v);
			Said(v, line);
		}
		Assert.True(s.levelUpArrow.activeSelf);
		Tap(v);
		// it waits for the level-up it pointed at
		EngineHost.RunSeconds(1f);
		Assert.Equal(25f, s.storyStep);
		v.global.playerLevel = 2;
		Said(v, 31);
		Assert.True(Saved("priest_intro_done"));
		Assert.False(s.levelUpArrow.activeSelf);
		Tap(v);
		Said(v, 32);
		Tap(v);
		Said(v, 33);
		Tap(v);
		// Closing the panels ends the character window part; one frame later the step is 29.1.
		v.menus.ClosePanels();
		EngineHost.Frame();
		Assert.Equal(29.1f, s.storyStep);
		Assert.True(v.travel.priestGo.activeSelf);
		// After 3.2 seconds the step is 29.2 and the quest line points at the dungeons with text
		// 491.
		EngineHost.RunSeconds(3.2f);
		Assert.Equal(29.2f, s.storyStep);
		Assert.Equal(v.language.GetText(491).ToUpper(), s.MainQuestText.text);

		// the food tutorial in the dungeons panel
		v.menus.OpenPanel("Dungeons");
		EngineHost.Frame();
		// Opening the dungeons panel locks global input, so only the message taps move the food
		// tutorial.
		Assert.True(v.global.lockInput);
		Said(v, 35);
		Assert.True(s.foodPanel.activeSelf);
		Tap(v);
		Said(v, 36);
		Assert.True(s.foodArrow.activeSelf);
		Tap(v);
		Said(v, 458);
		Assert.True(s.addFoodButton.activeSelf);
		Tap(v);
		Said(v, 501);
		Tap(v);
		Said(v, 37);
		Assert.True(Saved("food_Intro"));
		Assert.False(v.global.lockInput);
		Assert.True(v.menus.closeButtonEnable);
		EngineHost.Frame();
		EngineHost.Frame();
		Assert.Equal(33.1f, s.storyStep);
		NoErrors();
	}

	/// <summary>
	/// The carriage fight starts from the markers up to Dungeon_3. The test then walks the player
	/// to the carriage, kills the four zombies in turn, follows the guard back, and enters the
	/// crack.
	/// </summary>
	[Fact]
	public void TheCarriageZombieFightRunsFromItsMarkersToTheCrack()
	{
		// With these markers the first frame shows step 55, the start of the carriage attack.
		foreach (string marker in new[] { "quest_Intro", "first_debuff", "shop_Intro", "first_weapon", "Dungeon_3" })
			Touch(marker);
		Guard guard = null;
		GameObject crack = null;
		Village v = LoadVillage(village =>
		{
			// Carriage builds the trigger, the four zombie pairs and the running guard. The guard
			// stays disabled until the attack.
			guard = Carriage(village);
			// The crack sits at x 9 below the path, and its arrow is moved to the same x.
			crack = Npc(village, "Crack", 9f, -1f);
			village.story.crackArrow.transform.position = new Vector3(9f, 0f, 0f);
		});
		StoryTeller s = v.story;
		EngineHost.Frame();
		Assert.Equal(55f, s.storyStep);
		Assert.True(s.lockPlayer);
		Assert.False(v.travel.travelEnabled);
		// The guard starts on waypoint 3, at x 1 since waypoint i is at x i - 2.
		Assert.Equal(guard.wayPoints[3].position, guard.transform.position);

		// the attack: the guard runs to the crypt and back to the street
		Said(v, 53);
		Assert.True(guard.enabled);
		Assert.True(s.carriageGuards.activeSelf);
		Tap(v);
		Said(v, 54);
		Assert.False(s.lockPlayer);
		Assert.True(s.cariageArrow.activeSelf);
		// The zombies' colliders are off until the player reaches the carriage, so they cannot be
		// clicked early.
		Assert.True(s.zombieColliders.All(c => !c.enabled));
		Tap(v);
		// the player walks to the carriage
		v.joystick.Drag(new Vector2(1f, 0f));
		Said(v, 55);
		v.joystick.Drag(Vector2.zero);
		Assert.True(s.cariageTrigger.onTrigger);
		Assert.True(s.lockPlayer);
		Assert.True(s.zombieArrows.All(a => a.activeSelf));
		Tap(v);
		Said(v, 56);
		Tap(v);
		Assert.True(guard.guard.fight);
		Assert.True(guard.zombie.fight);

		// four taps on four zombies: each one struck with an attack and killed
		for (int i = 0; i < 4; i++)
		{
			// Each zombie is attacked from the start position. The diagnostic prints the step,
			// camera, click point and message if the player never gets back there within five
			// seconds.
			Until(() => s.atStartPos, 5f, () => s.storyStep + " " + v.camera.transform.position + " " + v.player.mouseClickPos + " " + v.message.show + v.message.messageText.text + errors);
			Assert.True(Kill(v, i), "zombie " + i + " struck without an attack");
			Assert.True(s.fightingZombie[i].animator.GetBool("Die"));
			Assert.False(s.zombieArrows[i].activeSelf);
			// The hit objects are the fields carriagZombieHit_1 to _4, read by name through
			// reflection: zombie i shows hit field i + 1.
			Assert.True(((GameObject)typeof(StoryTeller).GetField("carriagZombieHit_" + (i + 1)).GetValue(s)).activeSelf);
		}
		// the guard walks back and moves the story on
		Said(v, 57);
		Assert.False(guard.enabled);
		// Waypoint 12 is at x 10. The guard stops there and is disabled once the zombies are dead.
		Assert.Equal(guard.wayPoints[12].position, guard.transform.position);
		Assert.True(v.global.crackDungeon);
		// The carriage guards' colliders are switched on again. Only the first three are checked.
		Assert.True(s.fightingGuard.Take(3).All(g => g.boxCollide.enabled));
		Tap(v);

		// to the crack, and into it
		v.joystick.Drag(new Vector2(1f, 0f));
		Said(v, 58);
		v.joystick.Drag(Vector2.zero);
		Tap(v);
		// Clicking the crack enters dungeon 5 and sets the story step to 67.
		EngineHost.Click(crack);
		Assert.Equal(67f, s.storyStep);
		Assert.True(s.lockPlayer);
		Assert.Equal(5, v.global.dungeonNumber);
		Assert.True(s.enterDungeon.enterDungeon);
		NoErrors();
	}

	/// <summary>
	/// After FatKilled the swamp attack plays through the event camera. The cannon fight then runs
	/// out without a win, and the guards die, the fuse is lit, the player flees, and the hut ends
	/// destroyed with swampFailed saved.
	/// </summary>
	[Fact]
	public void ASwampFightLostEndsWithTheFuseTheFlightAndTheHutBlownUp()
	{
		foreach (string marker in new[] { "petDone", "FatKilled" })
			Touch(marker);
		// Swamp adds the cameras, guards, monster spots, cannon aim, clock and fuse the attack
		// uses.
		Village v = LoadVillage(Swamp);
		StoryTeller s = v.story;
		// the Fat boss is dead: the swamp attacks, seen through the event camera
		Said(v, 135);
		Assert.True(s.lockPlayer);
		Assert.True(s.swampAttack.activeSelf);
		Tap(v);
		// After 2.5 seconds the event camera is the main camera. After 20 more seconds the fourth
		// monster of the attack is shown.
		EngineHost.RunSeconds(2.5f);
		Assert.Same(s.EventCam, Camera.main.gameObject);
		EngineHost.RunSeconds(20f);
		Assert.True(s.swampMonster_4.activeSelf);
		ToTheSwampCannon(v, s);
		// the cannon: the swamp camera, the aim, the clock, and monsters for the four guards
		Assert.Same(s.swampCamGO, Camera.main.gameObject);
		Assert.True(s.aimingGO.activeSelf && s.aimTarget.moveX);
		// Up to 60 seconds, that is 1800 frames, for the 120-second clock set in Swamp to run out
		// and the step to reach 183.
		Until(() => s.storyStep >= 183f, 60f, () => s.storyStep + " " + s.spawnedSwampMonsters.Count + errors);
		Assert.True(s.swampFailed);
		Assert.True(s.swampFightGuard.All(g => g.die));
		// At least four monsters came up, one for each guard, and every guard is dead.
		Assert.True(s.spawnedSwampMonsters.Count >= 4);
		Assert.True(s.fuse.activeSelf);
		Assert.False(s.aimingGO.activeSelf);

		// lost: back to the village camera, the fuse, the guard runs, the player flees
		Until(() => s.storyStep == 184f, 30f);
		Said(v, 428);
		Assert.Same(s.MainCamGO, Camera.main.gameObject);
		Tap(v);
		Said(v, 429);
		Tap(v);
		Until(() => s.playerTorch.activeSelf, 5f);
		// The player is placed at swampFailPlayerPos, x 1.5, before the fuse.
		Assert.Equal(1.5f, v.player.transform.position.x);
		EngineHost.Click(s.fuse);
		Said(v, 430);
		Assert.True(s.fuseParticles.activeSelf);
		Tap(v);
		// The player stays locked until the fuse line ends, then gets up to eight seconds to be
		// freed.
		Until(() => !s.lockPlayer, 8f);
		Assert.True(s.SwampFailTrigger.activeSelf);
		// Walking right reaches the flee trigger that Swamp put at x 3.
		v.joystick.Drag(new Vector2(1f, 0f));
		Until(() => s.flewTrigger.onTrigger, 5f);
		v.joystick.Drag(Vector2.zero);
		EngineHost.Frame();
		// One frame after the trigger, the hut is swapped for the destroyed hut.
		Assert.True(s.destroyedHut.activeSelf);
		Assert.False(s.hut.activeSelf);
		Until(() => s.storyStep == 200f, 10f);
		Assert.True(Saved("swampFailed") && Saved("swampAttackDone"));
		Assert.True(s.swampFailHole.activeSelf);
		Assert.False(s.lockPlayer);
		// The chain ends at step 200 with the camera at x 0.
		Assert.Equal(0f, v.camera.transform.position.x);
		NoErrors();
	}

	/// <summary>
	/// The same swamp attack, won: the clock is short, a blast hits every monster that came up, and
	/// the village comes back with the swamp guard's thanks.
	/// </summary>
	[Fact]
	public void ASwampFightWonBringsTheVillageBackAndTheGuardsThanks()
	{
		foreach (string marker in new[] { "petDone", "FatKilled" })
			Touch(marker);
		Village v = LoadVillage(village =>
		{
			Swamp(village);
			// the clock on its panel, running from the cannon fight on, here for six seconds
			village.story.swampCounter.transform.SetParent(village.story.swampTimerGO.transform);
			village.story.swampCounter.time = 6f;
			// the monsters come up well below the guards, and wake before they reach them
			foreach (Transform spawn in village.story.swampMonsterSpawnPoint)
				spawn.position += new Vector3(0f, -3f, 0f);
			// The swamp theme gets its audio source here; the story uses it when the village comes
			// back.
			village.story.swampThemeGO.AddComponent<AudioSource>();
			village.story.swampTheme = village.story.swampThemeGO.GetComponent<AudioSource>();
		});
		StoryTeller s = v.story;
		Said(v, 135);
		Tap(v);
		// 23 seconds cover the 2.5 seconds to the event camera and the 20 seconds of the attack.
		EngineHost.RunSeconds(23f);
		ToTheSwampCannon(v, s);
		// the clock runs out; a blast on every monster that came up
		Until(() => s.swampCounter.time <= 0f, 10f);
		Assert.True(s.spawnedSwampMonsters.Count > 0);
		Assert.False(s.swampDone);
		// One trigger collider per spawned monster, placed at its position.
		foreach (SwampMonster monster in s.spawnedSwampMonsters)
		{
			BoxCollider2D blast = Add<BoxCollider2D>("Blast", "ExploBarrel");
			blast.isTrigger = true;
			blast.transform.position = monster.transform.position;
		}
		// (a monster still coming up out of the mud is not hit)
		Until(() => s.spawnedSwampMonsters.All(m => m.dead), 5f, () => string.Join(",", s.spawnedSwampMonsters.Select(m => m.wakeUp + "/" + m.transform.position)));
		EngineHost.Frame();
		Assert.True(s.swampDone);
		// won: the swamp camera back to the village's, the village as it was
		Until(() => s.storyStep == 173f, 20f, () => s.storyStep + " " + s.swampCam.transform.position + " " + s.swampCam.orthographicSize);
		Assert.False(s.swampFailed);
		// Some guard survives: a win does not mark all four as dead.
		Assert.False(s.swampFightGuard.All(g => g.die));
		Assert.Same(s.MainCamGO, Camera.main.gameObject);
		Assert.False(s.swampCamGO.activeSelf || s.swampThemeGO.activeSelf);
		Assert.True(s.mainTheme.activeSelf);
		Assert.True(s.smithGo.activeSelf && s.father.activeSelf && s.shopGo.activeSelf && s.loginGo.activeSelf);
		Assert.True(v.window.charButtonActive && v.travel.travelEnabled && s.cryptActive);
		Assert.False(s.lockPlayer);
		EngineHost.RunSeconds(1f);
		Assert.True(s.swampGuardArrow.activeSelf);
		EngineHost.Click(v.npcs["SwampGuard"]);
		Assert.False(s.swampGuardArrow.activeSelf);
		// These lines come one tap each from the swamp guard's thanks. The step reaches 200 within
		// three seconds of the last tap.
		foreach (int line in new[] { 421, 422, 423, 424, 425, 427, 516 })
		{
			Said(v, line);
			Tap(v);
		}
		Until(() => s.storyStep == 200f, 3f);
		Assert.True(Saved("swampDone") && Saved("swampAttackDone"));
		// On a win only swampDone and swampAttackDone are saved, never swampFailed.
		Assert.False(Saved("swampFailed"));
		Assert.True(s.arenaEntrance.arenaEnable);
		EngineHost.Frame();
		Assert.True(s.elderArrow.activeSelf);
		NoErrors();
	}

	// the swamp: the cameras, the guards and their monsters, the cannon's aim and clock, the fuse
	// and the place the player flees to
	static void Swamp(Village v)
	{
		// Everything Swamp sets replaces a placeholder that Wire made in BuildVillage, since the
		// callback runs after BuildVillage.
		StoryTeller s = v.story;
		s.EventCam.AddComponent<Camera>();
		s.swampCam = s.swampCamGO.AddComponent<Camera>();
		// The swamp camera's target is at y 6, above the village row.
		s.swampCamTarget.position = new Vector3(0f, 6f, -10f);
		s.mainTheme.AddComponent<AudioSource>();
		s.pet_1.upgradeButton = Go("PetUpgradeButton");
		s.pet_1.skillImage = Go("PetSkill");
		s.pet_1.exitDungeonPosTrans = Go("PetExitPos").transform;
		s.playerSwampFirePos.position = new Vector3(0f, 0f, -10f);
		// The fail position is at x 1.5, where the failed fight leaves the player.
		s.swampFailPlayerPos.transform.position = new Vector3(1.5f, 0f, -10f);
		Npc(v, "SwampGuard", -2f);
		Npc(v, "PlayerCannon", 2f);
		s.swampGuard = v.npcs["SwampGuard"];
		// The swamp guard stays hidden until the attack calls him.
		s.swampGuard.SetActive(false);
		Add<Animator>("SwampGuardBody", null, s.swampGuard);
		s.swampGuargRunSound.enabled = false;
		s.fuse = Npc(v, "FUSE", 1f, 1f);
		// The fuse's burn animator is off and the fuse hidden until the failed fight shows it.
		Add<Animator>("FuseBurn", null, s.fuse).enabled = false;
		s.fuse.SetActive(false);
		// The flee trigger sits at x 3 on a trigger collider, so walking right from x 1.5 reaches
		// it.
		s.flewTrigger = s.SwampFailTrigger.AddComponent<FlewTrigger>();
		s.SwampFailTrigger.transform.position = new Vector3(3f, 0f, 0f);
		s.SwampFailTrigger.AddComponent<BoxCollider2D>().isTrigger = true;

		s.aimTarget = Add<MoveTarget>("AimTarget", null, s.aimingGO);
		s.swampCounter = Add<SwampCounter>("SwampClock");
		s.swampCounter.maskRect = s.swampCounter.gameObject.AddComponent<RectTransform>();
		s.swampCounter.timeText = Add<Text>("SwampClockText");
		s.swampCounter.animator = s.swampCounter.gameObject.AddComponent<Animator>();
		s.swampCounter.time = 120f;
		// All four guards start alive; the failed fight turns them dead.
		s.guard_1_Alive = s.guard_2_Alive = s.guard_3_Alive = s.guard_4_Alive = true;
		// four guards at the hut, each with a spot where a monster comes up out of the swamp
		s.swampFightGuard = new FightingGuard[4];
		s.fightingSwampMonster = new SwampMonster[4];
		s.swampMonstersTarget = new Transform[4];
		s.swampMonsterSpawnPoint = new Transform[4];
		for (int i = 0; i < 4; i++)
		{
			FightingGuard guard = s.swampFightGuard[i] = Add<FightingGuard>("SwampFightGuard" + i);
			guard.animator = guard.gameObject.AddComponent<Animator>();
			// Guard i stands at x 2i, y 8. His monster's target is at y 7, and its spawn at x 2i +
			// 0.2, y 7. For example, guard 2 is at (4, 8) with spawn (4.2, 7).
			guard.transform.position = new Vector3(i * 2f, 8f, 0f);
			s.fightingSwampMonster[i] = Add<SwampMonster>("HutMonster" + i);
			s.fightingSwampMonster[i].enabled = false;
			s.swampMonstersTarget[i] = Go("SwampTarget" + i).transform;
			s.swampMonstersTarget[i].position = new Vector3(i * 2f, 7f, 0f);
			s.swampMonsterSpawnPoint[i] = Go("SwampSpawn" + i).transform;
			s.swampMonsterSpawnPoint[i].position = new Vector3(i * 2f + 0.2f, 7f, 0f);
		}
		// The template lives under an inactive parent, so its own scripts do not run.
		// s.swampMonster points at it as the monster to bring up.
		GameObject prefabs = Go("Prefabs");
		prefabs.SetActive(false);
		SwampMonster monster = Add<SwampMonster>("SwampMonster", null, prefabs);
		monster.gameObject.AddComponent<BoxCollider2D>();
		monster.entityRenderer = monster.gameObject.AddComponent<Spriter2UnityDX.EntityRenderer>();
		monster.monster = Go("Body", null, monster.gameObject);
		monster.monster.SetActive(false);
		monster.animator = monster.monster.AddComponent<Animator>();
		monster.dirtSprite = Add<SpriteRenderer>("Dirt", null, monster.gameObject);
		monster.dirtSprite_2 = Add<SpriteRenderer>("Dirt2", null, monster.gameObject);
		monster.bones = Go("Bones", null, monster.gameObject);
		monster.bones.SetActive(false);
		s.swampMonster = monster.gameObject;
	}

	// taps zombie i and runs the strike; true when an attack animation played
	static bool Kill(Village v, int i)
	{
		// Clicking zombie i sets attackZombie. Frames then run until that zombie is no longer
		// alive, for at most 150 frames, five seconds.
		StoryTeller s = v.story;
		EngineHost.Click(v.npcs["Zombie_" + (i + 1)]);
		Assert.True(s.attackZombie);
		bool attacked = false;
		string[] attacks = { "AttackLeft_1", "AttackLeft_2", "AttackRight_1", "AttackRight_2" };
		for (int f = 0; f < 150 && s.zombie_alive[i]; f++)
		{
			EngineHost.Frame();
			// The |= keeps the result true once any frame shows any of the four attack flags, so a
			// short animation still counts.
			attacked |= attacks.Any(a => v.player.animator.GetBool(a));
		}
		// A zombie still alive after 150 frames fails here, whatever the attack flag.
		Assert.False(s.zombie_alive[i]);
		return attacked;
	}

	static void Until(Func<bool> condition, float seconds, Func<string> why = null)
	{
		// The budget is seconds × 30 frames: Until(..., 5f) runs at most 150 frames and stops
		// early once the condition holds.
		for (int i = 0; i < seconds * 30 && !condition(); i++)
			EngineHost.Frame();
		// The condition is checked once more after the loop, so the assert sees the last frame.
		// The message lambda is called whenever it is given, even when the check passes.
		Assert.True(condition(), why?.Invoke());
	}

	// the carriage scene: its trigger, four zombies each with a guard fighting it, and the guard
	// that runs from the crypt to the street; he is off until the attack
	static Guard Carriage(Village v)
	{
		StoryTeller s = v.story;
		// The carriage trigger is a polygon trigger at x 3, the point the player walks to.
		s.cariageTrigger = Add<CariageTrigger>("CarriageTrigger");
		s.cariageTrigger.transform.position = new Vector3(3f, 0f, 0f);
		s.cariageTrigger.gameObject.AddComponent<PolygonCollider2D>().isTrigger = true;
		s.playerPosTrans = Go("FightPos").transform;
		// FightPos, at x 6, is the camera position used for the zombie fight.
		s.playerPosTrans.position = new Vector3(6f, 0f, -10f);
		s.zombieColliders = new BoxCollider2D[4];
		s.fightingZombie = new FightingZombie[4];
		s.fightingGuard = new FightingGuard[4];
		s.attackPos = new Transform[4];
		s.zombieArrows = new GameObject[4];
		for (int i = 0; i < 4; i++)
		{
			// Zombie i stands at x 4.5 + i, at y 2.5: 4.5, 5.5, 6.5 and 7.5. Its guard is at y 4
			// and its attack position at y 1.5.
			float x = 4.5f + i;
			GameObject zombie = Npc(v, "Zombie_" + (i + 1), x, 2.5f);
			s.zombieColliders[i] = zombie.GetComponent<BoxCollider2D>();
			s.fightingZombie[i] = zombie.AddComponent<FightingZombie>();
			s.fightingZombie[i].animator = zombie.AddComponent<Animator>();
			s.fightingZombie[i].fight = true;
			FightingGuard fighter = s.fightingGuard[i] = Add<FightingGuard>("CarriageGuard" + (i + 1));
			fighter.transform.position = new Vector3(x, 4f, 0f);
			fighter.animator = fighter.gameObject.AddComponent<Animator>();
			fighter.boxCollide = fighter.gameObject.AddComponent<BoxCollider2D>();
			// The carriage guards' colliders start off; the test checks the first three are on
			// after the fight.
			fighter.boxCollide.enabled = false;
			fighter.fight = true;
			s.attackPos[i] = Go("AttackPos" + (i + 1)).transform;
			s.attackPos[i].position = new Vector3(x, 1.5f, -10f);
			s.zombieArrows[i] = Go("ZombieArrow" + (i + 1));
			// Each zombie's arrow starts hidden and shows when the player reaches the carriage.
			s.zombieArrows[i].SetActive(false);
		}

		Guard guard = s.guard = Add<Guard>("RunningGuard");
		guard.enabled = false;
		guard.animator = guard.gameObject.AddComponent<Animator>();
		guard.running = guard.gameObject.AddComponent<AudioSource>();
		guard.gameObject.AddComponent<BoxCollider2D>().isTrigger = true;
		// Speed 20 lets the guard cover the 13 waypoints quickly enough for the dialog pace.
		guard.speed = 20f;
		guard.storyTeller = s;
		guard.wayPoints = new Transform[13];
		for (int i = 0; i < 13; i++)
		{
			guard.wayPoints[i] = Go("WayPoint" + i).transform;
			// Waypoint i is at x i - 2, y -3.5, so the path runs from x -2 to x 10.
			guard.wayPoints[i].position = new Vector3(i - 2f, -3.5f, 0f);
		}
		// he joins the fight at the street with a zombie of his own
		guard.zombie = Add<FightingZombie>("StreetZombie");
		guard.zombie.animator = guard.zombie.gameObject.AddComponent<Animator>();
		guard.guard = Add<FightingGuard>("StreetGuard");
		guard.guard.animator = guard.guard.gameObject.AddComponent<Animator>();
		// The street guard is disabled; the test checks his fight flag once the attack starts.
		guard.guard.enabled = false;
		// The running guard holds the four carriage zombies in order, the same objects as
		// fightingZombie.
		guard.zombie_1 = s.fightingZombie[0];
		guard.zombie_2 = s.fightingZombie[1];
		guard.zombie_3 = s.fightingZombie[2];
		guard.zombie_4 = s.fightingZombie[3];
		return guard;
	}

	/// <summary>
	/// After the second dungeon the elder rolls the three quests, saves them and sends the player
	/// to the board. Opening the board finishes the intro.
	/// </summary>
	[Fact]
	public void AfterTheSecondDungeonTheElderRollsTheQuestsAndShowsTheBoard()
	{
		Touch("food_Intro");
		Touch("Dungeon_2");
		GameObject oldMan = null;
		Village v = LoadVillage(village =>
		{
			oldMan = Npc(village, "OldMan", 3f);
			village.story.oldManTrans = oldMan.transform;
			QuestBoard(village);
		});
		StoryTeller s = v.story;
		// a level 5 player: the rolled amounts and rewards are at least one
		v.global.playerLevel = 5;
		Said(v, 38);
		Assert.True(s.elderArrow.activeSelf);
		Tap(v);
		EngineHost.Click(oldMan);
		Said(v, 39);
		Assert.True(s.lockPlayer);
		// No quest is saved before the elder's second line, so the rolls happen inside the talk.
		Assert.False(Saved("Quest1.xml"));
		Tap(v);
		// every quest rolled and saved before the board is shown
		Said(v, 40);
		// Saved is passed as a method group: every quest file must exist.
		Assert.True(new[] { "Quest1.xml", "Quest2.xml", "Quest3.xml" }.All(Saved));
		// Each quest's reward text shows its own reward number.
		Assert.True(s.quests.All(q => q.reward > 0 && q.requirementAmount > 0 && q.rewardText.text == q.reward.ToString()));
		Assert.True(s.questsActive && s.questsArrow.activeSelf && s.questsSign.activeSelf);
		Assert.False(s.lockPlayer);
		Assert.Equal(v.language.GetText(499).ToUpper(), s.MainQuestText.text);
		Tap(v);
		// it waits for the quest board
		EngineHost.RunSeconds(1f);
		Assert.Equal(38f, s.storyStep);
		v.menus.OpenPanel("Quests");
		EngineHost.Frame();
		Assert.Equal(HandleMenus.ACTIVEMENU.quests, v.menus.activeMenu);
		Assert.True(Saved("gotQuests"));
		// Every quest line is marked as introduced and set to reload once the board opens.
		Assert.True(s.uiQuests.All(q => q.questIntroDone && q.reload));
		Assert.False(s.questsArrow.activeSelf || s.questsSign.activeSelf);
		Assert.False(v.menus.closeButtonEnable);
		Said(v, 41);
		Assert.True(Saved("quest_Intro"));
		Assert.True(v.menus.closeButtonEnable);
		Assert.True(s.cryptActive);
		Tap(v);
		EngineHost.Frame();
		// One frame after the last tap the step is 40.2.
		Assert.Equal(40.2f, s.storyStep);
		Assert.Equal(v.language.GetText(491).ToUpper(), s.MainQuestText.text);
		NoErrors();
	}

	// the board's three quests, as the quests job's scene wires them
	static void QuestBoard(Village v)
	{
		UpdateTimes times = v.story.updateTimes;
		for (int n = 0; n < 3; n++)
		{
			// Each quest links to the other two: quest 0 to 1 and 2, quest 1 to 2 and 0, quest 2
			// to 0 and 1, through (n + 1) % 3 and (n + 2) % 3.
			Quest q = v.story.quests[n];
			q.enabled = true;
			q.updateTimes = times;
			// A new state and new texts replace what Wire and BuildVillage left, so the quest can
			// write its rolls.
			q.state = new Quest.STATE();
			q.questText = Add<Text>("QuestText", null, q.gameObject);
			q.currentStateText = Add<Text>("StateText", null, q.gameObject);
			q.rewardText = Add<Text>("RewardText", null, q.gameObject);
			q.rewardImage = Add<Image>("RewardImage", null, q.gameObject);
			q.goldSprite = new Sprite("gold");
			q.diamondsSprite = new Sprite("diamonds");
			q.q_1 = v.story.quests[(n + 1) % 3];
			q.q_2 = v.story.quests[(n + 2) % 3];
		}
	}

	/// <summary>
	/// After the first debuff the player is shown the potion shop. The shop then sends the player
	/// to the potions in the character window and the bag, and unlocks the potions.
	/// </summary>
	[Fact]
	public void AfterTheFirstDebuffThePotionShopTourUnlocksThePotions()
	{
		Touch("quest_Intro");
		Touch("first_debuff");
		GameObject shop = null;
		Village v = LoadVillage(village =>
		{
			shop = Npc(village, "PotionShop", 3f);
			village.story.shopGo.SetActive(true);
			// exitPos at x 1 lets the test see the player placed at the exit on load.
			village.story.exitPos.position = new Vector3(1f, 0f, -10f);
		});
		StoryTeller s = v.story;
		EngineHost.Frame();
		Assert.Equal(41f, s.storyStep);
		Assert.True(s.potionsShopGo.activeSelf);
		Assert.Equal(1f, v.camera.transform.position.x);
		Said(v, 42);
		Assert.True(s.potionsShopArrow.activeSelf);
		Assert.Equal(v.language.GetText(493).ToUpper(), s.MainQuestText.text);
		Tap(v);
		// The extra 5.5 seconds let the shop react to the click; a click straight after the line
		// ends does nothing.
		EngineHost.RunSeconds(5.5f);
		EngineHost.Click(shop);
		Assert.True(s.lockPlayer);
		Assert.False(v.travel.travelEnabled);
		Assert.False(s.potionsShopArrow.activeSelf);
		foreach (int line in new[] { 43, 44, 45, 46 })
		{
			Said(v, line);
			Tap(v);
		}
		// it waits for the character window, with its potions
		Assert.True(v.window.buttonIntro);
		EngineHost.RunSeconds(1f);
		Assert.Equal(47f, s.storyStep);
		v.window.OpenCharacterWindow();
		Assert.Equal(HandleMenus.ACTIVEMENU.character, v.menus.activeMenu);
		EngineHost.Frame();
		// Opening the window shows the potions and their add button, and the button intro is
		// turned off.
		Assert.True(v.window.potionsGo.activeSelf && v.window.potionsAddGo.activeSelf);
		Assert.False(v.window.buttonIntro);
		Said(v, 47);
		Assert.True(s.potionsArrow.activeSelf);
		foreach (int line in new[] { 533, 48, 49, 50, 51 })
		{
			Tap(v);
			Said(v, line);
		}
		Assert.False(s.potionsArrow.activeSelf);
		Tap(v);
		EngineHost.RunSeconds(1.5f);
		Assert.True(s.bagArrowGo.activeSelf);
		Said(v, 534);
		Assert.False(Saved("shop_Intro"));
		Tap(v);
		Said(v, 52);
		Assert.False(s.bagArrowGo.activeSelf);
		Assert.True(Saved("shop_Intro"));
		// Saving shop_Intro unlocks the main potions and the sparkling "Best" travel point.
		Assert.False(s.mainPotions.potionsLocked);
		Assert.True(v.travel.travelEnabled && v.travel.bestGo.activeSelf);
		Assert.True(v.travel.bestGo.GetComponent<ParticleSystem>().emission.enabled);
		Assert.False(s.lockPlayer);
		Assert.True(v.menus.closeButtonEnable && s.cryptActive);
		Tap(v);
		EngineHost.Frame();
		EngineHost.Frame();
		Assert.Equal(54.1f, s.storyStep);
		Assert.Equal(v.language.GetText(371).ToUpper(), s.MainQuestText.text);
		NoErrors();
	}

	/// <summary>
	/// Out of the crack, the guard sends the player to the smith. The smith walks through the
	/// upgrade panel and waits for one agility upgrade, which is free.
	/// </summary>
	[Fact]
	public void AfterTheCrackTheGuardSendsThePlayerToTheSmithForAFreeFirstUpgrade()
	{
		Touch("first_weapon");
		Touch("crackDone");
		GameObject guardNpc = null, smith = null;
		UpgradeSword sword = null;
		Village v = LoadVillage(village =>
		{
			guardNpc = Npc(village, "Guard", 3f);
			smith = Npc(village, "Smith", -3f);
			village.story.smithTrans = smith.transform;
			// The crack exit at x 1 is where the camera starts for step 67.
			village.story.crackExitPos.position = new Vector3(1f, 0f, -10f);
			// the smith panel's agility button
			sword = Add<UpgradeSword>("SmithUpgrade");
			sword.storyTeller = village.story;
			sword.message = village.message;
			sword.strenghtText = Label("StrengthPrice");
			sword.agilityText = Label("AgilityPrice");
			// One clip serves as both the hammer and the gold sound.
			sword.hammer = sword.gold = new AudioClip("hammer", 0.5f);
		});
		StoryTeller s = v.story;
		// The gold is read before the upgrade; it must not change after it.
		int gold = v.global.playerGold;
		EngineHost.Frame();
		Assert.Equal(67f, s.storyStep);
		Assert.True(s.lockPlayer);
		Assert.False(v.travel.travelEnabled);
		// held at the crack's exit until the guard speaks
		Said(v, 59);
		Assert.Equal(1f, v.camera.transform.position.x);
		Assert.True(s.crackExitGuardArrow.activeSelf);
		Assert.False(s.lockPlayer);
		Tap(v);
		EngineHost.Click(guardNpc);
		Assert.False(s.crackExitGuardArrow.activeSelf);
		Said(v, 60);
		Tap(v);
		Said(v, 61);
		Assert.True(s.smithActive && s.smithArrow.activeSelf && v.travel.travelEnabled);
		Tap(v);
		EngineHost.Click(smith);
		Assert.True(s.lockPlayer);
		Assert.False(s.smithArrow.activeSelf || v.travel.travelEnabled);
		foreach (int line in new[] { 62, 63, 64, 65 })
		{
			Said(v, line);
			Tap(v);
		}
		Assert.True(v.window.buttonIntro);
		Assert.False(v.menus.closeButtonEnable);
		// it waits for the smith's panel
		EngineHost.RunSeconds(1f);
		// Step 76 holds until the smith panel opens.
		Assert.Equal(76f, s.storyStep);
		v.menus.OpenPanel("Smith");
		Said(v, 66);
		Assert.True(s.smithArrow_1.activeSelf);
		foreach (int line in new[] { 67, 68, 69 })
		{
			Tap(v);
			Said(v, line);
		}
		Assert.True(s.smithUpgradeGo.activeSelf && s.smithArrow_2.activeSelf);
		Assert.False(s.smithArrow_1.activeSelf);
		Tap(v);
		Said(v, 70);
		Assert.True(s.smithArrow_3.activeSelf && s.smithArrow_4.activeSelf);
		Tap(v);
		Said(v, 71);
		Tap(v);
		// it waits for the first upgrade, which is free
		EngineHost.RunSeconds(1f);
		// Step 83 holds until an upgrade is made.
		Assert.Equal(83f, s.storyStep);
		int agility = v.global.WeaponAgility;
		// The upgrade is called directly, standing in for the button; agility rises by one at no
		// gold cost.
		sword.UpgradeAgility();
		Assert.True(Saved("firstUpgrade"));
		Assert.Equal(agility + 1, v.global.WeaponAgility);
		Assert.Equal(gold, v.global.playerGold);
		Said(v, 72);
		Assert.False(s.smithArrow_3.activeSelf || s.smithArrow_4.activeSelf);
		Tap(v);
		Said(v, 73);
		Assert.True(Saved("smithDone"));
		Assert.True(v.travel.smithGo.activeSelf && v.travel.smithGo.GetComponent<ParticleSystem>().emission.enabled);
		Assert.False(s.lockPlayer);
		Assert.True(v.travel.travelEnabled && v.menus.closeButtonEnable && s.cryptActive);
		Tap(v);
		EngineHost.Frame();
		Assert.Equal(86f, s.storyStep);
		Assert.Equal(v.language.GetText(371).ToUpper(), s.MainQuestText.text);
		NoErrors();
	}

	/// <summary>
	/// The first pet is shown by the elder at the stable. The test then uses the fifth dungeon
	/// marker for the father's skill shop tour, which saves churchman.
	/// </summary>
	[Fact]
	public void TheFirstPetsElderAndThenTheFatherTeachTheSkills()
	{
		foreach (string marker in new[] { "first_weapon", "crackDone", "smithDone", "Dungeon_5" })
			Touch(marker);
		// A pet_1.xml file with default attributes brings out the first pet and the elder at the
		// stable.
		WriteSave("pet_1.xml", new Pet.PetAttribute());
		GameObject oldMan = null, father = null;
		Village v = LoadVillage(village =>
		{
			oldMan = Npc(village, "OldMan", 3f);
			father = Npc(village, "Father", -3f);
			village.story.exitPos.position = new Vector3(1f, 0f, -10f);
		});
		StoryTeller s = v.story;
		EngineHost.Frame();
		Assert.Equal(87f, s.storyStep);
		Assert.True(s.lockPlayer);
		// The elder at the stable is shown and the one in the centre is hidden.
		Assert.True(s.pet_1_GO.activeSelf && s.petOldMan.activeSelf);
		Assert.False(s.centerOldMan.activeSelf);
		Said(v, 78);
		Assert.Equal(1f, v.camera.transform.position.x);
		Assert.True(s.elderPetArrow.activeSelf);
		Assert.Equal(v.language.GetText(505).ToUpper(), s.MainQuestText.text);
		Tap(v);
		// The player is freed 1.5 seconds after the first tap.
		EngineHost.RunSeconds(1.5f);
		Assert.False(s.lockPlayer);
		EngineHost.Click(oldMan);
		Assert.False(s.elderPetArrow.activeSelf || v.travel.travelEnabled);
		foreach (int line in new[] { 79, 80, 81, 82, 83 })
		{
			Said(v, line);
			Tap(v);
		}
		Assert.True(Saved("petIntroDone"));
		Assert.True(v.travel.travelEnabled);

		// the fifth dungeon done: the father comes
		Said(v, 84);
		Assert.True(s.father.activeSelf && s.churchmanArrow.activeSelf);
		Assert.False(s.cryptActive);
		Assert.False(s.skillUpgradeButton.activeSelf || s.skillDiscriper.activeSelf || s.skillCost.activeSelf);
		Tap(v);
		EngineHost.Click(father);
		Assert.True(s.lockPlayer);
		Assert.False(s.churchmanArrow.activeSelf);
		foreach (int line in new[] { 85, 86, 87 })
		{
			Said(v, line);
			Tap(v);
		}
		Assert.True(v.window.buttonIntro);
		// it waits for the father's panel
		EngineHost.RunSeconds(1f);
		// Step 100 holds until the father's panel opens.
		Assert.Equal(100f, s.storyStep);
		v.menus.OpenPanel("Father");
		Said(v, 88);
		Assert.True(v.window.skillsShopGo.activeSelf && s.skillsArrow.activeSelf);
		foreach (int line in new[] { 89, 90, 91 })
		{
			Tap(v);
			Said(v, line);
		}
		Assert.False(s.skillsArrow.activeSelf);
		Assert.True(s.skillDiscriper.activeSelf && s.discriperArrow.activeSelf);
		Tap(v);
		Said(v, 92);
		Assert.False(s.discriperArrow.activeSelf);
		Tap(v);
		Said(v, 93);
		Assert.True(s.skillCost.activeSelf && s.costArrow.activeSelf);
		Tap(v);
		Said(v, 94);
		Assert.True(s.skillUpgradeButton.activeSelf && s.upgradeArrow.activeSelf);
		Assert.False(s.costArrow.activeSelf);
		Assert.True(s.churchmanActive);
		// churchman is not saved until the line after the upgrade button appears.
		Assert.False(Saved("churchman"));
		Tap(v);
		Said(v, 95);
		Assert.True(Saved("churchman"));
		Assert.False(s.upgradeArrow.activeSelf || s.skillUpgradeButton.activeSelf || s.lockPlayer);
		Assert.True(v.travel.fatherGo.activeSelf && v.travel.fatherGo.GetComponent<ParticleSystem>().emission.enabled);
		Assert.True(v.travel.travelEnabled && v.menus.closeButtonEnable && s.cryptActive);
		// The chain ends at step 109.
		Assert.Equal(109f, s.storyStep);
		NoErrors();
	}

	/// <summary>
	/// After the sixth dungeon the arena guy appears near the gate and calls the player over. The
	/// gate then opens on a click, saving arenaIntroDone.
	/// </summary>
	[Fact]
	public void AfterTheSixthDungeonTheArenaGuyCallsThePlayerAndTheGateOpens()
	{
		foreach (string marker in new[] { "Dungeon_5", "Dungeon_6", "smithDone", "churchman" })
			Touch(marker);
		ArenaEntrance gate = null;
		Village v = LoadVillage(village =>
		{
			StoryTeller st = village.story;
			gate = st.arenaEntrance;
			// The gate stands at x 4 with a trigger collider and its open sprite and sound, and is
			// enabled.
			gate.transform.position = new Vector3(4f, 1f, 0f);
			gate.gameObject.AddComponent<BoxCollider2D>().isTrigger = true;
			gate.entranceSpriteRenderer = gate.gameObject.AddComponent<SpriteRenderer>();
			gate.openSprite = new Sprite("gateOpen");
			gate.openSound = new AudioClip("gate", 0.5f);
			gate.arenaGuyGo = st.arenaGuyGO;
			gate.storyTeller = st;
			gate.message = village.message;
			gate.fader = village.fader;
			gate.enabled = true;
			st.arenaGuyTalkPos.position = new Vector3(5f, 0f, -10f);
		});
		StoryTeller s = v.story;
		Assert.Equal(109f, s.storyStep);
		Said(v, 96);
		Assert.True(s.arenaEntrance.arenaGuyEnable);
		Assert.Equal(v.language.GetText(497).ToUpper(), s.MainQuestText.text);
		Tap(v);
		Assert.True(s.arenaArrow.activeSelf);
		EngineHost.Frame();
		Assert.True(s.arenaGuyGO.activeSelf);
		// near the gate he calls
		v.joystick.Drag(new Vector2(1f, 0f));
		// Walking right toward the gate until the step reaches 109.2, for at most five seconds.
		Until(() => s.storyStep == 109.2f, 5f, () => s.storyStep + " " + v.camera.transform.position);
		v.joystick.Drag(Vector2.zero);
		Assert.True(s.lockPlayer);
		Assert.False(v.travel.travelEnabled || v.window.charButtonActive);
		Said(v, 97);
		Assert.False(s.arenaArrow.activeSelf);
		Tap(v);
		Said(v, 98);
		Assert.True(s.arenaGuyTheme.activeSelf);
		Tap(v);
		Said(v, 99);
		// The camera is compared to x 5 rounded to two decimals, since it arrives by movement.
		Assert.Equal(5f, v.camera.transform.position.x, 2);
		foreach (int line in new[] { 100, 101, 102 })
		{
			Tap(v);
			Said(v, line);
		}
		Assert.True(s.arenaDoorArrow.activeSelf && s.arenaEntrance.arenaEnable);
		Tap(v);
		Said(v, 549);
		Assert.False(s.lockPlayer);
		Tap(v);
		// it waits for the gate to be opened
		EngineHost.RunSeconds(1f);
		Assert.Equal(109.56f, s.storyStep);
		EngineHost.Click(gate.gameObject);
		Assert.True(gate.open);
		Said(v, 103);
		Assert.True(Saved("arenaIntroDone"));
		Assert.True(v.window.charButtonActive && v.travel.travelEnabled);
		Assert.True(v.travel.arenaGo.activeSelf && v.travel.arenaGo.GetComponent<ParticleSystem>().emission.enabled);
		EngineHost.Frame();
		Assert.Equal(109.91f, s.storyStep);
		Assert.Equal(v.language.GetText(371).ToUpper(), s.MainQuestText.text);
		NoErrors();
	}

	/// <summary>
	/// After the Occto boss the elder tells of the book and waits for the tenth dungeon. After
	/// Dungeon_10 he leads the player to the stable.
	/// </summary>
	[Fact]
	public void AfterTheOcctoTheElderTellsOfTheBookAndAfterTheTenthDungeonOfThePet()
	{
		Touch("arenaIntroDone");
		Touch("occtoKilled");
		GameObject oldMan = null;
		// One callback builds both loads, so each scene gets its own elder, stable position and
		// runes.
		Action<Village> scene = village =>
		{
			oldMan = Npc(village, "OldMan", 3f);
			village.story.oldManTrans = oldMan.transform;
			village.story.stablePos.position = new Vector3(2f, 0f, -10f);
			// The runes are moved off the walk to the stable, as the comment on RunesAway
			// explains.
			RunesAway(village);
		};
		Village v = LoadVillage(scene);
		StoryTeller s = v.story;
		Assert.Equal(110f, s.storyStep);
		Said(v, 104);
		Assert.True(s.elderArrow.activeSelf);
		Assert.False(s.cryptActive);
		Assert.Equal(v.language.GetText(502).ToUpper(), s.MainQuestText.text);
		Tap(v);
		EngineHost.RunSeconds(1.5f);
		EngineHost.Click(oldMan);
		Assert.True(s.lockPlayer);
		Assert.False(s.elderArrow.activeSelf);
		foreach (int line in new[] { 105, 106, 107, 108, 109, 110 })
		{
			Said(v, line);
			Tap(v);
		}
		Assert.True(Saved("bookFound"));
		Assert.True(s.cryptActive);
		Assert.False(s.lockPlayer);
		// it waits for the tenth dungeon; the elder repeats himself
		EngineHost.RunSeconds(1f);
		Assert.Equal(118f, s.storyStep);
		Assert.Equal(v.language.GetText(509).ToUpper(), s.MainQuestText.text);
		EngineHost.Click(oldMan);
		Said(v, 111);

		// back from the tenth dungeon: to the stable, without a cookie
		Touch("Dungeon_10");
		v = LoadVillage(scene);
		s = v.story;
		EngineHost.Frame();
		Assert.Equal(119f, s.storyStep);
		Assert.True(s.petOldMan.activeSelf);
		Assert.False(s.centerOldMan.activeSelf || s.cryptActive);
		Said(v, 112);
		Assert.True(s.elderPetArrow.activeSelf);
		Tap(v);
		EngineHost.RunSeconds(1.5f);
		Assert.Equal(v.language.GetText(397).ToUpper(), s.MainQuestText.text);
		EngineHost.Click(oldMan);
		Assert.True(s.lockPlayer);
		Assert.False(v.travel.travelEnabled || s.elderPetArrow.activeSelf);
		foreach (int line in new[] { 113, 114, 115, 116, 117, 118, 119, 120 })
		{
			Said(v, line);
			Tap(v);
		}
		Assert.Equal(2f, v.camera.transform.position.x, 2);
		Said(v, 121);
		Assert.True(Saved("oldBookStory"));
		Assert.False(s.lockPlayer);
		Assert.True(v.travel.travelEnabled && s.cryptActive);
		Tap(v);
		EngineHost.Frame();
		Assert.Equal(130.1f, s.storyStep);
		Assert.Equal(v.language.GetText(513).ToUpper(), s.MainQuestText.text);
		NoErrors();
	}

	// the runes' line colliders off the path, where a scripted walk would bump into them
	static void RunesAway(Village v)
	{
		// Each rune is moved to y 10, well off the path.
		foreach (overworldRune rune in new[] { v.story.rune_1, v.story.rune_2, v.story.rune_3 })
			rune.transform.position = new Vector3(0f, 10f, 0f);
	}

	/// <summary>
	/// With a cookie, the first pet eats it at the stable and rolls its skill. It then follows the
	/// player, and petDone and followingPet 1 are saved.
	/// </summary>
	[Fact]
	public void WithACookieTheFirstPetEatsRollsItsSkillAndFollows()
	{
		Touch("bookFound");
		Touch("oldBookStory");
		GameObject oldMan = null;
		Village v = LoadVillage(village =>
		{
			oldMan = Npc(village, "OldMan", 3f);
			village.story.pet_1.skillImage = Go("PetSkill");
			village.story.pet_1.skillImage.SetActive(false);
			village.story.pet_1.frameSprite = Add<Image>("PetSkillFrame");
			village.story.pet_1.frameSprite.enabled = false;
			// The stable is at x 1.5; the camera is checked there after the cookie.
			village.story.stablePos.position = new Vector3(1.5f, 0f, -10f);
			RunesAway(village);
		});
		StoryTeller s = v.story;
		// The cookie is set after the load but before the first frame, so the story sees it at
		// step 130.1.
		v.global.cookies = 1;
		EngineHost.Frame();
		Assert.Equal(130.1f, s.storyStep);
		EngineHost.RunSeconds(5.5f);
		EngineHost.Click(oldMan);
		Assert.True(s.lockPlayer);
		Assert.False(v.travel.travelEnabled || s.cryptActive);
		Said(v, 122);
		Tap(v);
		// at the stable the pet eats the cookie and jumps
		EngineHost.RunSeconds(1.2f);
		Assert.True(s.pet_1_coockie.activeSelf);
		Assert.Equal(1.5f, v.camera.transform.position.x, 2);
		Until(() => !s.pet_1_coockie.activeSelf, 3f);
		// The jump starts when the cookie is gone and ends within half a second.
		Assert.True(s.pet_1_animator.GetBool("Jump"));
		EngineHost.RunSeconds(0.5f);
		Assert.False(s.pet_1_animator.GetBool("Jump"));
		Said(v, 123);
		Tap(v);
		Said(v, 124);
		Tap(v);
		// the roll spins until the pet's skill button stops it (here on health)
		Said(v, 125);
		Assert.True(s.pet_1.newSkill && s.petArrow.activeSelf);
		Assert.True(s.pet_1.skillImage.activeSelf && s.pet_1.frameSprite.enabled);
		Tap(v);
		// Step 138 holds while the roll spins.
		EngineHost.RunSeconds(1f);
		Assert.Equal(138f, s.storyStep);
		// Setting the type and clearing newSkill stands in for the skill button stopping the roll.
		s.pet_1.type = Pet.TYPE.health;
		s.pet_1.newSkill = false;
		Said(v, 129);
		Assert.False(s.petArrow.activeSelf);
		Assert.True(s.pet_1.petLevelText.enabled);
		// The level text reads "+1" after the roll.
		Assert.Equal("+1", s.pet_1.petLevelText.text);
		Tap(v);
		Until(() => s.petInfoGo.activeSelf && v.message.show, 3f);
		Tap(v);
		Said(v, 132);
		Assert.False(s.petInfoGo.activeSelf);
		Tap(v);
		Said(v, 133);
		Assert.True(v.global.pet_1_set);
		Tap(v);
		Said(v, 134);
		Assert.True(Saved("petDone"));
		Assert.Equal(1, ReadSave<int>("followingPet"));
		Assert.Equal(1, v.global.followPetNumber);
		Assert.True(s.pet_1.followPlayer && s.firstPet.followPlayer);
		Assert.True(s.petUpgrade.activeSelf);
		// The one cookie is used up.
		Assert.Equal(0, v.global.cookies);
		Assert.False(s.lockPlayer);
		Assert.True(v.travel.travelEnabled && s.cryptActive);
		Assert.Equal(144f, s.storyStep);
		NoErrors();
	}

	// ---- side chains

	[Fact]
	public void TheBankGuyShowsTheBankOnceThePlayerHasDiamonds()
	{
		// These markers put the main chain at 33.1, so only the bank guy's side chain is under
		// test.
		foreach (string marker in new[] { "hint_1_done", "priest_intro_done", "food_Intro" })
			Touch(marker);
		GameObject bankGuy = null;
		Village v = LoadVillage(village => bankGuy = Npc(village, "BankGuy", 3f));
		StoryTeller s = v.story;
		// without diamonds the banker stays away
		EngineHost.Frame();
		// Without diamonds the bank guy stays off.
		Assert.False(v.menus.bankGuyEnabled);

		// The diamonds are set on the global, which the reload below reads.
		v.global.diamonds = 5;
		v = LoadVillage(village => bankGuy = Npc(village, "BankGuy", 3f));
		s = v.story;
		Said(v, 381);
		Assert.True(s.bankGuyArrow.activeSelf);
		Assert.False(v.window.charButtonActive);
		Tap(v);
		EngineHost.Click(bankGuy);
		Assert.True(s.lockPlayer);
		Said(v, 145);
		Tap(v);
		Said(v, 146);
		Tap(v);
		Said(v, 147);
		Tap(v);
		Said(v, 148);
		Assert.True(v.menus.bankEnabled);
		Tap(v);
		// it waits for the bank panel
		EngineHost.RunSeconds(1.5f);
		// The side chain keeps its own counter: bankGuyIntro holds at 5 until the bank opens.
		Assert.Equal(5f, s.bankGuyIntro);
		v.menus.OpenPanel("Bank");
		// The bank opens the shop menu.
		Assert.Equal(HandleMenus.ACTIVEMENU.shop, v.menus.activeMenu);
		foreach (int line in new[] { 149, 150, 151, 152, 153, 154, 155, 156 })
		{
			Said(v, line);
			Tap(v);
		}
		Assert.True(s.exchangeGo.activeSelf && s.IAPGo.activeSelf && s.firstBuyGo.activeSelf && s.shopExit.activeSelf);
		Assert.False(s.lockPlayer);
		Assert.True(v.travel.bankGo.activeSelf);
		Assert.True(v.travel.bankGo.GetComponent<ParticleSystem>().emission.enabled);
		Assert.True(Saved("BankGuy"));
		NoErrors();
	}

	/// <summary>
	/// The sign-in guy's first meeting spins his wheel, pays 50 gold and saves the sign-in markers.
	/// It also opens the sparkling Pedo travel point.
	/// </summary>
	[Fact]
	public void TheSignInGuysFirstMeetingPaysFiftyGoldAndOpensThePedoPoint()
	{
		Touch("food_Intro");
		GameObject signIn = null;
		Village v = LoadVillage(village => signIn = SignInGuy(village));
		StoryTeller s = v.story;
		int gold = v.global.playerGold;
		EngineHost.RunSeconds(5.5f);
		EngineHost.Click(signIn);
		Assert.True(s.lockPlayer);
		Assert.False(v.travel.travelEnabled);
		Said(v, 157);
		Tap(v);
		Said(v, 158);
		Tap(v);
		Said(v, 159);
		Tap(v);
		// the wheel spins for a second and settles
		EngineHost.RunSeconds(1f);
		Assert.True(s.signInGuy.spinn);
		Said(v, 160);
		Assert.False(s.signInGuy.spinn);
		Tap(v);
		Said(v, 161);
		// The reward is 50 gold on top of the gold read before the talk.
		Assert.Equal(gold + 50, v.global.playerGold);
		Assert.Equal(50, s.signInGuy.value);
		Assert.True(s.signInGuy.isGold && s.signInGuy.sendReward);
		Tap(v);
		Said(v, 162);
		Assert.True(Saved("signInGuy"));
		// The day counter and reward day are saved along with the sign-in marker.
		Assert.True(Saved("dayCounter") && Saved("rewardDay"));
		Assert.False(s.lockPlayer);
		Assert.True(v.travel.travelEnabled && v.travel.pedoGo.activeSelf);
		Assert.True(v.travel.pedoGo.GetComponent<ParticleSystem>().emission.enabled);
		NoErrors();
	}

	[Fact]
	public void ThePedoPetEatsACookieRollsItsSkillAndFollows()
	{
		// pedoPetPart_1 shows the pedo pet and its arrow at once.
		foreach (string marker in new[] { "food_Intro", "signInGuy", "pedoPetPart_1" })
			Touch(marker);
		GameObject signIn = null;
		Village v = LoadVillage(village => signIn = SignInGuy(village));
		StoryTeller s = v.story;
		v.global.cookies = 1;
		EngineHost.Frame();
		Assert.True(s.pedoPetGO.activeSelf);
		Assert.True(s.pedoPetArrow.activeSelf);
		EngineHost.RunSeconds(5.5f);
		EngineHost.Click(signIn);
		Assert.False(s.pedoPetArrow.activeSelf);
		Said(v, 486);
		Assert.True(s.lockPlayer);
		Tap(v);
		Said(v, 487);
		Tap(v);
		EngineHost.RunSeconds(1f);
		Assert.Equal(0, v.global.cookies);
		Assert.True(s.pedoPetCookie.activeSelf);
		Said(v, 488);
		Assert.False(s.pedoPetCookie.activeSelf);
		Assert.False(s.pedoJumpOutPetAnimator.enabled);
		Tap(v);
		Said(v, 473);
		Assert.True(s.pedoPet.newSkill);
		Assert.True(s.pedoPetRewardArrow.activeSelf);
		Tap(v);
		// the roll is the pet's own (its skill button): here it ends on damage
		EngineHost.RunSeconds(1f);
		// signInGuyIntro holds at 21 while the pet rolls.
		Assert.Equal(21f, s.signInGuyIntro);
		// Setting the type and clearing newSkill ends the roll, as the skill button would.
		s.pedoPet.type = Pet.TYPE.damage;
		s.pedoPet.newSkill = false;
		Said(v, 128);
		Assert.False(s.pedoPetRewardArrow.activeSelf);
		Tap(v);
		Said(v, 489);
		Tap(v);
		Said(v, 490);
		// The pedo pet is pet number 3 in followPetNumber.
		Assert.Equal(3, v.global.followPetNumber);
		Assert.True(s.pedoPet.followPlayer);
		Assert.False(s.lockPlayer);
		Assert.True(Saved("pet_3_Done") && Saved("Pedo_Pet_Done"));
		NoErrors();
	}

	[Fact]
	public void TheArenaGuysFirstMeetingWithoutACookieWaitsForOne()
	{
		// Pet 1 follows, the arena intro is done and the record is 12, so the reward scene starts.
		WriteSave("followingPet", 1);
		Touch("arenaIntroDone");
		WriteSave("arenaRecord", 12);
		Village v = null;
		Action<Village> scene = village =>
		{
			Pet pet = village.story.arenaPetReward;
			pet.upgradeButton = Go("PetUpgradeButton");
			pet.upgradeButton.SetActive(false);
			pet.skillImage = Go("PetSkill");
			pet.skillImage.SetActive(false);
			Add<Animator>("PetBody", null, pet.gameObject);
			village.story.arenaGuyTalkPos_2.position = new Vector3(4f, 0f, -10f);
			village.story.arenaExitPos.position = new Vector3(1f, 0f, -10f);
		};
		// The global is made before the load so exitArena is already set when the story starts.
		GlobalControll global = MakeGlobal();
		global.exitArena = true;
		v = LoadVillage(scene);
		StoryTeller s = v.story;
		Assert.True(s.getSecondPet);
		Said(v, 462);
		Assert.True(s.arenaGuyTheme.activeSelf);
		Tap(v);
		// he calls the player over
		Said(v, 463);
		// The arena guy calls the player to x 4, checked within three decimals.
		Assert.Equal(4f, v.camera.transform.position.x, 3);
		foreach (int line in new[] { 464, 465, 466 })
		{
			Tap(v);
			Said(v, line);
		}
		Tap(v);
		EngineHost.RunSeconds(1.2f);
		Assert.True(s.arenaPetReward.followPlayer);
		// For a moment the reward pet follows as number 2.
		Assert.Equal(2, v.global.followPetNumber);
		Said(v, 467);
		Tap(v);
		// no cookie: the first pet follows again until one is found
		Said(v, 469);
		// Without a cookie the reward pet shows its button and skill image, and pet 1 follows
		// again.
		Assert.True(s.arenaPetReward.upgradeButton.activeSelf && s.arenaPetReward.skillImage.activeSelf);
		Assert.True(Saved("arenePetPart_1"));
		Assert.False(s.lockPlayer);
		Assert.True(s.pet_1.followPlayer);
		Assert.Equal(1, v.global.followPetNumber);
		// The arena side chain holds at 10 until a cookie is found.
		Assert.Equal(10, s.arenaPetStoryStep);

		// back later with a cookie, not from the arena: the arena guy waits with his arrow
		v.global.cookies = 1;
		v = LoadVillage(scene);
		EngineHost.Frame();
		Assert.Equal(22, v.story.arenaPetStoryStep);
		Assert.True(v.story.arenaPetArrow.activeSelf);
		NoErrors();
	}

	[Fact]
	public void TheSmithsIntroPlaysOnceAndThenRepeatsOneLine()
	{
		Touch("food_Intro");
		GameObject smith = null;
		Village v = LoadVillage(village => smith = Npc(village, "Smith", 3f));
		EngineHost.RunSeconds(5.5f);
		EngineHost.Click(smith);
		Said(v, 173);
		Assert.True(v.story.lockPlayer);
		foreach (int line in new[] { 172, 174, 175 })
		{
			Tap(v);
			Said(v, line);
		}
		Assert.True(Saved("smith_intro_done"));
		Assert.False(v.story.lockPlayer);
		Tap(v);
		EngineHost.Click(smith);
		Said(v, 176);

		// the intro's file: only the one line
		v = LoadVillage(village => smith = Npc(village, "Smith", 3f));
		// smith_intro_done restores smithStoryStep 4.
		Assert.Equal(4, v.story.smithStoryStep);
		EngineHost.RunSeconds(5.5f);
		EngineHost.Click(smith);
		Said(v, 176);
		NoErrors();
	}

	[Fact]
	public void TheDungeonTypeIntroPointsAtTheDungeonsOnceTwoPetsAreDone()
	{
		Touch("petDone");
		Touch("pet_2_Done");
		Village v = LoadVillage();
		// With two pets done the arrow stays off until the dungeons panel opens.
		EngineHost.RunSeconds(1f);
		Assert.False(v.story.dungeonTypeArrow.activeSelf);
		v.menus.OpenPanel("Dungeons");
		EngineHost.RunSeconds(0.6f);
		Assert.True(v.story.dungeonTypeArrow.activeSelf);
		Said(v, 480);
		Tap(v);
		Said(v, 481);
		Tap(v);
		EngineHost.RunSeconds(1.2f);
		Assert.False(v.story.dungeonTypeArrow.activeSelf);
		Assert.True(Saved("dungeonTypeIntro"));
		NoErrors();
	}

	/// <summary>
	/// A found rune fades to black, switches to EventCam_2, turns on the rune and comes back.
	/// Rune_1_Intro_Done is saved.
	/// </summary>
	[Fact]
	public void AFoundRunePlaysItsSceneOnceThroughTheEventCamera()
	{
		Touch("food_Intro");
		Touch("Rune_1");
		// EventCam_2 gets a camera so it can become Camera.main.
		Village v = LoadVillage(village => village.story.EventCam_2.AddComponent<Camera>());
		StoryTeller s = v.story;
		Assert.True(s.rune);
		Said(v, 216);
		Assert.True(s.lockPlayer);
		Tap(v);
		// to black, then the rune's own camera
		EngineHost.RunSeconds(3f);
		Assert.False(s.MainCamGO.activeSelf);
		Assert.True(s.EventCam_2.activeSelf);
		Assert.Same(s.EventCam_2, Camera.main.gameObject);
		// The camera's intro animator stays off while the event camera is active.
		Assert.False(s.camIntroAnim.enabled);
		EngineHost.RunSeconds(1.2f);
		Assert.True(s.rune_1.enabled);
		// five seconds on the rune, back to the village as the fader clears
		EngineHost.RunSeconds(5f);
		Assert.True(s.MainCamGO.activeSelf);
		Assert.Same(s.MainCamGO, Camera.main.gameObject);
		Until(() => !s.rune, 5f);
		Assert.False(s.lockPlayer);
		Assert.True(Saved("Rune_1_Intro_Done"));
		EngineHost.Frame();
		// The main chain continues at 33.1, the step food_Intro restores.
		Assert.Equal(33.1f, s.storyStep);
		NoErrors();
	}

	/// <summary>
	/// Once a villager's intro is done, clicking him from nearby opens the character panel. The
	/// father's intro is still ahead, and a villager far off opens nothing.
	/// </summary>
	[Fact]
	public void ATapOnAVillagerNearbyOpensTheCharacterPanelOnceHisIntroIsDone()
	{
		foreach (string marker in new[] { "first_weapon", "crackDone", "smithDone" })
			Touch(marker);
		Village v = LoadVillage(village =>
		{
			// The shop is shown so the shop villager can be clicked.
			village.story.shopGo.SetActive(true);
			village.window.priestTrans = Npc(village, "Priest", -2f).transform;
			village.window.shopTrans = Npc(village, "PotionShop", -1f).transform;
			village.window.smithTrans = Npc(village, "Smith", 1f).transform;
			village.window.fatherTrans = Npc(village, "Father", 2f).transform;
		});
		EngineHost.RunSeconds(5.5f);
		// The panels are closed and a frame run between clicks, so each click starts from no open
		// menu.
		foreach (string name in new[] { "Priest", "PotionShop", "Smith" })
		{
			EngineHost.Click(v.npcs[name]);
			Assert.Equal(HandleMenus.ACTIVEMENU.character, v.menus.activeMenu);
			v.menus.ClosePanels();
			EngineHost.Frame();
		}
		// the father's intro (step 108) is still to come
		EngineHost.Click(v.npcs["Father"]);
		Assert.Equal(HandleMenus.ACTIVEMENU.none, v.menus.activeMenu);
		// from afar nothing opens
		v.npcs["Priest"].transform.position = new Vector3(-5f, 2f, 0f);
		EngineHost.Frame();
		EngineHost.Click(v.npcs["Priest"]);
		Assert.Equal(HandleMenus.ACTIVEMENU.none, v.menus.activeMenu);
		NoErrors();
	}

	// the sign-in guy: his wheel is the quests job's, the story only sets its flags
	static GameObject SignInGuy(Village v)
	{
		GameObject guy = Npc(v, "SignInGuy", -3f);
		// The sign-in guy's script is disabled, so only the story changes its flags.
		v.story.signInGuy = guy.AddComponent<SignInGuy>();
		v.story.signInGuy.enabled = false;
		return guy;
	}

	// ---- tutorial pieces

	[Fact]
	public void TheInjuredKnightSpeaksOnATapDiesAndLetsThePlayerGo()
	{
		// The knight scene runs twice on one build action, which reassigns knight and gc each
		// load.
		InjuredKnight knight = null;
		GameController gc = null;
		Action build = () => knight = Knight(out gc);
		Load("FirstRun1_1", build);
		Assert.True(gc.lockPlayer);
		Message message = knight.message;
		SelectLanguage language = GameObject.FindGameObjectWithTag("Language").GetComponent<SelectLanguage>();
		EngineHost.RunSeconds(1f);
		// The click at one second activates the knight and removes his arrow.
		EngineHost.Click(knight.gameObject);
		Assert.True(knight.activate);
		Assert.True(knight.arrow == null);
		EngineHost.RunSeconds(2.2f);
		Assert.Equal(language.GetText(251), message.messageText.text);
		Assert.True(message.isDialog);
		// The tap lands at (0, -4), below the camera at the origin.
		TapAt(new Vector2(0f, -4f));
		EngineHost.Frame();
		Assert.Equal(language.GetText(252), message.messageText.text);
		Assert.False(message.isDialog);
		// InjuredKnight is not saved until the knight dies.
		Assert.False(Saved("InjuredKnight"));
		TapAt(new Vector2(0f, -4f));
		EngineHost.RunSeconds(0.2f);
		Assert.True(knight.anim.GetBool("die"));
		// an empty marker, closed again, so that the cloud save can read it
		Assert.Empty(File.ReadAllBytes(PathOf("InjuredKnight")));
		// held until the last line
		Assert.True(gc.lockPlayer);
		// The last line, 542, frees the player and shows the exit arrow.
		EngineHost.RunSeconds(3f);
		Assert.Equal(language.GetText(542), message.messageText.text);
		Assert.False(gc.lockPlayer);
		Assert.True(knight.arrow_2.activeSelf);
		TapAt(new Vector2(0f, -4f));
		EngineHost.RunSeconds(2.2f);
		Assert.False(knight.arrow_2.activeSelf);
		Assert.False(knight.enabled);

		// once per install
		Load("FirstRun1_1", build);
		EngineHost.Frame();
		Assert.True(knight == null);
		Assert.False(gc.lockPlayer);
		NoErrors();
	}

	// the first room's knight, its room and the level's controller
	static InjuredKnight Knight(out GameController gc)
	{
		// An existing tagged global is reused, so a global from an earlier load keeps its state.
		GameObject global = GameObject.FindGameObjectWithTag("GlobalControll");
		if (!global)
			MakeGlobal();
		MakeLanguage();
		Message message = MakeMessage();
		MakeCamera().transform.position = new Vector3(0f, 0f, -10f);
		gc = Add<GameController>("GameController", "GameController");
		// The controller and room are disabled, so only the knight's code acts on them.
		gc.enabled = false;
		DungeonRoom room = Add<DungeonRoom>("StartRoom");
		room.enabled = false;
		room.startRoom = true;
		InjuredKnight knight = Add<InjuredKnight>("InjuredKnight");
		knight.transform.position = new Vector3(1f, 1f, 0f);
		knight.gameObject.AddComponent<BoxCollider2D>();
		knight.room = room;
		knight.gameController = gc;
		knight.message = message;
		knight.themeMusic = Add<AudioSource>("Theme");
		knight.anim = knight.gameObject.AddComponent<Animator>();
		knight.cough = new AudioClip("cough", 1f);
		knight.die = new AudioClip("die", 1f);
		knight.arrow = Go("KnightArrow");
		knight.arrow_2 = Go("ExitArrow");
		knight.arrow_2.SetActive(false);
		return knight;
	}

	/// <summary>
	/// The plate tops the gold up to 250 and gives the key with the exit. The message names the
	/// coins added, and none is shown when the gold is already 250.
	/// </summary>
	[Fact]
	public void ThePlatesTapTopsTheGoldUpTo250AndOpensTheExit()
	{
		// the gap in words: several coins, one coin, none
		foreach (int gold in new[] { 100, 249, 250 })
		{
			ClearSave();
			Plate plate = null;
			GameController gc = null;
			GlobalControll global = null;
			SelectLanguage language = null;
			Load("FirstRun1_1", () =>
			{
				GameObject g = GameObject.FindGameObjectWithTag("GlobalControll");
				global = g ? g.GetComponent<GlobalControll>() : MakeGlobal();
				global.playerGold = gold;
				// debuffTime 5 is cleared to 0 by the plate's start.
				global.debuffTime = 5;
				language = MakeLanguage();
				Message message = MakeMessage();
				MakeCamera().transform.position = new Vector3(0f, 0f, -10f);
				gc = Add<GameController>("GameController", "GameController");
				gc.enabled = false;
				plate = Add<Plate>("Plate");
				plate.transform.position = new Vector3(1f, 1f, 0f);
				plate.boxCollider = plate.gameObject.AddComponent<BoxCollider2D>();
				plate.boxCollider.enabled = false;
				plate.message = message;
				plate.gameController = gc;
				plate.arrow = Go("PlateArrow");
				plate.arrow.SetActive(false);
			});
			EngineHost.RunSeconds(1.2f);
			Assert.Equal(0, global.debuffTime);
			Assert.Equal(language.GetText(304), plate.message.messageText.text);
			// The plate's arrow and collider turn on with text 304.
			Assert.True(plate.arrow.activeSelf && plate.boxCollider.enabled);
			TapAt(new Vector2(0f, -4f));
			EngineHost.Click(plate.gameObject);
			EngineHost.RunSeconds(1.2f);
			Assert.Equal(language.GetText(305), plate.message.messageText.text);
			Assert.False(plate.arrow.activeSelf);
			TapAt(new Vector2(0f, -4f));
			EngineHost.Frame();
			Assert.Equal(language.GetText(306), plate.message.messageText.text);
			TapAt(new Vector2(0f, -4f));
			EngineHost.RunSeconds(1.2f);
			Assert.True(Saved("hint_1_done"));
			if (gold < 250)
			{
				// 249 gives "1 " plus text 309; 100 gives "150 " plus text 308. Either follows
				// text 307 and a space.
				string coins = gold == 249 ? "1 " + language.GetText(309) : "150 " + language.GetText(308);
				Assert.Equal(language.GetText(307) + " " + coins, plate.message.messageText.text);
				// The controller's gold becomes exactly 250.
				Assert.Equal(250, gc.playerGold);
				// the key and the exit once it is read
				Assert.False(gc.exitLevel);
				TapAt(new Vector2(0f, -4f));
				EngineHost.Frame();
			}
			// With 250 gold no message is left, and the key and exit are set at once.
			Assert.False(plate.message.show);
			Assert.True(gc.playerHaveKey && gc.exitLevel);
		}
		NoErrors();
	}

	[Fact]
	public void TheShovelIsTakenOnceAndDigsUpTheTreasure()
	{
		Shovel shovel = null;
		TreassureDigging spot = null;
		Action build = () =>
		{
			MakeCamera().transform.position = new Vector3(0f, 0f, -10f);
			spot = Add<TreassureDigging>("DigSpot");
			spot.transform.position = new Vector3(-1f, 1f, 0f);
			spot.gameObject.AddComponent<BoxCollider2D>();
			spot.treasureGo = Go("Treasure");
			spot.treasureGo.SetActive(false);
			shovel = Add<Shovel>("Shovel");
			shovel.transform.position = new Vector3(1f, 1f, 0f);
			shovel.gameObject.AddComponent<BoxCollider2D>();
			shovel.playerShovel = Go("PlayerShovel");
			shovel.playerShovel.SetActive(false);
			shovel.playerUIShovel = Go("UIShovel");
			shovel.playerUIShovel.SetActive(false);
			shovel.digging = spot;
			shovel.shovelPickUp = new AudioClip("pickUp", 0.5f);
		};
		Load("Dungeon", build);
		// no shovel, no digging; a tap as the level loads is not a pick-up
		EngineHost.Click(spot.gameObject);
		Assert.False(spot.treasureGo.activeSelf);
		// An immediate click is ignored; after one second the same click takes the shovel.
		EngineHost.Click(shovel.gameObject);
		Assert.True(shovel.gameObject.activeSelf);
		EngineHost.RunSeconds(1f);
		EngineHost.Click(shovel.gameObject);
		Assert.False(shovel.gameObject.activeSelf);
		// The player's shovel and its UI icon show, the spot owns the shovel, and shovel is saved.
		Assert.True(shovel.playerShovel.activeSelf && shovel.playerUIShovel.activeSelf);
		Assert.True(spot.ownShovel);
		Assert.True(Saved("shovel"));
		EngineHost.Click(spot.gameObject);
		Assert.True(spot.treasureGo.activeSelf);
		Assert.False(spot.gameObject.activeSelf);

		// a later level: the shovel is gone and the spot digs at once
		Load("Dungeon", build);
		EngineHost.Frame();
		Assert.False(shovel.gameObject.activeSelf);
		Assert.True(spot.ownShovel);
		NoErrors();
	}

	[Fact]
	public void TheBookOfMonstersShowsWithAFollowingPetAndClosesWithItsMessage()
	{
		BookOfMnsters book = null;
		GlobalControll global = null;
		Load("Dungeon", () =>
		{
			global = MakeGlobal();
			MakeCamera().transform.position = new Vector3(0f, 0f, -10f);
			book = Add<BookOfMnsters>("BookButton");
			book.message = MakeMessage();
			book.bookGo = Go("Book");
			book.bookMessageGo = Go("BookPage");
			book.bookMessageGo.SetActive(false);
		});
		// The book shows only while a pet follows: 0 hides it and 1 shows it.
		global.followPetNumber = 0;
		EngineHost.Frame();
		Assert.False(book.bookGo.activeSelf);
		global.followPetNumber = 1;
		EngineHost.Frame();
		Assert.True(book.bookGo.activeSelf);
		book.OpenBook();
		EngineHost.Frame();
		Assert.True(book.bookMessageGo.activeSelf);
		Assert.True(book.message.show);
		// closing the message closes the book
		TapAt(new Vector2(0f, -4f));
		EngineHost.Frame();
		Assert.False(book.showBook);
		Assert.False(book.bookMessageGo.activeSelf);
		NoErrors();
	}

	// a tap after the message's half second
	static void TapAt(Vector2 world)
	{
		// The 0.6 seconds pass the message's half second, so the tap is taken.
		EngineHost.RunSeconds(0.6f);
		EngineHost.ClickWorld(world);
	}

	// waits (10 s at most) for the message to show text n
	// From the swamp guard's call (text 136) through his lines to the cannon, until the fight (step 163).
	void ToTheSwampCannon(Village v, StoryTeller s)
	{
		// The swamp guard's call comes through the village camera, with the guard now shown.
		Said(v, 136);
		Assert.Same(s.MainCamGO, Camera.main.gameObject);
		Assert.True(s.swampGuard.activeSelf);
		Tap(v);
		Said(v, 415);
		Tap(v);
		// (a villager shown takes hovers after five seconds)
		EngineHost.RunSeconds(4f);
		EngineHost.Click(v.npcs["SwampGuard"]);
		foreach (int line in new[] { 412, 413, 414 })
		{
			Said(v, line);
			Tap(v);
		}
		EngineHost.Click(v.npcs["PlayerCannon"]);
		Said(v, 418);
		Assert.True(v.message.showDevice);
		Tap(v);
		// Up to 15 seconds for the step to reach 163, the start of the cannon fight.
		Until(() => s.storyStep == 163f, 15f, () => s.storyStep + "");
	}

	void Said(Village v, int n)
	{
		// The wait stops as soon as the message is shown with exactly this text.
		string text = v.language.GetText(n);
		for (int i = 0; i < 300 && !(v.message.show && v.message.messageText.text == text); i++)
			EngineHost.Frame();
		// On failure the message gives the text id, the step and the text actually shown, or "(no
		// message)".
		Assert.True(v.message.show && v.message.messageText.text == text,
			n + " not shown; step " + v.story.storyStep + ": " + (v.message.show ? v.message.messageText.text : "(no message)") + errors);
	}

	// a tap on the ground below the player, after the message's half second
	static void Tap(Village v)
	{
		// The tap is placed relative to the camera, so it lands below the player wherever the
		// player has walked.
		EngineHost.RunSeconds(0.6f);
		EngineHost.ClickWorld((Vector2)v.camera.transform.position + new Vector2(0f, -4f));
	}

	// a villager the mouse can hover, at x on the row above the path
	static GameObject Npc(Village v, string name, float x, float y = 2f)
	{
		// Each villager is a hover target with a trigger collider, linked to the travel, story,
		// options and menus.
		OnMouseOverNPC npc = Add<OnMouseOverNPC>(name);
		npc.transform.position = new Vector3(x, y, 0f);
		npc.gameObject.AddComponent<BoxCollider2D>().isTrigger = true;
		npc.fastTravel = v.travel;
		npc.storyTeller = v.story;
		npc.options = v.options;
		npc.menus = v.menus;
		// The dictionary indexer replaces an earlier villager of the same name, so the latest one
		// wins.
		v.npcs[name] = npc.gameObject;
		return npc.gameObject;
	}

	// ---- the village scene

	// NewMain as the story needs it
	class Village : NewMain
	{
		/// <summary>
		/// The character window the story is given, kept so tests can open it and read its flags.
		/// </summary>
		public CharacterWindow window;
		public Dictionary<string, GameObject> npcs = new Dictionary<string, GameObject>();
	}

	void ClearSave()
	{
		// Only files are deleted, not folders.
		foreach (string file in Directory.GetFiles(SaveDir))
			File.Delete(file);
	}

	// the village as NewMain; more adds to it before Awake
	Village LoadVillage(Action<Village> more = null)
	{
		Village v = null;
		// v is set inside the build action, so the returned village is the one Load just built.
		Load("NewMain", () =>
		{
			v = BuildVillage();
			// The callback runs after BuildVillage and Wire, so what it sets replaces Wire's
			// placeholders.
			more?.Invoke(v);
		});
		return v;
	}

	static Village BuildVillage()
	{
		Village v = new Village();
		v.MakePersistent(false);
		StoryTeller s = v.story = Add<StoryTeller>("StoryTeller", "StoryTeller");

		// the map player moves with the camera; the body child shows and faces
		v.camera = MakeCamera();
		v.camera.transform.position = new Vector3(0f, 0f, -10f);
		v.camera.gameObject.AddComponent<AudioListener>();
		// A small collider on the camera lets the triggers along the path register the map
		// player's arrival.
		v.camera.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(0.2f, 0.2f);
		// the camera's intro animation
		s.camIntroAnim = v.camera.gameObject.AddComponent<Animator>();
		PlayerMenuMovement p = v.player = MakeMapPlayer(v.camera, v.message, s, v.fader);
		v.joystick = p.joyStick;
		v.options = MakeOptions(p);

		// the travel button: a point per place, each with its sparkle
		FastTravel t = v.travel = MakeTravel(p);
		t.arrow = Go("TravelArrow");
		// Each travel point starts with its sparkle off; the tests check it turns on when the
		// point opens.
		t.OldManGo = Point("OldMan"); t.dungeonGo = Point("Dungeon"); t.arenaGo = Point("Arena");
		t.pedoGo = Point("Pedo"); t.priestGo = Point("Priest"); t.bestGo = Point("Best");
		t.fatherGo = Point("Father"); t.bankGo = Point("Bank"); t.smithGo = Point("Smith");

		HandleMenus m = v.menus = MakeMenus(p, t, "BankGuyInside");
		CharacterWindow w = v.window = MakeCharacterWindow(m, v.camera.transform);
		w.potionsGo = Go("Potions");
		w.potionsAddGo = Go("PotionsAdd");
		w.skillsShopGo = Go("SkillsShop");
		w.levelUpGo = Go("LevelUp");
		w.goldGo = Go("Gold");

		s.message = v.message;
		s.fader = v.fader;
		s.playerMenu = p;
		s.handleMenus = m;
		s.fastTravel = t;
		s.characterWindow = w;
		s.MainCamGO = v.camera.gameObject;
		s.MainCam = v.camera;
		// The potion shop's lock object is what the story shows or hides.
		s.mainPotions = Add<MainPotions>("PotionShopInside");
		s.mainPotions.lockGo = Go("PotionsLock");
		s.arrow = Add<PointingArrow>("PointingArrow");
		s.arrow.arrowSprite = s.arrow.gameObject.AddComponent<SpriteRenderer>();
		s.questsArrow = Go("QuestsArrow", null, Go("QuestsBoard"));
		s.arenaGuyGO = Go("ArenaGuy");
		s.arenaGuyGO.AddComponent<Spriter2UnityDX.EntityRenderer>();
		s.arenaPetCookie = Go("ArenaPetCookie");
		Add<AudioSource>("Crunch", null, s.arenaPetCookie);
		s.updateTimes = Add<UpdateTimes>("UpdateTimes");
		s.updateTimes.enabled = false;
		s.updateTimes.lastTimUpdateLogIn = new UpdateTimes.LASTTIMEUPDATE();
		s.enterDungeon = Add<EnterDungoenNewMain>("EnterDungeon");
		s.enterDungeon.enabled = false;
		s.enterDungeon.globalControll = v.global;
		s.enterDungeon.updateTimes = s.updateTimes;
		s.enterDungeon.handleMenus = m;
		// The three runes are set on rune_1 to rune_3 by name through reflection.
		for (int i = 0; i < 3; i++)
		{
			overworldRune rune = Add<overworldRune>("Rune" + (i + 1));
			rune.runeNumber = i + 1;
			rune.enabled = false;
			rune.animator = rune.gameObject.AddComponent<Animator>();
			Go("Lines", null, rune.gameObject).AddComponent<PolygonCollider2D>();
			typeof(StoryTeller).GetField("rune_" + (i + 1)).SetValue(s, rune);
		}
		// the quest board's three quests and their lines
		s.quests = new Quest[3];
		s.uiQuests = new UIQuestText[3];
		for (int i = 0; i < 3; i++)
		{
			s.quests[i] = Add<Quest>("Quest" + (i + 1));
			s.quests[i].enabled = false;
			s.uiQuests[i] = Add<UIQuestText>("QuestLine" + (i + 1));
			s.uiQuests[i].enabled = false;
		}
		// All four zombies start alive and none is hovered.
		s.overZombie = new bool[4];
		s.zombie_alive = new[] { true, true, true, true };
		// Wire runs after every field set above, so only references still null get placeholders.
		Wire(s);
		// The pets come from Wire, so this must come after it. Each pet gets the frame and level
		// text the tests read.
		foreach (Pet pet in new[] { s.pet_1, s.pet_2, s.pet_3, s.firstPet, s.pedoPet, s.arenaPetReward })
		{
			pet.frame = pet.gameObject.AddComponent<Image>();
			pet.petLevelText = Add<Text>("LevelText", null, pet.gameObject);
		}
		return v;
	}

	// a fast travel point with its sparkle
	static GameObject Point(string place)
	{
		GameObject point = Go("Travel" + place);
		// The emission module is a struct, but setting enabled on it changes the particle system
		// itself.
		ParticleSystem.EmissionModule sparkle = point.AddComponent<ParticleSystem>().emission;
		sparkle.enabled = false;
		return point;
	}

	// every Inspector reference the test did not set: a scene object of its name (objects start
	// hidden, the game's own scripts on them off: the story only reads and sets their state)
	static void Wire(StoryTeller s)
	{
		foreach (FieldInfo f in typeof(StoryTeller).GetFields(BindingFlags.Public | BindingFlags.Instance))
		{
			Type type = f.FieldType;
			// Fields already set and the global are skipped, so only empty references are filled.
			if (f.GetValue(s) != null || type == typeof(GlobalControll))
				continue;
			if (type == typeof(GameObject))
			{
				// Objects start inactive, so the story's own SetActive calls are what the tests
				// see.
				GameObject go = Go(f.Name);
				go.SetActive(false);
				f.SetValue(s, go);
			}
			else if (type == typeof(Transform))
				f.SetValue(s, Go(f.Name).transform);
			else if (type == typeof(AudioClip))
				f.SetValue(s, new AudioClip(f.Name, 1f));
			else if (typeof(Component).IsAssignableFrom(type))
			{
				// Any other component goes on a new object named after the field; a MonoBehaviour
				// is disabled so its own code does not run.
				Component c = Go(f.Name).AddComponent(type);
				if (c is MonoBehaviour mb)
					mb.enabled = false;
				f.SetValue(s, c);
			}
			else if (type.IsArray)
				f.SetValue(s, Array.CreateInstance(type.GetElementType(), 0));
			else if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
				f.SetValue(s, Activator.CreateInstance(type));
		}
	}
}
