/*
 * Each frame mirrors storyTeller.smithActive: active shows the glowing sword and clears Idle;
 * inactive reverses both.
 */
using UnityEngine;

public class Smith : MonoBehaviour 
{

	public SpriteRenderer glowingSword;
	public StoryTeller storyTeller;
	public Animator animator;


	void Update () 
	{
		if (!storyTeller.smithActive) {
			animator.SetBool ("Idle", true);
			glowingSword.enabled = false;
		} else if (storyTeller.smithActive) {
			animator.SetBool ("Idle", false);
			glowingSword.enabled = true;
		}
    }
}
