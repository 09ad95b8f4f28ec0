/*
 * Connects the game to Google Play Games: it signs the player in, keeps a play-time counter,
 * reports achievements, and copies every top-level file in the persistent data folder to and from
 * one cloud saved game. Start sets up the platform, reads the stored play time and schedules
 * DoUpdate once a second. Each tick adds a second of play time, finds GlobalControll if needed,
 * checks achievements while signed in, and serves any pending save or load request. SaveToCloud
 * and LoadFromCloud only set flags. Both requests open the same saved game and meet in
 * SavedGameOpened, where isSaving chooses between packing all files into one serialized dictionary
 * and reading it back through SavedGameLoaded.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Audio;
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using UnityEngine.SocialPlatforms;
using GooglePlayGames.BasicApi.SavedGame;

public class InitGooglePlay : MonoBehaviour {
	public bool cloudSaveEnabled;
	public GlobalControll globalControll;
	int waveRecord;
	public DirectoryInfo info;
	public FileInfo[] fileInfo;
	/// <summary>
	/// Seconds of play time. Start loads it from the totalPlayedTime file, each DoUpdate adds one,
	/// and OnApplicationQuit writes it back. It also becomes the saved game's played time, which
	/// the conflict strategy compares.
	/// </summary>
	public int totalPlayedTimeInSeconds = 0;
	/// <summary>
	/// Chooses the branch in SavedGameOpened. It is read only when the callback arrives, so a
	/// LoadFromCloud call made after a save's open was sent but before it returns turns that open
	/// into a load.
	/// </summary>
	bool isSaving;
	bool hasBeenWarnedLocalSave = false;
	bool saveNextFile = true;
	bool loadNextFile = true;
	int cleanedDungeons;
	/// <summary>
	/// Cached in Start. Every path built by the file helpers comes from it, so they rely on Start
	/// having run first.
	/// </summary>
	string persistentDataPath;
	int filesCounter = 0;
	/// <summary>
	/// Pending-request flags. Each stays set until a tick finds the user authenticated, so a
	/// request made while signed out is retried every second.
	/// </summary>
	bool saveToCloud = false;
	bool loadFromCloud = false;
	/// <summary>
	/// Changed only through SignInCallback. HandleAchivements runs only while it is true.
	/// </summary>
	public bool logedIn;

	/// <summary>
	/// Lets the cloud save deserialize only as the dictionary of files that SavedGameOpened writes:
	/// the dictionary, its entries and the core library's string comparer. Any other type throws.
	/// </summary>
	sealed class CloudSaveBinder : SerializationBinder {
		public override Type BindToType(string assemblyName, string typeName) {
			// Type.GetType returns null for a name it cannot resolve. Null matches none of the
			// checks below, so such a stream is rejected as well.
			Type type = Type.GetType(typeName + ", " + assemblyName);
			if(type == typeof(Dictionary<string, byte[]>) || type == typeof(KeyValuePair<string, byte[]>)
				|| (type != null && type.Assembly == typeof(string).Assembly && typeof(IEqualityComparer<string>).IsAssignableFrom(type))) {
				return type;
			}
			throw new SerializationException("Unexpected type in cloud save: " + typeName);
		}
	}

	// Use this for initialization
	public void Start() {
		persistentDataPath = Application.persistentDataPath;
		// Activate the Google Play Games platform
		PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder().Build();
		PlayGamesPlatform.InitializeInstance(config);
		PlayGamesPlatform.Activate();

		// Silent sign-in attempt. SignIn below checks the authenticated state at that moment. If
		// the silent attempt has not finished, it starts an interactive sign-in; if the user is
		// already authenticated, it signs out.
		PlayGamesPlatform.Instance.Authenticate(SignInCallback, true);
		// The file holds one int that OnApplicationQuit wrote with BinaryFormatter. Without the
		// file, the counter starts at zero.
		if(File.Exists(Application.persistentDataPath + "/totalPlayedTime")) { //get total played time from disk
			BinaryFormatter soundBF = new BinaryFormatter();
			FileStream soundLoadStream = File.Open(persistentDataPath + "/totalPlayedTime", FileMode.Open);
			totalPlayedTimeInSeconds = (int)soundBF.Deserialize(soundLoadStream);
			soundLoadStream.Close();
		}
		InvokeRepeating("DoUpdate", 1f, 1f); // DoUpdate is called every second, starting after one second
		SignIn();
	}

	/// <summary>
	/// Returns null for a null argument; otherwise returns the object's BinaryFormatter bytes.
	/// </summary>
	byte[] ObjectToByteArray(System.Object obj) {
		if(obj == null) return null;

		var bf = new BinaryFormatter();
		using(var ms = new MemoryStream()) {
			bf.Serialize(ms, obj);
			return ms.ToArray();
		}
	}


	/// <summary>
	/// Only flags the request. isSaving is set here and again when DoUpdate sends the open.
	/// </summary>
	public void SaveToCloud() {
		isSaving = true;
		saveToCloud = true;
	}

	/// <summary>
	/// Called every second by DoUpdate. saveToCloud is cleared only once the user is authenticated.
	/// The folder is listed again in SavedGameOpened, so files written between the request and the
	/// callback are still included.
	/// </summary>
	void SaveFilesToCloud() {

		if(saveToCloud) {
			
			if(Social.localUser.authenticated) {
				saveToCloud = false;
				isSaving = true;
				hasBeenWarnedLocalSave = false;
				// local user is authenticated
				info = new DirectoryInfo(persistentDataPath);
				fileInfo = info.GetFiles();

				((PlayGamesPlatform)Social.Active).SavedGame.OpenWithAutomaticConflictResolution("DaveTheKnight",
					DataSource.ReadCacheOrNetwork,
					ConflictResolutionStrategy.UseLongestPlaytime,
					SavedGameOpened);
			} else if(!hasBeenWarnedLocalSave){
				hasBeenWarnedLocalSave = true;
			}
		}

	}

	/// <summary>
	/// Shared callback for save and load opens. A failed open is dropped without a retry, because
	/// the request flag was already cleared before the open was sent.
	/// </summary>
	public void SavedGameOpened(SavedGameRequestStatus status, ISavedGameMetadata game) {
		if(status == SavedGameRequestStatus.Success) {
			if(isSaving) {  //SAVING
				dictionary = new Dictionary<string, byte[]>();
				info = new DirectoryInfo(persistentDataPath);
				fileInfo = info.GetFiles();
				// Each top-level file becomes one entry, keyed by its name and holding its full
				// contents. For example, a folder containing totalPlayedTime and arenaRecord gives
				// two entries.
				for(int i = 0; i < fileInfo.Length; i++) {
					dictionary.Add(fileInfo[i].Name, File.ReadAllBytes(persistentDataPath + "/" + fileInfo[i].Name));
				}
				BinaryFormatter bf = new BinaryFormatter();
				MemoryStream ms = new MemoryStream();
				bf.Serialize(ms, dictionary);
				byte[] bytesxy = ms.ToArray();

				// Example: 3725 seconds gives a played time of 1 h 2 min 5 s. Under
				// UseLongestPlaytime, the conflicting copy with the larger played time wins when
				// the save is next opened.
				TimeSpan playtime = TimeSpan.FromSeconds(totalPlayedTimeInSeconds);
				SavedGameMetadataUpdate.Builder builder = new SavedGameMetadataUpdate.Builder();
				builder = builder.WithUpdatedPlayedTime(playtime).WithUpdatedDescription("Saved Game at " + DateTime.Now);

				SavedGameMetadataUpdate updatedMetadata = builder.Build();

				((PlayGamesPlatform)Social.Active).SavedGame.CommitUpdate(game, updatedMetadata, bytesxy, SavedGameWritten);
				Debug.Log("FILE SAVED TO CLOUD");
			} else {   //LOADING
				((PlayGamesPlatform)Social.Active).SavedGame.ReadBinaryData(game, SavedGameLoaded);
				Debug.Log("SaveGame LOADED FROM CLOUD");
			}
		}
	}

	/// <summary>
	/// Only flags the request; DoUpdate sends it on a tick with an authenticated user.
	/// </summary>
	public void LoadFromCloud() {
		isSaving = false;
		loadFromCloud = true;
	}

	void LoadFilesFromCloud() {
		if(Social.localUser.authenticated) {
			if(loadFromCloud) {
				loadFromCloud = false;
				((PlayGamesPlatform)Social.Active).SavedGame.OpenWithAutomaticConflictResolution("DaveTheKnight",
				DataSource.ReadCacheOrNetwork,
				ConflictResolutionStrategy.UseLongestPlaytime,
				SavedGameOpened);
			}
		}
	}

	/// <summary>
	/// Writes the counter in the format Start reads back. Because this runs at quit, a
	/// totalPlayedTime file restored from the cloud during the session is replaced by the in-memory
	/// counter.
	/// </summary>
	void OnApplicationQuit() { //save total played time to disk
		BinaryFormatter bf = new BinaryFormatter();
		FileStream stream = File.Create(persistentDataPath + "/totalPlayedTime");
		bf.Serialize(stream, totalPlayedTimeInSeconds);
		stream.Close();
	}

	/// <summary>
	/// Shows the platform's save picker with up to five entries and allows create and delete. When
	/// the user is not authenticated it does nothing.
	/// </summary>
	public void ShowSelectUI() {
		if(Social.localUser.authenticated) {
			uint maxNumToDisplay = 5;
			bool allowCreateNew = true;
			bool allowDelete = true;

			ISavedGameClient savedGameClient = PlayGamesPlatform.Instance.SavedGame;
			savedGameClient.ShowSelectSavedGameUI("Select saved game",
				maxNumToDisplay,
				allowCreateNew,
				allowDelete,
				OnSavedGameSelected);
		}
	}

	/// <summary>
	/// The selection is only logged; nothing is opened or loaded from the chosen save.
	/// </summary>
	public void OnSavedGameSelected(SelectUIStatus status, ISavedGameMetadata game) {
		if(status == SelectUIStatus.SavedGameSelected) {
			// handle selected game save
			Debug.Log("SAVE GAME OPENED");
		} else {
			// handle cancel or error
			Debug.Log("ERROR");
		}
	}

	/// <summary>
	/// Restores the folder from the cloud bytes. Entries overwrite files of the same name, and
	/// files absent from the dictionary are left untouched.
	/// </summary>
	public void SavedGameLoaded(SavedGameRequestStatus status, byte[] data) {
		if(status == SavedGameRequestStatus.Success) {
			MemoryStream memStream = new MemoryStream();
			BinaryFormatter binForm = new BinaryFormatter();
			binForm.Binder = new CloudSaveBinder();
			memStream.Write(data, 0, data.Length);
			memStream.Position = 0;

			// A save that holds no files yet (no bytes), or anything but the file dictionary,
			// loads no files.
			try {
				dictionary = binForm.Deserialize(memStream) as Dictionary<string, byte[]> ?? new Dictionary<string, byte[]>();
			} catch(SerializationException) {
				dictionary = new Dictionary<string, byte[]>();
			}

			for(int i = 0; i < dictionary.Count; i++) {
				string fileName = dictionary.ElementAt(i).Key;
				// Only a bare file name passes. For example, "sub/x" gives "x" from
				// Path.GetFileName and is skipped, as are empty names, "." and "..". So every
				// write lands directly in the persistent data folder.
				if(string.IsNullOrEmpty(fileName) || fileName == "." || fileName == ".." || Path.GetFileName(fileName) != fileName || fileName.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0) {
					continue;
				}
				var dictionaryValue = dictionary.ElementAt(i).Value;
				File.WriteAllBytes(Application.persistentDataPath + "/" + fileName, dictionaryValue);
			}
			// Leaves later opens routed to the load branch until SaveToCloud is called again.
			isSaving = false;
		}
	}

	/// <summary>
	/// Scratch dictionary shared by the save and load paths; each path replaces it with a new
	/// instance before use.
	/// </summary>
	Dictionary<string, byte[]> dictionary;

	/// <summary>
	/// Callback for CommitUpdate; its status and metadata are not used.
	/// </summary>
	public void SavedGameWritten(SavedGameRequestStatus status, ISavedGameMetadata game) {
	}

	/// <summary>
	/// Toggles the sign-in state: interactive authentication when signed out, sign-out otherwise.
	/// Only the authenticate path reports back to SignInCallback.
	/// </summary>
	public void SignIn() {
		if(!PlayGamesPlatform.Instance.localUser.authenticated) {
			PlayGamesPlatform.Instance.Authenticate(SignInCallback, false);
		} else {
			PlayGamesPlatform.Instance.SignOut();
		}
	}

	public void ShowAchievements() {
		Social.ShowAchievementsUI();
	}

	/// <summary>
	/// Runs once a second. The GlobalControll lookup repeats until the tagged object exists, and
	/// again if the held reference was destroyed, since a destroyed Unity object tests false.
	/// </summary>
	void DoUpdate() {
		totalPlayedTimeInSeconds++;
		if(!globalControll && GameObject.FindGameObjectWithTag("GlobalControll")) {
			globalControll = GameObject.FindGameObjectWithTag("GlobalControll").GetComponent<GlobalControll>();
		}
		if(logedIn) {
			HandleAchivements();
		}
		// The save check runs before the load check, so when both flags are pending the save open
		// is sent first. Which branch each open takes depends on isSaving when its callback runs.
		SaveFilesToCloud();
		LoadFilesFromCloud();
	}

	/// <summary>
	/// Re-reports every reached achievement at 100 percent on each tick. Thresholds are cumulative,
	/// so a wave record of 25 reports the 5, 10 and 20 wave achievements. The counter-based checks
	/// are skipped until GlobalControll is found, while the file checks below always run.
	/// </summary>
	void HandleAchivements() {
		if(globalControll) {
			if(File.Exists(persistentDataPath + "/arenaRecord")) {
				BinaryFormatter soundBF = new BinaryFormatter();
				FileStream soundLoadStream = File.Open(persistentDataPath + "/arenaRecord", FileMode.Open);
				waveRecord = (int)soundBF.Deserialize(soundLoadStream);
				soundLoadStream.Close();

				if(waveRecord >= 5) {
					Social.ReportProgress("ACHIEVEMENT_ARENA_WAVE_5", 100, (bool success) => { });
				}
				if(waveRecord >= 10) {
					Social.ReportProgress("ACHIEVEMENT_ARENA_WAVE_10", 100, (bool success) => { });
				}
				if(waveRecord >= 20) {
					Social.ReportProgress("ACHIEVEMENT_ARENA_WAVE_20", 100, (bool success) => { });
				}
				if(waveRecord >= 30) {
					Social.ReportProgress("ACHIEVEMENT_ARENA_WAVE_30", 100, (bool success) => { });
				}
				if(waveRecord >= 50) {
					Social.ReportProgress("ACHIEVEMENT_ARENA_WAVE_50", 100, (bool success) => { });
				}
				if(waveRecord >= 100) {
					Social.ReportProgress("ACHIEVEMENT_ARENA_WAVE_100", 100, (bool success) => { });
				}
			}
			if(File.Exists(persistentDataPath + "/cleanedDungeon")) {
				BinaryFormatter bf = new BinaryFormatter();
				FileStream stream = File.Open(persistentDataPath + "/cleanedDungeon", FileMode.Open);
				cleanedDungeons = (int)bf.Deserialize(stream);
				stream.Close();

				if(cleanedDungeons >= 100) {
					Social.ReportProgress("ACHIEVEMENT_CLEANED_DUNGEONS_100", 100, (bool success) => { });
				}
			}

			// These counters are read live from GlobalControll rather than from files.
			if(globalControll.allEnemysKilledConuter >= 100) {
				Social.ReportProgress("ACHIEVEMENT_ENEMIES_KILLED_100", 100, (bool success) => { });
			}
			if(globalControll.allEnemysKilledConuter >= 500) {
				Social.ReportProgress("ACHIEVEMENT_ENEMIES_KILLED_500", 100, (bool success) => { });
			}
			if(globalControll.allEnemysKilledConuter >= 1000) {
				Social.ReportProgress("ACHIEVEMENT_ENEMIES_KILLED_1000", 100, (bool success) => { });
			}

			if(globalControll.allGoldCollectedConuter >= 250) {
				Social.ReportProgress("ACHIEVEMENT_GOLD_COLLECTED_250", 100, (bool success) => { });
			}
			if(globalControll.allGoldCollectedConuter >= 1000) {
				Social.ReportProgress("ACHIEVEMENT_GOLD_COLLECTED_1000", 100, (bool success) => { });
			}
			if(globalControll.allGoldCollectedConuter >= 2000) {
				Social.ReportProgress("ACHIEVEMENT_GOLD_COLLECTED_2000", 100, (bool success) => { });
			}
			if(globalControll.allGoldCollectedConuter >= 5000) {
				Social.ReportProgress("ACHIEVEMENT_GOLD_COLLECTED_5000", 100, (bool success) => { });
			}
			if(globalControll.allGoldCollectedConuter >= 1000000) {
				Social.ReportProgress("ACHIEVEMENT_GOLD_COLLECTED_1000000", 100, (bool success) => { });
			}

			if(globalControll.allGemsCollectedConuter >= 100) {
				Social.ReportProgress("ACHIEVEMENT_GEMS_COLLECTED_100", 100, (bool success) => { });
			}
			if(globalControll.allGemsCollectedConuter >= 250) {
				Social.ReportProgress("ACHIEVEMENT_GEMS_COLLECTED_250", 100, (bool success) => { });
			}
			if(globalControll.allGemsCollectedConuter >= 500) {
				Social.ReportProgress("ACHIEVEMENT_GEMS_COLLECTED_500", 100, (bool success) => { });
			}
			if(globalControll.allGemsCollectedConuter >= 1000) {
				Social.ReportProgress("ACHIEVEMENT_GEMS_COLLECTED_1000", 100, (bool success) => { });
			}
			if(globalControll.allGemsCollectedConuter >= 2000) {
				Social.ReportProgress("ACHIEVEMENT_GEMS_COLLECTED_2000", 100, (bool success) => { });
			}
			if(globalControll.allGemsCollectedConuter >= 5000) {
				Social.ReportProgress("ACHIEVEMENT_GEMS_COLLECTED_5000", 100, (bool success) => { });
			}

			if(globalControll.allTreasuresCollectedConuter >= 100) {
				Social.ReportProgress("ACHIEVEMENT_TREASURES_COLLECTED_100", 100, (bool success) => { });
			}

			if(globalControll.playerLevel >= 5) {
				Social.ReportProgress("ACHIEVEMENT_PLAYER_LEVEL_5", 100, (bool success) => { });
			}
			if(globalControll.playerLevel >= 10) {
				Social.ReportProgress("ACHIEVEMENT_PLAYER_LEVEL_10", 100, (bool success) => { });
			}
			if(globalControll.playerLevel >= 20) {
				Social.ReportProgress("ACHIEVEMENT_PLAYER_LEVEL_20", 100, (bool success) => { });
			}
		}
		// Here the mere presence of a file unlocks the achievement; its contents are not read.
		if(File.Exists(persistentDataPath + "/pet_1.xml")) {
			Social.ReportProgress("ACHIEVEMENT_PETS_1", 100, (bool success) => { });
		} 
		// Two pets means pet_1 plus pet_2 or pet_3. pet_2 and pet_3 without pet_1 do not count.
		if((File.Exists(persistentDataPath + "/pet_1.xml") && File.Exists(persistentDataPath + "/pet_2.xml")) || (File.Exists(persistentDataPath + "/pet_1.xml") && File.Exists(persistentDataPath + "/pet_3.xml"))) {
			Social.ReportProgress("ACHIEVEMENT_PETS_2", 100, (bool success) => { });
		}
		if(File.Exists(persistentDataPath + "/pet_1.xml") && File.Exists(persistentDataPath + "/pet_2.xml") && File.Exists(persistentDataPath + "/pet_3.xml")) {
			Social.ReportProgress("ACHIEVEMENT_PETS_3", 100, (bool success) => { });
		}
		if(File.Exists(persistentDataPath + "/freePotion")) {
			Social.ReportProgress("ACHIEVEMENT_FREE_POTION", 100, (bool success) => { });
		}
		if(File.Exists(persistentDataPath + "/Dungeon_1")) {
			Social.ReportProgress("ACHIEVEMENT_DUNGEON_1", 100, (bool success) => { });
		}
		if(File.Exists(persistentDataPath + "/Dungeon_10")) {
			Social.ReportProgress("ACHIEVEMENT_DUNGEON_10", 100, (bool success) => { });
		}
		if(File.Exists(persistentDataPath + "/Dungeon_15")) {
			Social.ReportProgress("ACHIEVEMENT_DUNGEON_15", 100, (bool success) => { });
		}

		if(File.Exists(persistentDataPath + "/endBossDone")) {
			Social.ReportProgress("ACHIEVEMENT_END_BOSS_DONE", 100, (bool success) => { });
		}
		if(File.Exists(persistentDataPath + "/occtoKilled")) {
			Social.ReportProgress("ACHIEVEMENT_OCCTO_KILLED", 100, (bool success) => { });
		}
		if(File.Exists(persistentDataPath + "/FatKilled")) {
			Social.ReportProgress("ACHIEVEMENT_FAT_KILLED", 100, (bool success) => { });
		}
		if(File.Exists(persistentDataPath + "/cowTalisman")) {
			Social.ReportProgress("ACHIEVEMENT_COW_TALISMAN", 100, (bool success) => { });
		}
		if(File.Exists(persistentDataPath + "/crackDone")) {
			Social.ReportProgress("ACHIEVEMENT_CRACK_DONE", 100, (bool success) => { });
		}
		if(File.Exists(persistentDataPath + "/swampFailed")) {
			Social.ReportProgress("ACHIEVEMENT_SWAMP_FAILED", 100, (bool success) => { });
		}
		if(File.Exists(persistentDataPath + "/swampAttackDone")) {
			Social.ReportProgress("ACHIEVEMENT_SWAMP_ATTACK_DONE", 100, (bool success) => { });
		}

		// The stored int is re-read every tick. For example, 30 done quests reports the 5 and 25
		// quest achievements.
		if(File.Exists(persistentDataPath + "/doneQuests")) {
			BinaryFormatter cdqBF = new BinaryFormatter();
			FileStream cdqLoadStream = File.Open(Application.persistentDataPath + "/doneQuests", FileMode.Open);
			int doneQuests = (int)cdqBF.Deserialize(cdqLoadStream);
			cdqLoadStream.Close();
			if(doneQuests >= 5) {
				Social.ReportProgress("ACHIEVEMENT_DONE_QUESTS_5", 100, (bool success) => { });
			}
			if(doneQuests >= 25) {
				Social.ReportProgress("ACHIEVEMENT_DONE_QUESTS_25", 100, (bool success) => { });
			}
			if(doneQuests >= 50) {
				Social.ReportProgress("ACHIEVEMENT_DONE_QUESTS_50", 100, (bool success) => { });
			}
			if(doneQuests >= 100) {
				Social.ReportProgress("ACHIEVEMENT_DONE_QUESTS_100", 100, (bool success) => { });
			}
		}
	}

	/// <summary>
	/// Receives results from both authentication calls, so logedIn mirrors the last reported
	/// outcome.
	/// </summary>
	public void SignInCallback(bool success) {
		if(success) {
			logedIn = true;
		} else {
			logedIn = false;
		}
	}
}
