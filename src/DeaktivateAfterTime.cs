/*
 * Deactivates its GameObject once more than timer seconds have passed; the count resets first, so
 * a reactivated object starts a fresh countdown.
 */
using UnityEngine;

public class DeaktivateAfterTime : MonoBehaviour {

	public float timer;

	float time;

	void Update () {
	
		time += Time.deltaTime;

		if(time > timer){
			
			time = 0;

			if(gameObject.activeSelf){
				gameObject.SetActive(false);
			}
		}
	}
}
