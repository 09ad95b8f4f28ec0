using UnityEngine;

/// <summary>
/// The travel button of the town. While travelEnabled a tap on it opens the travel points (one per
/// place, switched on by StoryTeller as the places unlock); a point's button sets the player down
/// at its place. mouseOverTravelButton keeps that tap from also reaching the town behind.
/// </summary>
public class FastTravel : MonoBehaviour {

	public bool travelEnabled;
	public bool mouseOverTravelButton;
	public GameObject arrow;
	public GameObject travelGo;	// the travel points
	public PlayerMenuMovement player;

	public GameObject OldManGo;
	public GameObject dungeonGo;
	public GameObject arenaGo;
	public GameObject pedoGo;
	public GameObject priestGo;
	public GameObject bestGo;
	public GameObject fatherGo;
	public GameObject bankGo;
	public GameObject smithGo;

	void Update () {
		if (!travelEnabled && travelGo.activeSelf) {
			travelGo.SetActive (false);
		}
	}

	void OnMouseOver () {
		mouseOverTravelButton = true;
		if (travelEnabled && Input.GetMouseButtonDown (0)) {
			travelGo.SetActive (!travelGo.activeSelf);
		}
	}

	void OnMouseExit () {
		mouseOverTravelButton = false;
	}

	// A travel point's button, given the place to go to.
	public void Travel (Transform place) {
		if (travelEnabled) {
			// The town player moves at z -10, as PlayerMenuMovement keeps it.
			Vector3 pos = place.position;
			pos.z = -10;
			player.transform.position = pos;
			player.mouseClickPos = pos;
			travelGo.SetActive (false);
		}
	}
}
