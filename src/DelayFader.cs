/*
 * Keeps the fader disabled until more than time seconds have passed, then enables it and disables
 * itself.
 */
using UnityEngine;

public class DelayFader : MonoBehaviour {

	public Fader fader;
	public float time;
	float timer;

	void Start () {
		fader.enabled = false;
	}

	void Update () {

		timer += Time.deltaTime;
		if(timer > time){
			fader.enabled = true;
			this.enabled = false;
		}
	}
}
