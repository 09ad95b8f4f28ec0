using UnityEngine;

/// <summary>
/// A spot in the occtopus room that is in range of the attack. The boss sets active when an
/// attack starts; while it is active a camera (player) standing here is sent to securePoint and
/// held there until the attack is over.
/// </summary>
public class securePosPoint : MonoBehaviour {

	public bool active;
	public Transform securePoint;
	public MoveCamera moveCamera;
	public OcctoBoss occtoBoss;

	bool sent;

	void Start () {
		if (!moveCamera && GameObject.FindGameObjectWithTag ("MainCamera")) {
			moveCamera = GameObject.FindGameObjectWithTag ("MainCamera").GetComponent<MoveCamera> ();
		}
		if (!occtoBoss && GameObject.Find ("OcctoGO")) {
			occtoBoss = GameObject.Find ("OcctoGO").GetComponent<OcctoBoss> ();
		}
	}

	void Update () {
		// The boss sets active and attack together; when attack is gone the spot is safe again.
		if (active && !occtoBoss.attack) {
			active = false;
			if (sent) {
				moveCamera.securePos = false;
				sent = false;
			}
		}
	}

	void OnTriggerEnter2D (Collider2D other) {
		SendToSecurePoint (other);
	}

	void OnTriggerStay2D (Collider2D other) {
		SendToSecurePoint (other);
	}

	void SendToSecurePoint (Collider2D other) {
		if (active && !sent && other.tag == "MainCamera") {
			moveCamera.MoveToSecurePoint (securePoint.position);
			sent = true;
		}
	}
}
