/*
 * Deactivates the object at Start on every platform except Android.
 */
using UnityEngine;

public class DisableIfNotAndroid : MonoBehaviour {


	void Start () {

		if (Application.platform != RuntimePlatform.Android) {
			gameObject.SetActive (false);
		}

	}
}
