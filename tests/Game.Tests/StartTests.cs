/*
 * Three xUnit scenarios drive start-of-game scripts through the EngineHost test host. Each one
 * registers scene builders, loads a scene, advances simulated frames or seconds, and then checks
 * the message, fader and active-scene state. In the dungeon exit case the order of calls matters:
 * the InjuredKnight save file must exist before Exit will ask its question.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class StartTests : GameTest
{
	[Fact]
	public void ExitGameQuestionAcceptedLeavesTheRunForTheTown()
	{
		// Set by the Dungeon builder, so it is null until LoadScene runs that builder; the message
		// and fader are read from it afterwards.
		ExitGame exit = null;
		EngineHost.RegisterScene("Dungeon", () =>
		{
			MakeGlobal();
			MakeLanguage();
			MakeCamera();
			MapHandler map = Add<MapHandler>("Map", "Map");
			map.mapGo = Go("MapPanel");
			map.mapObjects = Go("MapObjects");
			Add<LootWindow>("LootWindow", "LootWindow").enabled = false;
			exit = Add<ExitGame>("ExitButton");
			exit.message = MakeMessage();
			exit.fader = MakeFader();
		});
		bool townBuilt = false;
		// The NewMain builder only records that it ran, so the test can tell that the switch
		// happens after the fade and not at Accept.
		EngineHost.RegisterScene("NewMain", () => townBuilt = true);
		EngineHost.LoadScene("Dungeon");
		GlobalControll global = GameObject.FindGameObjectWithTag("GlobalControll").GetComponent<GlobalControll>();
		Message message = exit.message;
		Fader fader = exit.fader;
		// the level's fade clears
		EngineHost.RunSeconds(1.1f);

		// before the injured knight is found only the warning shows, no question
		exit.Exit();
		EngineHost.Frame();
		Assert.Equal(TableText(199), message.messageText.text);
		Assert.False(message.questionGo.activeSelf);
		exit.Exit();
		EngineHost.Frame();
		// The InjuredKnight file has to be on disk before the next Exit for it to ask the question
		// (table text 201) instead of only warning.
		Touch("InjuredKnight");

		exit.Exit();
		EngineHost.Frame();
		Assert.True(message.messageGo.activeSelf);
		Assert.Equal(TableText(201), message.messageText.text);
		Assert.True(message.questionGo.activeSelf);

		// a tap beside the buttons does not answer the question
		EngineHost.RunSeconds(0.6f);
		// After 0.6 s, a click at the world origin, away from the buttons, must leave the message
		// shown and not accepted.
		EngineHost.ClickWorld(Vector2.zero);
		Assert.True(message.show);
		Assert.False(message.accept);

		// Accept shows table text 198 on the fader and fades out. NewMain is built only after 1.1
		// s more, and GlobalControll then records a dungeon exit, not an arena exit.
		message.Accept();
		EngineHost.Frame();
		Assert.Equal(TableText(198), fader.text.text);
		Assert.False(fader.fadeIn);
		Assert.False(townBuilt);

		EngineHost.RunSeconds(1.1f);
		Assert.True(townBuilt);
		Assert.Equal("NewMain", SceneManager.GetActiveScene().name);
		Assert.True(global.exitDungeon);
		Assert.False(global.exitArena);
	}

	[Fact]
	public void BoatShowsItsTableTextAndATapClosesIt()
	{
		MakeLanguage();
		MakeCamera();
		Message message = MakeMessage();
		Boat boat = Add<Boat>("Boat");
		boat.message = message;
		EngineHost.Frame();

		boat.ShowMessage();
		EngineHost.Frame();
		Assert.True(message.messageGo.activeSelf);
		Assert.Equal(TableText(543), message.messageText.text);

		// a tap right after it opened does not close it
		EngineHost.ClickWorld(Vector2.zero);
		Assert.True(message.messageGo.activeSelf);

		// The same tap made 0.5 s later does close the boat message.
		EngineHost.RunSeconds(0.5f);
		EngineHost.ClickWorld(Vector2.zero);
		Assert.False(message.show);
		Assert.False(message.messageGo.activeSelf);
	}

	[Fact]
	public void SkipIntroFadesToBlackThenActivatesInit()
	{
		SkipIntro skip = null;
		EngineHost.RegisterScene("Intro", () =>
		{
			skip = Add<SkipIntro>("SkipIntro");
			skip.fadeImage = Add<Image>("FadeImage");
		});
		bool initBuilt = false;
		EngineHost.RegisterScene("Init", () => initBuilt = true);
		EngineHost.LoadScene("Intro");
		Image fade = skip.fadeImage;

		// Init is preloaded but waits for a skip
		EngineHost.RunSeconds(2f);
		Assert.False(initBuilt);

		EngineHost.PressKey(KeyCode.Escape);
		// At 0.4 s into the fade the alpha lies between 0.5 and 0.99. By 0.6 s it is full and Init
		// is active, so the fade ends between those two times.
		EngineHost.RunSeconds(0.4f);
		Assert.False(initBuilt);
		Assert.InRange(fade.color.a, 0.5f, 0.99f);

		EngineHost.RunSeconds(0.2f);
		Assert.Equal(1f, fade.color.a);
		Assert.True(initBuilt);
		Assert.Equal("Init", SceneManager.GetActiveScene().name);
	}
}
