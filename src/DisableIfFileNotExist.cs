/*
 * Once a second, starting immediately, shows the object while the named persistent-data file
 * exists and hides it while the file is missing.
 */
using UnityEngine;

public class DisableIfFileNotExist : MonoBehaviour {

	public string fileName;

	void Start () {

		InvokeRepeating ("DoUpdate", 0.0f, 1.0f);

	}

	void DoUpdate () {

		if (!System.IO.File.Exists (Application.persistentDataPath + "/" + fileName)) {
			if (gameObject.activeSelf) {
				gameObject.SetActive (false);	
			}
		} else {
			if (!gameObject.activeSelf) {
				gameObject.SetActive (true);	
			}
		}

	}
}
