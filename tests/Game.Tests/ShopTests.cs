/*
 * Drives the game's gem shop, gem exchange, smith upgrades and Google Play features through the
 * engine host, and checks the amounts, messages and save files they produce. Each test builds its
 * scene with helper factories, then steps the host by frames or seconds so start-up and timed
 * refreshes run, then calls button handlers directly. Sign-in and payment outcomes are chosen
 * through static switches on PlayGamesPlatform and UnityPurchasing before the calls that depend on
 * them. Saved state is checked with the save helpers and, after EngineHost.Reset, by rebuilding
 * components that read it back.
 */
using System.IO;
using System.Linq;
using System.Reflection;
using CompleteProject;
using GooglePlayGames;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

public class ShopTests : LoggedTest
{
	/// <summary>
	/// xUnit creates a new instance for every test, so this runs before each one; SetValue with a
	/// null target writes the static field itself.
	/// </summary>
	public ShopTests()
	{
		// Purchaser keeps its store controller in a static: each test starts with the store not set up yet.
		foreach (string field in new[] { "m_StoreController", "m_StoreExtensionProvider" })
			typeof(Purchaser).GetField(field, BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
	}

	[Fact]
	public void GemShopShowsItsPacksAndAnUnpaidPurchaseAddsNoGems()
	{
		MakeCamera();
		GlobalControll global = MakeGlobal();
		MakeLanguage();
		Message message = MakeMessage();
		// With authentication failing, the start-up sign-in of InitGooglePlay leaves the player
		// signed out, which the first BuyConsumable call below depends on.
		PlayGamesPlatform.HostAuthenticateFails = true;
		InitGooglePlay google = Add<InitGooglePlay>("InitGooglePlay", "InitGooglePlay");
		BuyDiamondsInGame shopButton = Add<BuyDiamondsInGame>("BuyDiamonds");
		shopButton.shopGo = Go("ShopPanel");
		Purchaser shop = MakePurchaser();
		// 0.6 seconds lets the shop and sign-in start-up run; the panel stays hidden until
		// OpenShop.
		EngineHost.RunSeconds(0.6f);
		Assert.False(shopButton.shopGo.activeSelf);

		shopButton.OpenShop();
		EngineHost.RunSeconds(0.2f);
		Assert.True(shopButton.shopGo.activeSelf);
		// The price label comes from the store's product data, while the amount labels come from
		// the gems_N_amount values set in MakePurchaser, such as 100 for pack 1.
		Assert.Equal("$0.99", shop.product_1_text.text);
		Assert.Equal("100", shop.product_1_amount_text.text);
		Assert.Equal("+20.0%", shop.product_2_off_text.text);
		Assert.Equal("+50.0%", shop.product_3_off_text.text);
		Assert.Equal("+100.0%", shop.product_4_off_text.text);

		// not signed in to Google Play: no purchase starts
		shop.BuyConsumable(shop.gems_1.definition.id);
		Assert.Equal("Please sign in with Google Play first.", message.messageText.text);
		message.CloseMessage();

		// signed in, the store answers unpaid
		PlayGamesPlatform.HostAuthenticateFails = false;
		google.SignIn();
		EngineHost.Frame();
		Assert.True(Social.localUser.authenticated);
		shop.BuyConsumable(shop.gems_1.definition.id);
		EngineHost.Frame();
		// TestPays is still off, so the purchase ends unpaid: no gems, no saved firstPurchase flag
		// and no thank-you message.
		Assert.Equal(0, global.diamonds);
		Assert.False(Saved("firstPurchase"));
		Assert.False(message.show);

		shopButton.ExitShop();
		EngineHost.RunSeconds(0.2f);
		Assert.False(shopButton.shopGo.activeSelf);
	}

	[Fact]
	public void PaidPurchaseDoublesOnlyTheFirstPack()
	{
		MakeCamera();
		GlobalControll global = MakeGlobal();
		MakeLanguage();
		Message message = MakeMessage();
		Add<InitGooglePlay>("InitGooglePlay", "InitGooglePlay");
		Purchaser shop = MakePurchaser();
		EngineHost.RunFrames(2);
		// From here on the store pays, and each BuyConsumable settles before the asserts that
		// follow it, without the host being stepped.
		UnityPurchasing.TestPays = true;

		shop.BuyConsumable(shop.gems_2.definition.id);
		// First purchase: pack 2 holds 600, which is doubled to 1200, and the firstPurchase flag
		// is saved.
		Assert.Equal(1200, global.diamonds);
		Assert.True(Saved("firstPurchase"));
		Assert.Equal("Thank you! You receive 600 gems, doubled for your first purchase!", message.messageText.text);

		shop.BuyConsumable(shop.gems_1.definition.id);
		// No bonus after the first purchase: 1200 + 100 = 1300.
		Assert.Equal(1300, global.diamonds);
		Assert.Equal("Thank you! You receive 100 gems.", message.messageText.text);

		shop.BuyConsumable(shop.promoGems_4.definition.id);
		// The promo pack adds its 4000 as is: 1300 + 4000 = 5300.
		Assert.Equal(5300, global.diamonds);
		Assert.Equal("Thank you for the special offer! 4000 gems are yours.", message.messageText.text);
		// diamonds.xml is checked only after a frame, by which point it must hold the same 5300 as
		// memory.
		EngineHost.Frame();
		Assert.Equal(5300, ReadSave<int>("diamonds.xml"));
	}

	[Fact]
	public void ExchangeTradesDiamondsForGoldInSteps()
	{
		MakeCamera();
		GlobalControll global = MakeGlobal();
		MakeLanguage();
		Message message = MakeMessage();
		global.diamonds = 120;
		global.playerGold = 10;
		Exchange exchange = Add<Exchange>("Exchange");
		exchange.message = message;
		exchange.click = new AudioClip("click", 0.2f);
		exchange.gold = new AudioClip("gold", 0.5f);
		exchange.diamondsText = Go("Diamonds", null, exchange.gameObject).AddComponent<Text>();
		exchange.goldText = Go("Gold", null, exchange.gameObject).AddComponent<Text>();
		exchange.firstBuyInfoGo = Go("FirstBuyInfo");
		exchange.exchangeGo = Go("ExchangePanel");
		exchange.pos1 = new Vector3(0f, -2f, 0f);
		// Six steps give a diamond price and the gold it buys; the exchange starts at step 0,
		// which shows as 50 and 250.
		int[] diamonds = { 50, 100, 200, 500, 1000, 2000 };
		int[] gold = { 250, 550, 1200, 3250, 7000, 15000 };
		exchange.steps = new Exchange.STEPS[6];
		for (int i = 0; i < 6; i++)
			exchange.steps[i] = new Exchange.STEPS { diamonds = diamonds[i], gold = gold[i] };
		EngineHost.RunSeconds(0.2f);
		Assert.Equal("50", exchange.diamondsText.text);
		Assert.Equal("250", exchange.goldText.text);

		// Add, Add, Sub moves the step 0 → 1 → 2 → 1, so after the refresh the labels show step 1:
		// 100 diamonds and 550 gold.
		exchange.Add();
		exchange.Add();
		exchange.Sub();
		EngineHost.RunSeconds(0.2f);
		Assert.Equal("100", exchange.diamondsText.text);
		Assert.Equal("550", exchange.goldText.text);

		// Change pays step 1: 120 - 100 = 20 diamonds and 10 + 550 = 560 gold, and the chosen step
		// stays at 1.
		exchange.Change();
		Assert.Equal(20, global.diamonds);
		Assert.Equal(560, global.playerGold);
		Assert.Equal(1, exchange.currentStep);

		// 20 diamonds don't pay the first step
		exchange.Change();
		Assert.Equal(20, global.diamonds);
		Assert.Equal("\"You don't have enough gems for that.\"", message.messageText.text);

		// after the first purchase the first-buy info goes and the exchange moves up
		Assert.True(exchange.firstBuyInfoGo);
		Touch("firstPurchase");
		EngineHost.RunSeconds(0.2f);
		Assert.False(exchange.firstBuyInfoGo);
		Assert.Equal(exchange.pos1, exchange.exchangeGo.transform.localPosition);
	}

	[Fact]
	public void SmithsFreeFirstUpgradeIsKeptAndLaterOnesCostGold()
	{
		// Story step 82 is one below the step at which the smith starts upgrading.
		UpgradeSword smith = MakeSmith(82);
		Smith smithGuy = Add<Smith>("Smith");
		smithGuy.storyTeller = smith.storyTeller;
		smithGuy.animator = smithGuy.gameObject.AddComponent<Animator>();
		smithGuy.glowingSword = Go("GlowingSword", null, smithGuy.gameObject).AddComponent<SpriteRenderer>();
		// The smith stays idle with the sword dark until the story's smithActive flag is set; the
		// next frame switches both.
		EngineHost.Frame();
		Assert.True(smithGuy.animator.GetBool("Idle"));
		Assert.False(smithGuy.glowingSword.enabled);
		smith.storyTeller.smithActive = true;
		EngineHost.Frame();
		Assert.False(smithGuy.animator.GetBool("Idle"));
		Assert.True(smithGuy.glowingSword.enabled);

		// before story step 83 the smith doesn't upgrade
		smith.UpgradeAgility();
		Assert.Equal(0, smith.globalControll.WeaponAgility);
		Assert.False(Saved("firstUpgrade"));

		smith.storyTeller.storyStep = 83;
		// At step 83 the first agility upgrade costs nothing and saves firstUpgrade; the price
		// shown afterwards is 500.
		smith.UpgradeAgility();
		Assert.Equal(1, smith.globalControll.WeaponAgility);
		Assert.True(Saved("firstUpgrade"));
		EngineHost.RunSeconds(0.2f);
		Assert.Equal("500", smith.agilityText.text);

		// a restart keeps the free upgrade
		EngineHost.Reset();
		smith = MakeSmith(83);
		Assert.Equal(1, smith.globalControll.WeaponAgility);

		smith.globalControll.playerGold = 600;
		// The first strength upgrade costs 500 gold (600 to 100), raises strength to 1, writes
		// strCnt as 1, and sets the next price to 1000.
		smith.UpdateStrenght();
		Assert.Equal(1, smith.globalControll.weaponStrenght);
		Assert.Equal(100, smith.globalControll.playerGold);
		Assert.Equal(1, ReadSave<int>("strCnt"));
		EngineHost.RunSeconds(0.2f);
		Assert.Equal("1000", smith.strenghtText.text);

		// With 100 gold against a price of 1000 nothing changes and the message is shown instead.
		smith.UpdateStrenght();
		Assert.Equal(1, smith.globalControll.weaponStrenght);
		Assert.Equal("\"You don't have enough gold for this upgrade.\"", smith.message.messageText.text);

		EngineHost.Reset();
		// A new global built after the reset reads strength 1 from the saves.
		Assert.Equal(1, MakeGlobal().weaponStrenght);
	}

	[Fact]
	public void SignedInPlayerGetsAchievementsFromTheSaves()
	{
		GlobalControll global = MakeGlobal();
		global.playerLevel = 5;
		// Level 5, arena record 10 and a Dungeon_1 save are what the achievements come from;
		// record 10 unlocks both the wave-5 and the wave-10 achievement.
		WriteSave("arenaRecord", 10);
		Touch("Dungeon_1");
		PlayGamesPlatform.HostAuthenticateFails = true;
		InitGooglePlay google = Add<InitGooglePlay>("InitGooglePlay", "InitGooglePlay");
		EngineHost.RunSeconds(1.1f);
		Assert.False(google.logedIn);
		// While signed out, no achievement progress is reported.
		Assert.Empty(PlayGamesPlatform.ReportedProgress);

		PlayGamesPlatform.HostAuthenticateFails = false;
		google.SignIn();
		EngineHost.RunSeconds(1f);
		Assert.True(google.logedIn);
		// The keys are sorted before comparing, so the order in which they were reported does not
		// matter.
		Assert.Equal(new[] { "ACHIEVEMENT_ARENA_WAVE_10", "ACHIEVEMENT_ARENA_WAVE_5", "ACHIEVEMENT_DUNGEON_1", "ACHIEVEMENT_PLAYER_LEVEL_5" },
			PlayGamesPlatform.ReportedProgress.Keys.OrderBy(k => k));

		// SignIn while signed in signs out
		google.SignIn();
		Assert.False(Social.localUser.authenticated);
	}

	[Fact]
	public void PlayedTimeIsWrittenOnQuitAndReadAtStart()
	{
		WriteSave("totalPlayedTime", 100);
		InitGooglePlay google = Add<InitGooglePlay>("InitGooglePlay", "InitGooglePlay");
		ExitGame exit = Add<ExitGame>("ExitGame");
		exit.message = MakeMessage();
		// 2.5 seconds on top of the saved 100 gives 102, so played time is kept in whole seconds.
		EngineHost.RunSeconds(2.5f);
		Assert.Equal(102, google.totalPlayedTimeInSeconds);

		exit.Quit();
		// Quit writes the running total back to the save.
		Assert.Equal(102, ReadSave<int>("totalPlayedTime"));

		EngineHost.Reset();
		google = Add<InitGooglePlay>("InitGooglePlay", "InitGooglePlay");
		EngineHost.Frame();
		// After the reset, one frame is enough for start-up to read the saved 102.
		Assert.Equal(102, google.totalPlayedTimeInSeconds);
	}

	[Fact]
	public void CloudSaveThenLoadBringsTheSaveFilesBack()
	{
		GlobalControll global = MakeGlobal();
		PlayGamesPlatform.HostAuthenticateFails = true;
		InitGooglePlay google = Add<InitGooglePlay>("InitGooglePlay", "InitGooglePlay");
		EngineHost.Frame();
		global.playerGold = 250;
		EngineHost.Frame();
		Assert.True(Saved("gold.xml"));
		// The cloud store keeps its data in a folder next to SaveDir; the finally block deletes it
		// even when an assert fails, so later tests start without a cloud save.
		string cloud = SaveDir + "_cloud";
		try
		{
			// the save waits for a sign-in
			google.SaveToCloud();
			EngineHost.RunSeconds(1.1f);
			// After 1.1 seconds signed out the folder still doesn't exist; it appears within a
			// second of a successful SignIn.
			Assert.False(Directory.Exists(cloud));
			PlayGamesPlatform.HostAuthenticateFails = false;
			google.SignIn();
			EngineHost.RunSeconds(1f);
			Assert.True(Directory.Exists(cloud));

			// the files are lost on the phone, and come back from the cloud
			File.Delete(PathOf("gold.xml"));
			// Loading rewrites the deleted gold.xml with 250 from the cloud copy.
			google.LoadFromCloud();
			EngineHost.RunSeconds(1f);
			Assert.Equal(250, ReadSave<int>("gold.xml"));

			// a save opened but never written, or one that holds a single number, loads no files
			string blob = Directory.GetFiles(cloud).Single();
			foreach (byte[] data in new[] { new byte[0], File.ReadAllBytes(PathOf("gold.xml")) })
			{
				File.WriteAllBytes(blob, data);
				google.LoadFromCloud();
				EngineHost.RunSeconds(1f);
				Assert.Equal(250, ReadSave<int>("gold.xml"));
			}
			// Neither malformed cloud save may log an error.
			NoErrors();
			EngineHost.Reset();
			// After a reset the restored file is read as gold 250.
			Assert.Equal(250, MakeGlobal().playerGold);
		}
		finally
		{
			if (Directory.Exists(cloud))
				Directory.Delete(cloud, true);
		}
	}

	[Fact]
	public void AchievementsButtonOpensTheListOnlyWhenSignedIn()
	{
		MakeLanguage();
		Message message = MakeMessage();
		PlayGamesPlatform.HostAuthenticateFails = true;
		InitGooglePlay google = Add<InitGooglePlay>("InitGooglePlay", "InitGooglePlay");
		ShowAchievments button = Add<ShowAchievments>("AchievementsButton");
		button.message = message;
		button.image = button.gameObject.AddComponent<Image>();
		button.loggedOutColor = Color.gray;
		button.loggedInColor = Color.white;
		// While signed out, the button shows loggedOutColor.
		EngineHost.RunSeconds(1.1f);
		Assert.Equal(Color.gray, button.image.color);
		button.Show();
		Assert.Equal("Please sign in with Google Play first.", message.messageText.text);
		// AchievementsUIShown counts how often the list was opened; signed out, it stays 0.
		Assert.Equal(0, PlayGamesPlatform.AchievementsUIShown);
		message.CloseMessage();

		PlayGamesPlatform.HostAuthenticateFails = false;
		google.SignIn();
		EngineHost.RunSeconds(0.6f);
		// Within 0.6 seconds of signing in, the button turns to loggedInColor.
		Assert.Equal(Color.white, button.image.color);
		button.Show();
		Assert.Equal(1, PlayGamesPlatform.AchievementsUIShown);
		Assert.False(message.show);
	}

	[Fact]
	public void LeaderBoardReportsTheArenaRecordAfterSignIn()
	{
		Add<InitGooglePlay>("InitGooglePlay", "InitGooglePlay");
		EngineHost.Frame();
		// Here sign-in succeeds on the first frame, before the board is added.
		Assert.True(Social.localUser.authenticated);
		// The record is written before the board is added, so its start-up reports from 6.
		WriteSave("arenaRecord", 6);
		LeaderBoard board = Add<LeaderBoard>("LeaderBoard");
		board.lb = "LEADERBOARD_ARENA";
		board.leaderBoardButton = Go("LeaderBoardButton");
		// Fields set after Add are in place before this frame, when the board reports its first
		// score.
		EngineHost.Frame();
		// the board gets one less than the record
		Assert.Equal(5, PlayGamesPlatform.ReportedScores["LEADERBOARD_ARENA"]);
		// hidden until the arena intro is done
		Assert.False(board.leaderBoardButton.activeSelf);

		WriteSave("arenaRecord", 9);
		// SendScore reads the record again: 9 is reported as 8.
		board.SendScore();
		Assert.Equal(8, PlayGamesPlatform.ReportedScores["LEADERBOARD_ARENA"]);
		board.ShowLeaderBoard();
		Assert.Equal(new[] { "LEADERBOARD_ARENA" }, PlayGamesPlatform.LeaderboardsShown);
	}

	[Fact]
	public void AdFoodGivesOneFoodOnceAnAdIsReady()
	{
		StoryTeller story = MakeTownStory();
		// Food starts at 2 so that the single added food shows as 3.
		story.updateTimes.food = 2;
		// no ad before the story has set up the ads
		story.AddFood();
		Assert.Equal(2, story.updateTimes.food);

		// One frame lets the story set up its ads; AddFood then adds one food and sets
		// updateFoodTime.
		EngineHost.Frame();
		story.AddFood();
		Assert.Equal(3, story.updateTimes.food);
		Assert.True(story.updateTimes.updateFoodTime);
	}

	// The gem shop with the amounts of the four packs the store sells.
	static Purchaser MakePurchaser()
	{
		// The price, amount and discount labels are created as children of the shop object.
		Purchaser shop = Add<Purchaser>("Purchaser");
		shop.gemsClip = new AudioClip("gems", 0.5f);
		shop.goldClip = new AudioClip("gold", 0.5f);
		shop.gems_1_amount = 100;
		shop.gems_2_amount = 600;
		shop.gems_3_amount = 1500;
		shop.gems_4_amount = 4000;
		shop.product_1_text = Label("Price_1", shop);
		shop.product_2_text = Label("Price_2", shop);
		shop.product_3_text = Label("Price_3", shop);
		shop.product_4_text = Label("Price_4", shop);
		shop.product_1_amount_text = Label("Amount_1", shop);
		shop.product_2_amount_text = Label("Amount_2", shop);
		shop.product_3_amount_text = Label("Amount_3", shop);
		shop.product_4_amount_text = Label("Amount_4", shop);
		shop.product_2_off_text = Label("Off_2", shop);
		shop.product_3_off_text = Label("Off_3", shop);
		shop.product_4_off_text = Label("Off_4", shop);
		return shop;
	}

	static Text Label(string name, Component parent)
	{
		return Go(name, null, parent.gameObject).AddComponent<Text>();
	}

	// The smith's upgrade panel, with the story at the given step (the story itself doesn't run).
	static UpgradeSword MakeSmith(float storyStep)
	{
		MakeCamera();
		MakeGlobal();
		MakeLanguage();
		GameObject story = Go("StoryTeller");
		// The story object stays inactive, so its own code never runs and only its storyStep is
		// read.
		story.SetActive(false);
		StoryTeller storyTeller = story.AddComponent<StoryTeller>();
		storyTeller.storyStep = storyStep;
		UpgradeSword smith = Add<UpgradeSword>("SmithUpgrade");
		smith.storyTeller = storyTeller;
		smith.gold = new AudioClip("gold", 0.5f);
		smith.hammer = new AudioClip("hammer", 0.5f);
		smith.message = MakeMessage();
		smith.strenghtText = Label("StrenghtPrice", smith);
		smith.agilityText = Label("AgilityPrice", smith);
		// 0.2 seconds lets the smith show its prices before it is returned.
		EngineHost.RunSeconds(0.2f);
		return smith;
	}
	// The town's story after the food intro, without its start-up restore (init off), with the
	// few objects its Update touches at that step; the food timers don't run.
	static StoryTeller MakeTownStory()
	{
		MakeCamera();
		GameObject go = Go("StoryTeller");
		// The story stays inactive while its fields are filled; its start-up only runs at
		// SetActive(true) below, when they are all set.
		go.SetActive(false);
		StoryTeller story = go.AddComponent<StoryTeller>();
		story.init = false;
		story.storyStep = 33.1f;
		story.message = MakeMessage();
		story.blackBars = Go("BlackBars");
		story.fairyGo = Go("Fairy");
		story.addFoodButton = Go("AddFoodButton");
		story.swampTimerGO = Go("SwampTimer");
		story.swampTimerGO.SetActive(false);
		story.MainQuestText = Label("MainQuest", story);
		story.MainQuestReqText = Label("MainQuestReq", story);
		GameObject holder = Go("Holder");
		// With the holder inactive, the UpdateTimes, HandleMenus and FastTravel components on its
		// children run none of their own code.
		holder.SetActive(false);
		story.updateTimes = Go("UpdateTimes", null, holder).AddComponent<UpdateTimes>();
		story.handleMenus = Go("HandleMenus", null, holder).AddComponent<HandleMenus>();
		story.fastTravel = Go("FastTravel", null, holder).AddComponent<FastTravel>();
		story.fastTravel.arenaGo = Go("Arena");
		story.fastTravel.dungeonGo = Go("Dungeon");
		story.fastTravel.OldManGo = Go("OldMan");
		story.fastTravel.pedoGo = Go("Pedo");
		story.fastTravel.priestGo = Go("Priest");
		story.fastTravel.bestGo = Go("Best");
		story.fastTravel.fatherGo = Go("Father");
		story.fastTravel.bankGo = Go("Bank");
		story.fastTravel.smithGo = Go("Smith");
		// Activating last means the story's first frame already sees step 33.1 and all the objects
		// it touches.
		go.SetActive(true);
		return story;
	}
}
