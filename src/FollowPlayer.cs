using UnityEngine;

/// <summary>
/// Lets an object (the fairy) trail the player: while follow is set and it is farther than
/// maxDistance from the player it eases toward him. Its own z is kept.
/// </summary>
public class FollowPlayer : MonoBehaviour {

	public bool follow = true;
	public float maxDistance;
	public float speed;
	public Transform player;

	Vector3 targetPos;

	void Start () {
		if (!player && GameObject.FindGameObjectWithTag ("Player")) {
			player = GameObject.FindGameObjectWithTag ("Player").transform;
		}
	}

	void Update () {
		if (follow && player) {
			if (Vector2.Distance (transform.position, player.position) > maxDistance) {
				targetPos = player.position;
				targetPos.z = transform.position.z;
				transform.position = Vector3.Lerp (transform.position, targetPos, speed * Time.deltaTime);
			}
		}
	}
}
