/*
 * Keeps go hidden until a diamonds.xml file exists in persistent data, then shows it, checking
 * every 0.02 seconds. The check runs only while a GlobalControll was found at Start; otherwise the
 * component removes itself on the first tick.
 */
using UnityEngine;
using UnityEngine.UI;

public class DiamondsText : MonoBehaviour {

	GlobalControll globalControll;
	public Text diamondsText;
	public GameObject go;

	string persistentDataPath;

	void Start () {
		persistentDataPath = Application.persistentDataPath;

		if (!globalControll) {
			if (GameObject.FindGameObjectWithTag ("GlobalControll")) {
				globalControll = GameObject.FindGameObjectWithTag ("GlobalControll").GetComponent<GlobalControll> ();
			}
		}

		if (!System.IO.File.Exists (persistentDataPath + "/diamonds.xml")) {
			
			go.SetActive (false);

		}

		InvokeRepeating ("DoUpdate", 0.02f, 0.02f);

	}
	
	void DoUpdate () {

		if (globalControll) {

			if (System.IO.File.Exists (persistentDataPath + "/diamonds.xml")) {
				if (go.activeSelf == false) {
					go.SetActive (true);
				}
			}

		} else {

			// Destroy(this) removes only this component, so go stays as Start left it.
			Destroy (this);

		}
	}
}
