using UnityEngine;

/// <summary>
/// Turns on when the main camera (the player in the village) enters; the story waits for it at
/// the swamp before the hut blows up.
/// </summary>
public class FlewTrigger : MonoBehaviour {
	public bool onTrigger;

	void OnTriggerEnter2D (Collider2D other) {
		if (other.tag == "MainCamera") {
			onTrigger = true;
		}
	}

	void OnTriggerStay2D (Collider2D other) {
		if (other.tag == "MainCamera") {
			onTrigger = true;
		}
	}
}
