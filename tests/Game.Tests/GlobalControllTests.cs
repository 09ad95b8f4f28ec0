/*
 * Checks that what the exchange, skill, potion, loot and options screens write is read back by a
 * new GlobalControll after a restart. Each test builds the screens on the engine host and drives
 * them through their public methods and frames. It then calls EngineHost.Reset, sets
 * PersistentDataPath back to SaveDir and builds a second GlobalControll, which can only load what
 * the first run wrote to disk. FillUi uses reflection to fill the UI references that are still
 * null, so the test sets the references it cares about before calling it.
 */
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class GlobalControllTests : GameTest
{
	// Gives each unset public Text, Image, GameObject and Transform field its own object under one
	// panel, and each sound a clip, as the scene would.
	static void FillUi(MonoBehaviour script)
	{
		// Every object FillUi makes goes under one panel named after the script.
		GameObject panel = Go(script.name + "Panel");
		foreach (FieldInfo field in script.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
		{
			// A field the caller already set is kept, which is why message and storyTeller are
			// assigned before FillUi runs.
			if (field.GetValue(script) != null)
				continue;
			if (field.FieldType == typeof(Text))
				field.SetValue(script, Add<Text>(field.Name, null, panel));
			else if (field.FieldType == typeof(Image))
				field.SetValue(script, Add<Image>(field.Name, null, panel));
			else if (field.FieldType == typeof(GameObject))
				field.SetValue(script, Go(field.Name, null, panel));
			else if (field.FieldType == typeof(Transform))
				field.SetValue(script, Go(field.Name, null, panel).transform);
			else if (field.FieldType == typeof(AudioClip))
				field.SetValue(script, new AudioClip(field.Name, 0.5f));
		}
	}

	// a script whose state is only read here: its object stays switched off
	static T Inactive<T>(string name) where T : Component
	{
		GameObject go = Go(name);
		// The object is switched off before AddComponent, so the component's own update methods do
		// not run, while its fields can still be set and read.
		go.SetActive(false);
		return go.AddComponent<T>();
	}

	static OptionsScreen MakeOptions(Message message)
	{
		OptionsScreen options = Add<OptionsScreen>("OptionsScreen");
		options.message = message;
		// The options screen only needs the reference; the StoryTeller itself never runs.
		options.storyTeller = Inactive<StoryTeller>("StoryTeller");
		options.screenGo = new GameObject[0];
		FillUi(options);
		return options;
	}

	[Fact]
	public void WhatTheGameSavedIsReadBackAfterARestart()
	{
		// There are 60 diamonds on disk before GlobalControll loads. The exchange's first step
		// spends 50 of them, leaving the 10 checked after the restart.
		WriteSave("diamonds.xml", 60);
		GlobalControll global = MakeGlobal();
		// The skill needs level 1 and costs 10, so Upgrade can go through and level 1 with active
		// set is read back.
		global.swirlAttack.neededLevel = 1;
		global.swirlAttack.levelCost = 10;
		// Two poison potions with a poisoned player: UsePotion(1) spends one, and 1 is read back
		// after the restart.
		global.poisonCounter = 2;
		MakeLanguage();
		MakeCamera();
		Message message = MakeMessage();

		// the bank: 50 diamonds for 500 gold
		Exchange exchange = Add<Exchange>("Exchange");
		exchange.message = message;
		// There are six steps, and step i trades 50·i diamonds for 500·i gold.
		exchange.steps = Enumerable.Range(1, 6).Select(i => new Exchange.STEPS { diamonds = 50 * i, gold = 500 * i }).ToArray();
		FillUi(exchange);

		// the priest's skill screen
		SkillButton skills = Add<SkillButton>("SkillButton");
		skills.storyTeller = Inactive<StoryTeller>("StoryTeller");
		skills.storyTeller.characterWindow = Inactive<CharacterWindow>("CharacterWindow");
		skills.handleMenus = Inactive<HandleMenus>("HandleMenus");
		FillUi(skills);

		// the potion bar, with a poisoned player
		InGamePotions potions = Add<InGamePotions>("InGamePotions");
		potions.player = Inactive<Player>("Player");
		potions.player.debuff = Player.DEBUFF.poisoned;
		potions.firstRunPotionsGo = new GameObject[0];
		FillUi(potions);

		// the loot window offering a sword of strength 3, agility 4
		LootWindow loot = Add<LootWindow>("LootWindow");
		loot.animator = loot.gameObject.AddComponent<Animator>();
		loot.message = message;
		loot.swordGO = Go("Sword", null, Go("DroppedItem"));
		FillUi(loot);
		// This is set after FillUi has made the image. Accept carries the color to bladeColor,
		// which is read back as red.
		loot.newBladeImage.color = Color.red;
		SwordItemPlayer sword = Add<SwordItemPlayer>("SwordItemPlayer");
		sword.blade = Add<SpriteRenderer>("Blade", null, sword.gameObject);
		sword.guard = Add<SpriteRenderer>("Guard", null, sword.gameObject);
		sword.hold = Add<SpriteRenderer>("Hold", null, sword.gameObject);
		// One frame lets every new object start before any call is made.
		EngineHost.Frame();
		// gold.xml appears only once gold changed: the HUD reads it as unlocked
		Assert.False(Saved("gold.xml"));

		exchange.Change();
		skills.Upgrade();
		potions.UsePotion(1);
		loot.newStrenght = 3;
		loot.newAility = 4;
		loot.Accept();
		// Two frames run before the gold and its file are checked.
		EngineHost.RunFrames(2);
		Assert.Equal(465, global.playerGold);
		Assert.True(Saved("gold.xml"));

		// Reset followed by the same save directory acts as a restart: the new GlobalControll
		// loads only from files.
		EngineHost.Reset();
		EngineHost.PersistentDataPath = SaveDir;
		GlobalControll again = MakeGlobal();
		Assert.Equal(465, again.playerGold);
		Assert.Equal(10, again.diamonds);
		Assert.Equal(1, again.swirlAttack.level);
		Assert.True(again.swirlAttack.active);
		Assert.Equal(1, again.poisonCounter);
		Assert.Equal(3, again.weaponStrenght);
		Assert.Equal(4, again.WeaponAgility);
		Assert.Equal(Color.red, again.bladeColor);
	}

	[Fact]
	public void LoadSettingsReadsWhatTheOptionsScreenWrote()
	{
		MakeGlobal();
		MakeCamera();
		OptionsScreen options = MakeOptions(MakeMessage());
		EngineHost.Frame();
		// vibration and auto battle off, bloom on
		options.SwitchVib();
		options.SwitchBattle();
		options.SwitchBloom();
		EngineHost.Frame();

		EngineHost.Reset();
		EngineHost.PersistentDataPath = SaveDir;
		GlobalControll global = MakeGlobal();
		MakeCamera();
		OptionsScreen again = MakeOptions(MakeMessage());
		EngineHost.Frame();
		// The flags come back both in GlobalControll and in the new options screen's checkboxes.
		Assert.False(global.vibrate);
		Assert.False(global.autoBattle);
		Assert.True(global.bloom);
		Assert.False(again.vibChecked);
		Assert.False(again.battleChecked);
		Assert.True(again.bloomChecked);
	}
}
