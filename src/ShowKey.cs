/*
 * Polls every 0.1 seconds and shows the key icon once the game controller reports that the player
 * holds a key and the global crackDungeon flag is off.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShowKey : MonoBehaviour {

	public GameController gc;
	public Image img;
	private GlobalControll globalControll;

	void Start () {
		if (!gc && GameObject.FindGameObjectWithTag ("GameController")) {
			gc = GameObject.FindGameObjectWithTag ("GameController").GetComponent<GameController> ();
		}
		if (!globalControll && GameObject.FindGameObjectWithTag ("GlobalControll")) {
			globalControll = GameObject.FindGameObjectWithTag ("GlobalControll").GetComponent<GlobalControll> ();
		}
		InvokeRepeating ("DoUpdate", 0.1f, 0.1f);
	}
	
	void DoUpdate () {
		if (gc.playerHaveKey && !globalControll.crackDungeon) {
			img.enabled = true;
			// Destroying only this component stops the polling and leaves the icon shown.
			Destroy (this);
		}
	}
}
