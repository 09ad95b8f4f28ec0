/*
 * Makes the object wobble around its start position. Every 0.02 s it eases toward a target, and
 * after a random wait of 0.05 to 1.5 s it picks a new target within 0.1 of the start on x and y.
 */
using UnityEngine;

public class WaterMover : MonoBehaviour {

	public Vector3 pos;
	public Vector3 startPos;
	float timer;
	float counter;

	void Start () {
		pos = Vector3.zero;
		startPos = transform.position;
		counter = 0;
		InvokeRepeating ("DoUpdate",0.02f,0.02f);
	}
	void DoUpdate () {
		timer += Time.deltaTime;
		if (timer > counter) {

			pos.x = startPos.x + Random.Range(-0.1f,0.1f);
			pos.y = startPos.y + Random.Range(-0.1f,0.1f);
			timer = 0;
			counter = Random.Range(0.05f,1.5f);
		}

		transform.position = Vector3.Lerp (transform.position, pos, Time.deltaTime);
	}
}
