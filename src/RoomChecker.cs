using UnityEngine;

/// <summary>
/// Sits on the neighbour cell of a room and reports whether another room's collider is there.
/// BuildDungeon spawns a room on that side only while roomExists is false.
/// </summary>
public class RoomChecker : MonoBehaviour {

	public bool roomExists;

	void OnTriggerEnter2D (Collider2D other) {

		if (other.tag == "Room" && !OwnRoom (other.transform)) {
			roomExists = true;
		}

	}

	void OnTriggerStay2D (Collider2D other) {

		if (other.tag == "Room" && !OwnRoom (other.transform)) {
			roomExists = true;
		}

	}

	// No exit: rooms switch their collider off when the dungeon is done, and the flag must stay.

	// The room this checker belongs to does not count.
	bool OwnRoom (Transform other) {
		Transform t = transform.parent;
		while (t != null) {
			if (t == other) {
				return true;
			}
			t = t.parent;
		}
		return false;
	}
}
