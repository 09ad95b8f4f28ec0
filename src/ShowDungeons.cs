/*
 * A click on the collider toggles a flag, and a poll running ten times per second shows or hides
 * the dungeons object to match it.
 */
using UnityEngine;

public class ShowDungeons : MonoBehaviour {

	public GameObject dungeonsGO;
	public bool show;


	// Use this for initialization
	void Start () {
		InvokeRepeating ("DoUpdate", 0.1f, 0.1f);
	}
	
	void DoUpdate () {
		if (!show) {
			if (dungeonsGO.activeSelf) {
				dungeonsGO.SetActive (false);
			}
		} else {
			if(!dungeonsGO.activeSelf){
				dungeonsGO.SetActive (true);
			}
		}
	}

	void OnMouseOver(){
		if (Input.GetMouseButtonDown (0)) {
			show = !show;
		}
	}
}
