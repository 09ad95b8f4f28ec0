/*
 * Xunit tests for the town quest board, the dungeon quest HUD and timer, deeds, the sign-in
 * calendar, the login streak and the sign-in guy's daily reward. Each test writes save files,
 * builds a scene with a helper such as Board, BuildDungeon, DeedsPanel, Calendar or BuildTown,
 * steps frames and asserts on texts, GlobalControll's gold and diamonds and the files written
 * back. NewSession resets EngineHost and ServicesHost but points the data path back at SaveDir, so
 * a second load reads what the first wrote. Time-based cases are built from DateTime.Now with
 * Stamp and SlotStart, which cut a day into eight-hour slots.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class QuestTests : GameTest
{
	/// <summary>
	/// With both quest flags the board rolls three quests of different targets and saves each to
	/// its slot's file. A run counter above the requirement is moved into the quest and capped in
	/// the text, and Collect pays the reward once, also in a later session.
	/// </summary>
	[Fact]
	public void QuestBoardRollsThreeQuestsAndPaysACollectedOneOnce()
	{
		Touch("quest_Intro");
		Touch("gotQuests");
		Quest[] slots = Board();
		EngineHost.RunSeconds(1.1f);

		Assert.Equal(3, slots.Select(s => s.targetType).Distinct().Count());
		foreach (Quest s in slots) {
			Assert.True(Saved(s.name + ".xml"));
			// A quest text reads like "Kill 5 bats!": a verb, a number and a lower-case target.
			Assert.Matches(@"^(Collect|Kill) \d+ [a-z ]+!$", s.questText.text);
			Assert.Equal("0/" + s.requirementAmount, s.currentStateText.text);
			Assert.Equal(s.reward.ToString(), s.rewardText.text);
		}

		// a run counted more than the quest asks
		Quest quest = slots[0];
		GlobalControll global = Global();
		// Counter returns a ref, so this writes the GlobalControll field for the quest's target
		// directly, two more than the quest asks.
		Counter(global, quest.targetType) = quest.requirementAmount + 2;
		EngineHost.RunFrames(2);
		// The quest takes the run counter and sets it to 0, and its text is capped at
		// requirement/requirement.
		Assert.Equal(0, Counter(global, quest.targetType));
		Assert.Equal(quest.requirementAmount + "/" + quest.requirementAmount, quest.currentStateText.text);
		Assert.True(quest.collectButton.activeSelf);

		// Money reads gold or diamonds, whichever this quest pays.
		int money = Money(global, quest);
		quest.Collect();
		EngineHost.RunFrames(2);
		Assert.Equal(money + quest.reward, Money(global, quest));
		Assert.Equal(1, global.allQuestsDoneCounter);
		Assert.Equal(1, ReadSave<int>("doneQuests"));
		Assert.False(quest.collectButton.activeSelf);
		Assert.True(quest.doneImage.enabled);
		PoolObjectsIndex pool = GameObject.FindGameObjectWithTag("PoolObjectsIndex").GetComponent<PoolObjectsIndex>();
		PoolObject[] effects = quest.rewardType == Quest.REWARDTYPE.Gold ? pool.coins : pool.gems;
		// One pooled effect runs per 10 of reward, at most 3, the pool size from MakePool: a
		// reward of 40 uses 3 effects, a reward of 20 uses 2.
		Assert.Equal(Math.Min(quest.reward / 10, 3), effects.Count(e => e.inUse));
		EngineHost.RunSeconds(1);
		// A second later the money is unchanged, so Collect paid once and nothing pays again.
		Assert.Equal(money + quest.reward, Money(global, quest));

		// the next session reads the paid quest back and pays nothing more
		Quest.TARGETTYPE target = quest.targetType;
		// A fresh session reads Quest_1.xml back: same target, still collected, and no second
		// payment.
		NewSession();
		slots = Board();
		EngineHost.RunSeconds(1.1f);
		Assert.Equal(target, slots[0].targetType);
		Assert.True(slots[0].collected);
		Assert.True(slots[0].doneImage.enabled);
		Assert.Equal(money + quest.reward, Money(Global(), slots[0]));
	}

	/// <summary>
	/// Quests are rolled and saved even before the quest intro, but a run's counter moves into a
	/// quest only once gotQuests exists too.
	/// </summary>
	[Fact]
	public void QuestsWaitForTheIntroAndTheGotQuestsFile()
	{
		// the story rolls the quests before its quest intro is done (step 37)
		Quest[] slots = Board();
		EngineHost.Frame();
		foreach (Quest s in slots)
			s.InitQuests();
		// A counter is set before the wait; the quest still reads 0, so no progress moved.
		Counter(Global(), slots[0].targetType) = 1;
		EngineHost.RunSeconds(1.1f);
		Assert.Equal(3, slots.Select(s => s.targetType).Distinct().Count());
		Assert.All(slots, s => Assert.True(Saved(s.name + ".xml")));
		// questTime.xml records the slot in which these quests were rolled.
		Assert.True(Saved("questTime.xml"));
		Assert.Equal(0, slots[0].counter);
		// The targets are kept to show the later sessions read the same quests rather than rolling
		// new ones.
		Quest.TARGETTYPE[] targets = slots.Select(s => s.targetType).ToArray();

		// intro done, quests not yet taken: the saved quests show, no progress moves
		Touch("quest_Intro");
		NewSession();
		slots = Board();
		Counter(Global(), slots[0].targetType) = 1;
		EngineHost.RunSeconds(1.1f);
		Assert.Equal(targets, slots.Select(s => s.targetType).ToArray());
		Assert.NotEqual("", slots[0].questText.text);
		Assert.Equal(0, slots[0].counter);
		// The run counter stays 1 in GlobalControll because it was not moved into the quest.
		Assert.Equal(1, Counter(Global(), slots[0].targetType));

		Touch("gotQuests");
		NewSession();
		slots = Board();
		Counter(Global(), slots[0].targetType) = 1;
		EngineHost.RunFrames(2);
		// With gotQuests the counter moves within two frames, and the targets are still the saved
		// ones.
		Assert.Equal(1, slots[0].counter);
		Assert.Equal(targets, slots.Select(s => s.targetType).ToArray());

		// at level 1 no roll offers nothing (diamonds are floored)
		Global().playerLevel = 1;
		// Each of twenty rolls at level 1 must give a positive reward; the failure message shows
		// the reward type and amount.
		for (int i = 0; i < 20; i++) {
			slots[0].InitQuests();
			Assert.True(slots[0].reward > 0, slots[0].rewardType + " " + slots[0].reward);
		}
	}

	/// <summary>
	/// Quests saved in an earlier slot are replaced by new ones on load, and the current slot's
	/// start is saved to questTime.xml. Quests from the previous eight-hour slot are also replaced,
	/// and progress counts again.
	/// </summary>
	[Fact]
	public void QuestsRollAfreshOnANewDayAndEachEightHourSlot()
	{
		Touch("quest_Intro");
		Touch("gotQuests");
		DateTime yesterday = DateTime.Now.AddDays(-1);
		// Three collected quests from yesterday's slot, with questTime.xml stamped at that slot's
		// start.
		SaveCollectedQuests(SlotStart(yesterday));
		Quest[] slots = Board();
		// These checks run with no frame stepped, so the load alone rolled the new quests.
		Assert.All(slots, s => {
			Assert.False(s.collected);
			Assert.Equal(0, s.counter);
			Assert.Equal(DateTime.Now.Day, s.lastDay);
		});
		Assert.Equal(3, slots.Select(s => s.targetType).Distinct().Count());

		// the new slot is saved, and the quests stay until the next one
		Counter(Global(), slots[0].targetType) = 1;
		EngineHost.RunSeconds(2.5f);
		Assert.Equal(1, slots[0].counter);
		UpdateTimes.LASTTIMEUPDATE saved = ReadSave<UpdateTimes.LASTTIMEUPDATE>("questTime.xml");
		DateTime slot = SlotStart(DateTime.Now);
		// questTime.xml holds the slot's start: its day, its hour (0, 8 or 16) and 0 minutes.
		Assert.Equal((slot.Day, slot.Hour, 0), (saved.day, saved.hours, saved.minutes));

		// quests rolled in the last slot (before 8:00 that slot is yesterday's)
		NewSession();
		// slot.AddHours(-8) is the slot before the current one; before 8:00 it falls on the
		// previous day.
		SaveCollectedQuests(slot.AddHours(-8));
		slots = Board();
		EngineHost.RunFrames(2);
		Assert.All(slots, s => Assert.False(s.collected));
		Counter(Global(), slots[0].targetType) = 1;
		EngineHost.RunSeconds(2.5f);
		Assert.Equal(1, slots[0].counter);
	}

	/// <summary>
	/// A dungeon HUD entry shows its saved quest's text and the saved counter plus the run's count.
	/// It blanks while a message or the map is open, and hides once the quest file says collected.
	/// </summary>
	[Fact]
	public void QuestHudShowsTheSavedQuestWithTheRunsCountInADungeon()
	{
		Touch("quest_Intro");
		Touch("gotQuests");
		// Quest 1 asks for 5 bats and has 2 counted already.
		SaveQuest(1, Quest.TARGETTYPE.BAT, 5, 2, false);
		SaveQuest(2, Quest.TARGETTYPE.SLIME, 5, 0, false);
		SaveQuest(3, Quest.TARGETTYPE.ZOMBIE, 5, 0, false);
		Dungeon dungeon = BuildDungeon();
		Global().inGameBatKilled = 1;
		EngineHost.RunFrames(2);
		UIQuestText hud = dungeon.hud[0];
		Assert.Equal("Kill 5 bats!", hud.questText.text);
		// The HUD adds the run's count to the saved one: 2 + 1 shows 3/5.
		Assert.Equal("3/5", hud.currentStateText.text);
		Global().inGameBatKilled = 4;
		EngineHost.RunFrames(2);
		// 2 + 4 = 6 is capped at 5/5.
		Assert.Equal("5/5", hud.currentStateText.text);

		// An open message blanks both texts; an open map blanks them too, and closing it brings
		// the text back.
		dungeon.message.setMessage("text");
		EngineHost.Frame();
		Assert.Equal("", hud.questText.text);
		Assert.Equal("", hud.currentStateText.text);
		dungeon.message.CloseMessage();
		dungeon.map.show = true;
		EngineHost.Frame();
		Assert.Equal("", hud.questText.text);
		dungeon.map.show = false;
		EngineHost.Frame();
		Assert.Equal("Kill 5 bats!", hud.questText.text);

		// collected on the board: the hud reads the file again within a second and hides it
		SaveQuest(1, Quest.TARGETTYPE.BAT, 5, 5, true);
		EngineHost.RunSeconds(1.1f);
		Assert.Equal("", hud.questText.text);
		Assert.Equal("", hud.currentStateText.text);
	}

	/// <summary>
	/// With open quests a dungeon timer shows the time to the next eight-hour slot as h : mm : ss.
	/// It hides under a message, the map and the loot window, and stays hidden once all three
	/// quests are collected.
	/// </summary>
	[Fact]
	public void QuestTimerCountsDownToTheNextSlotAndHidesUnderMessagesTheMapAndTheLootWindow()
	{
		Touch("quest_Intro");
		Touch("gotQuests");
		// Targets 1 to 3 by enum number, nothing counted, so each quest is still open.
		for (int n = 1; n <= 3; n++)
			SaveQuest(n, (Quest.TARGETTYPE)n, 5, 0, false);
		Dungeon dungeon = BuildDungeon();
		EngineHost.RunSeconds(1.1f);
		Text timer = dungeon.timer;
		Assert.True(timer.enabled);
		System.Text.RegularExpressions.Match shown = System.Text.RegularExpressions.Regex.Match(timer.text, @"^(\d) : (\d\d) : (\d\d)$");
		Assert.True(shown.Success, timer.text);
		// The shown text is turned into seconds: "6 : 14 : 05" gives 6 * 3600 + 14 * 60 + 5 =
		// 22445.
		int left = int.Parse(shown.Groups[1].Value) * 3600 + int.Parse(shown.Groups[2].Value) * 60 + int.Parse(shown.Groups[3].Value);
		// toSlot is the real time left until the next slot starts, compared against the shown
		// value.
		double toSlot = (SlotStart(DateTime.Now).AddHours(8) - DateTime.Now).TotalSeconds;
		// at a full minute the seconds show 0 without carrying the minute
		Assert.InRange(left, toSlot - 62, toSlot + 1);

		dungeon.message.setMessage("text");
		EngineHost.RunSeconds(0.3f);
		// Each cover hides the timer within 0.3 seconds, and it comes back 0.3 seconds after the
		// last one closes.
		Assert.False(timer.enabled);
		dungeon.message.CloseMessage();
		EngineHost.RunSeconds(0.3f);
		Assert.True(timer.enabled);
		dungeon.map.show = true;
		EngineHost.RunSeconds(0.3f);
		Assert.False(timer.enabled);
		dungeon.map.show = false;
		dungeon.loot.isOpen = true;
		EngineHost.RunSeconds(0.3f);
		Assert.False(timer.enabled);
		dungeon.loot.isOpen = false;
		EngineHost.RunSeconds(0.3f);
		Assert.True(timer.enabled);

		// all three collected: nothing left to refresh
		for (int n = 1; n <= 3; n++)
			SaveQuest(n, (Quest.TARGETTYPE)n, 5, 5, true);
		// 1.3 seconds let the timer see the rewritten files; with all three collected it stays
		// off.
		EngineHost.RunSeconds(1.3f);
		Assert.False(timer.enabled);
	}

	/// <summary>
	/// A level deed counts playerLevel up to its requirement of 10, saves its counter and pays 100
	/// gold once, also across sessions.
	/// </summary>
	[Fact]
	public void LevelDeedFollowsThePlayerLevelAndPaysOnce()
	{
		Deed deed = null;
		DeedsPanel(() => deed = LevelDeed());
		GlobalControll global = Global();
		global.playerLevel = 4;
		EngineHost.RunSeconds(0.1f);
		// Level 4 shows 4/10 and no collect button, and the counter is saved in Deed_Level.xml as
		// JSON, which JsonUtility reads back.
		Assert.Equal("4/10", deed.stateText.text);
		Assert.False(deed.collectButton.activeSelf);
		Assert.Equal(4, JsonUtility.FromJson<Deed.STATE>(File.ReadAllText(PathOf("Deed_Level.xml"))).counter);

		global.playerLevel = 12;
		EngineHost.RunSeconds(0.1f);
		// Level 12 passes 10: the text is capped at 10/10 and the collect button shows.
		Assert.Equal("10/10", deed.stateText.text);
		Assert.True(deed.collectButton.activeSelf);
		int gold = global.playerGold;
		deed.Collect();
		// Two Collect calls in a row pay the 100 gold only once.
		deed.Collect();
		EngineHost.RunSeconds(0.1f);
		Assert.Equal(gold + 100, global.playerGold);
		Assert.False(deed.collectButton.activeSelf);
		Assert.True(deed.collectedButton.activeSelf);

		NewSession();
		DeedsPanel(() => deed = LevelDeed());
		EngineHost.RunSeconds(0.1f);
		// In a new session the saved state shows collected, and another Collect pays nothing.
		Assert.True(deed.collectedButton.activeSelf);
		Assert.False(deed.collectButton.activeSelf);
		deed.Collect();
		EngineHost.RunSeconds(0.1f);
		Assert.Equal(gold + 100, Global().playerGold);
	}

	/// <summary>
	/// A stackable deed has three stacks, each with its own requirement, reward and reward image;
	/// each Collect fills one star and moves to the next stack, and the stars and current stack
	/// come back in a new session.
	/// </summary>
	[Fact]
	public void StackableDeedFillsOneStarPerCollectWithTheNextStacksReward()
	{
		Deed deed = null;
		DeedsPanel(() => deed = StackDeed());
		GlobalControll global = Global();
		global.playerLevel = 12;
		EngineHost.RunSeconds(0.1f);
		// At level 12 the first stack, level 5 for 50 gold, is done: 5/5 with the gold image.
		Assert.Equal("5/5", deed.stateText.text);
		Assert.Equal("Reach level 5", deed.requirementText.text);
		Assert.Equal("gold", deed.rewardImage.sprite.name);
		int gold = global.playerGold, gems = global.diamonds;
		deed.Collect();
		EngineHost.RunSeconds(0.1f);
		Assert.Equal(gold + 50, global.playerGold);
		// The first star is full and the deed moves to stack 1: 10/10, paying diamonds.
		Assert.Equal(new[] { "full", "empty", "empty" }, Stars(deed));
		Assert.Equal("10/10", deed.stateText.text);
		Assert.Equal("diamonds", deed.rewardImage.sprite.name);
		Assert.True(deed.collectButton.activeSelf);
		deed.Collect();
		EngineHost.RunSeconds(0.1f);
		// Stack 1 pays 5 diamonds and moves to stack 2, which level 12 has not reached: 12/20 and
		// no button.
		Assert.Equal(gems + 5, global.diamonds);
		Assert.Equal("12/20", deed.stateText.text);
		Assert.False(deed.collectButton.activeSelf);

		NewSession();
		DeedsPanel(() => deed = StackDeed());
		Global().playerLevel = 12;
		EngineHost.RunSeconds(0.1f);
		// The new session reads two full stars and the third stack's text and progress back.
		Assert.Equal(new[] { "full", "full", "empty" }, Stars(deed));
		Assert.Equal("Reach level 20", deed.requirementText.text);
		Assert.Equal("12/20", deed.stateText.text);
	}

	/// <summary>
	/// The deeds panel refuses to open while deedsLocked is set and shows a message; otherwise it
	/// opens and sets the flags around it.
	/// </summary>
	[Fact]
	public void DeedsPanelOpensUnlessLocked()
	{
		GlobalControll global = MakeGlobal();
		Message message = MakeMessage();
		// Scripts is inactive, so EnterDungeon only holds the field the manager sets.
		GameObject scripts = Go("Scripts");
		scripts.SetActive(false);
		DeedsManager manager = Add<DeedsManager>("DeedsManager");
		manager.message = message;
		manager.deedsGo = Go("Deeds");
		manager.optionsGo = Go("Options");
		manager.questsGo = Go("Quests");
		manager.dungeonsButtonsGo = Go("Dungeons");
		manager.shopGo = Go("Shop");
		manager.signInButtonsGo = Go("SignIn");
		manager.enterDungeon = Add<EnterDungeon>("EnterDungeon", null, scripts);
		manager.deedsGo.SetActive(false);
		EngineHost.Frame();

		global.deedsLocked = true;
		manager.OpenDeedsInPanel();
		// Locked: the panel stays closed and the message asks the player to follow the
		// instructions.
		Assert.False(manager.deedsGo.activeSelf);
		Assert.Equal("Please foloow the instructions!", message.messageText.text);

		global.deedsLocked = false;
		manager.OpenDeedsInPanel();
		EngineHost.RunSeconds(0.1f);
		// Unlocked: deeds open, quests and sign-in buttons close, EnterDungeon gets movePanel and
		// GlobalControll deedsActive.
		Assert.True(manager.deedsGo.activeSelf);
		Assert.False(manager.questsGo.activeSelf);
		Assert.False(manager.signInButtonsGo.activeSelf);
		Assert.True(manager.enterDungeon.movePanel);
		Assert.True(global.deedsActive);
	}

	/// <summary>
	/// The calendar pays only the active day, marks it in its signInDayN.xml and lastday.xml, and
	/// pays nothing twice in the same day; a login stamped a day earlier opens the next day.
	/// </summary>
	[Fact]
	public void SignInCalendarPaysEachDayOnceAcrossSessions()
	{
		// the sign-in guy saved today's login
		WriteSave("logInTime.xml", Stamp(DateTime.Now));
		// Calendar(3) builds three days that pay 10, 20 and 30 gold.
		SignInButtonsManager calendar = Calendar(3);
		EngineHost.RunSeconds(0.1f);
		GlobalControll global = Global();
		Assert.Equal(0, global.playerGold);
		Assert.True(calendar.buttons[0].state.active);
		Assert.False(calendar.buttons[1].state.active);

		// Day 2 is not active yet, so signing in to it pays nothing.
		calendar.SignIn(2);
		EngineHost.RunSeconds(0.1f);
		Assert.Equal(0, global.playerGold);
		calendar.SignIn(1);
		EngineHost.RunSeconds(0.1f);
		// Day 1 pays 10 and is saved as used and no longer collectable, with lastday.xml holding
		// "1".
		Assert.Equal(10, global.playerGold);
		Assert.True(calendar.buttons[0].checkArrow.enabled);
		Assert.Equal("1", File.ReadAllText(PathOf("lastday.xml")));
		SignInButton.STATE day1 = JsonUtility.FromJson<SignInButton.STATE>(File.ReadAllText(PathOf("signInDay1.xml")));
		Assert.True(day1.used);
		Assert.False(day1.collect);

		// the same day again: nothing pays twice, day 2 still waits
		NewSession();
		// Same day, new session: day 1 stays checked, gold stays 10 and day 2 stays inactive.
		calendar = Calendar(3);
		EngineHost.RunSeconds(0.2f);
		Assert.Equal(10, Global().playerGold);
		Assert.True(calendar.buttons[0].checkArrow.enabled);
		Assert.False(calendar.buttons[1].state.active);

		// the next day opens day 2
		NewSession();
		// A login stamped yesterday makes this session the next day, so day 2 opens and pays 20:
		// 10 + 20 = 30.
		WriteSave("logInTime.xml", Stamp(DateTime.Now.AddDays(-1)));
		calendar = Calendar(3);
		EngineHost.RunSeconds(0.1f);
		Assert.True(calendar.buttons[1].state.active);
		calendar.SignIn(2);
		EngineHost.RunSeconds(0.1f);
		Assert.Equal(30, Global().playerGold);
		Assert.Equal("2", File.ReadAllText(PathOf("lastday.xml")));
	}

	[Fact]
	public void SignInCalendarStartsOverAfterDay30()
	{
		// All 30 days are saved as used and active, lastday.xml holds 30 and the login was
		// yesterday.
		for (int d = 1; d <= 30; d++)
			File.WriteAllText(PathOf("signInDay" + d + ".xml"), JsonUtility.ToJson(new SignInButton.STATE { day = d, amount = 10 * d, used = true, active = true, collect = false }));
		File.WriteAllText(PathOf("lastday.xml"), "30");
		WriteSave("logInTime.xml", Stamp(DateTime.Now.AddDays(-1)));
		SignInButtonsManager calendar = Calendar(30);
		EngineHost.RunSeconds(0.1f);
		// The next day after day 30 is day 1 again: lastDay 1, day 1 active and day 2 reset to
		// unused.
		Assert.Equal(1, calendar.lastDay);
		Assert.True(calendar.buttons[0].state.active);
		Assert.False(calendar.buttons[1].state.used);
		calendar.SignIn(1);
		EngineHost.RunSeconds(0.1f);
		Assert.Equal(10, Global().playerGold);

		// the sign-in guy saved today's login; the new month's days stay as they are
		WriteSave("logInTime.xml", Stamp(DateTime.Now));
		// With today's login the new session pays nothing more, and only day 1 is checked.
		NewSession();
		calendar = Calendar(30);
		EngineHost.RunSeconds(0.1f);
		Assert.Equal(10, Global().playerGold);
		Assert.True(calendar.buttons[0].checkArrow.enabled);
		Assert.False(calendar.buttons[1].checkArrow.enabled);
		Assert.False(calendar.buttons[1].state.active);
	}

	/// <summary>
	/// UpdateTimes raises the login streak when the last login was yesterday and sets it back to 1
	/// after any gap.
	/// </summary>
	[Fact]
	public void LoginStreakGrowsOnTheNextDayAndStartsOverAfterAGap()
	{
		WriteSave("logInTime.xml", Stamp(DateTime.Now.AddDays(-1)));
		WriteSave("dayCounter", 3);
		UpdateTimes times = Times();
		EngineHost.RunSeconds(2.5f);
		Assert.True(times.nextDay);
		// A login yesterday with a streak of 3 gives nextDay and 4 after 2.5 seconds.
		Assert.Equal(4, times.daysCounter);

		NewSession();
		WriteSave("logInTime.xml", Stamp(DateTime.Now.AddDays(-2)));
		times = Times();
		EngineHost.RunSeconds(0.1f);
		Assert.False(times.nextDay);
		// Two days ago breaks the streak: the counter is 1, also in the dayCounter file.
		Assert.Equal(1, times.daysCounter);
		Assert.Equal(1, ReadSave<int>("dayCounter"));

		// a month and a day ago is no yesterday
		NewSession();
		// A month and a day ago has yesterday's day of the month but not its month, so it counts
		// as a gap.
		WriteSave("logInTime.xml", Stamp(DateTime.Now.AddMonths(-1).AddDays(-1)));
		WriteSave("dayCounter", 3);
		times = Times();
		EngineHost.RunSeconds(0.1f);
		Assert.False(times.nextDay);
		Assert.Equal(1, times.daysCounter);
	}

	/// <summary>
	/// The sign-in guy spins once per day and pays the reward row for the streak, times
	/// playerLevel; a second visit the same day only says to come back tomorrow.
	/// </summary>
	[Fact]
	public void SignInGuyPaysTheStreaksRowTimesTheLevelOncePerDay()
	{
		Touch("signInGuy");
		// rewardDay is yesterday so a spin is allowed; a login yesterday with dayCounter 2 makes a
		// streak of 3.
		WriteSave("rewardDay", DateTime.Now.Date.AddDays(-1));
		WriteSave("logInTime.xml", Stamp(DateTime.Now.AddDays(-1)));
		WriteSave("dayCounter", 2);
		Town town = BuildTown();
		GlobalControll global = Global();
		int gold = global.playerGold;
		Visit(town);
		// Row 3 of BuildTown's table is 20 gold, times playerLevel 4 = 80.
		Assert.Equal(gold + 20 * 4, global.playerGold);
		Assert.Contains(town.lines, l => l.StartsWith("\"Oh, 3 days in a row!"));
		Assert.Contains("\"You win 80 gold!\"", town.lines);
		Assert.True(town.spun);
		Assert.Equal("+80", town.storyTeller.signInGuy.treasureText.text.text);
		// rewardDay moves to today and dayCounter to 3.
		Assert.Equal(DateTime.Now.Date, ReadSave<DateTime>("rewardDay"));
		Assert.Equal(3, ReadSave<int>("dayCounter"));

		// again the same day: no spin
		Visit(town);
		Assert.Equal(gold + 80, global.playerGold);
		// The last line tells the player the wheel was already spun today.
		Assert.Equal("\"You already spun the wheel today. Come back tomorrow!\"", town.lines.Last());
	}

	/// <summary>
	/// After a missed day the streak starts over and row 0 pays; with no signInGuy file the first
	/// visit pays 50 gold and writes the file, rewardDay and today's login.
	/// </summary>
	[Fact]
	public void SignInGuyPaysTheFirstRowAfterAMissedDayAndFiftyGoldAtTheFirstVisit()
	{
		WriteSave("rewardDay", DateTime.Now.Date.AddDays(-3));
		WriteSave("logInTime.xml", Stamp(DateTime.Now.AddDays(-3)));
		WriteSave("dayCounter", 4);
		Touch("signInGuy");
		Town town = BuildTown();
		int gems = Global().diamonds;
		Visit(town);
		Assert.Contains("\"You missed a day! Your streak starts over.\"", town.lines);
		// Row 0 is 3 gems, times level 4 = 12, and dayCounter is saved as 0.
		Assert.Equal(gems + 3 * 4, Global().diamonds);
		Assert.Equal(0, ReadSave<int>("dayCounter"));

		NewSession();
		// Removing signInGuy makes this visit count as the first one.
		File.Delete(PathOf("signInGuy"));
		town = BuildTown();
		int gold = Global().playerGold;
		Visit(town);
		Assert.Equal(gold + 50, Global().playerGold);
		Assert.True(town.spun);
		Assert.True(Saved("signInGuy"));
		Assert.Equal(DateTime.Now.Date, ReadSave<DateTime>("rewardDay"));
		Assert.Equal(DateTime.Now.Day, ReadSave<UpdateTimes.LASTTIMEUPDATE>("logInTime.xml").day);
	}

	void NewSession()
	{
		// Both hosts are reset, then the data path is pointed at SaveDir again so the saved files
		// stay readable.
		EngineHost.Reset();
		ServicesHost.Reset();
		EngineHost.PersistentDataPath = SaveDir;
	}

	static GlobalControll Global()
	{
		// Found by tag, so after NewSession this returns the newly loaded scene's object.
		return GameObject.FindGameObjectWithTag("GlobalControll").GetComponent<GlobalControll>();
	}

	static int Money(GlobalControll global, Quest quest)
	{
		return quest.rewardType == Quest.REWARDTYPE.Gold ? global.playerGold : global.diamonds;
	}

	// the run counter HandleQuest moves into a slot of that target
	static ref int Counter(GlobalControll g, Quest.TARGETTYPE target)
	{
		// Returns a reference to the GlobalControll run counter for a target, so callers can
		// assign through it; any target not listed falls to the skeleton counter.
		switch (target) {
			case Quest.TARGETTYPE.MONSTER: return ref g.inGameKilledEnemys;
			case Quest.TARGETTYPE.SLIME: return ref g.inGameSlimeKilled;
			case Quest.TARGETTYPE.ZOMBIE: return ref g.inGameZombieKilled;
			case Quest.TARGETTYPE.BAT: return ref g.inGameBatKilled;
			case Quest.TARGETTYPE.TREASURE: return ref g.inGameTreasureChestCollectet;
			case Quest.TARGETTYPE.GOLDCOIN: return ref g.inGameGoldCollectet;
			case Quest.TARGETTYPE.POTION: return ref g.inGamePotionCollected;
			case Quest.TARGETTYPE.KEY: return ref g.inGameKeysColledcted;
			case Quest.TARGETTYPE.SPIDER: return ref g.inGameSpiderKilled;
			case Quest.TARGETTYPE.KLICKER: return ref g.inGameKlickerKilled;
			default: return ref g.inGameSkelettKilled;
		}
	}

	static DateTime SlotStart(DateTime time)
	{
		// Integer division rounds the hour down to 0, 8 or 16: 13:45 gives 13 / 8 * 8 = 8, so 8:00
		// that day.
		return time.Date.AddHours(time.Hour / 8 * 8);
	}

	void SaveQuest(int n, Quest.TARGETTYPE target, int amount, int counter, bool collected)
	{
		// A gold kill quest worth 40 for today; collected also sets questDone and paid.
		WriteSave("Quest_" + n + ".xml", new Quest.STATE {
			questType = Quest.QUESTTYPE.KILL, targetType = target, rewardType = Quest.REWARDTYPE.Gold, reward = 40,
			requirementAmount = amount, counter = counter, questDone = collected, collected = collected, paid = collected,
			lastDay = DateTime.Now.Day
		});
	}

	class Dungeon
	{
		/// <summary>
		/// The three HUD entries, index 0 for Quest_1.
		/// </summary>
		public UIQuestText[] hud = new UIQuestText[3];
		public Text timer;
		public Message message;
		public MapHandler map;
		public LootWindow loot;
	}

	// a dungeon's quest hud (found by name, as in the scenes), its timer, and what hides them
	static Dungeon BuildDungeon()
	{
		Dungeon d = new Dungeon();
		EngineHost.RegisterScene("Dungeon_1", () => {
			MakeCamera();
			MakeGlobal();
			MakeLanguage();
			d.message = MakeMessage();
			Player player = Add<Player>("Player", "Player");
			// The player is disabled with 100 health, so it only holds state for the scripts that
			// read it.
			player.enabled = false;
			player.health = 100;
			d.map = Add<MapHandler>("Map", "Map");
			d.map.mapGo = Go("MapPanel", null, d.map.gameObject);
			d.map.mapObjects = Go("MapObjects", null, d.map.gameObject);
			d.loot = Add<LootWindow>("LootWindow", "LootWindow");
			// The loot window is disabled; the timer test sets isOpen by hand.
			d.loot.enabled = false;
			for (int n = 0; n < 3; n++) {
				d.hud[n] = Add<UIQuestText>("Quest_" + (n + 1));
				d.hud[n].state = new Quest.STATE();
				d.hud[n].questText = Go("Text", null, d.hud[n].gameObject).AddComponent<Text>();
				d.hud[n].currentStateText = Go("State", null, d.hud[n].gameObject).AddComponent<Text>();
			}
			d.timer = Go("QuestTimer").AddComponent<Text>();
			// The timer script sits on the same object as its Text.
			d.timer.gameObject.AddComponent<InGameQuestTimer>();
		});
		EngineHost.LoadScene("Dungeon_1");
		return d;
	}

	static string[] Stars(Deed deed)
	{
		return new[] { deed.star_1.sprite.name, deed.star_2.sprite.name, deed.star_3.sprite.name };
	}

	// the town's deeds panel with the deeds the builder adds
	static void DeedsPanel(Action deeds)
	{
		EngineHost.RegisterScene("NewMain", () => {
			MakeCamera();
			MakeGlobal();
			MakePool();
			// deeds runs inside the builder, so its objects belong to the loaded scene, next to
			// the pool that shows the reward effects.
			deeds();
		});
		EngineHost.LoadScene("NewMain");
	}

	static Deed MakeDeed(string name)
	{
		Deed deed = Add<Deed>(name);
		deed.state = new Deed.STATE();
		deed.requirementText = Go("Requirement", null, deed.gameObject).AddComponent<Text>();
		deed.rewardText = Go("Reward", null, deed.gameObject).AddComponent<Text>();
		deed.stateText = Go("State", null, deed.gameObject).AddComponent<Text>();
		deed.maskImage = Go("Mask", null, deed.gameObject).AddComponent<Image>();
		deed.maskImage.rectTransform.sizeDelta = new Vector2(200, 20);
		deed.rewardImage = Go("RewardImage", null, deed.gameObject).AddComponent<Image>();
		deed.star_1 = Go("Star1", null, deed.gameObject).AddComponent<Image>();
		deed.star_2 = Go("Star2", null, deed.gameObject).AddComponent<Image>();
		deed.star_3 = Go("Star3", null, deed.gameObject).AddComponent<Image>();
		deed.emptyStar = new Sprite("empty");
		deed.fullStar = new Sprite("full");
		deed.goldSprite = new Sprite("gold");
		deed.diamondsSprite = new Sprite("diamonds");
		deed.coinSound = new AudioClip("coin", 0.5f);
		deed.diamondClip = new AudioClip("gem", 0.5f);
		deed.collectButton = Go("Collect", null, deed.gameObject);
		deed.collectedButton = Go("Collected", null, deed.gameObject);
		return deed;
	}

	// reach level 10 for 100 gold
	static Deed LevelDeed()
	{
		Deed deed = MakeDeed("Deed_Level");
		// levelUp makes the deed count playerLevel.
		deed.levelUp = true;
		deed.requirementAmount = 10;
		deed.reward = 100;
		return deed;
	}

	// a level deed with three stars: 5, 10 and 20 levels
	static Deed StackDeed()
	{
		Deed deed = MakeDeed("Deed_Stars");
		deed.levelUp = true;
		deed.stackable = true;
		// Stack 0 pays gold, stacks 1 and 2 diamonds, which the reward image follows.
		deed.stack_0 = new Deed.STACK { text = "Reach level 5", requirement = 5, reward = 50, type = Deed.STACK.TYPE.gold };
		deed.stack_1 = new Deed.STACK { text = "Reach level 10", requirement = 10, reward = 5, type = Deed.STACK.TYPE.diamonds };
		deed.stack_2 = new Deed.STACK { text = "Reach level 20", requirement = 20, reward = 10, type = Deed.STACK.TYPE.diamonds };
		return deed;
	}

	// the town's 30-day calendar (days pay 10 gold per day number) and the times it reads
	static SignInButtonsManager Calendar(int days)
	{
		SignInButtonsManager manager = null;
		EngineHost.RegisterScene("NewMain", () => {
			MakeCamera();
			MakeGlobal();
			MakePool();
			manager = Add<SignInButtonsManager>("SignInButtonsManager");
			manager.updateTimes = MakeUpdateTimes(600, "Food", "FoodCount");
			manager.signInButtonsGo = Go("SignInButtons");
			manager.buttons = new SignInButton[days];
			for (int d = 1; d <= days; d++) {
				SignInButton b = Add<SignInButton>("Day" + d, null, manager.signInButtonsGo);
				// Day d pays 10 × d gold.
				b.state = new SignInButton.STATE { day = d, amount = 10 * d };
				b.amountText = Go("Amount", null, b.gameObject).AddComponent<Text>();
				b.dayText = Go("DayText", null, b.gameObject).AddComponent<Text>();
				b.image = Go("Image", null, b.gameObject).AddComponent<Image>();
				b.bg_1 = Go("Bg1", null, b.gameObject).AddComponent<Image>();
				b.bg_2 = Go("Bg2", null, b.gameObject).AddComponent<Image>();
				b.checkArrow = Go("Check", null, b.gameObject).AddComponent<Image>();
				b.goldSprite = new Sprite("gold");
				b.diamondsSprite = new Sprite("diamonds");
				b.coinSound = new AudioClip("coin", 0.5f);
				b.diamondClip = new AudioClip("gem", 0.5f);
				manager.buttons[d - 1] = b;
			}
			manager.signInButtonsGo.SetActive(false);
		});
		EngineHost.LoadScene("NewMain");
		return manager;
	}

	static UpdateTimes Times()
	{
		UpdateTimes times = null;
		EngineHost.RegisterScene("NewMain", () => times = MakeUpdateTimes(600, "Food", "FoodCount"));
		EngineHost.LoadScene("NewMain");
		return times;
	}

	class Town
	{
		public StoryTeller storyTeller;
		public Message message;
		/// <summary>
		/// lines collects each message text in order, skipping a text equal to the one before it.
		/// </summary>
		public System.Collections.Generic.List<string> lines = new System.Collections.Generic.List<string>();
		/// <summary>
		/// spun records whether the Spinn flag was set at any step of the visit.
		/// </summary>
		public bool spun;
	}

	// a click on the sign-in guy, then taps on each line until he is done
	static void Visit(Town town)
	{
		StoryTeller st = town.storyTeller;
		// mouseOverSignInGuy is true only for the first click, which starts the visit.
		st.mouseOverSignInGuy = true;
		EngineHost.ClickWorld(Vector2.zero);
		st.mouseOverSignInGuy = false;
		// The loop runs while the intro timer is nonzero or a message is open, at most 900 steps.
		// It taps once a message has shown over 0.6 seconds, otherwise steps a frame.
		for (int i = 0; i < 30 * 30 && (st.signInGuyIntro != 0f || town.message.show); i++) {
			if (town.message.show && town.message.timer > 0.6f)
				EngineHost.ClickWorld(Vector2.zero);
			else
				EngineHost.Frame();
			if (town.message.show && (town.lines.Count == 0 || town.lines.Last() != town.message.messageText.text))
				town.lines.Add(town.message.messageText.text);
			town.spun |= st.signInGuy.animator.GetBool("Spinn");
		}
	}

	// the town with the sign-in guy, past the quest and bank intros; his reward table has rows for streaks 0 to 4
	Town BuildTown()
	{
		Town town = new Town();
		EngineHost.RegisterScene("NewMain", () => {
			MakeCamera();
			// playerLevel 4 is the multiplier in the sign-in guy's rewards.
			MakeGlobal().playerLevel = 4;
			MakeLanguage();
			town.message = MakeMessage();
			GameObject scripts = Go("Scripts");
			// Objects under the inactive Scripts parent do not update; StoryTeller only needs them
			// as fields.
			scripts.SetActive(false);
			StoryTeller st = Add<StoryTeller>("StoryTeller", "StoryTeller");
			town.storyTeller = st;
			st.updateTimes = MakeUpdateTimes(600, "Food", "FoodCount");
			st.message = town.message;
			st.fastTravel = Add<FastTravel>("FastTravel", null, scripts);
			FastTravel travel = st.fastTravel;
			travel.arenaGo = Go("Arena"); travel.dungeonGo = Go("Dungeon"); travel.OldManGo = Go("OldMan");
			travel.priestGo = Go("Priest"); travel.bestGo = Go("Best"); travel.fatherGo = Go("Father");
			travel.bankGo = Go("Bank"); travel.smithGo = Go("Smith");
			travel.pedoGo = Go("Pedo");
			Add<ParticleSystem>("PedoParticles", null, travel.pedoGo);
			st.characterWindow = Add<CharacterWindow>("CharacterWindow", null, scripts);
			st.characterWindow.skillsShopGo = Go("SkillsShop");
			st.characterWindow.potionsGo = Go("Potions");
			st.characterWindow.levelUpGo = Go("LevelUp");
			st.characterWindow.goldGo = Go("Gold");
			st.handleMenus = Add<HandleMenus>("HandleMenus", null, scripts);
			st.mainPotions = Add<MainPotions>("MainPotions", null, scripts);
			st.playerMenu = Add<PlayerMenuMovement>("PlayerMenu", null, scripts);
			st.spawnPos = Go("Spawn").transform;
			st.MainQuestText = Go("MainQuest").AddComponent<Text>();
			st.MainQuestReqText = Go("MainQuestReq").AddComponent<Text>();
			st.blackBars = Go("BlackBars"); st.skillsGo = Go("Skills"); st.exitArrow = Go("ExitArrow");
			st.characterButton = Go("CharacterButton"); st.potionsArrow = Go("PotionsArrow");
			st.potionsShopArrow = Go("PotionsShopArrow"); st.charStatsArrow = Go("CharStatsArrow");
			st.levelUpArrow = Go("LevelUpArrow"); st.foodPanel = Go("FoodPanel"); st.exchangeGo = Go("Exchange");
			st.IAPGo = Go("IAP"); st.shopExit = Go("ShopExit"); st.addFoodButton = Go("AddFood");
			st.swampTimerGO = Go("SwampTimer");
			st.swampTimerGO.SetActive(false);
			// Reward rows by streak 0 to 4.
			st.signInGuyReward = new[] {
				new StoryTeller.SignInGuyReward { type = StoryTeller.SignInGuyReward.TYPE.gems, amount = 3 },
				new StoryTeller.SignInGuyReward { type = StoryTeller.SignInGuyReward.TYPE.gold, amount = 5 },
				new StoryTeller.SignInGuyReward { type = StoryTeller.SignInGuyReward.TYPE.gold, amount = 10 },
				new StoryTeller.SignInGuyReward { type = StoryTeller.SignInGuyReward.TYPE.gold, amount = 20 },
				new StoryTeller.SignInGuyReward { type = StoryTeller.SignInGuyReward.TYPE.gems, amount = 2 }
			};
			SignInGuy guy = Add<SignInGuy>("SignInGuy");
			st.signInGuy = guy;
			guy.animator = guy.gameObject.AddComponent<Animator>();
			guy.treasureTextGO = Go("TreasureText", null, guy.gameObject);
			guy.treasureText = guy.treasureTextGO.AddComponent<DamageText>();
			guy.treasureText.text = guy.treasureTextGO.AddComponent<Text>();
			guy.gold = Go("GoldPrefab", null, scripts);
			guy.diamonds = Go("GemPrefab", null, scripts);
			guy.spawnPos = guy.transform;
			guy.spinningSound = new AudioClip("spin", 1f);
			guy.goldSound = new AudioClip("gold", 0.5f);
			guy.diamondsSound = new AudioClip("gems", 0.5f);
		});
		// The intro flags are written after registering but before loading, so StoryTeller starts
		// past those intros.
		Touch("quest_Intro");
		Touch("BankGuy");
		EngineHost.LoadScene("NewMain");
		return town;
	}

	// three collected quests rolled at that slot, and the slot as UpdateTimes saves it
	void SaveCollectedQuests(DateTime slot)
	{
		Quest.TARGETTYPE[] targets = { Quest.TARGETTYPE.BAT, Quest.TARGETTYPE.SLIME, Quest.TARGETTYPE.ZOMBIE };
		for (int n = 0; n < 3; n++)
			WriteSave("Quest_" + (n + 1) + ".xml", new Quest.STATE {
				questType = Quest.QUESTTYPE.KILL, targetType = targets[n], rewardType = Quest.REWARDTYPE.Gold,
				reward = 40, requirementAmount = 3, counter = 3, questDone = true, collected = true, paid = true,
				lastDay = slot.Day
			});
		// questTime.xml gets the slot's start stamp, as UpdateTimes saves it.
		WriteSave("questTime.xml", Stamp(slot));
	}

	static UpdateTimes.LASTTIMEUPDATE Stamp(DateTime t)
	{
		return new UpdateTimes.LASTTIMEUPDATE { year = t.Year, month = t.Month, day = t.Day, hours = t.Hour, minutes = t.Minute, seconds = t.Second };
	}

	// the pooled coin and gem effects of the town
	static void MakePool()
	{
		PoolObjectsIndex pool = Add<PoolObjectsIndex>("PoolObjectsIndex", "PoolObjectsIndex");
		// Three coins and three gems, which caps the effect count checked in the board test.
		pool.coins = new PoolObject[3];
		pool.gems = new PoolObject[3];
		for (int i = 0; i < 3; i++) {
			pool.coins[i] = Add<PoolObject>("Coin", null, pool.gameObject);
			pool.coins[i].child = Go("CoinSprite", null, pool.coins[i].gameObject);
			pool.coins[i].duration = 1f;
			pool.gems[i] = Add<PoolObject>("Gem", null, pool.gameObject);
			pool.gems[i].child = Go("GemSprite", null, pool.gems[i].gameObject);
			pool.gems[i].duration = 1f;
		}
	}

	// the town's quest board: three slots linked through q_1 and q_2, named as StoryTeller reads their files
	static Quest[] Board()
	{
		Quest[] slots = new Quest[3];
		EngineHost.RegisterScene("NewMain", () => {
			MakeCamera();
			MakeGlobal().playerLevel = 4;
			MakeLanguage();
			MakeMessage();
			MakePool();
			UpdateTimes times = MakeUpdateTimes(600, "Food", "FoodCount");
			GameObject hud = Go("QuestHud");
			hud.SetActive(false);
			for (int n = 0; n < 3; n++) {
				Quest s = Add<Quest>("Quest_" + (n + 1));
				s.questScreen = true;
				s.updateTimes = times;
				s.state = new Quest.STATE();
				s.questText = Go("QuestText", null, s.gameObject).AddComponent<Text>();
				s.currentStateText = Go("StateText", null, s.gameObject).AddComponent<Text>();
				s.rewardText = Go("RewardText", null, s.gameObject).AddComponent<Text>();
				s.rewardImage = Go("RewardImage", null, s.gameObject).AddComponent<Image>();
				s.doneImage = Go("DoneImage", null, s.gameObject).AddComponent<Image>();
				s.collectButton = Go("Collect", null, s.gameObject);
				s.goldSprite = new Sprite("gold");
				s.diamondsSprite = new Sprite("diamonds");
				s.coinSound = new AudioClip("coin", 0.5f);
				s.diamondClip = new AudioClip("gem", 0.5f);
				// Each slot has a UIQuestText of the same name under the inactive QuestHud.
				s.uiQuest = Add<UIQuestText>("Quest_" + (n + 1), null, hud);
				slots[n] = s;
			}
			for (int n = 0; n < 3; n++) {
				// Each slot links to the other two: slot 0 to 1 and 2, slot 1 to 2 and 0, slot 2
				// to 0 and 1.
				slots[n].q_1 = slots[(n + 1) % 3];
				slots[n].q_2 = slots[(n + 2) % 3];
			}
		});
		EngineHost.LoadScene("NewMain");
		return slots;
	}
}
