/*
 * Keeps the animator disabled until more than time seconds have passed, then enables it and
 * disables itself.
 */
using UnityEngine;

public class delayAnimation : MonoBehaviour {

	public Animator anim;
	public float time;
	float timer;

	void Start () {
		anim.enabled = false;
	}

	void Update () {

		timer += Time.deltaTime;
		if(timer > time){
			anim.enabled = true;
			this.enabled = false;
		}
	}
}
