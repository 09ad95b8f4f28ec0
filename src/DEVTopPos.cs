/*
 * Every 0.02 seconds moves the object to viewport point (-0.5, 1, 0) of the main camera.
 */
using UnityEngine;

[ExecuteInEditMode]
public class DEVTopPos : MonoBehaviour {


	void Start () {
		InvokeRepeating ("DoUpdate", 0.02f, 0.02f);
	}

	void DoUpdate () {
		transform.position = Camera.main.ViewportToWorldPoint(new Vector3(-0.5f, 1.0f, 0.0f));
	}

}
