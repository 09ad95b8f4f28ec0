/*
 * Sets up one dungeon room tile after it starts. It switches to the deep-dungeon sprite when the
 * tagged global controller reports a dungeon number above 10 or a crack dungeon. It clears the
 * start room's objects, or removes the shine from any other room. It then schedules DoUpdate every
 * 0.02 seconds. DoUpdate hides disabled rooms and strips their doors; for enabled rooms it drops
 * each door that has no neighbour in BuildDungeon and whose flag is off.
 */
using UnityEngine;

public class DungeonRoom : MonoBehaviour {
	public bool deepDungeon;
	public Sprite deepDungeonSprite;
	public SpriteRenderer roomSpriteRendere;
	public bool startRoom;
	public bool roomEnable;
	public SpriteRenderer roomSprite;
	public int roomNumber;
	public bool doorNorhtEnable;
	public bool doorSouthEnable;
	public bool doorEastEnable;
	public bool doorWestEnable;

	/// <summary>
	/// Read by index as north, south, east, west; a shorter array leaves the missing flags at their
	/// current values.
	/// </summary>
	public bool[] doorsEnable;

	public GameObject doorNorhtGO;
	public GameObject doorSouthGO;
	public GameObject doorEastGO;
	public GameObject doorWestGO;

	public GameObject shine;

	GlobalControll globalControll;

	BuildDungeon buildDungeon;


	public GameObject[] objects;
	public int enemys;



	void Start () {
		buildDungeon = GetComponent<BuildDungeon> ();
		roomSprite = GetComponent<SpriteRenderer> ();

		// With no object tagged GlobalControll, deepDungeon keeps its Inspector value; for
		// example, dungeonNumber 11 or crackDungeon true forces it on.
		if (globalControll == null && GameObject.FindGameObjectWithTag ("GlobalControll")) {
			globalControll = GameObject.FindGameObjectWithTag ("GlobalControll").GetComponent<GlobalControll> ();
		}
		if (globalControll) {
			if (globalControll.dungeonNumber > 10 || globalControll.crackDungeon) {
				deepDungeon = true;
			}
		}

		if (deepDungeon) {
			roomSpriteRendere.sprite = deepDungeonSprite;
		}

		if (startRoom) {
			for (int i = 0; i < objects.Length; i++) {
				// DestroyImmediate clears the start room's contents in the same frame rather than
				// at frame end.
				DestroyImmediate (objects [i]);
			}

		} else if (shine) {
			Destroy (shine);

		}
		InvokeRepeating ("DoUpdate", 0.02f, 0.02f);
	}

	void DoUpdate () {
		if (!roomEnable) {
			if (roomSprite.enabled) {
				roomSprite.enabled = false;
			}
			if (doorNorhtGO != null && doorNorhtGO.activeSelf) {
				Destroy (doorNorhtGO);
			}
			if (doorSouthGO != null && doorSouthGO.activeSelf) {
				Destroy (doorSouthGO);
			}
			if (doorEastGO != null && doorEastGO.activeSelf) {
				Destroy (doorEastGO);
			}
			if (doorWestGO != null && doorWestGO.activeSelf) {
				Destroy (doorWestGO);
			}


		} else if (roomEnable) {

			if (doorsEnable.Length > 0) {
				doorNorhtEnable = doorsEnable [0];
			}
			if (doorsEnable.Length > 1) {
				doorSouthEnable = doorsEnable [1];
			}
			if (doorsEnable.Length > 2) {
				doorEastEnable = doorsEnable [2];
			}
			if (doorsEnable.Length > 3) {
				doorWestEnable = doorsEnable [3];
			}



			if (doorsEnable.Length > 3 && doorsEnable[0] && doorsEnable[1] && doorsEnable[2] && !doorsEnable[3] && !startRoom) {

			}
			if (!roomSprite.enabled) {
				roomSprite.enabled = true;
			}
			// A door survives if a north neighbour exists or its flag is set; only both missing
			// removes it.
			if (buildDungeon.northRoom == null && !doorNorhtEnable && doorNorhtGO != null && doorNorhtGO.activeSelf) {
				Destroy (doorNorhtGO);
			} 
			if (buildDungeon.southRoom == null && !doorSouthEnable && doorSouthGO != null && doorSouthGO.activeSelf) {
				Destroy (doorSouthGO);
			}
			if (buildDungeon.eastRoom == null && !doorEastEnable && doorEastGO != null && doorEastGO.activeSelf) {
				Destroy (doorEastGO);
			}
			if (buildDungeon.westRoom == null && !doorWestEnable && doorWestGO != null && doorWestGO.activeSelf) {
				Destroy (doorWestGO);
			}
		}
		// Turns this component off after the first pass.
		enabled = false;
	}
		
}
