/*
 * Sets up one dungeon selection button in the menu. Each button keeps a monster type in a
 * persistent-data file named after its game object plus _type, rolled at random when missing. A
 * frame sprite for that type appears only once petDone and either pet_2.xml or pet_3.xml exist. A
 * button becomes active when the save file of the previous dungeon exists, checked at Start and
 * again after a short delay. While the dungeons menu is open, Update colours the button and turns
 * it on or off to match active.
 */
using UnityEngine;
using UnityEngine.UI;

public class DungeonButtons : MonoBehaviour
{

    /// <summary>
    /// The values are stored as ints in the _type file and rolled with Random.Range(0, 3), which
    /// for ints returns 0 to 2, so the order and count of members must match those calls.
    /// </summary>
    public enum DUNGEONMONSTERTYPE{
		monster,
		animals,
		human
	}

	/// <summary>
	/// Collects frame time until about 0.3 seconds pass, then Update calls Load a second time.
	/// </summary>
	private float loadDungenDelay;

	public DUNGEONMONSTERTYPE dungeonMonsterType;

	public Sprite[] frameSprites;

	public Image frame;
	public bool firstDungeon;
	public Button button;
	public Image image;
	public Image[] foodImage;

	public Text text;

	/// <summary>
	/// Lets the frame refresh once each time the dungeons menu is shown; it is set true again while
	/// another menu is active.
	/// </summary>
	public bool updateButtons = true;

	public int dungeonNumber;

	public bool active;

	public Color activeColor;
	public Color deactiveColor;
	public Color textActiveColor;
	public Color textDeactiveColor;

	GlobalControll globalControll;

	SelectLanguage languageManager;
	public HandleMenus handleMenus;

	/// <summary>
	/// Stays true until the delayed second Load has run, so that load happens only once.
	/// </summary>
	private bool loadDungeon = true;

	void Start ()
	{

		if (!globalControll) {
			if (GameObject.FindGameObjectWithTag ("GlobalControll")) {
				globalControll = GameObject.FindGameObjectWithTag ("GlobalControll").GetComponent<GlobalControll> ();
			}
		}

		if (!System.IO.File.Exists (Application.persistentDataPath + "/" + name + "_type")) {
			System.IO.FileStream file2 = System.IO.File.Create (Application.persistentDataPath + "/" + name + "_type");
			System.IO.BinaryWriter binWriter2 = new System.IO.BinaryWriter (file2);
			dungeonMonsterType = (DungeonButtons.DUNGEONMONSTERTYPE)Random.Range (0, 3);
			binWriter2.Write ((int)dungeonMonsterType);
			file2.Close ();
		} else {
			System.IO.FileStream file3 = System.IO.File.Open (Application.persistentDataPath + "/" + name + "_type", System.IO.FileMode.Open);
			System.IO.BinaryReader binReader2 = new System.IO.BinaryReader (file3);
			dungeonMonsterType = (DungeonButtons.DUNGEONMONSTERTYPE)binReader2.ReadInt32 ();
			file3.Close ();

			// A stored value outside 0 to 2 is replaced by a new roll in memory only; the file
			// keeps the bad value unless the next block rewrites it.
			if (!System.Enum.IsDefined (typeof(DungeonButtons.DUNGEONMONSTERTYPE), dungeonMonsterType)) {
				dungeonMonsterType = (DungeonButtons.DUNGEONMONSTERTYPE)Random.Range (0, 3);
			}

			// When GlobalControll has no type set, the type is rerolled and saved again, even
			// though a file exists. Without a GlobalControll the stored type is kept.
			if (globalControll && globalControll.dungeonMonsterType == GlobalControll.DUNGEONMONSTERTYPE.none) {
				System.IO.FileStream file2 = System.IO.File.Create (Application.persistentDataPath + "/" + name + "_type");
				System.IO.BinaryWriter binWriter2 = new System.IO.BinaryWriter (file2);
				dungeonMonsterType = (DungeonButtons.DUNGEONMONSTERTYPE)Random.Range (0, 3);
				binWriter2.Write ((int)dungeonMonsterType);
				file2.Close ();
			}
		}

		// && binds tighter than ||, so this reads as petDone and (pet_2.xml or pet_3.xml).
		if (System.IO.File.Exists (Application.persistentDataPath + "/petDone") && System.IO.File.Exists (Application.persistentDataPath + "/pet_2.xml") || System.IO.File.Exists (Application.persistentDataPath + "/petDone") && System.IO.File.Exists (Application.persistentDataPath + "/pet_3.xml")) {
			if (dungeonMonsterType == DungeonButtons.DUNGEONMONSTERTYPE.animals) {
				frame.sprite = frameSprites [0];
			} else if (dungeonMonsterType == DungeonButtons.DUNGEONMONSTERTYPE.monster) {
				frame.sprite = frameSprites [1];
			} else if (dungeonMonsterType == DungeonButtons.DUNGEONMONSTERTYPE.human) {
				frame.sprite = frameSprites [2];
			}
		} else {
			// Without the pet files the frame starts hidden; Update enables it later if the files
			// appear while the menu is open.
			frame.enabled = false;
		}

		if (!languageManager) {
			if (GameObject.FindGameObjectWithTag ("Language")) {
				languageManager = GameObject.FindGameObjectWithTag ("Language").GetComponent<SelectLanguage> ();
			}
		}

		Load();

		// Cleared first so the label stays empty when no language manager is found.
		text.text = string.Empty;

		if (languageManager) {
			// The label is text 316 followed by a space and the number, for example text 316 then
			// " 4" for dungeon 4.
			text.text = languageManager.GetText (316) + " " + dungeonNumber;
		
		}
			
		// Dungeon_1 is always active, whatever files exist.
		if (name == "Dungeon_1") {
			active = true;
		}

	}
	
	void Update ()
	{
		if (loadDungeon) {
			// Once the added-up delta time reaches 0.3 seconds, the next frame reloads and clears
			// loadDungeon, which catches a previous-dungeon file that appears shortly after Start.
			if (loadDungenDelay < 0.3f) {
				loadDungenDelay += Time.deltaTime;
			} else {
				if (loadDungeon) {
					Load ();
					loadDungeon = false;
				}
			}
		}

		if (handleMenus.activeMenu == HandleMenus.ACTIVEMENU.dungeons) {

			if (updateButtons) {
				if (System.IO.File.Exists (Application.persistentDataPath + "/petDone") && System.IO.File.Exists (Application.persistentDataPath + "/pet_2.xml") || System.IO.File.Exists (Application.persistentDataPath + "/petDone") && System.IO.File.Exists (Application.persistentDataPath + "/pet_3.xml")) {
					frame.enabled = true;

					if (dungeonMonsterType == DungeonButtons.DUNGEONMONSTERTYPE.animals) {
						frame.sprite = frameSprites [0];
					} else if (dungeonMonsterType == DungeonButtons.DUNGEONMONSTERTYPE.monster) {
						frame.sprite = frameSprites [1];
					} else if (dungeonMonsterType == DungeonButtons.DUNGEONMONSTERTYPE.human) {
						frame.sprite = frameSprites [2];
					}

				}
				updateButtons = false;
			}

			if (active) {
			
				// Dungeon_1 keeps its own colours in both states; only its button and frame are
				// switched.
				if (name != "Dungeon_1") {
					for (int i = 0; i < foodImage.Length; i++) {
						foodImage [i].color = Color.white;
					}
					text.color = textActiveColor;
					image.color = activeColor;
				}

				button.enabled = true;

			} else if (!active) {

				if (name != "Dungeon_1") {
					for (int i = 0; i < foodImage.Length; i++) {
						foodImage [i].color = Color.gray;
					}
					text.color = textDeactiveColor;
					image.color = deactiveColor;
				}

				// An inactive button hides its frame even when the pet files exist.
				frame.enabled = false;

				button.enabled = false;
			}

		} else {
			if (!updateButtons) {
				updateButtons = true;
			}
		}
	}

	void Load ()
	{
		// Dungeon N becomes active when a file named Dungeon_(N-1) exists; for example,
		// dungeonNumber 4 checks Dungeon_3. Load only sets active true and never clears it.
		if (System.IO.File.Exists (Application.persistentDataPath + "/Dungeon_" + (dungeonNumber - 1))) {
			active = true;
		}
	}
}
