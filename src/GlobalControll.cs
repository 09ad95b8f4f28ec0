using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

/// <summary>
/// The state that outlives the scenes, on the object tagged "GlobalControll": the player, money,
/// weapon, potions, skills and pets, the flags one scene leaves for the next, the run counters,
/// and their save files (BinaryFormatter, under the persistent data path).
/// </summary>
public class GlobalControll : MonoBehaviour {

	// Same values as DungeonButtons.DUNGEONMONSTERTYPE, which is cast into this one.
	public enum DUNGEONMONSTERTYPE { monster, animals, human, none }

	// Same order as Player.DEBUFF; both are cast by int.
	public enum DEBUFF { none, weakened, poisoned, blurred }

	public enum TUTSTEPS { none, step_1, step_2, step_3, step_4 }

	[System.Serializable]
	public class PET {
		// Same order as Pet.TYPE.
		public enum TYPE { human, monster, animals, damage, health, agility }
		public TYPE type;
		public int level = 1;
	}

	[System.Serializable]
	public class Skill {
		public bool active;
		public int level;
		public int neededLevel;
		public int levelCost;
		// Set each frame from the level (see Update).
		public float power;
		public int coolDown;
		public int coolDownCounter;
	}

	[System.Serializable]
	public class PlayerStats {
		// max health
		public int hlt;
	}

	// save files of several values
	[System.Serializable]
	class PlayerSave {
		public int playerLevel;
		public int playerStrenght;
		public int playerAgility;
		public int hlt;
		public int allEnemysKilledConuter;
		public int allGemsCollectedConuter;
		public int allGoldCollectedConuter;
		public int allTreasuresCollectedConuter;
	}

	[System.Serializable]
	class WeaponSave {
		public int weaponStrenght;
		public int WeaponAgility;
		// sprites are kept by name
		public string blade;
		public string guard;
		public string hold;
		public float[] bladeColor = new float[4];
		public float[] guardColor = new float[4];
		public float[] holdColor = new float[4];
	}

	[System.Serializable]
	class PotionsSave {
		public int healCounter;
		public int poisonCounter;
		public int weakenedCounter;
		public int blurredCounter;
	}

	[HeaderAttribute("Player")]
	public string character = string.Empty;
	public int playerLevel = 1;
	public int playerStrenght;
	public int playerAgility;
	public int playerHealth;
	public PlayerStats playerStats = new PlayerStats();
	public int playerGold;
	public int diamonds;
	public int cookies;

	[HeaderAttribute("Weapon")]
	public int weaponStrenght;
	public int WeaponAgility;
	public Sprite blade;
	public Sprite guard;
	public Sprite hold;
	public Color bladeColor = Color.white;
	public Color guardColor = Color.white;
	public Color holdColor = Color.white;

	[HeaderAttribute("Potions")]
	public int healCounter;
	public int poisonCounter;
	public int weakenedCounter;
	public int blurredCounter;
	public int bagBackSize = 5;
	public bool bigPotionsBuyed;

	[HeaderAttribute("Skills")]
	public Skill swirlAttack = new Skill();
	public Skill heal = new Skill();
	public Skill shield = new Skill();
	public Skill heavyAttack = new Skill();
	public int shieldPower;
	public int activePlayerShieldPower;
	public bool healUsed;
	public bool godsHammerUsed;
	public bool action;

	[HeaderAttribute("Pets")]
	public PET pet_1 = new PET();
	public PET pet_2 = new PET();
	public PET pet_3 = new PET();
	public bool pet_1_set;
	public bool pet_2_set;
	public bool pet_3_set;
	public Pet petScript_1;
	public Pet petScript_2;
	public Pet petScript_3;
	public int followPetNumber;

	[HeaderAttribute("Run")]
	public int dungeonNumber;
	public int dungeonLevel = 1;
	public DUNGEONMONSTERTYPE dungeonMonsterType = DUNGEONMONSTERTYPE.none;
	public bool crackDungeon;
	public bool boss;
	public bool firstRun = true;
	public Arena arena;
	public bool exitArena;
	public bool exitDungeon;
	public bool exitCowLevel;
	public bool dungeonComplete;
	public bool dungeonDeedComplete;
	public DEBUFF debuff;
	public int debuffTime;
	public bool adsUsed;
	public bool diamondsUsed;
	public int diamondsCost;

	[HeaderAttribute("Locks and options")]
	public bool lockInput;
	public bool optionsLocked;
	public bool shopLocked;
	public bool singInLocked;
	public bool deedsActive;
	public bool deedsLocked;
	public bool gotQuests;
	public bool musicEnabled = true;
	public bool bloom;
	public bool autoBattle = true;
	public bool vibrate = true;
	public TUTSTEPS tutSteps;
	public Message message;

	[HeaderAttribute("Run counters")]
	public int inGameBatKilled;
	public int inGameCookieCollected;
	public int inGameGemsCollectet;
	public int inGameGoldCollectet;
	public int inGameKeysColledcted;
	public int inGameKilledEnemys;
	public int inGameKilledEnemysDeeds;
	public int inGameKlickerKilled;
	public int inGamePotionCollected;
	public int inGameSkelettKilled;
	public int inGameSlimeKilled;
	public int inGameSpiderKilled;
	public int inGameTreasureChestCollectet;
	public int inGameZombieKilled;

	[HeaderAttribute("Totals")]
	public int allEnemysKilledConuter;
	public int allGemsCollectedConuter;
	public int allGoldCollectedConuter;
	public int allQuestsDoneCounter;
	public int allTreasuresCollectedConuter;

	string persistentDataPath;
	string sceneName;

	// the values last saved; Update saves what differs from them
	int savedGold, savedDiamonds, savedCookies;
	int savedLevel, savedStrenght, savedAgility, savedHlt;
	int savedEnemys, savedGems, savedGoldTotal, savedQuests, savedTreasures;

	// the power of one skill level, as the scene sets power
	float swirlLevelPower, healLevelPower, shieldLevelPower, heavyLevelPower;

	// the scene's revive price, before a run doubles it
	int startDiamondsCost;

	// saved sprite names not found yet
	string bladeName, guardName, holdName;

	void Awake () {
		// The scene left sets flags that the next scene's Start reads.
		DontDestroyOnLoad (gameObject);

		persistentDataPath = Application.persistentDataPath;
		Load ();
	}

	void Start () {
		swirlLevelPower = swirlAttack.power;
		healLevelPower = heal.power;
		shieldLevelPower = shield.power;
		heavyLevelPower = heavyAttack.power;
		SetSkillPower ();
		startDiamondsCost = diamondsCost;

		SetSaved ();
	}

	void Update () {
		if (SceneManager.GetActiveScene ().name != sceneName) {
			sceneName = SceneManager.GetActiveScene ().name;
			EnterScene ();
		}

		if (!arena && GameObject.FindGameObjectWithTag ("Arena")) {
			arena = GameObject.FindGameObjectWithTag ("Arena").GetComponent<Arena> ();
		}
		if (!message && GameObject.FindGameObjectWithTag ("Message")) {
			message = GameObject.FindGameObjectWithTag ("Message").GetComponent<Message> ();
		}
		if (!petScript_1) {
			petScript_1 = FindPet (1);
		}
		if (!petScript_2) {
			petScript_2 = FindPet (2);
		}
		if (!petScript_3) {
			petScript_3 = FindPet (3);
		}

		// marker files the story writes
		if (firstRun && File.Exists (persistentDataPath + "/firstRunDone")) {
			firstRun = false;
		}
		if (!bigPotionsBuyed && File.Exists (persistentDataPath + "/largePotion")) {
			bigPotionsBuyed = true;
		}

		SetSkillPower ();

		if (playerLevel != savedLevel || playerStrenght != savedStrenght || playerAgility != savedAgility || playerStats.hlt != savedHlt
		    || allEnemysKilledConuter != savedEnemys || allGemsCollectedConuter != savedGems || allGoldCollectedConuter != savedGoldTotal
		    || allQuestsDoneCounter != savedQuests || allTreasuresCollectedConuter != savedTreasures) {
			SavePlayer ();
		}

		// gold.xml, diamonds.xml and cookies.xml exist once these changed; the HUD reads them as
		// unlocked.
		if (playerGold != savedGold) {
			SaveInt ("/gold.xml", playerGold);
			savedGold = playerGold;
		}
		if (diamonds != savedDiamonds) {
			SaveInt ("/diamonds.xml", diamonds);
			savedDiamonds = diamonds;
		}
		if (cookies != savedCookies) {
			SaveInt ("/cookies.xml", cookies);
			savedCookies = cookies;
		}
	}

	/// <summary>
	/// Reads the options OptionsScreen writes. "dontVibrate" holds the vibrate flag itself (true
	/// means vibrate). A missing file keeps the current value.
	/// </summary>
	public void LoadSettings () {
		if (File.Exists (persistentDataPath + "/dontVibrate")) {
			vibrate = (bool)LoadObject ("/dontVibrate");
		}
		if (File.Exists (persistentDataPath + "/autoBattle")) {
			autoBattle = (bool)LoadObject ("/autoBattle");
		}
		if (File.Exists (persistentDataPath + "/bloom")) {
			bloom = (bool)LoadObject ("/bloom");
		}
	}

	/// <summary>
	/// Writes pet_n.xml (n 1 to 3) as Pet.Load reads it: the Pet.PetAttribute of petScript_n with
	/// the level of pet_n.
	/// </summary>
	public void SavePet (int n) {
		PET pet = GetPet (n);
		Pet petScript = GetPetScript (n);
		Pet.PetAttribute petAttribute = null;

		if (petScript) {
			petAttribute = petScript.petAttribute;
		} else if (File.Exists (persistentDataPath + "/pet_" + n + ".xml")) {
			petAttribute = (Pet.PetAttribute)LoadObject ("/pet_" + n + ".xml");
		}
		if (petAttribute == null) {
			petAttribute = new Pet.PetAttribute ();
			petAttribute.type = (Pet.TYPE)(int)pet.type;
		}

		petAttribute.level = pet.level;
		SaveObject ("/pet_" + n + ".xml", petAttribute);

		pet.type = (PET.TYPE)(int)petAttribute.type;
		SetPetSet (n);
	}

	/// <summary>
	/// Saves the level of one skill: 0 swirlAttack, 1 heal, 2 shield, 3 heavyAttack.
	/// </summary>
	public void SavePlayerSkills (int slot) {
		if (slot == 0) {
			SaveInt ("/swirlAttack.xml", swirlAttack.level);
		} else if (slot == 1) {
			SaveInt ("/heal.xml", heal.level);
		} else if (slot == 2) {
			SaveInt ("/shield.xml", shield.level);
		} else if (slot == 3) {
			SaveInt ("/heavyAttack.xml", heavyAttack.level);
		}
	}

	public void SavePotions () {
		PotionsSave potions = new PotionsSave ();
		potions.healCounter = healCounter;
		potions.poisonCounter = poisonCounter;
		potions.weakenedCounter = weakenedCounter;
		potions.blurredCounter = blurredCounter;
		SaveObject ("/potions.xml", potions);
	}

	public void SaveWeapon () {
		WeaponSave weapon = new WeaponSave ();
		weapon.weaponStrenght = weaponStrenght;
		weapon.WeaponAgility = WeaponAgility;
		if (blade) {
			weapon.blade = blade.name;
		}
		if (guard) {
			weapon.guard = guard.name;
		}
		if (hold) {
			weapon.hold = hold.name;
		}
		weapon.bladeColor = ColorToArray (bladeColor);
		weapon.guardColor = ColorToArray (guardColor);
		weapon.holdColor = ColorToArray (holdColor);
		SaveObject ("/weapon.xml", weapon);

		bladeName = null;
		guardName = null;
		holdName = null;
	}

	public void SaveBackBag () {
		SaveInt ("/bagBackSize.xml", bagBackSize);
	}

	/// <summary>
	/// Reads every save back: a restart keeps the player's progress.
	/// </summary>
	void Load () {
		if (File.Exists (persistentDataPath + "/player.xml")) {
			PlayerSave player = (PlayerSave)LoadObject ("/player.xml");
			playerLevel = player.playerLevel;
			playerStrenght = player.playerStrenght;
			playerAgility = player.playerAgility;
			playerStats.hlt = player.hlt;
			playerHealth = player.hlt;
			allEnemysKilledConuter = player.allEnemysKilledConuter;
			allGemsCollectedConuter = player.allGemsCollectedConuter;
			allGoldCollectedConuter = player.allGoldCollectedConuter;
			allTreasuresCollectedConuter = player.allTreasuresCollectedConuter;
		}
		// the count of done quests, as InitGooglePlay reads it
		if (File.Exists (persistentDataPath + "/doneQuests")) {
			allQuestsDoneCounter = (int)LoadObject ("/doneQuests");
		}

		if (File.Exists (persistentDataPath + "/gold.xml")) {
			playerGold = (int)LoadObject ("/gold.xml");
		}
		if (File.Exists (persistentDataPath + "/diamonds.xml")) {
			diamonds = (int)LoadObject ("/diamonds.xml");
		}
		if (File.Exists (persistentDataPath + "/cookies.xml")) {
			cookies = (int)LoadObject ("/cookies.xml");
		}

		if (File.Exists (persistentDataPath + "/weapon.xml")) {
			WeaponSave weapon = (WeaponSave)LoadObject ("/weapon.xml");
			weaponStrenght = weapon.weaponStrenght;
			WeaponAgility = weapon.WeaponAgility;
			bladeColor = ArrayToColor (weapon.bladeColor);
			guardColor = ArrayToColor (weapon.guardColor);
			holdColor = ArrayToColor (weapon.holdColor);
			bladeName = weapon.blade;
			guardName = weapon.guard;
			holdName = weapon.hold;
			FindWeaponSprites ();
		}

		if (File.Exists (persistentDataPath + "/potions.xml")) {
			PotionsSave potions = (PotionsSave)LoadObject ("/potions.xml");
			healCounter = potions.healCounter;
			poisonCounter = potions.poisonCounter;
			weakenedCounter = potions.weakenedCounter;
			blurredCounter = potions.blurredCounter;
		}
		if (File.Exists (persistentDataPath + "/bagBackSize.xml")) {
			bagBackSize = (int)LoadObject ("/bagBackSize.xml");
		}
		if (File.Exists (persistentDataPath + "/largePotion")) {
			bigPotionsBuyed = true;
		}

		LoadSkill ("/swirlAttack.xml", swirlAttack);
		LoadSkill ("/heal.xml", heal);
		LoadSkill ("/shield.xml", shield);
		LoadSkill ("/heavyAttack.xml", heavyAttack);

		LoadPets ();
		// written by Pet, StoryTeller: the number of the pet that follows
		if (File.Exists (persistentDataPath + "/followingPet")) {
			followPetNumber = (int)LoadObject ("/followingPet");
		}

		firstRun = !File.Exists (persistentDataPath + "/firstRunDone");
		gotQuests = File.Exists (persistentDataPath + "/gotQuests");

		LoadSettings ();
	}

	// A skill's power is its level times the power of one level (the power the scene set).
	void SetSkillPower () {
		swirlAttack.power = swirlLevelPower * swirlAttack.level;
		heal.power = healLevelPower * heal.level;
		shield.power = shieldLevelPower * shield.level;
		heavyAttack.power = heavyLevelPower * heavyAttack.level;
	}

	void LoadSkill (string fileName, Skill skill) {
		if (File.Exists (persistentDataPath + fileName)) {
			skill.level = (int)LoadObject (fileName);
			skill.active = skill.level > 0;
		}
	}

	// pet type and level from the pet files, also the ones Pet writes itself
	void LoadPets () {
		for (int n = 1; n <= 3; n++) {
			if (File.Exists (persistentDataPath + "/pet_" + n + ".xml")) {
				Pet.PetAttribute petAttribute = (Pet.PetAttribute)LoadObject ("/pet_" + n + ".xml");
				PET pet = GetPet (n);
				pet.type = (PET.TYPE)(int)petAttribute.type;
				pet.level = petAttribute.level;
				SetPetSet (n);
			}
		}
	}

	/// <summary>
	/// A new scene was loaded. Back in the town (NewMain) the run is over: heal and hammer can be
	/// used again, the ad and gem revives and their price start afresh, the next run starts at
	/// dungeon level 1, and the player rests to full health.
	/// </summary>
	void EnterScene () {
		LoadPets ();
		if (bladeName != null || guardName != null || holdName != null) {
			FindWeaponSprites ();
		}

		if (sceneName == "NewMain") {
			healUsed = false;
			godsHammerUsed = false;
			adsUsed = false;
			diamondsUsed = false;
			diamondsCost = startDiamondsCost;
			dungeonLevel = 1;
			if (playerHealth < playerStats.hlt) {
				playerHealth = playerStats.hlt;
			}
		}
	}

	void SavePlayer () {
		PlayerSave player = new PlayerSave ();
		player.playerLevel = playerLevel;
		player.playerStrenght = playerStrenght;
		player.playerAgility = playerAgility;
		player.hlt = playerStats.hlt;
		player.allEnemysKilledConuter = allEnemysKilledConuter;
		player.allGemsCollectedConuter = allGemsCollectedConuter;
		player.allGoldCollectedConuter = allGoldCollectedConuter;
		player.allTreasuresCollectedConuter = allTreasuresCollectedConuter;
		SaveObject ("/player.xml", player);
		SaveInt ("/doneQuests", allQuestsDoneCounter);

		savedLevel = playerLevel;
		savedStrenght = playerStrenght;
		savedAgility = playerAgility;
		savedHlt = playerStats.hlt;
		savedEnemys = allEnemysKilledConuter;
		savedGems = allGemsCollectedConuter;
		savedGoldTotal = allGoldCollectedConuter;
		savedQuests = allQuestsDoneCounter;
		savedTreasures = allTreasuresCollectedConuter;
	}

	// the values as loaded or as the scene set them count as saved
	void SetSaved () {
		savedGold = playerGold;
		savedDiamonds = diamonds;
		savedCookies = cookies;
		savedLevel = playerLevel;
		savedStrenght = playerStrenght;
		savedAgility = playerAgility;
		savedHlt = playerStats.hlt;
		savedEnemys = allEnemysKilledConuter;
		savedGems = allGemsCollectedConuter;
		savedGoldTotal = allGoldCollectedConuter;
		savedQuests = allQuestsDoneCounter;
		savedTreasures = allTreasuresCollectedConuter;
	}

	PET GetPet (int n) {
		if (n == 1) {
			return pet_1;
		} else if (n == 2) {
			return pet_2;
		}
		return pet_3;
	}

	void SetPetSet (int n) {
		if (n == 1) {
			pet_1_set = true;
		} else if (n == 2) {
			pet_2_set = true;
		} else if (n == 3) {
			pet_3_set = true;
		}
	}

	Pet GetPetScript (int n) {
		if (n == 1) {
			if (!petScript_1) {
				petScript_1 = FindPet (1);
			}
			return petScript_1;
		} else if (n == 2) {
			if (!petScript_2) {
				petScript_2 = FindPet (2);
			}
			return petScript_2;
		}
		if (!petScript_3) {
			petScript_3 = FindPet (3);
		}
		return petScript_3;
	}

	// The pet marked pet_1/pet_2/pet_3 (town), else the one with that petNumber (in a level the
	// following pet takes followPetNumber).
	Pet FindPet (int n) {
		Pet[] pets = FindObjectsOfType<Pet> ();
		for (int i = 0; i < pets.Length; i++) {
			if ((n == 1 && pets [i].pet_1) || (n == 2 && pets [i].pet_2) || (n == 3 && pets [i].pet_3)) {
				return pets [i];
			}
		}
		for (int i = 0; i < pets.Length; i++) {
			if (pets [i].petNumber == n) {
				return pets [i];
			}
		}
		return null;
	}

	// Sprites can't be loaded by name; a saved one is taken from the scene once something shows it.
	void FindWeaponSprites () {
		Sprite sprite = FindSprite (bladeName);
		if (sprite) {
			blade = sprite;
			bladeName = null;
		}
		sprite = FindSprite (guardName);
		if (sprite) {
			guard = sprite;
			guardName = null;
		}
		sprite = FindSprite (holdName);
		if (sprite) {
			hold = sprite;
			holdName = null;
		}
	}

	Sprite FindSprite (string spriteName) {
		if (spriteName == null) {
			return null;
		}
		SpriteRenderer[] renderers = FindObjectsOfType<SpriteRenderer> ();
		for (int i = 0; i < renderers.Length; i++) {
			if (renderers [i].sprite && renderers [i].sprite.name == spriteName) {
				return renderers [i].sprite;
			}
		}
		Image[] images = FindObjectsOfType<Image> ();
		for (int i = 0; i < images.Length; i++) {
			if (images [i].sprite && images [i].sprite.name == spriteName) {
				return images [i].sprite;
			}
		}
		return null;
	}

	float[] ColorToArray (Color color) {
		return new float[] { color.r, color.g, color.b, color.a };
	}

	Color ArrayToColor (float[] values) {
		return new Color (values [0], values [1], values [2], values [3]);
	}

	void SaveInt (string fileName, int value) {
		SaveObject (fileName, value);
	}

	void SaveObject (string fileName, object value) {
		BinaryFormatter bf = new BinaryFormatter ();
		FileStream file = File.Create (persistentDataPath + fileName);
		try {
			bf.Serialize (file, value);
		} finally {
			file.Close ();
		}
	}

	object LoadObject (string fileName) {
		BinaryFormatter bf = new BinaryFormatter ();
		FileStream file = File.Open (persistentDataPath + fileName, FileMode.Open);
		try {
			return bf.Deserialize (file);
		} finally {
			file.Close ();
		}
	}
}
