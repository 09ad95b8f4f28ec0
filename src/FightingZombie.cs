using UnityEngine;

/// <summary>
/// A zombie of the carriage fight. Plays the fight animation while fight is set and the dying one
/// once die is set (the story sets it when the player kills it; Guard waits for all four).
/// </summary>
public class FightingZombie : MonoBehaviour {

	public Animator animator;
	public bool fight;
	public bool die;

	void Update () {
		if (die) {
			fight = false;
			if (!animator.GetBool ("Die")) {
				animator.SetBool ("Die", true);
			}
		}
		if (animator.GetBool ("Fight") != fight) {
			animator.SetBool ("Fight", fight);
		}
	}
}
