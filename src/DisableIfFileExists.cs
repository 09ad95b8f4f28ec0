/*
 * Deactivates the object at Start when the named file exists in persistent data.
 */
using UnityEngine;

public class DisableIfFileExists : MonoBehaviour {

	public string fileName;

	void Start () {

		if (System.IO.File.Exists (Application.persistentDataPath + "/" + fileName)) {
			gameObject.SetActive (false);
		}

	}
}
