using UnityEngine;

/// <summary>
/// On each room's child "PlayerInRoomChecker": remembers that the player has been in the room,
/// so the room shows on the map.
/// </summary>
public class CheckIfPlayerEnterRoom : MonoBehaviour {

	public bool playerEntered;

	void OnTriggerEnter2D (Collider2D other) {

		if (other.tag == "Player") {
			playerEntered = true;
		}

	}

	void OnTriggerStay2D (Collider2D other) {

		if (other.tag == "Player") {
			playerEntered = true;
		}

	}
}
