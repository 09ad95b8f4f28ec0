/*
 * Reports in doorExists whether a Door-tagged trigger collider overlaps this object. The enter and
 * stay callbacks set it true, and exit sets it false. Update clears it during the first second
 * after a level load and while the GameController has fewer current rooms than maxRooms.
 */
using UnityEngine;

public class DoorChecker : MonoBehaviour {

	public bool doorExists;

	GameController gameController;
	
	void Start () {

		if (!gameController) {
			if (GameObject.FindGameObjectWithTag ("GameController")) {
				gameController = GameObject.FindGameObjectWithTag ("GameController").GetComponent<GameController> ();
			}
		}
		
	}
	
	void Update () {

		if (Time.timeSinceLevelLoad < 1.0f) {
			doorExists = false;
		}

		if (gameController.currentRooms < gameController.maxRooms) {
			doorExists = false;
		}
	}

	void OnTriggerEnter2D (Collider2D other) {

		if (other.tag == "Door") {
			doorExists = true;
		}

	}

    void OnTriggerStay2D(Collider2D other) {

        if (other.tag == "Door") {
            doorExists = true;
        }

    }

    void OnTriggerExit2D (Collider2D other) {

		if (other.tag == "Door") {
			doorExists = false;
		}

	}
}
