/*
 * Scrolls the object right at speed units per second, and once its x passes rightBorder.x, moves
 * it back to leftBorder.x.
 */
using UnityEngine;

public class VillageFog : MonoBehaviour {

	public Vector3 leftBorder;
	public Vector3 rightBorder;
	public float speed;

	
	// Update is called once per frame
	void Update () {
		transform.Translate (Vector3.right * (speed * Time.deltaTime));
		if (transform.position.x > rightBorder.x) {
			transform.position = new Vector3(leftBorder.x, transform.position.y, transform.position.z);
		}
	}
}
