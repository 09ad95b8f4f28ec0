using UnityEngine;

public class EnableSpriteAtStart : MonoBehaviour {

	// Use this for initialization
	void Start () {
		// The sprite is shown on the first Start, then the component turns itself off.
		GetComponent<SpriteRenderer> ().enabled = true;
		enabled = false;
	}


}
