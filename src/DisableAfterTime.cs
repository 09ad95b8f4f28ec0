/*
 * Deactivates the game object once more than time seconds have passed; the timer is reset first,
 * so reactivating the object restarts the countdown.
 */
using UnityEngine;

public class DisableAfterTime : MonoBehaviour {

	public float time;
	private float timer;

	void Start () {

		if (gameObject.name == "DamageTextPrefabKnight") {
			time = 1.0f;
		}

	}
	

	void Update () {

		timer += Time.deltaTime;

		if (timer > time) {
			timer = 0;
			gameObject.SetActive (false);
		}

	}
}
