/*
 * Exposes a public destroyEnable flag, false by default.
 */
using UnityEngine;

public class Destroy : MonoBehaviour {


	public bool destroyEnable = false;

	void FixedUpdate(){
		if(destroyEnable){
		}
	}
}
