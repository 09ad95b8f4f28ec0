using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Revive window of the defeat screen: counter runs down while enabled (GameOver switches it on
/// with the panel and off during an ad) and stops at 0, which sends the player out.
/// </summary>
public class ReviveCountDown : MonoBehaviour {

	public float counter = 12;
	public Text counterText;

	void Update () {
		counter -= Time.deltaTime;
		if (counter < 0) {
			counter = 0;
		}
		if (counterText) {
			counterText.text = ((int)counter).ToString ();
		}
	}
}
