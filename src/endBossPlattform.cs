/*
 * Raises a platform from below a randomly chosen start position while active and lowers it again
 * after it is deactivated. Its symbol shows as symbolActive says, and clicks are recorded in hit.
 * EndBossPlayerController reads active and hit and drives symbolActive.
 */
using UnityEngine;

public class endBossPlattform : MonoBehaviour {
	public AudioClip stone;
	bool audioFiredOnce;
	public EndBossController endBossController;
	public bool symbolActive;
	public GameObject symbol;
	/// <summary>
	/// Lets step 0 pick a new random start position only once per rise; the descent sets it again.
	/// </summary>
	public bool setTarget=true;
	public bool dontMove;
	public bool moveDown;
	public float offset;
	public bool active;
	public bool hit;
	public CameraShake shake;
	public GameObject[] startPositionsGO;
	int targetArrayNumber;
	public Vector3 targetPos;
	public int step;
	public float timer;

	void Start () {
		if (!dontMove) {
			// Before any rise the platform sits offset units below the first start position, while
			// targetPos keeps the raised spot.
			targetPos = startPositionsGO [targetArrayNumber].transform.position;
			targetPos.y -= offset;
			transform.position = targetPos;
			targetPos.y += offset;
		}
	}

	void Update () {
		if (symbolActive) {
			symbol.SetActive (true);
		} else {
			symbol.SetActive (false);
		}

		if (active) {		// Plattform geht hoch
			if (!dontMove && !moveDown) {
				timer += Time.deltaTime;

				if (step == 0) {
					if (setTarget) {
						targetArrayNumber = Random.Range (0, startPositionsGO.Length);
						targetPos = startPositionsGO [targetArrayNumber].transform.position;
						targetPos.y -= offset;
						transform.position = targetPos;
						targetPos.y += offset;
						shake.shake = 2f;
						step++;
						setTarget = false;
					}
				} else if (step == 1) {
					if (stone && !audioFiredOnce) {
						AudioSource.PlayClipAtPoint (stone, Camera.main.transform.position, 0.6f);
						audioFiredOnce = true;
					}
					transform.position = Vector2.MoveTowards (transform.position,startPositionsGO[targetArrayNumber].transform.position,2f*Time.deltaTime);
					// Reaching the top sets moveDown, which halts this rising branch; the descent
					// itself waits until active is false.
					if (Vector2.Distance (transform.position, targetPos) < 0.1f) {
						step = 0;
						timer = 0f;
						moveDown = true;
						audioFiredOnce = false;
					}
				}
			}
		} else if (!dontMove && moveDown) {
			timer += Time.deltaTime;

			if (step == 0) {
				// targetPos still holds the top position, so this moves the goal back down by
				// offset.
				targetPos.y -= offset;
				shake.shake = 2f;
				step++;
			} else if (step == 1) {
				transform.position = Vector2.MoveTowards (transform.position, targetPos, 2f * Time.deltaTime);
				setTarget = true;
				if (Vector2.Distance (transform.position, targetPos) < 0.1f) {
					step = 0;
					timer = 0f;
					moveDown = false;
				}
			}
		}
	}

	void OnMouseOver () {
		// Clicks are ignored while the boss is throwing the player.
		if (!endBossController.trowPlayer && Input.GetMouseButtonDown (0)) {
			hit = true;
		}
	}
}
