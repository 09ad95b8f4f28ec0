/*
 * Each test builds NewMain through LoadTown or Load, which run the builder inside the host's scene
 * load, so objects added by a callback join the same scene. The test then drives joystick, mouse,
 * keys, time and save files through EngineHost and the inherited helpers, and ends by asserting
 * NoErrors. BuildTown wires a disabled StoryTeller whose flags the tests set by hand, a camera
 * that carries the map player, and the options, travel and menu objects, keeping their parts on
 * the Town subclass. Touch and WriteSave create files in the shared save directory, and Saved and
 * ReadSave read them back. EngineHost.Reset followed by a fresh load models a restart.
 */
using System;
using System.IO;
using System.Linq;
using CnControls;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The town (NewMain): walking, NPC hover and taps, the panels, the HUD, level-up, the options,
/// the ambience scripts and the dev tools, on a NewMain scene each test builds.
/// </summary>
public class TownTests : LoggedTest
{
	// ---- walking

	[Fact]
	public void JoystickDragWalksTheMapPlayerOnceTheTownHasFadedIn()
	{
		// Assigned inside the builder callback, so it stays null until LoadTown has run the scene
		// load.
		PlayerMapPos marker = null;
		// With dark set the fader starts black, so the first 0.5 s of dragging must not move the
		// camera; a second later the fade has cleared and steps count.
		Town t = LoadTown(town =>
		{
			GameObject map = Go("MiniMap");
			marker = Add<PlayerMapPos>("PlayerMarker", null, map);
			marker.rectTrans = marker.gameObject.AddComponent<RectTransform>();
			marker.size = new Vector2(50f, 90f);
			Go("Room", null, map);
		}, dark: true);

		t.joystick.Drag(new Vector2(1f, 0f));
		EngineHost.RunSeconds(0.5f);
		// still dark: no step
		Assert.Equal(0f, t.camera.transform.position.x);
		Assert.False(t.walk.GetBool("Walk"));

		EngineHost.RunSeconds(1f);
		// The camera carries the map player, so camera x is the player's position, and z must stay
		// at the -10 it was built with.
		Assert.True(t.camera.transform.position.x > 0.5f);
		Assert.Equal(-10f, t.camera.transform.position.z);
		Assert.True(t.walk.GetBool("Walk"));
		Assert.True(t.player.footSteps.isPlaying);
		// The body child's x scale is the facing: 1 while walking right, and -1 once the drag
		// turns left.
		Assert.Equal(1f, t.body.localScale.x);

		t.joystick.Drag(new Vector2(-1f, 0f));
		EngineHost.RunSeconds(0.3f);
		Assert.Equal(-1f, t.body.localScale.x);

		// Releasing the stick and running two frames lets the walk settle. The camera must then
		// hold still for the next 0.3 s, with the Walk flag and the footstep loop both off.
		t.joystick.Drag(Vector2.zero);
		EngineHost.RunFrames(2);
		float x = t.camera.transform.position.x;
		EngineHost.RunSeconds(0.3f);
		Assert.Equal(x, t.camera.transform.position.x);
		Assert.False(t.walk.GetBool("Walk"));
		Assert.False(t.player.footSteps.isPlaying);

		// the map marker: sized against a 500 x 900 screen, drawn above its siblings
		Assert.Equal(50f / 500f * Screen.width, marker.rectTrans.sizeDelta.x, 3);
		Assert.Equal(90f / 900f * Screen.height, marker.rectTrans.sizeDelta.y, 3);
		// Cast<Transform>() yields the map's children in sibling order, so the marker must come
		// last, after the Room that was added later in the builder.
		Assert.Same(marker.transform, marker.transform.parent.Cast<Transform>().Last());
		NoErrors();
	}

	[Fact]
	public void NoStepWhileAPanelTheOptionsAMessageOrTheStoryHoldsThePlayer()
	{
		Town t = LoadTown();
		// 1.2 s lets the normal fade finish, so the first Walks call can succeed and set the
		// baseline.
		EngineHost.RunSeconds(1.2f);
		Assert.True(Walks(t));

		// Each block applies one hold, checks that Walks fails, and releases it, so the next block
		// starts from a free player.
		t.menus.OpenPanel("Character");
		Assert.False(Walks(t));
		t.menus.ClosePanels();

		t.options.OpenScreen();
		Assert.False(Walks(t));
		t.options.CloseScreen();

		t.message.setMessage("Hello");
		Assert.False(Walks(t));
		t.message.CloseMessage();

		// lockPlayer also hides the joystick object, and clearing the flag must bring back both
		// walking and the stick.
		t.story.lockPlayer = true;
		Assert.False(Walks(t));
		Assert.False(t.joystick.gameObject.activeSelf);
		t.story.lockPlayer = false;
		Assert.True(Walks(t));
		Assert.True(t.joystick.gameObject.activeSelf);
		NoErrors();
	}

	[Fact]
	public void ScriptedStoryStepsWalkToTheStoryTargetWithoutATouch()
	{
		Town t = LoadTown();
		EngineHost.RunFrames(2);
		Vector3 target = new Vector3(-1f, 0f, -10f);

		// outside the scripted steps a target without a touch is dropped
		t.story.storyStep = 10;
		t.player.mouseClickPos = target;
		EngineHost.RunSeconds(0.5f);
		Assert.Equal(0f, t.camera.transform.position.x);

		// step 61: walked to, the facing left as it was
		t.story.storyStep = 61;
		t.player.mouseClickPos = target;
		EngineHost.RunSeconds(1f);
		Assert.Equal(-1f, t.camera.transform.position.x, 3);
		Assert.Equal(1f, t.body.localScale.x);
		NoErrors();
	}

	// pushes the stick right for 0.3 s from standing; true when the player went
	static bool Walks(Town t)
	{
		float x = t.camera.transform.position.x;
		t.joystick.Drag(new Vector2(1f, 0f));
		EngineHost.RunSeconds(0.3f);
		t.joystick.Drag(Vector2.zero);
		EngineHost.RunFrames(2);
		// The 0.1-unit margin means a tiny shift does not count as a walk.
		return t.camera.transform.position.x > x + 0.1f;
	}

	// ---- NPC hover and taps

	[Fact]
	public void HoverMarksAnNpcAfterTheFirstSecondsAndATapOnTheCryptOpensTheDungeons()
	{
		// Both are set inside the builder. Npc and Building give each object a BoxCollider2D, so
		// hover and clicks can hit them.
		GameObject smith = null;
		OnMouseUp crypt = null;
		Town t = LoadTown(town =>
		{
			smith = Npc(town, "Smith", 3f);
			crypt = Building(town, "Dungeons", -3f);
			town.story.cryptActive = true;
		});

		// The mouse rests on the smith for 4 s without the flag rising; only after 5.5 s in total
		// does hover mark him. Moving the mouse away clears the flag within one frame.
		EngineHost.SetMouseWorld(smith.transform.position);
		EngineHost.RunSeconds(4f);
		Assert.False(t.story.mouseOverSmith);
		EngineHost.RunSeconds(1.5f);
		Assert.True(t.story.mouseOverSmith);
		EngineHost.SetMouseWorld(new Vector2(0f, -4f));
		EngineHost.Frame();
		Assert.False(t.story.mouseOverSmith);

		// cryptActive was set in the builder, so a click on the Dungeons building opens the
		// dungeons panel.
		EngineHost.Click(crypt.gameObject);
		Assert.Equal(HandleMenus.ACTIVEMENU.dungeons, t.menus.activeMenu);
		Assert.True(t.dungeonsGo.activeSelf);
		NoErrors();
	}

	[Fact]
	public void WalkingIntoTheCryptEntranceOpensTheDungeonsAndHoldsThePlayer()
	{
		Town t = LoadTown(town =>
		{
			town.story.cryptActive = true;
			// The camera carries a BoxCollider2D and the entrance has a trigger at x 2, so walking
			// right brings the two into contact.
			town.camera.gameObject.AddComponent<BoxCollider2D>();
			EnterDungeonCollider entrance = Add<EnterDungeonCollider>("CryptEntrance");
			entrance.transform.position = new Vector3(2f, 0f, 0f);
			entrance.gameObject.AddComponent<BoxCollider2D>().isTrigger = true;
			entrance.handleMenus = town.menus;
			entrance.storyTeller = town.story;
			entrance.message = town.message;
			entrance.optionsScreen = town.options;
		});

		t.joystick.Drag(new Vector2(1f, 0f));
		EngineHost.RunSeconds(1.5f);
		Assert.Equal(HandleMenus.ACTIVEMENU.dungeons, t.menus.activeMenu);
		Assert.True(t.dungeonsGo.activeSelf);
		// Once the panel is open the player is held: the stick is still pushed, yet x must not
		// change over the next 0.5 s.
		float x = t.camera.transform.position.x;
		EngineHost.RunSeconds(0.5f);
		Assert.Equal(x, t.camera.transform.position.x);
		NoErrors();
	}

	[Fact]
	public void HoverIsIgnoredBehindAMessageAPanelTheOptionsOrTheTravelButton()
	{
		GameObject priest = null, shop = null, zombie = null;
		Town t = LoadTown(town =>
		{
			priest = Npc(town, "Priest", 3f);
			shop = Npc(town, "PotionShop", -3f);
			zombie = Npc(town, "Zombie_3", 6f);
		});
		// 5.5 s gets past the opening seconds in which hover marks nothing, as the smith test
		// shows.
		EngineHost.RunSeconds(5.5f);
		Func<bool> overPriest = () => t.story.mouseOverPriest;
		// Each hold below (message, panel, options, travel button) is applied, must keep Hover
		// false, and is cleared before the next one.
		Assert.True(Hover(priest, overPriest));

		t.message.setMessage("Hello");
		Assert.False(Hover(priest, overPriest));
		t.message.CloseMessage();

		t.menus.OpenPanel("Character");
		Assert.False(Hover(priest, overPriest));
		t.menus.ClosePanels();

		t.options.OpenScreen();
		Assert.False(Hover(priest, overPriest));
		t.options.CloseScreen();

		t.travel.mouseOverTravelButton = true;
		Assert.False(Hover(priest, overPriest));
		t.travel.mouseOverTravelButton = false;

		// Here the NPC named Zombie_3 sets overZombie[2]; BuildTown sizes that array to four
		// slots.
		Assert.True(Hover(zombie, () => t.story.overZombie[2]));

		// the potion shop: only while its building shows and the player is free
		Func<bool> overShop = () => t.story.mouseOverShop;
		// shopGo is the PotionShopHouse object that BuildTown hands the story; while it is hidden,
		// shop hover stays off.
		t.story.shopGo.SetActive(false);
		Assert.False(Hover(shop, overShop));
		t.story.shopGo.SetActive(true);
		Assert.True(Hover(shop, overShop));
		t.story.lockPlayer = true;
		Assert.False(Hover(shop, overShop));
		NoErrors();
	}

	[Fact]
	public void BuildingTapsWaitForTheirUnlockAndForNoMessageOrTravelButton()
	{
		OnMouseUp quests = null, bank = null;
		Town t = LoadTown(town =>
		{
			quests = Building(town, "Quests", -3f);
			bank = Building(town, "Bank", 3f);
			// Step 40 and bankGuyIntro 5 leave each building's own switch to decide: questsActive
			// for quests, and bankEnabled plus bankGuyEnabled for the bank.
			town.story.storyStep = 40;
			town.story.bankGuyIntro = 5;
		});
		EngineHost.RunSeconds(1.2f);

		// Quests stays shut first because questsActive is false, then while a message shows, then
		// while the travel button is hovered. It opens only once all three are cleared.
		EngineHost.Click(quests.gameObject);
		Assert.Equal(HandleMenus.ACTIVEMENU.none, t.menus.activeMenu);
		t.story.questsActive = true;
		t.message.setMessage("Hello");
		EngineHost.Click(quests.gameObject);
		Assert.Equal(HandleMenus.ACTIVEMENU.none, t.menus.activeMenu);
		t.message.CloseMessage();
		t.travel.mouseOverTravelButton = true;
		EngineHost.Click(quests.gameObject);
		Assert.Equal(HandleMenus.ACTIVEMENU.none, t.menus.activeMenu);
		t.travel.mouseOverTravelButton = false;
		EngineHost.Click(quests.gameObject);
		Assert.Equal(HandleMenus.ACTIVEMENU.quests, t.menus.activeMenu);
		t.menus.ClosePanels();

		// the bank needs the bank and its banker switched on
		t.menus.bankEnabled = true;
		EngineHost.Click(bank.gameObject);
		Assert.Equal(HandleMenus.ACTIVEMENU.none, t.menus.activeMenu);
		t.menus.bankGuyEnabled = true;
		EngineHost.Click(bank.gameObject);
		// The bank uses the shop panel: activeMenu becomes shop and shopGo shows.
		Assert.Equal(HandleMenus.ACTIVEMENU.shop, t.menus.activeMenu);
		Assert.True(t.shopGo.activeSelf);
		NoErrors();
	}

	// mouse off, then on the NPC for a frame; the flag it left
	static bool Hover(GameObject npc, Func<bool> flag)
	{
		EngineHost.SetMouseWorld(new Vector2(0f, -4f));
		EngineHost.Frame();
		EngineHost.SetMouseWorld(npc.transform.position);
		EngineHost.Frame();
		return flag();
	}

	/// <summary>
	/// Places an OnMouseOverNPC at height 2 with a collider and the town's references. Only the
	/// object name tells these NPCs apart (Smith, Priest, PotionShop, Zombie_3).
	/// </summary>
	static GameObject Npc(Town town, string name, float x)
	{
		OnMouseOverNPC npc = Add<OnMouseOverNPC>(name);
		npc.transform.position = new Vector3(x, 2f, 0f);
		npc.gameObject.AddComponent<BoxCollider2D>();
		npc.fastTravel = town.travel;
		npc.storyTeller = town.story;
		npc.options = town.options;
		npc.menus = town.menus;
		return npc.gameObject;
	}

	/// <summary>
	/// Makes a clickable building at height -2, named panel plus House. objectDescriper holds the
	/// panel name, and the tests expect a click to open that panel.
	/// </summary>
	static OnMouseUp Building(Town town, string panel, float x)
	{
		OnMouseUp building = Add<OnMouseUp>(panel + "House");
		building.transform.position = new Vector3(x, -2f, 0f);
		building.gameObject.AddComponent<BoxCollider2D>();
		building.objectDescriper = panel;
		building.fastTravel = town.travel;
		building.handleMenus = town.menus;
		building.storyTeller = town.story;
		building.message = town.message;
		return building;
	}

	// ---- panels

	[Fact]
	public void OpenPanelShowsOnePanelAndClosePanelsHidesThemAll()
	{
		Town t = LoadTown();
		EngineHost.RunSeconds(1.2f);
		// Step 37 is enough for quests; the gating test shows step 36 refused. Opening quests also
		// saves gotQuests and sets it on GlobalControll.
		t.story.storyStep = 37;

		t.menus.OpenPanel("Quests");
		Assert.Equal(HandleMenus.ACTIVEMENU.quests, t.menus.activeMenu);
		Assert.True(t.questsGo.activeSelf);
		Assert.False(t.dungeonsGo.activeSelf || t.characterGo.activeSelf || t.shopGo.activeSelf);
		Assert.True(Saved("gotQuests"));
		Assert.True(t.global.gotQuests);

		// one at a time
		t.menus.OpenPanel("Character");
		Assert.Equal(HandleMenus.ACTIVEMENU.quests, t.menus.activeMenu);
		EngineHost.Frame();
		Assert.False(t.options.gameObject.activeSelf);
		// the quest list keeps its scroll while open and is back at its place once closed
		Transform list = t.menus.uiQuestPos.transform;
		Vector3 home = list.localPosition;
		list.localPosition = new Vector3(0f, 3f, 0f);
		EngineHost.Frame();
		Assert.Equal(3f, list.localPosition.y);

		t.menus.ClosePanels();
		EngineHost.Frame();
		Assert.Equal(home, list.localPosition);
		Assert.Equal(HandleMenus.ACTIVEMENU.none, t.menus.activeMenu);
		Assert.False(t.questsGo.activeSelf || t.dungeonsGo.activeSelf || t.characterGo.activeSelf || t.shopGo.activeSelf);
		Assert.True(t.options.gameObject.activeSelf);

		t.menus.OpenPanel("Character");
		Assert.True(t.characterGo.activeSelf);
		Assert.False(t.questsGo.activeSelf);
		NoErrors();
	}

	[Fact]
	public void StoryProgressGatesEachPanelAndEscapeClosesIt()
	{
		Town t = LoadTown();
		EngineHost.RunSeconds(1.2f);
		HandleMenus m = t.menus;
		(string name, float step, Func<bool> tap)[] people =
		{
			("Priest", 16, () => m.tapShaman),
			("PotionShop", 47, () => m.tapBest),
			("Smith", 76, () => m.tapSmith),
			("Father", 100, () => m.tapFather),
		};
		// Each row gives a character, the lowest storyStep that lets its panel open, and the
		// HandleMenus flag that the tap sets. One step lower is refused, and all four open the
		// character panel.
		foreach (var p in people)
		{
			t.story.storyStep = p.step - 1;
			m.OpenPanel(p.name);
			Assert.Equal(HandleMenus.ACTIVEMENU.none, m.activeMenu);
			t.story.storyStep = p.step;
			m.OpenPanel(p.name);
			Assert.Equal(HandleMenus.ACTIVEMENU.character, m.activeMenu);
			Assert.True(p.tap());
			Assert.True(t.characterGo.activeSelf);
			// ClosePanels must clear the tap flag, and so must Escape, so no flag carries over
			// into the next row.
			m.ClosePanels();
			Assert.False(p.tap());
			// Escape closes it as well, and the next character does not find this one's flag
			m.OpenPanel(p.name);
			EngineHost.PressKey(KeyCode.Escape);
			Assert.False(p.tap());
		}

		// Step 36, one below the 37 used earlier, refuses quests and writes no gotQuests save.
		t.story.storyStep = 36;
		m.OpenPanel("Quests");
		Assert.Equal(HandleMenus.ACTIVEMENU.none, m.activeMenu);
		Assert.False(Saved("gotQuests"));

		m.OpenPanel("Dungeons");
		Assert.Equal(HandleMenus.ACTIVEMENU.none, m.activeMenu);
		t.story.cryptActive = true;
		m.OpenPanel("Dungeons");
		Assert.Equal(HandleMenus.ACTIVEMENU.dungeons, m.activeMenu);
		EngineHost.PressKey(KeyCode.Escape);
		Assert.Equal(HandleMenus.ACTIVEMENU.none, m.activeMenu);

		// bankGuyIntro must reach 5 for the bank to open; 4 is refused.
		t.story.bankGuyIntro = 4;
		m.OpenPanel("Bank");
		Assert.Equal(HandleMenus.ACTIVEMENU.none, m.activeMenu);
		t.story.bankGuyIntro = 5;
		m.OpenPanel("Bank");
		Assert.Equal(HandleMenus.ACTIVEMENU.shop, m.activeMenu);

		// the BankGuy file of an earlier run opens the bank at once
		Touch("BankGuy");
		t = LoadTown();
		t.menus.OpenPanel("Bank");
		Assert.Equal(HandleMenus.ACTIVEMENU.shop, t.menus.activeMenu);
		NoErrors();
	}

	[Fact]
	public void NoPanelOpensBehindAMessageTheOptionsOrTheTravelButton()
	{
		Town t = LoadTown();
		EngineHost.RunSeconds(1.2f);

		t.message.setMessage("Hello");
		t.menus.OpenPanel("Character");
		Assert.Equal(HandleMenus.ACTIVEMENU.none, t.menus.activeMenu);
		t.message.CloseMessage();

		t.options.OpenScreen();
		t.menus.OpenPanel("Character");
		Assert.Equal(HandleMenus.ACTIVEMENU.none, t.menus.activeMenu);
		t.options.CloseScreen();

		t.travel.mouseOverTravelButton = true;
		t.menus.OpenPanel("Character");
		Assert.Equal(HandleMenus.ACTIVEMENU.none, t.menus.activeMenu);
		Assert.False(t.characterGo.activeSelf);
		NoErrors();
	}

	[Fact]
	public void MenuButtonsShowTheirPanelOrAskToFollowTheInstructions()
	{
		ShopManager shop = null;
		SignIn signIn = null;
		OptionsManager options = null;
		EnterDungeon enter = null;
		GameObject optionsGo = null, shopGo = null, signInGo = null, questsGo = null, dungeonButtons = null, deeds = null;
		Town t = LoadTown(town =>
		{
			optionsGo = Go("OptionsPanel");
			shopGo = Go("ShopPanel");
			signInGo = Go("SignInButtons");
			questsGo = Go("QuestsPanel");
			dungeonButtons = Go("DungeonButtons");
			deeds = Go("Deeds");
			// the panel mover: only its flag is read here
			enter = Add<EnterDungeon>("EnterDungeon");
			enter.enabled = false;

			shop = Add<ShopManager>("ShopButton");
			// All three buttons share the same six panel objects, so each call can be checked by
			// which one it leaves active.
			shop.optionsGo = optionsGo; shop.shopGo = shopGo; shop.signInButtonsGo = signInGo; shop.questsGo = questsGo;
			shop.dungeonsButtonsGo = dungeonButtons; shop.deedsGo = deeds; shop.enterDungeon = enter; shop.message = town.message;
			signIn = Add<SignIn>("SignInButton");
			signIn.optionsGo = optionsGo; signIn.shopGo = shopGo; signIn.signInButtonsGo = signInGo; signIn.questsGo = questsGo;
			signIn.dungeonsButtonsGo = dungeonButtons; signIn.deedsGo = deeds; signIn.enterDungeon = enter; signIn.message = town.message;
			options = Add<OptionsManager>("OptionsButton");
			options.optionsGo = optionsGo; options.shopGo = shopGo; options.signInButtonsGo = signInGo; options.questsGo = questsGo;
			options.dungeonsButtonsGo = dungeonButtons; options.deedsGo = deeds; options.enterDungeon = enter; options.message = town.message;
		});
		EngineHost.Frame();
		GameObject[] panels = { optionsGo, shopGo, signInGo, questsGo, dungeonButtons, deeds };

		// Each button shows only its own panel. The shop button also sets movePanel on the
		// disabled EnterDungeon.
		shop.OpenPanel();
		Assert.Equal(new[] { shopGo }, panels.Where(p => p.activeSelf));
		Assert.True(enter.movePanel);
		signIn.OpenSignInPanel();
		Assert.Equal(new[] { signInGo }, panels.Where(p => p.activeSelf));
		options.OpenPanel();
		Assert.Equal(new[] { optionsGo }, panels.Where(p => p.activeSelf));

		// With shopLocked or singInLocked set, the button shows a message instead of a panel, and
		// its text is compared exactly.
		t.global.shopLocked = true;
		shop.OpenPanel();
		Assert.Equal("Please follow the instructions!", t.message.messageText.text);
		t.message.CloseMessage();
		t.global.singInLocked = true;
		signIn.OpenSignInPanel();
		Assert.Equal("Please foloow the instructions!", t.message.messageText.text);
		t.message.CloseMessage();
		// shopLocked is still true from above and lockInput is now set. The shop button still
		// shows a message, and the panels stay as the options button left them.
		t.global.lockInput = true;
		t.global.singInLocked = false;
		shop.OpenPanel();
		Assert.True(t.message.show);
		Assert.Equal(new[] { optionsGo }, panels.Where(p => p.activeSelf));
		NoErrors();
	}

	[Fact]
	public void ToggledPanelsFollowTheirButtonsAndTheTwitterButtonOpensItsAddress()
	{
		ShowDungeons showDungeons = null;
		BuyDiamondsInGame diamonds = null;
		Credits credits = null;
		OpenTwitter twitter = null;
		// Uses Load without BuildTown, because these toggles need only a camera for the click on
		// the sign.
		Load("NewMain", () =>
		{
			MakeCamera();
			showDungeons = Add<ShowDungeons>("DungeonsSign");
			showDungeons.gameObject.AddComponent<BoxCollider2D>();
			showDungeons.dungeonsGO = Go("DungeonList");
			diamonds = Add<BuyDiamondsInGame>("GemShopButton");
			diamonds.shopGo = Go("GemShop");
			credits = Add<Credits>("CreditsButton");
			credits.creditsPanelGo = Go("CreditsPanel");
			twitter = Add<OpenTwitter>("TwitterButton");
			twitter.adress = "https://twitter.example/town";
		});
		EngineHost.RunSeconds(0.6f);
		Assert.False(showDungeons.dungeonsGO.activeSelf || diamonds.shopGo.activeSelf || credits.creditsPanelGo.activeSelf);

		// The sign toggles on a click on its collider and the other two through their methods; the
		// same calls made a second time hide all three again. OpenLink must record exactly one URL
		// with the host.
		EngineHost.Click(showDungeons.gameObject);
		diamonds.OpenShop();
		credits.OpenPanel();
		twitter.OpenLink();
		EngineHost.RunSeconds(0.2f);
		Assert.True(showDungeons.dungeonsGO.activeSelf && diamonds.shopGo.activeSelf && credits.creditsPanelGo.activeSelf);
		Assert.Equal(new[] { "https://twitter.example/town" }, EngineHost.OpenedUrls);

		EngineHost.Click(showDungeons.gameObject);
		diamonds.ExitShop();
		credits.ClosePanel();
		EngineHost.RunSeconds(0.2f);
		Assert.False(showDungeons.dungeonsGO.activeSelf || diamonds.shopGo.activeSelf || credits.creditsPanelGo.activeSelf);
		NoErrors();
	}

	// ---- HUD

	[Fact]
	public void HudShowsTheSavedMoneyAndThePlayer()
	{
		// Save files are written before the load, so GlobalControll and the HUD scripts find them
		// when they start.
		WriteSave("gold.xml", 12345);
		WriteSave("diamonds.xml", 42);
		WriteSave("cookies.xml", 7);
		Touch("firstRunDone");
		Touch("firstCookie");
		Touch("cowTalisman");
		Hud h = null;
		LoadTown(town =>
		{
			town.global.character = "Knight";
			town.global.playerLevel = 9;
			town.global.playerStrenght = 7;
			town.global.playerHealth = 50;
			h = MakeHud();
		});
		EngineHost.RunSeconds(1.5f);

		// 12345 gold shows as 12K. The 42 diamonds feed three displays, the Knight at level 9
		// reads Knight(9), and cowTalisman on disk makes the amulet text +2.
		Assert.Equal("12K", h.gold.text);
		Assert.Equal("42", h.gems.text);
		Assert.Equal("7", h.cookies.text);
		Assert.Equal("42", h.gemsCounter.text);
		Assert.True(h.gemsCounter.enabled && h.gemsImage.enabled);
		Assert.True(h.diamondsGo.activeSelf);
		Assert.True(h.bar.gold.activeSelf && h.bar.gems.activeSelf && h.bar.cookies.activeSelf && h.bar.iAll.activeSelf);
		Assert.Equal("7", h.damage.text);
		Assert.Equal("50", h.life.text);
		Assert.Equal("Knight(9)", h.nameLevel.text);
		Assert.Equal("+2", h.cow.text);
		Assert.Equal("Version 1.0", h.version.text);
		NoErrors();
	}

	[Fact]
	public void CountsAbove9999ShowInThousandsAndTheBarFollowsTheUnlockFiles()
	{
		Touch("firstRunDone");
		Hud h = null;
		Town t = LoadTown(town => h = MakeHud());
		// The values are set on GlobalControll after the load and the texts follow within the run.
		// 9999 shows as is; 10999 becomes 10K, so the fraction is dropped rather than rounded up;
		// 10000 and 25000 give 10K and 25K.
		t.global.playerGold = 9999;
		t.global.diamonds = 9999;
		t.global.cookies = 9999;
		EngineHost.RunSeconds(1.2f);
		Assert.Equal(new[] { "9999", "9999", "9999" }, new[] { h.gold.text, h.gems.text, h.cookies.text });
		t.global.playerGold = 10999;
		t.global.diamonds = 10000;
		t.global.cookies = 25000;
		EngineHost.RunSeconds(0.2f);
		Assert.Equal(new[] { "10K", "10K", "25K" }, new[] { h.gold.text, h.gems.text, h.cookies.text });

		// gold.xml and diamonds.xml are written by GlobalControll; firstCookie by the story
		Assert.True(h.bar.gold.activeSelf && h.bar.gems.activeSelf && h.bar.iGoldGems.activeSelf);
		Assert.False(h.bar.cookies.activeSelf || h.bar.iAll.activeSelf);
		// firstCookie written at run time brings in the cookie slot and the all-three frame within
		// 0.2 s.
		Touch("firstCookie");
		EngineHost.RunSeconds(0.2f);
		Assert.True(h.bar.cookies.activeSelf && h.bar.iAll.activeSelf);

		// Removing diamonds.xml at run time hides the gems slot, icon and counter, and switches to
		// the gold-and-cookie frame within 0.2 s.
		File.Delete(PathOf("diamonds.xml"));
		EngineHost.RunSeconds(0.2f);
		Assert.False(h.bar.gems.activeSelf || h.gemsImage.enabled || h.gemsCounter.enabled);
		Assert.True(h.bar.iGoldCookie.activeSelf);

		// before the first run is done the whole bar stays hidden
		File.Delete(PathOf("firstRunDone"));
		// A fresh town loaded without firstRunDone keeps main, gold and cookies hidden.
		t = LoadTown(town => h = MakeHud());
		EngineHost.RunSeconds(1.2f);
		Assert.False(h.bar.main.activeSelf || h.bar.gold.activeSelf || h.bar.cookies.activeSelf);
		NoErrors();
	}

	[Fact]
	public void FileAndPlatformSwitchesShowOrHideTheirObjects()
	{
		// Only the file named there exists at the start; neither missing nor made does.
		Touch("there");
		GameObject hiddenIfThere = null, hiddenIfMissing = null, shownIfThere = null, androidOnly = null;
		Load("NewMain", () =>
		{
			Add<CreateFile>("Maker").fileName = "made";
			hiddenIfThere = Add<DisableIfFileExists>("A").gameObject;
			hiddenIfThere.GetComponent<DisableIfFileExists>().fileName = "there";
			hiddenIfMissing = Add<DisableIfFileExists>("B").gameObject;
			hiddenIfMissing.GetComponent<DisableIfFileExists>().fileName = "missing";
			shownIfThere = Add<DisableIfFileNotExist>("C").gameObject;
			shownIfThere.GetComponent<DisableIfFileNotExist>().fileName = "there";
			androidOnly = Add<DisableIfNotAndroid>("D").gameObject;
		});
		EngineHost.RunSeconds(0.5f);
		Assert.True(Saved("made"));
		Assert.False(hiddenIfThere.activeSelf);
		Assert.True(hiddenIfMissing.activeSelf);
		Assert.True(shownIfThere.activeSelf);
		Assert.True(androidOnly.activeSelf);

		// After there is deleted, DisableIfFileNotExist hides its object within 1.1 s, so it
		// checks again after the start.
		File.Delete(PathOf("there"));
		EngineHost.RunSeconds(1.1f);
		Assert.False(shownIfThere.activeSelf);

		// The platform set before a reload decides DisableIfNotAndroid. Under the host's default
		// its object stays shown; as IPhonePlayer it is hidden right after the load.
		EngineHost.Platform = RuntimePlatform.IPhonePlayer;
		Load("NewMain", () => androidOnly = Add<DisableIfNotAndroid>("D").gameObject);
		Assert.False(androidOnly.activeSelf);
		NoErrors();
	}

	/// <summary>
	/// The bottom bar's slot and frame objects, the same instances that MakeHud gives
	/// bottomStuffUI.
	/// </summary>
	class Bar
	{
		public GameObject main, gold, gems, cookies, iGold, iGoldGems, iGoldCookie, iAll;
	}

	/// <summary>
	/// Holds the same Text, Image and GameObject references that MakeHud gives the HUD scripts, so
	/// the asserts read exactly what the scripts wrote.
	/// </summary>
	class Hud
	{
		public Text gold, gems, cookies, gemsCounter, damage, life, nameLevel, cow, version;
		public Image gemsImage;
		public GameObject diamondsGo;
		public Bar bar = new Bar();
	}

	/// <summary>
	/// Gives each HUD script its own Text on its own object and records it in the Hud. The four
	/// frame objects start inactive, so the asserts show which frame the bar turned on.
	/// </summary>
	static Hud MakeHud()
	{
		Hud h = new Hud();
		GoldText gold = Add<GoldText>("Gold");
		h.gold = gold.goldText = gold.gameObject.AddComponent<Text>();
		GemsText gems = Add<GemsText>("GemsText");
		h.gems = gems.gemsText = gems.gameObject.AddComponent<Text>();
		CookieText cookies = Add<CookieText>("Cookies");
		h.cookies = cookies.cookieText = cookies.gameObject.AddComponent<Text>();
		Gems gemsCounter = Add<Gems>("Gems");
		h.gemsCounter = gemsCounter.diamondsCounterText = gemsCounter.gameObject.AddComponent<Text>();
		h.gemsImage = gemsCounter.diamondsImage = Add<Image>("GemIcon");
		DiamondsText diamonds = Add<DiamondsText>("DiamondsHud");
		h.diamondsGo = diamonds.go = Go("Diamonds");
		diamonds.diamondsText = h.diamondsGo.AddComponent<Text>();
		MenuDamageText damage = Add<MenuDamageText>("Damage");
		h.damage = damage.damageText = damage.gameObject.AddComponent<Text>();
		MenuLifeText life = Add<MenuLifeText>("Life");
		h.life = life.lifeText = life.gameObject.AddComponent<Text>();
		PlayerNameAndLevel nameLevel = Add<PlayerNameAndLevel>("NameLevel");
		h.nameLevel = nameLevel.charNameeLevelText = nameLevel.gameObject.AddComponent<Text>();
		MenuCowAmulett cow = Add<MenuCowAmulett>("CowAmulett");
		h.cow = cow.amulettText = cow.gameObject.AddComponent<Text>();
		Version version = Add<Version>("Version");
		h.version = version.text = version.gameObject.AddComponent<Text>();

		bottomStuffUI bottom = Add<bottomStuffUI>("BottomBar");
		bottom.mainGo = h.bar.main = Go("BottomMain");
		bottom.gold = h.bar.gold = Go("BottomGold");
		bottom.gems = h.bar.gems = Go("BottomGems");
		bottom.cookies = h.bar.cookies = Go("BottomCookies");
		bottom.iGold = h.bar.iGold = Go("FrameGold");
		bottom.iGoldGems = h.bar.iGoldGems = Go("FrameGoldGems");
		bottom.iGoldCookie = h.bar.iGoldCookie = Go("FrameGoldCookie");
		bottom.iAll = h.bar.iAll = Go("FrameAll");
		foreach (GameObject frame in new[] { h.bar.iGold, h.bar.iGoldGems, h.bar.iGoldCookie, h.bar.iAll })
			frame.SetActive(false);
		return h;
	}

	// ---- level up

	[Fact]
	public void LevelUpTakesTheGoldAndTheLevelOutlivesARestart()
	{
		// Worked example: level 2 costs 500 gold, so 1000 leaves 500 at level 3, and the next
		// price reads 750. The prices in these tests (500, 750 and 1000 for levels 2 to 4) rise by
		// 250 per level.
		WriteSave("gold.xml", 1000);
		LevelUpButton button = null;
		Town t = LoadTown(town =>
		{
			town.global.playerLevel = 2;
			town.story.storyStep = 30;
			button = MakeLevelUpButton(town);
		});
		EngineHost.RunSeconds(0.1f);
		Assert.Equal("500", button.levelButtonText.text);

		button.LevelUp();
		Assert.Equal(500, t.global.playerGold);
		Assert.Equal(3, t.global.playerLevel);
		// The effect is an instance of levelUpPrefab, found by the (Clone) suffix Unity gives it.
		Assert.NotNull(GameObject.Find("LevelUpEffect(Clone)"));
		EngineHost.RunSeconds(0.1f);
		Assert.Equal("750", button.levelButtonText.text);

		// a new start reads the saves back
		EngineHost.Reset();
		EngineHost.PersistentDataPath = SaveDir;
		GlobalControll restarted = MakeGlobal();
		Assert.Equal(3, restarted.playerLevel);
		Assert.Equal(500, restarted.playerGold);
		NoErrors();
	}

	[Fact]
	public void TheSwampOutcomeSetsThePriceAndTooLittleGoldOrTooEarlyIsRefused()
	{
		LevelUpButton button = null;
		Town t = LoadTown(town =>
		{
			town.global.playerLevel = 4;
			town.global.playerGold = 999;
			town.story.storyStep = 30;
			button = MakeLevelUpButton(town);
		});
		EngineHost.RunSeconds(0.1f);
		Assert.Equal("1000", button.levelButtonText.text);

		// 999 gold against a 1000 price is refused. Level and gold are unchanged, and the message
		// is one of table texts 311 to 315 and must not be empty.
		button.LevelUp();
		Assert.Equal(4, t.global.playerLevel);
		Assert.Equal(999, t.global.playerGold);
		Assert.Contains(t.message.messageText.text, Enumerable.Range(311, 5).Select(t.language.GetText));
		Assert.NotEqual("", t.message.messageText.text);
		t.message.CloseMessage();

		// the priest's word after the swamp: -25 % when it was won, +25 % when it was lost
		Touch("swampDone");
		EngineHost.RunSeconds(0.1f);
		Assert.Equal("1000", button.levelButtonText.text);
		// swampDone alone keeps 1000, and adding swampDonePriestMessage drops it to 750. Swapping
		// swampDone for swampFailed, with the priest file still there, raises it to 1250.
		Touch("swampDonePriestMessage");
		EngineHost.RunSeconds(0.1f);
		Assert.Equal("750", button.levelButtonText.text);
		Assert.Equal("-25%", button.reduction.text);
		File.Delete(PathOf("swampDone"));
		Touch("swampFailed");
		EngineHost.RunSeconds(0.1f);
		Assert.Equal("1250", button.levelButtonText.text);
		Assert.Equal("+25%", button.reduction.text);

		// up to story step 24 the button does nothing
		t.global.playerGold = 5000;
		t.story.storyStep = 24;
		// Even with 5000 gold the press gives no level and no message; at step 30, used above, the
		// button works.
		button.LevelUp();
		Assert.Equal(4, t.global.playerLevel);
		Assert.Equal(5000, t.global.playerGold);
		Assert.False(t.message.show);
		NoErrors();
	}

	/// <summary>
	/// Gives the button a price text, a reduction text, the town message, a half-second gold clip
	/// and the object it clones as the effect.
	/// </summary>
	static LevelUpButton MakeLevelUpButton(Town town)
	{
		LevelUpButton button = Add<LevelUpButton>("LevelUpButton");
		button.levelButtonText = button.gameObject.AddComponent<Text>();
		button.reduction = Add<Text>("Reduction");
		button.message = town.message;
		button.gold = new AudioClip("gold", 0.5f);
		button.levelUpPrefab = Go("LevelUpEffect");
		return button;
	}

	// ---- options

	[Fact]
	public void OptionSwitchesAreSavedAndReadBackAtTheNextStart()
	{
		Town t = LoadTown();
		EngineHost.RunFrames(2);
		// Defaults on a fresh save: vibration and auto battle on, bloom off.
		Assert.True(t.global.vibrate && t.global.autoBattle && !t.global.bloom);

		t.options.SwitchVib();
		t.options.SwitchBattle();
		t.options.SwitchBloom();
		EngineHost.Frame();
		Assert.False(t.global.vibrate);
		Assert.False(t.global.autoBattle);
		Assert.True(t.global.bloom);
		// Each switch writes its file within the frame. dontVibrate and autoBattle read false and
		// bloom reads true, and the three check objects follow vibration, battle and bloom in that
		// order.
		Assert.False(ReadSave<bool>("dontVibrate"));
		Assert.False(ReadSave<bool>("autoBattle"));
		Assert.True(ReadSave<bool>("bloom"));
		Assert.Equal(new[] { false, false, true }, t.checks.Select(c => c.activeSelf));

		// A reset and a new town on the same SaveDir must bring back both the checks and the
		// GlobalControll flags.
		EngineHost.Reset();
		EngineHost.PersistentDataPath = SaveDir;
		t = LoadTown();
		EngineHost.Frame();
		Assert.False(t.options.vibChecked || t.options.battleChecked);
		Assert.True(t.options.bloomChecked);
		Assert.False(t.global.vibrate || t.global.autoBattle);
		Assert.True(t.global.bloom);
		NoErrors();
	}

	[Fact]
	public void MusicSwitchMutesTheListenerAndSoundsFadeWithDistance()
	{
		MusicOption music = null;
		AudioSource near = null, far = null, nearShort = null, capped = null, delayed = null;
		Town t = LoadTown(town =>
		{
			music = Add<MusicOption>("Music");
			music.frameSprite = Add<Image>("MusicFrame");
			music.noteSprite = Add<Image>("MusicNote");
			music.enabledSprite = new Sprite("musicOn");
			music.disabledSprite = new Sprite("musicOff");
			near = Sound(2.5f, false, 1f, 0f);
			far = Sound(6f, false, 1f, 0f);
			nearShort = Sound(2.5f, true, 1f, 0f);
			capped = Sound(0f, false, 0.3f, 0f);
			delayed = Sound(0f, false, 1f, 0.2f);
		});
		EngineHost.RunSeconds(0.3f);
		AudioListener listener = t.camera.GetComponent<AudioListener>();
		Assert.True(listener.enabled);
		Assert.Equal("musicOn", music.frameSprite.sprite.name);
		// SwitchState toggles musicEnabled, the camera's AudioListener and the frame sprite; a
		// second call restores all three.
		music.SwitchState();
		EngineHost.Frame();
		Assert.False(t.global.musicEnabled);
		Assert.False(listener.enabled);
		Assert.Equal("musicOff", music.frameSprite.sprite.name);
		music.SwitchState();
		EngineHost.Frame();
		Assert.True(listener.enabled);

		// full at the camera, silent from 5 units (3 with shortDist), never above maxVolume
		Assert.Equal(0.5f, near.volume, 3);
		Assert.Equal(0f, far.volume);
		Assert.Equal(0.1f, nearShort.volume, 3);
		Assert.Equal(0.3f, capped.volume, 3);
		// silent until its delay has passed
		Assert.Equal(0f, delayed.volume);
		EngineHost.RunSeconds(1f);
		Assert.Equal(1f, delayed.volume);
		NoErrors();
	}

	/// <summary>
	/// Creates an AudioSource at x on the camera's line with a HandleVolume. shortDist picks the
	/// shorter range, maxVolume the ceiling and delay the wait before any sound.
	/// </summary>
	static AudioSource Sound(float x, bool shortDist, float maxVolume, float delay)
	{
		AudioSource source = Add<AudioSource>("Sound");
		source.transform.position = new Vector3(x, 0f, 0f);
		HandleVolume volume = source.gameObject.AddComponent<HandleVolume>();
		volume.shortDist = shortDist;
		volume.maxVolume = maxVolume;
		volume.delay = delay;
		return source;
	}

	// ---- ambience and effects

	[Fact]
	public void AmbienceAndEffectScriptsRunOnTheirObjects()
	{
		// Builds one of each ambience and effect script and runs 3 s. Besides the carriage and
		// boat checks, the test passes when nothing logs an error.
		Boat boat = null;
		CariageTrigger carriage = null;
		SelectLanguage language = null;
		Message message = null;
		Load("NewMain", () =>
		{
			GlobalControll global = MakeGlobal();
			global.dungeonNumber = 11;
			language = MakeLanguage();
			message = MakeMessage();
			Fader fader = MakeFader();
			Camera camera = MakeCamera();
			// At the origin, the camera's BoxCollider2D overlaps the carriage's polygon trigger,
			// so onTrigger must turn true.
			camera.transform.position = new Vector3(0f, 0f, -10f);
			camera.gameObject.AddComponent<BoxCollider2D>();
			CameraShake shake = camera.gameObject.AddComponent<CameraShake>();
			shake.mainCam = true;
			shake.fixedZ = -10f;

			NightCycle night = Add<NightCycle>("Night");
			night.night = Add<Image>("NightImage");
			night.nightLight = Add<Image>("NightLight");
			night.forest = Add<AudioSource>("Forest");
			night.rooster = Add<AudioSource>("Rooster");
			night.sunShafts = Go("SunShafts");
			VillageFog fog = Add<VillageFog>("Fog");
			fog.speed = 1f;
			fog.leftBorder = new Vector3(-5f, 0f, 0f);
			fog.rightBorder = new Vector3(0.5f, 0f, 0f);
			moveCloud cloud = Add<moveCloud>("Cloud");
			cloud.speed = 2f;
			cloud.leftBorder = -1f;
			Add<WaterMover>("Water");
			Add<WaterDripping>("Drips").waterDripping = new AudioClip("drip", 1f);
			gearRotate gear = Add<gearRotate>("Gear");
			gear.rotate = true;
			gear.speed = 90f;
			OverWorldCarriageFightSounds fight = Add<OverWorldCarriageFightSounds>("CarriageFight");
			fight.audioSource = fight.gameObject.AddComponent<AudioSource>();
			fight.soundClips = new[] { new AudioClip("clash", 0.3f), new AudioClip("shout", 0.5f) };
			overworldRune rune = Add<overworldRune>("Rune");
			rune.runeNumber = 1;
			carriage = Add<CariageTrigger>("CarriageTrigger");
			carriage.gameObject.AddComponent<PolygonCollider2D>().isTrigger = true;
			boat = Add<Boat>("Boat");
			boat.message = message;

			Add<ExploBarrelShakeCam>("Barrel").shake = true;
			Add<DeaktivateAfterTime>("Flash").timer = 0.5f;
			Add<DisableAfterTime>("DamageText").time = 0.5f;
			DelayFader delayFader = Add<DelayFader>("DelayFader");
			delayFader.fader = fader;
			delayFader.time = 0.5f;
			SpriteRenderer doubled = Add<SpriteRenderer>("Doubled");
			doubled.sprite = new Sprite("straw");
			doubled.gameObject.AddComponent<DoubleSprites>();
			Image image = Add<Image>("LateImage");
			image.enabled = false;
			image.gameObject.AddComponent<EnableImageAtStart>().delay = 0.3f;
			SpriteRenderer sprite = Add<SpriteRenderer>("LateSprite");
			sprite.enabled = false;
			sprite.gameObject.AddComponent<EnableSpriteAtStart>();
			Add<FlipSprite>("Flip").sprite = Add<SpriteRenderer>("FlipSprite");
			ParticleSystem sparks = Add<ParticleSystem>("Sparks");
			// Three particles give MoveParticlesToPoint something to move.
			sparks.SetParticles(new ParticleSystem.Particle[3], 3);
			sparks.gameObject.AddComponent<MoveParticlesToPoint>().targetPos = new Vector3(1f, 1f, 0f);
			ParticleSystem smokeSystem = Add<ParticleSystem>("Smoke");
			smokeSystem.startLifetime = 0.2f;
			UnityStandardAssets.Utility.ParticleDestroy smoke = smokeSystem.gameObject.AddComponent<UnityStandardAssets.Utility.ParticleDestroy>();
			smoke.minDuration = 0.5f;
			smoke.maxDuration = 1f;
			Add<ParticleSystemRenderer>("Embers").gameObject.AddComponent<ParticleZOrder>().zOrder = 5;
			Add<SimpleHitEffect>("Hit");
			StrawDeko straw = Add<StrawDeko>("Straw");
			straw.spriteRenderer = straw.gameObject.AddComponent<SpriteRenderer>();
			straw.sprite = new Sprite("straw_2");
			Add<ValueToPositive>("Value").value = -3;
			delayAnimation delay = Add<delayAnimation>("Delayed");
			delay.anim = delay.gameObject.AddComponent<Animator>();
			delay.time = 0.5f;
		});
		EngineHost.RunSeconds(3f);
		// the camera stands on the carriage trigger
		Assert.True(carriage.onTrigger);
		boat.ShowMessage();
		Assert.Equal(language.GetText(543), message.messageText.text);
		Assert.True(message.show);
		NoErrors();
	}

	[Fact]
	public void NightFollowsTheClockHourRunesFollowTheirFilesAndDisableAfterTimeWaitsItsTime()
	{
		// Rune_2 alone shows rune 2 with Done false, and Rune_3 with its Intro_Done file plays
		// rune 3 done. Rune 1 has no file and stays hidden.
		Touch("Rune_2");
		Touch("Rune_3");
		Touch("Rune_3_Intro_Done");
		NightCycle night = null;
		overworldRune[] runes = new overworldRune[3];
		DateTime before = DateTime.Now;
		Load("NewMain", () =>
		{
			night = Add<NightCycle>("Night");
			night.night = Add<Image>("NightImage");
			night.nightLight = Add<Image>("NightLight");
			night.forest = Add<AudioSource>("Forest");
			night.forest.enabled = false;
			night.rooster = Add<AudioSource>("Rooster");
			night.rooster.enabled = false;
			night.sunShafts = Go("SunShafts");
			for (int i = 0; i < 3; i++)
			{
				runes[i] = Add<overworldRune>("Rune" + (i + 1));
				runes[i].runeNumber = i + 1;
				runes[i].animator = runes[i].gameObject.AddComponent<Animator>();
				Go("Lines", null, runes[i].gameObject).AddComponent<PolygonCollider2D>();
			}
		});
		// the clock can't be set: this checks the range of the hour the test runs in
		DateTime now = DateTime.Now;
		// Repeats a one-second run until two readings agree on hour and minute, so the expected
		// values are computed for the minute the scene has just run in.
		while (before.Hour != now.Hour || before.Minute != now.Minute)
		{
			before = now;
			EngineHost.RunSeconds(1f);
			now = DateTime.Now;
		}
		// pa counts minutes into the two-hour band that starts at 20 or 6. Worked example: at
		// 21:30, pa is 30 + 60 = 90, and dark is expected at 0.00625 × 90 = 0.5625.
		int h = now.Hour, pa = now.Minute + (h == 21 || h == 7 ? 60 : 0);
		float dark = night.night.color.a, light = night.nightLight.color.a;
		// From 8 to 20 it is full day: no darkness, sun shafts on, forest off. Every other hour
		// turns the forest on and the shafts off.
		if (h >= 8 && h < 20)
		{
			Assert.Equal(0f, dark);
			Assert.Equal(0f, light);
			Assert.True(night.sunShafts.activeSelf);
			Assert.False(night.forest.enabled);
		}
		else
		{
			Assert.False(night.sunShafts.activeSelf);
			Assert.True(night.forest.enabled);
			if (h >= 20 && h < 22)
			{
				Assert.Equal(0.00625f * pa, dark, 4);
				Assert.Equal(0.083333336f * pa, light, 4);
			}
			else if (h >= 6 && h < 8)
			{
				Assert.True(night.rooster.enabled);
				Assert.Equal(0.25f - 0.004166667f * pa, dark, 4);
				Assert.Equal(1f - 0.083333336f * pa, light, 4);
			}
			else
			{
				// From 22 to 6 the night is full: dark at 0.75 and light at 1.
				Assert.Equal(0.75f, dark);
				Assert.Equal(1f, light);
			}
		}

		// Rune_N shows the rune; Rune_N_Intro_Done plays it done
		Assert.False(runes[0].gameObject.activeSelf);
		Assert.True(runes[1].gameObject.activeSelf);
		Assert.False(runes[1].animator.GetBool("Done"));
		Assert.True(runes[2].animator.GetBool("Done"));

		// gone after its time; the knight's damage text after one second whatever its time
		DisableAfterTime text = null, knightText = null;
		Load("NewMain", () =>
		{
			text = Add<DisableAfterTime>("DamageText");
			text.time = 0.5f;
			knightText = Add<DisableAfterTime>("DamageTextPrefabKnight");
			knightText.time = 0.1f;
		});
		// Worked timeline: at 0.4 s both texts show, at 0.6 s only the plain text is gone, and by
		// 1.1 s the knight text is gone too.
		EngineHost.RunSeconds(0.4f);
		Assert.True(text.gameObject.activeSelf && knightText.gameObject.activeSelf);
		EngineHost.RunSeconds(0.2f);
		Assert.False(text.gameObject.activeSelf);
		Assert.True(knightText.gameObject.activeSelf);
		EngineHost.RunSeconds(0.5f);
		Assert.False(knightText.gameObject.activeSelf);
		// shown again, it waits its time again
		text.gameObject.SetActive(true);
		EngineHost.RunSeconds(0.4f);
		Assert.True(text.gameObject.activeSelf);
		EngineHost.RunSeconds(0.2f);
		Assert.False(text.gameObject.activeSelf);
		NoErrors();
	}

	// ---- dev tools

	[Fact]
	public void DevToolsSkipTheLevelLogShowTheDateAndPositionsAndLoadALevel()
	{
		// The saved login month, day and year are what DEVSHOWDATE prints first, as
		// month/day/year.
		UpdateTimes.LASTTIMEUPDATE login = new UpdateTimes.LASTTIMEUPDATE();
		login.year = 2024;
		login.month = 3;
		login.day = 5;
		WriteSave("logInTime.xml", login);
		GameController gc = null;
		DEVSkipLevel skip = null;
		DevLog log = null;
		DEVSHOWDATE date = null;
		DEVCoinTarget coins = null;
		DEVTopPos top = null;
		Load("NewMain", () =>
		{
			MakeCamera().transform.position = new Vector3(0f, 0f, -10f);
			// the level's controller: only its flags are read here
			gc = Add<GameController>("GameController", "GameController");
			gc.enabled = false;
			skip = Add<DEVSkipLevel>("Skip");
			log = Add<DevLog>("DevLog");
			Add<Text>("LogText", null, log.gameObject);
			log.devPanel = Go("DevPanel");
			date = Add<DEVSHOWDATE>("Date");
			date.text = date.gameObject.AddComponent<Text>();
			coins = Add<DEVCoinTarget>("Coins");
			coins.text = coins.gameObject.AddComponent<Text>();
			coins.tar_1 = Go("Target1");
			coins.tar_1.transform.localPosition = new Vector3(1f, 2f, 0f);
			coins.tar_2 = Go("Target2");
			top = Add<DEVTopPos>("Top");
		});
		EngineHost.RunSeconds(0.1f);

		// SKIP marks the disabled controller as holding the key and exiting the level.
		skip.SKIP();
		Assert.True(gc.playerHaveKey && gc.exitLevel);

		Assert.False(log.devPanel.activeSelf);
		// AddMessage opens the dev panel and writes the message, with a leading number and a
		// newline, into the child Text; CloseDevPanel hides the panel again.
		log.AddMessage("door opened");
		EngineHost.Frame();
		Assert.True(log.devPanel.activeSelf);
		Assert.Equal("2    door opened\n", log.GetComponentInChildren<Text>().text);
		log.CloseDevPanel();
		EngineHost.Frame();
		Assert.False(log.devPanel.activeSelf);

		Assert.StartsWith("3/5/2024\n", date.text.text);
		// The coin text lists the position of tar_1, set to (1, 2, 0), then that of tar_2 at the
		// origin.
		Assert.Equal("(1.0, 2.0, 0.0) (0.0, 0.0, 0.0)", coins.text.text);
		// half a screen left of the camera's left edge, at its top
		Assert.Equal(-2f * 5f * Screen.width / Screen.height, top.transform.position.x, 3);
		Assert.Equal(5f, top.transform.position.y, 3);

		// An empty Dungeon builder is enough: DevLoadLevel, added after the load, must switch to
		// that scene within 0.3 s.
		EngineHost.RegisterScene("Dungeon", () => { });
		Add<DevLoadLevel>("DevLoad").levelName = "Dungeon";
		EngineHost.RunSeconds(0.3f);
		Assert.Equal("Dungeon", SceneManager.GetActiveScene().name);
		NoErrors();
	}

	// ---- the town scene

	// NewMain as the town's jobs need it
	class Town : NewMain
	{
		/// <summary>
		/// body is the animator's transform, whose x scale shows the facing; walk is the animator
		/// carrying the Walk flag; checks are the three option check objects; the four panels come
		/// from HandleMenus.
		/// </summary>
		public Transform body;
		public Animator walk;
		public GameObject[] checks;
		public GameObject dungeonsGo, questsGo, characterGo, shopGo;
	}

	// the town; dark: the fader starts black and fades in, as after a scene change
	Town LoadTown(Action<Town> more = null, bool dark = false)
	{
		// t is set inside the scene builder and stays null until Load returns. more runs after
		// BuildTown, so its objects join the same scene and can use t's parts.
		Town t = null;
		Load("NewMain", () =>
		{
			t = BuildTown(dark);
			more?.Invoke(t);
		});
		return t;
	}

	static Town BuildTown(bool dark)
	{
		Town t = new Town();
		// Runs first: t.message and t.fader, which MakeMapPlayer takes below, must exist by then,
		// and dark decides whether the fader starts black.
		t.MakePersistent(dark);
		// the story's own run is not part of these jobs: the tests set its flags
		t.story = Add<StoryTeller>("StoryTeller", "StoryTeller");
		t.story.enabled = false;
		// Four zombie hover slots; the NPC named Zombie_3 uses index 2.
		t.story.overZombie = new bool[4];
		t.story.shopGo = Go("PotionShopHouse");

		// the map player moves with the camera; the body child shows and faces
		t.camera = MakeCamera();
		t.camera.transform.position = new Vector3(0f, 0f, -10f);
		// This AudioListener is the one the music switch turns off and on.
		t.camera.gameObject.AddComponent<AudioListener>();
		PlayerMenuMovement p = t.player = MakeMapPlayer(t.camera, t.message, t.story, t.fader);
		t.walk = p.animator;
		t.body = t.walk.transform;
		t.joystick = p.joyStick;
		// A looping steps clip lets isPlaying show whether footsteps are running.
		p.footSteps.clip = new AudioClip("steps", 1f);
		p.footSteps.loop = true;

		t.options = MakeOptions(p);
		t.checks = new[] { t.options.check_1_GO, t.options.check_2_GO, t.options.check_3_GO };
		t.travel = MakeTravel(p);
		// BankGuy is the file name whose presence lets the bank open at once.
		HandleMenus m = t.menus = MakeMenus(p, t.travel, "BankGuy");
		t.dungeonsGo = m.dungeonsGo;
		t.questsGo = m.questsGo;
		t.characterGo = m.characterGo;
		t.shopGo = m.shopGo;
		MakeCharacterWindow(m, t.camera.transform);
		return t;
	}
}
