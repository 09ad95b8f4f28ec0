/*
 * Lets the player pick up a shovel once. The pickup is recorded as an empty marker file under the
 * persistent data path, so Start hides the pickup in later sessions.
 */
using UnityEngine;
using System.IO;

public class Shovel : MonoBehaviour {

	public GameObject playerShovel;
	public GameObject playerUIShovel;
	public TreassureDigging digging;
	public AudioClip shovelPickUp;


	void Start () {
		if (File.Exists (Application.persistentDataPath + "/shovel")) {
			gameObject.SetActive (false);
		}
	}

	void OnMouseOver(){
		// The one-second guard ignores clicks right after the level loads.
		if(Time.timeSinceLevelLoad > 1 && Input.GetMouseButtonDown(0)){
			File.Create (Application.persistentDataPath + "/shovel").Dispose ();
			playerShovel.SetActive (true);
			playerUIShovel.SetActive (true);
			AudioSource.PlayClipAtPoint (shovelPickUp, Camera.main.transform.position);
			digging.ownShovel = true;
			gameObject.SetActive (false);
		}
	}
}
