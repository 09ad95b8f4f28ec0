using UnityEngine;

/// <summary>
/// A simple script that adds some variation to idle animation of occtopus arms.
/// </summary>
public class OcctoArmCycleOffset : MonoBehaviour {

	private Animator animator;
	private float speedMultiplier;
	private float timer;
	private float counter;
	private bool newValue = true;

	/// <summary>
	/// Gets the animator and generates random initial values.
	/// </summary>
	private void Start () 
	{
		animator = GetComponent<Animator>();
		// A random start point in the idle cycle keeps several arms from moving in step.
		animator.SetFloat("CycleOffset", Random.Range(0f,1f));
	}

	/// <summary>
	/// Lerps the actual speed multiplier value with the new one defined by the timer.
	/// </summary>
	private void Update () 
	{
		// Eases toward the target speed instead of jumping, at a rate of 3 per second.
		animator.SetFloat("SpeedMultiplier", Mathf.Lerp(animator.GetFloat("SpeedMultiplier"), speedMultiplier, Time.deltaTime * 3f));
		timer += Time.deltaTime;
		if(newValue) 
		{
			// Each target speed is held for a random 0.5 to 3 seconds before a new one is picked.
			counter = Random.Range(0.5f,3f);
			newValue = false;
		}

		if(timer > counter) 
		{
			timer = 0f;
			speedMultiplier = Random.Range(0.2f, 0.5f);
			newValue = true;
		}
	}
}
