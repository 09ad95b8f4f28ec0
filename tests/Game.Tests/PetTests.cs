/*
 * Xunit tests that drive the pet scripts through scenes registered on EngineHost. Each test first
 * writes save files with Touch, WriteSave or GlobalControll.SavePet, then registers a scene
 * builder and loads it. It then steps frames or seconds before asserting on the pet's fields,
 * animator flags and saved files. The builders are closures that capture locals, so the objects
 * they create during LoadScene can be read back afterwards. MakePet builds a pet the way a scene
 * holds it, filling its renderers and sprites by reflection; TownPets, UpgradeScene and MakePlayer
 * add the town and hero objects a test needs, and RunUntil steps frames until a condition holds or
 * a time limit passes.
 */
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PetTests : GameTest
{
	/// <summary>
	/// Rolls a pet's look in the pet scene and saves it as pet_1.xml. It then checks that the same
	/// sprites, colours, type and level come back for the town pet 1 and for the dungeon's
	/// following pet.
	/// </summary>
	[Fact]
	public void NewPetLooksAndLevelsTheSameAfterSaveAndLoad()
	{
		// GlobalControll is made before any load so the scene's pet can read it, and the later
		// level change is written through this same object.
		GlobalControll global = MakeGlobal();
		EngineHost.RegisterScene("Pet", () => { MakeDevLog(); MakePet("Pet", 1); });
		// a roll that gives a tail other than the first
		Random.InitState(1);
		EngineHost.LoadScene("Pet");
		Pet pet = Object.FindObjectOfType<Pet>();
		// Start rolled the look from the part lists and colours.
		Assert.Contains(pet.body.sprite, pet.bodyParts);
		Assert.Contains(pet.tail.sprite, pet.tailParts);
		Assert.Contains(pet.hair.color, pet.colors);
		// With seed 1 the roll is expected to pick a tail other than index 0, so a load that fell
		// back to the first part would fail the later Look comparison.
		Assert.NotSame(pet.tailParts[0], pet.tail.sprite);
		// The type is changed before SavePet so the saved file carries monster, which both the
		// town pet and GlobalControll must read back.
		pet.type = Pet.TYPE.monster;
		// Look returns strings, so the later Assert.Equal compares sprite names and colour texts
		// by value rather than objects of a scene that is about to be replaced.
		string[] look = Look(pet);
		pet.SavePet();
		Assert.True(Saved("pet_1.xml"));

		// back in town the pet comes back from pet_1.xml
		Touch("petIntroDone");
		// Both story flags are touched before the town load; the next test shows that a pet
		// without its done file stays hidden.
		Touch("petDone");
		EngineHost.RegisterScene("NewMain", () => { MakeDevLog(); MakePet("Pet Menu_1", 1); });
		EngineHost.LoadScene("NewMain");
		pet = Object.FindObjectOfType<Pet>();
		Assert.Equal(look, Look(pet));
		Assert.Equal(Pet.TYPE.monster, pet.type);
		// The level text is the saved level with a leading plus; a newly rolled pet is expected at
		// level 1.
		Assert.Equal("+1", pet.petLevelText.text);

		// a level saved by GlobalControll comes back in a dungeon for the following pet
		global.pet_1.level = 3;
		// The level is raised on GlobalControll's copy and written again with SavePet(1), so the
		// dungeon's +3 can only come from this second save.
		global.SavePet(1);
		// The dungeon pet is made with number 0 and takes the pet to load from followPetNumber.
		global.followPetNumber = 1;
		EngineHost.RegisterScene("Dungeon", () => { MakeDevLog(); MakePet("Pet Dungeon", 0); });
		EngineHost.LoadScene("Dungeon");
		pet = Object.FindObjectOfType<Pet>();
		Assert.Equal(look, Look(pet));
		Assert.Equal("+3", pet.petLevelText.text);
		// GlobalControll keeps its own PET.TYPE enum, and the monster type is expected there as
		// well.
		Assert.Equal(GlobalControll.PET.TYPE.monster, global.pet_1.type);
	}

	/// <summary>
	/// A dungeon pet stays hidden until the pet_N_Done file of the followed pet exists. In town, a
	/// pet without its save file is hidden while its pedo variant still shows.
	/// </summary>
	[Fact]
	public void PetStaysHiddenWithoutItsSaveOrDoneFile()
	{
		Touch("petIntroDone");
		GlobalControll global = MakeGlobal();
		global.pet_2.type = GlobalControll.PET.TYPE.human;
		// Pet 2 has a save file here, so the hidden result below comes only from the missing
		// pet_2_Done.
		global.SavePet(2);
		global.followPetNumber = 2;
		Pet pet = null;
		// The builder runs inside LoadScene, which is why pet is already set when the next line
		// reads it.
		EngineHost.RegisterScene("Dungeon", () => { MakeDevLog(); pet = MakePet("Pet Dungeon", 0); });
		EngineHost.LoadScene("Dungeon");
		Assert.False(pet.gameObject.activeSelf);
		Touch("pet_2_Done");
		// A second scene name is loaded so the pet is built fresh after pet_2_Done was written.
		EngineHost.RegisterScene("CowLevel", () => { MakeDevLog(); pet = MakePet("Pet Dungeon", 0); });
		EngineHost.LoadScene("CowLevel");
		Assert.True(pet.gameObject.activeSelf);
		// The level's pet was made with number 0 and took 2 from followPetNumber.
		Assert.Equal(2, pet.petNumber);

		// in town a pet without its file is hidden, the pedo pet waits for its story
		Pet pet3 = null, pedoPet = null;
		// No SavePet(3) ran in this test, so there is no pet_3.xml for either town object of pet
		// 3.
		EngineHost.RegisterScene("NewMain", () =>
		{
			MakeDevLog();
			pet3 = MakePet("Pet Menu_3", 3);
			pedoPet = MakePet("Pet Menu_3_Pedo", 3);
			// Both objects point pet_3_Script at the plain pet 3, as the town links them.
			pet3.pet_3_Script = pedoPet.pet_3_Script = pet3;
		});
		EngineHost.LoadScene("NewMain");
		Assert.False(pet3.gameObject.activeSelf);
		Assert.True(pedoPet.gameObject.activeSelf);
	}

	/// <summary>
	/// A town pet whose number matches followPetNumber walks to the hero, stops about one unit
	/// short and offers the upgrade. When another pet is followed it walks back to its start and
	/// offers the switch instead.
	/// </summary>
	[Fact]
	public void TownPetFollowsTheHeroAndWalksBackToItsSpot()
	{
		Touch("petIntroDone");
		Touch("petDone");
		GlobalControll global = MakeGlobal();
		global.SavePet(1);
		global.followPetNumber = 1;
		Pet pet = null;
		GameObject hero = null;
		EngineHost.RegisterScene("NewMain", () =>
		{
			MakeDevLog();
			hero = Go("Player");
			hero.transform.position = new Vector3(-47f, 0.873f, 0f);
			pet = MakePet("Pet Menu_1", 1);
			// The pet starts about 4.08 units left of the hero; with speed 2 from MakePet it can
			// cover that well inside the three seconds run below.
			pet.transform.position = new Vector3(-51.082f, 0.873f, 0f);
			pet.player = hero;
			pet.playerCollider = hero.AddComponent<BoxCollider2D>();
			// pet_1_Script points at the pet itself because this scene holds only pet 1.
			pet.pet_1_Script = pet;
		});
		EngineHost.LoadScene("NewMain");
		// One frame after loading, the pet has already chosen to follow and set its walk flag.
		EngineHost.Frame();
		Assert.True(pet.followPlayer);
		Assert.True(pet.animator.GetBool("walk"));

		EngineHost.RunSeconds(3f);
		float gap = Vector2.Distance(hero.transform.position, pet.transform.position);
		// The pet stops between 0.9 and 1.01 units from the hero rather than on it, and walk is
		// cleared once it stands.
		Assert.InRange(gap, 0.9f, 1.01f);
		Assert.False(pet.animator.GetBool("walk"));
		Assert.True(pet.upgradeButton.activeSelf);

		// another pet follows: this one goes home and offers the switch
		global.followPetNumber = 2;
		// Only followPetNumber changed, so the pet has to notice it during these three seconds of
		// updates.
		EngineHost.RunSeconds(3f);
		Assert.False(pet.followPlayer);
		// Ending within 0.3 units of the start position counts as home.
		Assert.True(Vector2.Distance(pet.transform.position, new Vector2(-51.082f, 0.873f)) <= 0.3f);
		Assert.True(pet.switchButton.activeSelf);
		Assert.False(pet.upgradeButton.activeSelf);
	}

	/// <summary>
	/// A following pet bites only an enemy whose type matches its own, by moving its petGo child to
	/// the enemy and showing PetBite's bite object. A damage pet attacks any enemy, and once the
	/// fight ends petGo returns to its place.
	/// </summary>
	[Fact]
	public void FollowingPetBitesOnlyEnemiesOfItsKindUnlessItIsADamagePet()
	{
		Touch("petIntroDone");
		Touch("petDone");
		GlobalControll global = MakeGlobal();
		global.pet_1.type = GlobalControll.PET.TYPE.animals;
		global.SavePet(1);
		global.followPetNumber = 1;
		Pet pet = null;
		Player hero = null;
		Enemy enemy = null;
		GameObject bite = null;
		EngineHost.RegisterScene("Dungeon", () =>
		{
			MakeDevLog();
			// hero and enemy stand still: the pet reads only attackedEnemy and moveToEnemy
			GameObject idle = Go("Idle");
			// Components under an inactive parent do not run Start or Update, so the hero and
			// enemy change only where the test sets their fields.
			idle.SetActive(false);
			hero = Add<Player>("Player", null, idle);
			enemy = Add<Enemy>("Enemy", null, idle);
			// The enemy sits 2 units to the right, so a bite needs petGo to travel there first.
			enemy.transform.position = new Vector3(2f, 0f, 0f);
			pet = MakePet("Pet Dungeon", 0);
			pet.player = hero.gameObject;
			pet.playerController = hero;
			pet.playerCollider = hero.gameObject.AddComponent<BoxCollider2D>();
			// followPlayer is set directly so the pet acts as the following pet from its first
			// frame.
			pet.followPlayer = true;
			PetBite petBite = Add<PetBite>("PetBite");
			// The bite object is a child of PetBite, and its activeSelf is how the test sees a
			// bite.
			petBite.petBite = bite = Go("Bite", null, petBite.gameObject);
		});
		EngineHost.LoadScene("Dungeon");
		// The dungeon pet took its type from pet_1.xml, saved as animals.
		Assert.Equal(Pet.TYPE.animals, pet.type);

		enemy.type = Enemy.TYPE.monster;
		hero.attackedEnemy = enemy;
		hero.moveToEnemy = true;
		EngineHost.RunSeconds(1f);
		// A monster enemy does not match an animals pet, so after a second petGo is still at its
		// local origin and nothing bites.
		Assert.Equal(Vector3.zero, pet.petGo.transform.localPosition);
		Assert.False(bite.activeSelf);

		enemy.type = Enemy.TYPE.animal;
		// Once the enemy is an animal it matches, and the pet should reach it and bite within two
		// seconds.
		Assert.True(RunUntil(() => bite.activeSelf, 2f));
		Assert.True(Vector2.Distance(pet.petGo.transform.position, enemy.transform.position) < 0.15f);
		Assert.True(pet.animator.GetBool("Attack"));
		// After moveToEnemy goes false the bite still shows at 0.6 seconds and is gone by 0.8.
		hero.moveToEnemy = false;
		EngineHost.RunSeconds(0.6f);
		Assert.True(bite.activeSelf);
		EngineHost.RunSeconds(0.2f);
		Assert.False(bite.activeSelf);

		// the fight is over: the pet comes back to its place
		hero.attackedEnemy = null;
		EngineHost.RunSeconds(2f);
		// With attackedEnemy null, petGo comes back to within 0.05 of its local origin and Attack
		// is cleared.
		Assert.True(pet.petGo.transform.localPosition.magnitude <= 0.05f);
		Assert.False(pet.animator.GetBool("Attack"));

		// a damage pet goes for any enemy
		pet.type = Pet.TYPE.damage;
		// The same monster enemy the animals type ignored is now a target for the damage type.
		enemy.type = Enemy.TYPE.monster;
		hero.attackedEnemy = enemy;
		hero.moveToEnemy = true;
		Assert.True(RunUntil(() => bite.activeSelf, 2f));
	}

	/// <summary>
	/// Saved pet levels feed the hero's petStrenght and petAgility; damage pets add strength, the
	/// agility pet adds agility, and pet 3's damage counts half.
	/// </summary>
	[Fact]
	public void PetLevelsAddToTheHerosStrengthAndAgility()
	{
		Touch("petIntroDone");
		Touch("oldBookStory");
		GlobalControll global = MakeGlobal();
		global.pet_1.type = GlobalControll.PET.TYPE.damage;
		global.pet_1.level = 3;
		global.SavePet(1);
		global.pet_2.type = GlobalControll.PET.TYPE.agility;
		global.pet_2.level = 2;
		global.SavePet(2);
		global.pet_3.type = GlobalControll.PET.TYPE.damage;
		global.pet_3.level = 5;
		global.SavePet(3);
		// These values are set before the load so the hero's first updates already see them.
		global.followPetNumber = 1;
		global.playerHealth = 100;
		global.weaponStrenght = 1;
		Player hero = null;
		EngineHost.RegisterScene("Dungeon", () => { MakeCamera().gameObject.AddComponent<AudioSource>(); hero = MakePlayer(); });
		EngineHost.LoadScene("Dungeon");
		EngineHost.RunSeconds(0.5f);
		// pet 3's damage counts half
		Assert.Equal(5, hero.petStrenght);
		// Expected numbers: pet 1 gives 3 and pet 3's level 5 halves to 2 in integer division, so
		// strength is 5; pet 2's agility is its level 2.
		Assert.Equal(2, hero.petAgility);
		// The strength text shows one more than petStrenght here, with weaponStrenght set to 1;
		// the agility text equals petAgility.
		Assert.Equal("+6", hero.strenghtPlusText.text);
		Assert.Equal("+2", hero.agilityPlusText.text);
	}

	/// <summary>
	/// Switching the followed pet costs one cookie: the pet that was switched to follows and writes
	/// followingPet, and the one left behind lets go. With no cookie left a switch changes nothing
	/// and shows a message.
	/// </summary>
	[Fact]
	public void SwitchingPetsCostsACookieAndRewritesTheFollowingPet()
	{
		Touch("petIntroDone");
		Touch("petDone");
		Touch("pet_2_Done");
		Touch("pet_3_Done");
		// Pet 3 starts as the followed pet and there is exactly one cookie.
		WriteSave("followingPet", 3);
		WriteSave("cookies.xml", 1);
		GlobalControll global = MakeGlobal();
		global.pet_1.type = GlobalControll.PET.TYPE.damage;
		global.SavePet(1);
		global.pet_2.type = GlobalControll.PET.TYPE.health;
		global.SavePet(2);
		global.pet_3.type = GlobalControll.PET.TYPE.agility;
		global.SavePet(3);
		Pet[] pets = TownPets();
		// TownPets has loaded the town; one more frame lets each pet read who is followed.
		EngineHost.Frame();
		Assert.True(pets[2].followPlayer);
		// Pet 1 is not followed, so its switch button shows.
		Assert.True(pets[0].switchButton.activeSelf);

		// The switch spends the only cookie, makes pet 1 followed and writes followingPet. That
		// file is checked below both with ReadSave and with StoryTeller's private static reader,
		// called by reflection.
		pets[0].SwitchPet();
		Assert.Equal(0, global.cookies);
		Assert.Equal(1, global.followPetNumber);
		Assert.Equal(1, ReadSave<int>("followingPet"));
		// the town's story reads it back this way
		using (System.IO.FileStream file = System.IO.File.OpenRead(PathOf("followingPet")))
			Assert.Equal(1, typeof(StoryTeller).GetMethod("ReadSavedInt", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { file }));
		// The cookie shows and Jump is set right after the switch; after 1.6 seconds both are
		// cleared.
		Assert.True(pets[0].cookie.activeSelf);
		EngineHost.Frame();
		// One frame after the switch pet 1 follows and pet 3 no longer does.
		Assert.True(pets[0].followPlayer);
		Assert.False(pets[2].followPlayer);
		Assert.True(pets[0].animator.GetBool("Jump"));
		EngineHost.RunSeconds(1.6f);
		Assert.False(pets[0].cookie.activeSelf);
		Assert.False(pets[0].animator.GetBool("Jump"));
		// each pet saved itself and keeps its skill
		Assert.Equal(Pet.TYPE.health, ReadSave<Pet.PetAttribute>("pet_2.xml").type);
		// pet_2.xml and pet_3.xml still hold health and agility, so saving during the switch kept
		// each pet's own type.
		Assert.Equal(Pet.TYPE.agility, ReadSave<Pet.PetAttribute>("pet_3.xml").type);

		// no cookie left
		pets[1].SwitchPet();
		// Without a cookie, pets[1].SwitchPet leaves followPetNumber at 1 and shows the message
		// instead.
		Assert.Equal(1, global.followPetNumber);
		Assert.Equal("You need a cookie to switch to this pet.", pets[1].message.messageText.text);
		EngineHost.Frame();
		Assert.False(pets[1].followPlayer);
	}

	/// <summary>
	/// While newSkill is on, each RandomSkill call with frames in between steps the type to the
	/// next one. SkillPressed followed by one more call ends the roll and saves the chosen type.
	/// </summary>
	[Fact]
	public void SkillRollCyclesTheTypesUntilPressedThenSavesThePet()
	{
		Touch("petIntroDone");
		GlobalControll global = MakeGlobal();
		global.SavePet(1);
		Pet pet = null;
		EngineHost.RegisterScene("NewMain", () => { MakeDevLog(); pet = MakePet("Pet Menu_1", 1); });
		EngineHost.LoadScene("NewMain");
		// newSkill starts the roll that RandomSkill advances.
		pet.newSkill = true;
		// rolled keeps each type the roll reaches, in order, starting with the current one.
		var rolled = new System.Collections.Generic.List<Pet.TYPE> { pet.type };
		// the story calls it every frame; one second of it
		for (int i = 0; i < 30; i++)
		{
			pet.RandomSkill();
			EngineHost.Frame();
			// A type is added only when it changed, so frames that keep the same type add nothing.
			if (rolled[rolled.Count - 1] != pet.type)
				rolled.Add(pet.type);
		}
		// each step the next type, round again after agility, about ten a second
		for (int i = 1; i < rolled.Count; i++)
			Assert.Equal(((int)rolled[i - 1] + 1) % 6, (int)rolled[i]);
		// Thirty calls with a frame each are the one second of the comment above, and seven to ten
		// changes allow for where the roll stood at the start. The check before this one needs the
		// +1 modulo 6 step, so agility, number 5, wraps to human, number 0.
		Assert.InRange(rolled.Count - 1, 7, 10);
		// TypeSprite indexes the pet's six type sprites by the type's number, so the frame should
		// show the current type's sprite.
		Assert.Same(TypeSprite(pet, pet.type), pet.frame.sprite);
		Assert.True(pet.skillImage.activeSelf);

		// After SkillPressed one more RandomSkill call ends the roll: newSkill goes false, the
		// level text comes back and pet_1.xml holds the chosen type.
		pet.SkillPressed();
		pet.RandomSkill();
		Pet.TYPE chosen = pet.type;
		Assert.False(pet.newSkill);
		Assert.True(pet.petLevelText.enabled);
		Assert.Equal(chosen, ReadSave<Pet.PetAttribute>("pet_1.xml").type);
		// Half a second of frames leaves the type as chosen, so the roll has stopped.
		EngineHost.RunSeconds(0.5f);
		Assert.Equal(chosen, pet.type);
	}

	[Fact]
	public void RewardPetRollSkipsTheTypesThePetsHave()
	{
		// A RandomSkill call given type numbers leaves those types out of the roll it steps.
		Touch("petIntroDone");
		Pet pet = null;
		EngineHost.RegisterScene("NewMain", () => { MakeDevLog(); pet = MakePet("Pet Menu_2_Reward", 2); });
		EngineHost.LoadScene("NewMain");
		pet.newSkill = true;
		var rolled = new System.Collections.Generic.HashSet<Pet.TYPE>();
		// 600 frames give the roll many steps, so an excluded type would very likely have come up
		// if it were allowed.
		for (int i = 0; i < 600; i++)
		{
			pet.RandomSkill((int)Pet.TYPE.monster);
			EngineHost.Frame();
			rolled.Add(pet.type);
		}
		Assert.DoesNotContain(Pet.TYPE.monster, rolled);
		rolled.Clear();
		for (int i = 0; i < 600; i++)
		{
			pet.RandomSkill((int)Pet.TYPE.health, (int)Pet.TYPE.agility);
			EngineHost.Frame();
			rolled.Add(pet.type);
		}
		// Subset holds only if every rolled type is one of these four, so health and agility never
		// came up.
		Assert.Subset(new System.Collections.Generic.HashSet<Pet.TYPE> { Pet.TYPE.human, Pet.TYPE.monster, Pet.TYPE.animals, Pet.TYPE.damage }, rolled);

		pet.SkillPressed();
		// As for pet 1, the press plus one more call ends the roll and saves the type, here to
		// pet_2.xml.
		pet.RandomSkill((int)Pet.TYPE.health, (int)Pet.TYPE.agility);
		Assert.False(pet.newSkill);
		Assert.Equal(pet.type, ReadSave<Pet.PetAttribute>("pet_2.xml").type);
	}

	/// <summary>
	/// Upgrade spends the level price in cookies, raises the level in GlobalControll, the pet and
	/// pet_1.xml, and blocks further buys while the cookie shows. At 30 cookies: level 2 costs 11
	/// (19 left), level 3 costs 14 (5 left), and level 4 cannot be bought.
	/// </summary>
	[Fact]
	public void UpgradeSpendsCookiesRaisesTheLevelAndSavesThePet()
	{
		Touch("petIntroDone");
		Touch("petDone");
		WriteSave("cookies.xml", 30);
		GlobalControll global = MakeGlobal();
		global.pet_1.type = GlobalControll.PET.TYPE.damage;
		global.pet_1.level = 2;
		global.SavePet(1);
		// UpgradeScene loads the town and runs one frame, so level and price texts are already
		// filled.
		PetUpgrade upgrade = UpgradeScene(out Pet pet);
		Assert.Equal("2", upgrade.petLevel.text);
		Assert.Equal("11", upgrade.levelPriceText.text);

		upgrade.Upgrade();
		Assert.Equal(19, global.cookies);
		Assert.Equal(3, global.pet_1.level);
		Assert.Equal(3, pet.petAttribute.level);
		// The new level reaches GlobalControll, the pet's petAttribute and pet_1.xml.
		Assert.Equal(3, ReadSave<Pet.PetAttribute>("pet_1.xml").level);
		EngineHost.Frame();
		Assert.True(upgrade.cookie.activeSelf);
		// One frame later the cookie shows, the price text moves to the level 3 price and the
		// pet's text to +3.
		Assert.Equal("14", upgrade.levelPriceText.text);
		Assert.Equal("+3", pet.petLevelText.text);
		// no second buy while the cookie shows
		upgrade.Upgrade();
		Assert.Equal(19, global.cookies);

		// After 1.2 seconds the cookie is hidden and a buy works again: 19 - 14 = 5 cookies, level
		// 4.
		EngineHost.RunSeconds(1.2f);
		Assert.False(upgrade.cookie.activeSelf);
		upgrade.Upgrade();
		Assert.Equal(5, global.cookies);
		Assert.Equal(4, global.pet_1.level);
		EngineHost.RunSeconds(1.2f);
		// Five cookies are too few for the next level, so cookies and level stay and the Message
		// explains.
		upgrade.Upgrade();
		Assert.Equal(5, global.cookies);
		Assert.Equal(4, global.pet_1.level);
		Assert.Equal("You don't have enough cookies to level up your pet.", Object.FindObjectOfType<Message>().messageText.text);
	}

	/// <summary>
	/// With no cookies the upgrade panel stays inactive; with 30 it shows, and the price text
	/// follows the pet's type at level 2. Without petIntroDone no upgrade is sold.
	/// </summary>
	[Fact]
	public void UpgradePriceFollowsTheTypeAndTheUpgradeNeedsCookiesAndThePetIntro()
	{
		Touch("petIntroDone");
		Touch("petDone");
		GlobalControll global = MakeGlobal();
		global.pet_1.level = 2;
		global.SavePet(1);
		// no cookies yet: no upgrade panel
		PetUpgrade upgrade = UpgradeScene(out Pet pet);
		// global.cookies is still 0 here, so the panel stays inactive.
		Assert.False(upgrade.go.activeSelf);

		global.cookies = 30;
		EngineHost.Frame();
		// The town is loaded again after cookies are set, and the new panel shows.
		upgrade = UpgradeScene(out pet);
		Assert.True(upgrade.go.activeSelf);
		var prices = new[] { (Pet.TYPE.damage, "11"), (Pet.TYPE.health, "9"), (Pet.TYPE.agility, "12"), (Pet.TYPE.human, "9"), (Pet.TYPE.animals, "9") };
		foreach (var (type, price) in prices)
		{
			pet.type = type;
			// One frame per type lets the panel redo its price text for the changed type.
			EngineHost.Frame();
			Assert.Equal(price, upgrade.levelPriceText.text);
		}
		pet.type = Pet.TYPE.agility;
		upgrade.Upgrade();
		// Agility at level 2 costs 12, so 30 - 12 leaves 18.
		Assert.Equal(18, global.cookies);

		// before the pet intro nothing is sold
		System.IO.File.Delete(PathOf("petIntroDone"));
		// The 1.2 seconds let the cookie from the last buy go away, so only the removed intro file
		// can block this buy.
		EngineHost.RunSeconds(1.2f);
		upgrade.Upgrade();
		Assert.Equal(18, global.cookies);
		Assert.Equal(3, global.pet_1.level);
	}

	// The town with pet 1 and its upgrade panel.
	PetUpgrade UpgradeScene(out Pet pet)
	{
		// townPet and upgrade are set by the builder while LoadScene runs.
		Pet townPet = null;
		PetUpgrade upgrade = null;
		EngineHost.RegisterScene("NewMain", () =>
		{
			MakeDevLog();
			MakeLanguage();
			MakeMessage();
			townPet = MakePet("Pet Menu_1", 1);
			upgrade = Add<PetUpgrade>("Upgrade Pet_1");
			// petNumber ties the panel to pet 1, whose level and file the upgrade tests check.
			upgrade.petNumber = PetUpgrade.PETNUMBER.pet_1;
			upgrade.go = Go("Panel", null, upgrade.gameObject);
			upgrade.petLevel = Go("Level", null, upgrade.go).AddComponent<Text>();
			upgrade.levelPriceText = Go("Price", null, upgrade.go).AddComponent<Text>();
			upgrade.cookie = Go("Cookie", null, upgrade.gameObject);
			upgrade.animator = upgrade.gameObject.AddComponent<Animator>();
		});
		EngineHost.LoadScene("NewMain");
		// One frame lets the panel and pet run their first update before the test reads them.
		EngineHost.Frame();
		pet = townPet;
		return upgrade;
	}

	/// <summary>
	/// InGamePetFrame shows the sprite for the followed pet's type and its level, switches when
	/// followPetNumber changes and is gone when no pet is followed.
	/// </summary>
	[Fact]
	public void HudFrameShowsTheFollowedPetsTypeAndLevel()
	{
		GlobalControll global = MakeGlobal();
		global.pet_2.type = GlobalControll.PET.TYPE.health;
		global.pet_2.level = 4;
		global.SavePet(2);
		global.pet_3.type = GlobalControll.PET.TYPE.damage;
		global.pet_3.level = 2;
		global.SavePet(3);
		global.followPetNumber = 2;
		InGamePetFrame hud = null;
		EngineHost.RegisterScene("Dungeon", () =>
		{
			hud = Add<InGamePetFrame>("PetFrame");
			hud.frame = hud.gameObject.AddComponent<Image>();
			hud.levelText = Go("Level", null, hud.gameObject).AddComponent<Text>();
			// Each public Sprite field gets a new sprite named after the field, so Assert.Same can
			// tell heal from damage.
			foreach (FieldInfo field in typeof(InGamePetFrame).GetFields().Where(f => f.FieldType == typeof(Sprite)))
				field.SetValue(hud, new Sprite(field.Name));
		});
		EngineHost.LoadScene("Dungeon");
		// 0.2 seconds is enough for the frame to pick up each change.
		EngineHost.RunSeconds(0.2f);
		Assert.Same(hud.heal, hud.frame.sprite);
		Assert.Equal("+4", hud.levelText.text);

		global.followPetNumber = 3;
		EngineHost.RunSeconds(0.2f);
		Assert.Same(hud.damage, hud.frame.sprite);
		Assert.Equal("+2", hud.levelText.text);

		// no pet follows: no frame
		global.followPetNumber = 0;
		EngineHost.RunSeconds(0.2f);
		// Unity's == on a destroyed component compares equal to null, which is how the test sees
		// the frame removed.
		Assert.True(hud == null);
	}

	/// <summary>
	/// The dungeon pet and the pet skills panel stay hidden in a level started without
	/// GlobalControll; with GlobalControll and oldBookStory both show.
	/// </summary>
	[Fact]
	public void PetSkillsAndTheLevelPetShowOnlyWhenTheStoryAllows()
	{
		Touch("petIntroDone");
		PetPuffs puffs = null;
		DungeonPet dungeonPet = null;
		// The same builder serves both loads, so the second load makes fresh objects.
		System.Action build = () =>
		{
			puffs = Add<PetPuffs>("PetPuffs");
			puffs.petSkillsGo = Go("PetSkills", null, puffs.gameObject);
			dungeonPet = Add<DungeonPet>("Pet Dungeon");
		};
		EngineHost.RegisterScene("Dungeon", build);
		// no GlobalControll (the level started on its own): no pet
		EngineHost.LoadScene("Dungeon");
		EngineHost.Frame();
		Assert.False(dungeonPet.gameObject.activeSelf);
		Assert.False(puffs.petSkillsGo.activeSelf);

		// MakeGlobal and the story flag are the only changes before the second load.
		MakeGlobal();
		Touch("oldBookStory");
		EngineHost.LoadScene("Dungeon");
		EngineHost.Frame();
		Assert.True(dungeonPet.gameObject.activeSelf);
		Assert.True(puffs.petSkillsGo.activeSelf);
	}

	/// <summary>
	/// The monster book button appears once a pet is followed; opening it shows the page and a
	/// message, and a tap that closes the message also closes the page.
	/// </summary>
	[Fact]
	public void BookOfMonstersOpensOnceAPetFollowsAndClosesWithTheMessage()
	{
		GlobalControll global = MakeGlobal();
		BookOfMnsters book = null;
		EngineHost.RegisterScene("NewMain", () =>
		{
			MakeCamera();
			book = Add<BookOfMnsters>("BookOfMonsters");
			book.message = MakeMessage();
			book.bookGo = Go("BookButton", null, book.gameObject);
			book.bookMessageGo = Go("BookPage", null, book.gameObject);
		});
		EngineHost.LoadScene("NewMain");
		EngineHost.Frame();
		Assert.False(book.bookGo.activeSelf);

		// A nonzero followPetNumber makes the button show on the next frame.
		global.followPetNumber = 1;
		EngineHost.Frame();
		Assert.True(book.bookGo.activeSelf);
		book.OpenBook();
		EngineHost.Frame();
		Assert.True(book.bookMessageGo.activeSelf);
		Assert.True(book.message.show);

		// 0.6 seconds pass before the tap, as before the other message taps in these tests.
		EngineHost.RunSeconds(0.6f);
		EngineHost.ClickWorld(Vector2.zero);
		EngineHost.Frame();
		Assert.False(book.message.show);
		Assert.False(book.showBook);
		Assert.False(book.bookMessageGo.activeSelf);
	}

	/// <summary>
	/// The cage in the pet scene rattles, prompts for a tap and, once tapped, frees the pet with a
	/// buff and a camera shake. The camera then closes in on the pet, whose message leads to the
	/// pet being saved and the level's exit flags being set.
	/// </summary>
	[Fact]
	public void PetSceneCageFreesThePetWhichIsSavedAndOpensTheExit()
	{
		// the camera's shake reads GlobalControll
		MakeGlobal();
		Cage cage = null;
		Pet pet = null;
		Camera camera = null;
		GameController gameController = null;
		EngineHost.RegisterScene("Pet", () =>
		{
			camera = MakeCamera();
			// The camera starts at size 3; later it is expected under 0.85 after closing in on the
			// pet.
			camera.orthographicSize = 3f;
			camera.gameObject.AddComponent<AudioSource>();
			MakeDevLog();
			MakeLanguage();
			Message message = MakeMessage();
			// the level's GameController stands idle: the pet only raises its exit flags
			GameObject idle = Go("Idle");
			idle.SetActive(false);
			gameController = Add<GameController>("GameController", null, idle);
			pet = MakePet("Pet", 1);
			pet.focus = true;
			pet.message = message;
			pet.gameController = gameController;
			pet.interFace = Go("Interface");
			Go("Exit", null, pet.interFace).AddComponent<Image>();
			Go("Hint", null, pet.interFace).AddComponent<Text>();
			// The pet starts inactive; the tap on the cage is what shows it.
			pet.gameObject.SetActive(false);
			GameObject prefabs = Go("Prefabs");
			// The inactive Prefabs parent keeps the buff template out of the scene; the
			// Buff(Clone) check later sees the cage's copy.
			prefabs.SetActive(false);
			cage = Add<Cage>("Cage");
			cage.transform.position = new Vector3(1f, 0f, 0f);
			cage.boxCollider = cage.gameObject.AddComponent<BoxCollider2D>();
			cage.animator = cage.gameObject.AddComponent<Animator>();
			cage.arrow = Go("Arrow", null, cage.gameObject);
			cage.arrow.SetActive(false);
			cage.buffPrefab = Go("Buff", null, prefabs);
			cage.pet = pet.gameObject;
			cage.message = message;
			cage.camAnim = camera.gameObject.AddComponent<Animator>();
			cage.shake = camera.gameObject.AddComponent<CameraShake>();
			cage.sounds = Enumerable.Range(0, 4).Select(i => new AudioClip("rattle" + i, 0.5f)).ToArray();
		});
		EngineHost.LoadScene("Pet");
		// First the cage's animator is enabled, then its prompt shows with the arrow on.
		Assert.True(RunUntil(() => cage.animator.enabled, 3f));
		Assert.True(RunUntil(() => cage.message.show, 4f));
		Assert.Equal("Something is rattling inside that cage. Tap it to open it!", cage.message.messageText.text);
		Assert.True(cage.arrow.activeSelf);

		// one tap closes the prompt and opens the cage
		GameObject arrow = cage.arrow;
		EngineHost.RunSeconds(0.6f);
		// One tap closes the prompt and opens the cage: the cage is destroyed, the arrow hidden,
		// the pet shown, a buff cloned and the camera shaken, but pet_1.xml is not yet written.
		EngineHost.Click(cage.gameObject);
		Assert.True(cage == null);
		Assert.False(arrow.activeSelf);
		Assert.True(pet.gameObject.activeSelf);
		Assert.NotNull(GameObject.Find("Buff(Clone)"));
		Assert.True(camera.GetComponent<CameraShake>().shake > 0f);
		Assert.False(Saved("pet_1.xml"));

		// the camera closes in on the pet, which asks to come along
		Assert.True(RunUntil(() => pet.message.show, 8f));
		Assert.Equal("The little creature looks at you happily. It wants to come with you.", pet.message.messageText.text);
		// While closing in, the camera's size falls under 0.85, the Exit image is gone and the
		// camera's audio is at 0.05 volume or less.
		Assert.True(camera.orthographicSize < 0.85f);
		Assert.False(GameObject.Find("Exit"));
		Assert.True(camera.GetComponent<AudioSource>().volume <= 0.05f);
		EngineHost.RunSeconds(0.6f);
		EngineHost.ClickWorld(Vector2.zero);
		EngineHost.RunSeconds(1.9f);
		// After the tap the exit flags are still false at 1.9 seconds and set by 2.1, together
		// with the saved pet.
		Assert.False(gameController.exitLevel);
		EngineHost.RunSeconds(0.2f);
		Assert.True(Saved("pet_1.xml"));
		Assert.True(gameController.playerHaveKey);
		Assert.True(gameController.exitLevel);
	}

	// The three town pets at their spots, each knowing the others, with the hero, the message and
	// the language.
	Pet[] TownPets()
	{
		// pets is filled by the builder during LoadScene and returned once the scene is loaded.
		Pet[] pets = new Pet[3];
		EngineHost.RegisterScene("NewMain", () =>
		{
			MakeDevLog();
			MakeLanguage();
			Message message = MakeMessage();
			GameObject hero = Go("Player");
			hero.transform.position = new Vector3(-50f, 0f, 0f);
			BoxCollider2D heroCollider = hero.AddComponent<BoxCollider2D>();
			for (int i = 0; i < 3; i++)
			{
				pets[i] = MakePet("Pet Menu_" + (i + 1), i + 1);
				pets[i].player = hero;
				pets[i].playerCollider = heroCollider;
				pets[i].message = message;
			}
			foreach (Pet pet in pets)
			{
				// Each pet is placed at its own startPos, which is also where a pet that is not
				// followed walks back to.
				pet.transform.position = pet.startPos;
				// Each pet gets the same three links, including one to itself.
				pet.pet_1_Script = pets[0];
				pet.pet_2_Script = pets[1];
				pet.pet_3_Script = pets[2];
			}
		});
		EngineHost.LoadScene("NewMain");
		return pets;
	}

	static Sprite TypeSprite(Pet pet, Pet.TYPE type)
	{
		// The array order matches Pet.TYPE numbers, human 0 through agility 5, which the skill
		// roll test relies on.
		return new[] { pet.humans, pet.monsters, pet.animals, pet.damage, pet.health, pet.agility }[(int)type];
	}

	// frames until the condition holds, at most the given seconds
	static bool RunUntil(System.Func<bool> done, float seconds)
	{
		// t grows by one frame time per step, so at most seconds / FrameTime frames run, and the
		// condition is first checked after one frame.
		for (float t = 0f; t < seconds; t += EngineHost.FrameTime)
		{
			EngineHost.Frame();
			if (done())
				return true;
		}
		return false;
	}

	// the hero with what its Start and Update touch
	static Player MakePlayer()
	{
		// The hero holds only the objects and texts its Start and Update write; their names are
		// the field names.
		Player hero = Add<Player>("Player", "Player");
		hero.animator = hero.gameObject.AddComponent<Animator>();
		hero.leftHand = new GameController.Weapon();
		hero.rightHand = new GameController.Weapon();
		hero.shineGo = Go("Shine", null, hero.gameObject);
		hero.shieldCounterText = Add<Text>("ShieldCounterText");
		hero.debuffTimeText = Add<Text>("DebuffTimeText");
		hero.debuffDiscription = Add<Text>("DebuffDiscription");
		hero.poisonedGO = Go("Poisoned");
		hero.weakenedGO = Go("Weakened");
		hero.blurredGO = Go("Blurred");
		hero.levelText = Add<Text>("LevelText");
		hero.strenghtText = Add<Text>("StrenghtText");
		hero.agilityText = Add<Text>("AgilityText");
		hero.strenghtPlusText = Add<Text>("StrenghtPlusText");
		hero.agilityPlusText = Add<Text>("AgilityPlusText");
		return hero;
	}

	// The sprites and colours that make a pet's look.
	static string[] Look(Pet pet)
	{
		// Nine renderers give their sprite names and six of them also their colours, 15 strings in
		// all.
		SpriteRenderer[] parts = { pet.body, pet.mouth, pet.leftEyeBall, pet.rightEyeBall, pet.leftEar, pet.rightEar, pet.nose, pet.tail, pet.hair };
		return parts.Select(r => r.sprite.name).Concat(new[] { pet.body, pet.tail, pet.bodyInner, pet.hair, pet.nose, pet.leftEyeBall }.Select(r => r.color.ToString())).ToArray();
	}

	static void MakeDevLog()
	{
		// A DevLog with a panel and a Text child, which each pet scene here creates.
		DevLog devLog = Add<DevLog>("DevLog", "DevLog");
		devLog.devPanel = Go("DevPanel", null, devLog.gameObject);
		Go("DevText", null, devLog.devPanel).AddComponent<Text>();
	}

	// A pet as a scene holds it: pet_N and petNumber for the town pets (0: the level's pet, which
	// takes followPetNumber), its renderers under the animated child, the part sprites and colours,
	// the type frame, the level text and the town's buttons.
	static Pet MakePet(string name, int number)
	{
		GameObject go = Go(name);
		Pet pet = go.AddComponent<Pet>();
		pet.petAttribute = new Pet.PetAttribute();
		pet.petNumber = number;
		// The pet_N flags mirror the number, so number 0, the level's pet, has all three false.
		pet.pet_1 = number == 1;
		pet.pet_2 = number == 2;
		pet.pet_3 = number == 3;
		pet.speed = 2f;
		pet.ownPetCollider = go.AddComponent<BoxCollider2D>();
		pet.petGo = Go("_Pet", null, go);
		// petAnimGo and petGo are the same child here.
		pet.petAnimGo = pet.petGo;
		pet.animator = pet.petGo.AddComponent<Animator>();
		// Reflection walks Pet's public fields: each SpriteRenderer field gets its own child under
		// petGo, each Sprite[] gets four sprites named after the field plus 0 to 3, and each
		// Sprite one named after the field.
		foreach (FieldInfo field in typeof(Pet).GetFields())
		{
			if (field.FieldType == typeof(SpriteRenderer))
				field.SetValue(pet, Go(field.Name, null, pet.petGo).AddComponent<SpriteRenderer>());
			else if (field.FieldType == typeof(Sprite[]))
				field.SetValue(pet, Enumerable.Range(0, 4).Select(i => new Sprite(field.Name + i)).ToArray());
			else if (field.FieldType == typeof(Sprite))
				field.SetValue(pet, new Sprite(field.Name));
		}
		// the second tail piece keeps its own sprite
		pet.tail_2.sprite = new Sprite("tailTip");
		// Six colours for the look roll to choose from.
		pet.colors = new[] { Color.red, Color.green, Color.yellow, Color.cyan, Color.magenta, Color.gray };
		GameObject canvas = Go("Canvas", null, go);
		pet.frame = Go("Frame", null, canvas).AddComponent<Image>();
		pet.frameSprite = pet.frame;
		pet.petLevelText = Go("Level", null, canvas).AddComponent<Text>();
		pet.skillImage = Go("SkillImage", null, canvas);
		pet.switchButton = Go("SwitchButton", null, canvas);
		pet.upgradeButton = Go("UpgradeButton", null, canvas);
		pet.cookie = Go("Cookie", null, canvas);
		return pet;
	}
}
