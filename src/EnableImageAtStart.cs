using UnityEngine;
using UnityEngine.UI;

public class EnableImageAtStart : MonoBehaviour {
	public float delay;
	// Update is called once per frame
	void Update () {
		// A delay of zero or less shows the image on the first frame.
		delay -= Time.deltaTime;
		if (delay <= 0) {
			GetComponent<Image> ().enabled = true;
			// Turning itself off stops the countdown, so this runs once.
			enabled = false;
		}

	}
}
