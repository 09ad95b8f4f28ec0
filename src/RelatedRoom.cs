using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Map marker of one room (BuildMap sets checker); the marker shows once the player has entered
/// that room.
/// </summary>
public class RelatedRoom : MonoBehaviour {

	public CheckIfPlayerEnterRoom checker;

	Image image;

	void Start () {
		image = GetComponent<Image> ();
	}

	void Update () {
		if (image.enabled != checker.playerEntered) {
			image.enabled = checker.playerEntered;
		}
	}
}
