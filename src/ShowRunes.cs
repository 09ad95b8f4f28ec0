/*
 * Runs a one-time rune hint once the Rune_1 file exists. The timer advances only while no message
 * shows. The arrow appears after 3 seconds, and after 5 seconds the hint shows and the firstRune
 * marker is written.
 */
using UnityEngine;
using System.IO;

public class ShowRunes : MonoBehaviour {

	public Message message;
	private float timer;
	public GameObject arrow;
	private string persistentDataPath;


	void Start () {
		persistentDataPath = Application.persistentDataPath;
	}

	void Update () {
		if (File.Exists (persistentDataPath + "/Rune_1")) {
			if (!File.Exists (persistentDataPath + "/firstRune")) {
				if (!message.show) {
					timer += Time.deltaTime;
				}
				if (timer > 3) {
					if (arrow && !arrow.activeSelf) {
						arrow.SetActive (true);
					}
					if (timer > 5) {
						message.setMessage ("Here you can see wich runes you already found!", false, false);
						File.Create (persistentDataPath + "/firstRune").Dispose ();
					}
				}
			} else {
				if (!message.show) {
					timer += Time.deltaTime;
				}
				// The timer carries over from above 5, so the object is removed after about 2 more
				// seconds without a message showing.
				if (timer > 7) {
					Destroy (gameObject);
				}
			}

		}
	}
}
