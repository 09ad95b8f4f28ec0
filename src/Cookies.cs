/*
 * Shows the cookie count from the tagged GlobalControll, with its icon, optional shadow and
 * optional object visible only while cookies.xml exists in the persistent data folder. Start looks
 * up GlobalControll once and sets the first state, then DoUpdate rechecks the file and count every
 * tenth of a second. Without a GlobalControll nothing changes.
 */
using UnityEngine;
using System.Xml.Serialization;
using System.IO;
using UnityEngine.UI;

public class Cookies : MonoBehaviour {
	public Text cookiesCounterText;
	public Image cookeiImage;
	public Image cookeiShadowImage;
	public GameObject go;
	float temp;
	string tempString;
	GlobalControll globalControll;
	/// <summary>
	/// Cached in Start for building the file path on each poll.
	/// </summary>
	string persistentDataPath;
	// Use this for initialization
	void Start () {
		persistentDataPath=Application.persistentDataPath;
		if (!globalControll) {
			if (GameObject.FindGameObjectWithTag ("GlobalControll")) {
				globalControll = GameObject.FindGameObjectWithTag ("GlobalControll").GetComponent<GlobalControll> ();
			}
		}
		if (globalControll) {
			if (File.Exists (persistentDataPath + "/cookies.xml")) {
				cookiesCounterText.text = globalControll.cookies.ToString ();
			} else {
				if (go) {
					go.SetActive (false);
				}
				cookeiImage.enabled=false;
				if (cookeiShadowImage) {
					cookeiShadowImage.enabled = false;
				}
				cookiesCounterText.enabled=false;
			}
		}
		// The method is found by name, so renaming DoUpdate silently stops polling.
		InvokeRepeating ("DoUpdate", .1f, .1f);
	}
	
	void DoUpdate () {
		if (globalControll) {
			if (File.Exists (persistentDataPath + "/cookies.xml")) {
				if (go) {
					go.SetActive (true);
				}
				cookiesCounterText.enabled=true;
				if (cookeiShadowImage) {
					cookeiShadowImage.enabled = true;
				}
				cookeiImage.enabled=true;
				// Counts above 9999 switch to thousands with a K suffix.
				if (globalControll.cookies <= 9999) {
					// Assigning only on change avoids rebuilding the text every poll.
					if (cookiesCounterText.text != globalControll.cookies.ToString ()) {
						cookiesCounterText.text = globalControll.cookies.ToString ();
					}
				} else if (globalControll.cookies > 9999) {
					temp = globalControll.cookies / 1000;
					tempString = temp + "K";
					if (cookiesCounterText.text != tempString) {
						cookiesCounterText.text = tempString;
					}
				}
			} else {
				if (go) {
					go.SetActive (false);
				}
				cookiesCounterText.enabled=false;
				cookeiImage.enabled=false;
				if (cookeiShadowImage) {
					cookeiShadowImage.enabled = false;
				}
			}
		}
	}
}
