using UnityEngine;

/// <summary>
/// Set while the cursor is over the end boss, cleared when it leaves; the player attacks on a tap
/// only while it is set.
/// </summary>
public class MouseOverEndBoss : MonoBehaviour {
	public bool overEndBoss;

	void OnMouseOver () {
		overEndBoss = true;
	}

	void OnMouseExit () {
		overEndBoss = false;
	}
}
