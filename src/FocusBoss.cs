using UnityEngine;

/// <summary>
/// Switched on by MoveCamera when the player steps into the boss room: eases the main camera to
/// focusSize for focusTime seconds, then removes itself. Player and OcctoBoss hold back the fight
/// (and the player's own zoom) while this component is there.
/// </summary>
public class FocusBoss : MonoBehaviour {

	public float focusSize;
	public float speed;
	public float focusTime;

	float timer;

	void OnEnable () {
		timer = 0;
	}

	void Update () {
		Camera.main.orthographicSize = Mathf.Lerp (Camera.main.orthographicSize, focusSize, speed * Time.deltaTime);
		timer += Time.deltaTime;
		if (timer > focusTime) {
			// Gone, not only disabled: the callers test the reference, so the fight starts now.
			Destroy (this);
		}
	}
}
