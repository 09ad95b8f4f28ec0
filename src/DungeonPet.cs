/*
 * If no GlobalControll was found at Start, the object deactivates itself on its first frame; with
 * one present, Update does nothing.
 */
using UnityEngine;

public class DungeonPet : MonoBehaviour {

	GlobalControll globalControll;

	void Start () {

		if (GameObject.FindGameObjectWithTag ("GlobalControll")) {
			globalControll = GameObject.FindGameObjectWithTag ("GlobalControll").GetComponent<GlobalControll> ();
		}
		
	}
	
	void Update () {
		
		if (globalControll) {

			

		} else {

			if (gameObject.activeSelf) {
				gameObject.SetActive (false);
			}

		}
	}
}
