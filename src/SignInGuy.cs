/*
 * Drives a reward character. While spinn is set, the Animator's Spinn bool stays on, and the spin
 * sound plays when it turns on. Setting sendReward spawns ten gold or diamond objects, plays a
 * sound and shows value in the treasure text.
 */
using UnityEngine;

public class SignInGuy : MonoBehaviour {

	public AudioClip spinningSound;
	public bool spinn;
	public int value;
	public Animator animator;
	public DamageText treasureText;
	public GameObject treasureTextGO;
	public GameObject gold;
	public GameObject diamonds;
	public Transform spawnPos;
	public AudioClip goldSound;
	public AudioClip diamondsSound;
	public bool sendReward;
	public bool isGold;

	void Update () {
		if (sendReward) {
			treasureTextGO.SetActive (true);
			for (int i = 0; i < 10; i++) {
				if (isGold) {
					Instantiate (gold, spawnPos.position, Quaternion.identity);	
				}else if(!isGold){
					Instantiate (diamonds, spawnPos.position, Quaternion.identity);
				}
			}
			if (isGold) {
				AudioSource.PlayClipAtPoint (goldSound, Camera.main.transform.position);
				treasureText.SetText (value, false, true, false);
			} else if (!isGold) {
				AudioSource.PlayClipAtPoint (diamondsSound, Camera.main.transform.position);
				treasureText.SetText (value, false, false, true);
			}
			// Clearing the flag makes the reward fire on a single frame only.
			sendReward = false;
		}

		if (spinn) {
			// Checking the bool first keeps the sound from replaying every frame.
			if (!animator.GetBool ("Spinn")) {
				animator.SetBool ("Spinn", true);
				AudioSource.PlayClipAtPoint (spinningSound, Camera.main.transform.position);
			}
		} else {
			if (animator.GetBool ("Spinn")) {
				animator.SetBool ("Spinn", false);
			}
		}
	}
}
