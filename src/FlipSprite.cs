/*
 * Every 0.1 seconds, the sprite's X/Y flips step through a four-state cycle, tracked by counter
 * and driven by a repeating invoke started in Start.
 */
using UnityEngine;

public class FlipSprite : MonoBehaviour 
{

	public SpriteRenderer sprite;

	private int counter = 1;

	// Use this for initialization
	void Start () 
	{
		// The method is found by its name string, so renaming DoUpdate silently stops the cycle.
		InvokeRepeating("DoUpdate", 0.1f, 0.1f);
	}

	void DoUpdate () 
	{
		if (counter == 1)
		{
			sprite.flipX = true;
			sprite.flipY = true;
			counter++;
		}
		else if (counter == 2)
		{
			sprite.flipX = false;
			sprite.flipY = true;
			counter++;
		}
		else if (counter == 3)
		{
			sprite.flipX = false;
			sprite.flipY = false;
			counter++;
		}
		else if (counter == 4)
		{
			sprite.flipX = true;
			sprite.flipY = false;
			// Resetting to 1 closes the loop: 1→2→3→4→1.
			counter = 1;
		}
	}
}
