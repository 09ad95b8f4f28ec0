/*
 * Every 0.1 seconds, outside the Arena, FatBoss, OcctoBoss and EndBoss scenes, hides this object
 * and its children when the Player-tagged object is more than 2.5 units away and shows them again
 * once it comes within range. Each switch also puts the object back at its start position.
 * switchState makes each transition run once instead of on every tick.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class DisableEnemy : MonoBehaviour {

	Player player;
	Vector2 startPos;
	Transform[] childs;
	
	bool switchState = true;

	void Start ()
	{
		startPos = transform.position;

		// The array holds this object's own transform as well, so the root is switched too; it
		// only includes children that were active at Start.
		childs = gameObject.GetComponentsInChildren<Transform> ();

		if (GameObject.FindGameObjectWithTag ("Player")) {
			player = GameObject.FindGameObjectWithTag ("Player").GetComponent<Player> ();
		}

		InvokeRepeating ("DoUpdate", 0.1f, 0.1f);
	}
	
	void DoUpdate () {

		if (SceneManager.GetActiveScene ().name != "Arena") {
			if (SceneManager.GetActiveScene ().name != "FatBoss") {
				if (SceneManager.GetActiveScene ().name != "OcctoBoss") {
					if (SceneManager.GetActiveScene ().name != "EndBoss") {
						// The distance is measured in 2D; at exactly 2.5 units the else branch
						// shows the object.
						if (Vector2.Distance ((Vector2)transform.position, player.transform.position) > 2.5f) {

							if (switchState) {

								foreach (Transform child in childs) {

									child.gameObject.SetActive (false);

								}

								transform.position = startPos;

								switchState = false;

							}

						} else {

							if (!switchState) {

								foreach (Transform child in childs) {
									child.gameObject.SetActive (true);
								}

								transform.position = startPos;

								switchState = true;
							}

						}
					}
				}
			}
		}
	}
}
