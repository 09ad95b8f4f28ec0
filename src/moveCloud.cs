/*
 * Every 0.02 s, slides the object left by speed times the frame time. Once its local x passes
 * leftBorder, it is put back at a random x between 4.5 and 6.5.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class moveCloud : MonoBehaviour {

	public float speed;
    public Vector3 pos;
	public float leftBorder;
	void Start () {
		
		InvokeRepeating ("DoUpdate", 0.02f, 0.02f);
	}
	void DoUpdate () {
		transform.Translate (Vector3.left * speed * Time.deltaTime);
		pos = transform.position;
		if (transform.localPosition.x < leftBorder) {
            pos.x = Random.Range(4.5f, 6.5f);
            transform.localPosition = pos;
		}
    }
}
