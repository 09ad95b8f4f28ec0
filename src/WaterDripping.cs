/*
 * Once dungeonNumber is at least 11 or an arena is set, starts a looping water-drip sound at half
 * volume on a newly created GameObject.
 */
using UnityEngine;

public class WaterDripping : MonoBehaviour {

	AudioSource audioSource;
	public AudioClip waterDripping;
	private GlobalControll globalControll;
	bool soundSet;

	void Update () {
		// GlobalControll is looked up by tag on every frame until it is found.
		if ((globalControll == null) && (GameObject.FindGameObjectWithTag ("GlobalControll") != null)) {
			globalControll = GameObject.FindGameObjectWithTag ("GlobalControll").GetComponent<GlobalControll> ();		
		}
		if (globalControll != null) {
			if (globalControll.dungeonNumber >= 11 || globalControll.arena != null) {
				// soundSet limits this to a single audio source.
				if (!soundSet) {			
					GameObject go = new GameObject();
					go.AddComponent<AudioSource>();
					var source = go.GetComponent<AudioSource>();
					source.clip = waterDripping;
					source.loop = true;
					source.volume = 0.5f;
					source.Play(); 
					soundSet = true;		
				}	
			}
		}
	}
}
