/*
 * Runs a two-click aiming sweep. The object bounces left and right between xBorders until a click,
 * then up and down between YBorders until another click more than 1 s later. That click stores its
 * world position in targetPos and sets targetSet.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class MoveTarget : MonoBehaviour {
	public bool moveX;
	public bool moveY;
	bool moveLeft = false;
	bool moveUp = false;
	public float speed;
	public Vector2 xBorders;
	public Vector2 YBorders;
	public Vector3 targetPos;
	float delay = 0;
	public bool targetSet = false;
	private void Update () {
		delay += Time.deltaTime;
		if (moveX) {
			if (Input.GetMouseButtonDown (0)) {
				// Resetting delay keeps this same click from also ending the vertical phase this
				// frame.
				delay = 0;
				moveX = false;
				moveY = true;
			}
			if (moveLeft) {
				transform.Translate (Vector3.left * speed * Time.deltaTime);
				if (transform.localPosition.x < xBorders.x) {
					moveLeft = false;
				}
			} else {
				transform.Translate (Vector3.right * speed * Time.deltaTime);
				if (transform.localPosition.x > xBorders.y) {
					moveLeft = true;
				}
			}
		}
		if (moveY) {
			if (Input.GetMouseButtonDown (0) && delay > 1) {
				moveY = false;
				targetPos = transform.position;
				targetSet = true;
			}
			if (moveUp) {
				transform.Translate (Vector3.up * speed * Time.deltaTime);
				if (transform.localPosition.y > YBorders.y) {
					moveUp = false;
				}
			} else {
				transform.Translate (Vector3.down * speed * Time.deltaTime);
				if (transform.localPosition.y < YBorders.x) {
					moveUp = true;
				}
			}
		}
	}
}
