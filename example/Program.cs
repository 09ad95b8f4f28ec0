using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

// The start. It does the host's part only: it sets the save folder, registers a builder for each
// scene on the path from the intro to the first dungeon level (the objects that path uses, with
// the game's own components and the values the scene sets), and runs frames as a player would:
// skip the intro, wait for the town, tap the crypt, take dungeon 1. It prints each scene as it
// becomes active and each text as it is shown.
static class Program
{
	static Dictionary<Text, string> shown = new Dictionary<Text, string>();
	static string scene;

	static int Main(string[] args)
	{
		// a fresh save folder each run, or the one given
		string save = args.Length > 0 ? args[0] : Path.Combine(Path.GetTempPath(), "game-start", Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(save);
		EngineHost.Reset();
		EngineHost.PersistentDataPath = save;
		Console.WriteLine("save folder: " + save);

		EngineHost.RegisterScene("Intro", BuildIntro);
		EngineHost.RegisterScene("Init", BuildInit);
		EngineHost.RegisterScene("NewMain", BuildNewMain);
		EngineHost.RegisterScene("FirstRun1_1", BuildFirstRun);

		EngineHost.LoadScene("Intro");
		Report();
		Run(2f);
		Console.WriteLine("> Escape (skip the intro)");
		EngineHost.PressKey(KeyCode.Escape);
		if (!Run(10f, "NewMain"))
			return 1;
		// the town fades in
		Run(1.5f);
		Console.WriteLine("> tap the crypt");
		EngineHost.Click(GameObject.Find("Crypt"));
		Report();
		// the dungeon panel takes taps once it has been open a second
		Run(1.5f);
		Console.WriteLine("> dungeon 1");
		Object.FindObjectOfType<EnterDungoenNewMain>().Enter(1);
		if (!Run(10f, "FirstRun1_1"))
			return 1;
		Run(1.5f);
		Console.WriteLine("reached the first dungeon level");
		return 0;
	}

	// runs frames for the given seconds, or until the scene named loads (false if it did not)
	static bool Run(float seconds, string until = null)
	{
		for (float t = 0f; t < seconds && (until == null || scene != until); t += EngineHost.FrameTime)
		{
			EngineHost.Frame();
			Report();
		}
		if (until != null && scene != until)
			Console.WriteLine("stopped: " + until + " did not load");
		return until == null || scene == until;
	}

	// the active scene when it changes, and each text shown whose words changed (or that came back)
	static void Report()
	{
		if (SceneManager.GetActiveScene().name != scene)
		{
			scene = SceneManager.GetActiveScene().name;
			Console.WriteLine("== scene " + scene);
		}
		var now = new Dictionary<Text, string>();
		foreach (Text text in Object.FindObjectsOfType<Text>())
		{
			if (!text.enabled || string.IsNullOrEmpty(text.text))
				continue;
			now[text] = text.text;
			if (!shown.TryGetValue(text, out string before) || before != text.text)
				Console.WriteLine("  [" + text.name + "] " + text.text);
		}
		shown = now;
	}

	static GameObject Make(string name, string tag = null, GameObject parent = null)
	{
		GameObject go = new GameObject(name);
		if (tag != null)
			go.tag = tag;
		if (parent != null)
			go.transform.SetParent(parent.transform);
		return go;
	}

	static Text MakeText(string name, GameObject parent)
	{
		return Make(name, null, parent).AddComponent<Text>();
	}

	static Image MakeImage(string name, GameObject parent)
	{
		return Make(name, null, parent).AddComponent<Image>();
	}

	// each scene's own fade from black; its text is switched on by whoever writes on the black
	static Fader MakeFader()
	{
		Fader fader = Make("Fader", "Fader").AddComponent<Fader>();
		fader.faderImage = MakeImage("FaderImage", fader.gameObject);
		fader.text = MakeText("FaderText", fader.gameObject);
		fader.text.enabled = false;
		return fader;
	}

	// The intro: its story lines (texts 236-239) and the skip. The language object starts here,
	// so the lines come from the table, and lives on.
	static void BuildIntro()
	{
		GameObject language = Make("Language", "Language");
		language.AddComponent<SelectLanguage>();
		language.AddComponent<DontDestroy>();
		Make("Main Camera", "MainCamera").AddComponent<Camera>();
		GameObject canvas = Make("Canvas");
		for (int i = 0; i < 4; i++)
			MakeText("IntroText_" + (i + 1), canvas).gameObject.AddComponent<INTROGetText>().textNumber = 236 + i;
		SkipIntro skip = Make("SkipIntro", null, canvas).AddComponent<SkipIntro>();
		skip.fadeImage = MakeImage("FadeImage", canvas);
	}

	// Init: the objects that live on (GlobalControll, Message), the loading text, and the load of
	// the town.
	static void BuildInit()
	{
		GameObject global = Make("GlobalControll", "GlobalControll");
		global.AddComponent<GlobalControll>();
		global.AddComponent<DontDestroy>();

		Message message = Make("Message", "Message").AddComponent<Message>();
		message.gameObject.AddComponent<DontDestroy>();
		message.messageGo = Make("MessagePanel", null, message.gameObject);
		message.messageText = MakeText("MessageText", message.messageGo);
		message.questionGo = Make("Question", null, message.messageGo);
		message.messageGo.SetActive(false);

		Make("Main Camera", "MainCamera").AddComponent<Camera>();
		InitLoadingText loading = Make("Loading").AddComponent<InitLoadingText>();
		loading.text = MakeText("LoadingText", loading.gameObject);
		Make("DevLoadLevel").AddComponent<DevLoadLevel>().levelName = "NewMain";
	}

	// The town: the crypt whose tap opens the dungeon panel, the panel's first button and the
	// dungeon entry with its food. The story (StoryTeller) and the walking player are left out:
	// their components stay switched off, holding what the tap reads (the crypt open, as after
	// the elder's first hint).
	static void BuildNewMain()
	{
		Message message = GameObject.FindGameObjectWithTag("Message").GetComponent<Message>();
		Make("Main Camera", "MainCamera").AddComponent<Camera>().transform.position = new Vector3(0f, 0f, -10f);
		Fader fader = MakeFader();

		StoryTeller story = Make("StoryTeller").AddComponent<StoryTeller>();
		story.enabled = false;
		story.cryptActive = true;
		PlayerMenuMovement player = Make("Player").AddComponent<PlayerMenuMovement>();
		player.enabled = false;

		GameObject options = Make("OptionsScreen");
		OptionsScreen optionsScreen = options.AddComponent<OptionsScreen>();
		optionsScreen.message = message;
		optionsScreen.storyTeller = story;
		optionsScreen.player = player;
		optionsScreen.check_1_GO = Make("CheckVibrate", null, options);
		optionsScreen.check_2_GO = Make("CheckAutoBattle", null, options);
		optionsScreen.check_3_GO = Make("CheckBloom", null, options);
		optionsScreen.screenGo = new GameObject[0];

		FastTravel travel = Make("FastTravel").AddComponent<FastTravel>();
		travel.travelGo = Make("TravelPoints", null, travel.gameObject);
		travel.player = player;

		HandleMenus menus = Make("HandleMenus").AddComponent<HandleMenus>();
		menus.optionsScreenGo = options;
		menus.player = player;
		menus.fastTravel = travel;
		menus.storyTeller = story;
		menus.message = message;
		menus.dungeonsGo = Make("DungeonsPanel");
		menus.questsGo = Make("QuestsPanel");
		menus.characterGo = Make("CharacterPanel");
		menus.shopGo = Make("ShopPanel");
		menus.questSign = Make("QuestSign");
		menus.bankGuy = Make("BankGuy");
		menus.closedSign = Make("ClosedSign");
		menus.ecOn = Make("ExchangeOn");
		menus.ecOff = Make("ExchangeOff");
		menus.dungeonsGo.SetActive(false);

		// the first button of the dungeon panel
		GameObject button = Make("Dungeon_1", null, menus.dungeonsGo);
		DungeonButtons dungeon1 = button.AddComponent<DungeonButtons>();
		dungeon1.dungeonNumber = 1;
		dungeon1.firstDungeon = true;
		dungeon1.handleMenus = menus;
		dungeon1.button = button.AddComponent<Button>();
		dungeon1.image = button.AddComponent<Image>();
		dungeon1.frame = MakeImage("Frame", button);
		dungeon1.text = MakeText("Label", button);
		dungeon1.foodImage = new Image[0];
		dungeon1.frameSprites = new Sprite[0];

		GameObject crypt = Make("Crypt");
		crypt.AddComponent<BoxCollider2D>();
		OnMouseUp tap = crypt.AddComponent<OnMouseUp>();
		tap.objectDescriper = "Dungeons";
		tap.fastTravel = travel;
		tap.handleMenus = menus;
		tap.storyTeller = story;
		tap.message = message;

		UpdateTimes times = Make("UpdateTimes").AddComponent<UpdateTimes>();
		times.foodText = MakeText("FoodText", times.gameObject);
		times.foodCountingText = MakeText("FoodCountingText", times.gameObject);
		times.foodTimerInSeconds = 300;
		times.lastTimUpdateFood = new UpdateTimes.LASTTIMEUPDATE();
		times.lastTimUpdateLogIn = new UpdateTimes.LASTTIMEUPDATE();
		times.lastTimUpdateQuests = new UpdateTimes.LASTTIMEUPDATE();
		times.lastTimUpdateDifferenceFood = new UpdateTimes.LASTTIMEUPDATEDIFFERENCE();
		times.lastTimUpdateDifferenceLogIn = new UpdateTimes.LASTTIMEUPDATEDIFFERENCE();
		times.lastTimUpdateDifferenceQuests = new UpdateTimes.LASTTIMEUPDATEDIFFERENCE();

		DevLog devLog = Make("DevLog", "DevLog").AddComponent<DevLog>();
		devLog.devPanel = Make("DevPanel", null, devLog.gameObject);
		MakeText("DevText", devLog.devPanel);

		EnterDungoenNewMain enter = Make("EnterDungeon").AddComponent<EnterDungoenNewMain>();
		enter.deadFat = MakeImage("DeadFat", enter.gameObject);
		enter.deadOccto = MakeImage("DeadOccto", enter.gameObject);
		enter.rune_1 = MakeImage("Rune_1", enter.gameObject);
		enter.rune_2 = MakeImage("Rune_2", enter.gameObject);
		enter.rune_3 = MakeImage("Rune_3", enter.gameObject);
		enter.handleMenus = menus;
		enter.updateTimes = times;
		enter.message = message;
		enter.fader = fader;
		enter.dungeonButtons = new[] { dungeon1 };
	}

	// The first dungeon level as far as this start goes: its camera and its fade from black.
	static void BuildFirstRun()
	{
		Make("Main Camera", "MainCamera").AddComponent<Camera>();
		MakeFader();
	}
}
