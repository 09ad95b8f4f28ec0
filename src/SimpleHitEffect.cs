using UnityEngine;

/// <summary>
/// Short hit effect that gets a random roll and hides itself after 0.1 s.
/// </summary>
public class SimpleHitEffect : MonoBehaviour {
	
	private float timer;
	private Quaternion randomRot;
	
	
	// Use this for initialization
	void Start () {
		randomRot = new Quaternion ();
		randomRot = Quaternion.Euler (0, 0, Random.Range(0, 360));
		transform.rotation = randomRot;
	}
	
	// Update is called once per frame
	void Update () {
		timer += Time.deltaTime;
		if (timer > 0.1f) {
			// Deactivated, not destroyed; the timer is not reset, so if reenabled it hides again
			// on the next frame.
			gameObject.SetActive (false);
		}
	}
}
