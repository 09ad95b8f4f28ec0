using UnityEngine;

/// <summary>
/// A guard of the village fights (carriage, swamp). Plays the fight animation while fight is set
/// and the dying one once die is set. boxCollide is the guard's collider that the story turns
/// back on after the fight.
/// </summary>
public class FightingGuard : MonoBehaviour {

	public Animator animator;
	public BoxCollider2D boxCollide;
	public bool fight;
	public bool die;

	void Update () {
		if (die) {
			// A dead guard fights no more.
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
