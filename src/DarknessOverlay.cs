/*
 * Every 0.1 seconds, tints an overlay from red toward black by the player's health, keeping the
 * sprite's original alpha. Outside boss levels it is scaled to 0.8. Missing references are looked
 * up again on later ticks.
 */
using UnityEngine;

public class DarknessOverlay : MonoBehaviour {

	SpriteRenderer sprite;

	// Managers
	Player player;
	GlobalControll globalControll;

	float colorLerp;
	float alpha;
	Color tempColor;

	void Start () {
		
		sprite = GetComponent<SpriteRenderer>();


		if(!globalControll && GameObject.FindGameObjectWithTag("GlobalControll")){
			globalControll = GameObject.FindGameObjectWithTag("GlobalControll").GetComponent<GlobalControll>();
		}

		if(globalControll && !globalControll.boss){
			transform.localScale = new Vector3(0.8f, 0.8f,0.8f);
		}
		alpha = sprite.color.a;
		tempColor = sprite.color;
		if(!player && GameObject.FindGameObjectWithTag("Player")){
			player = GameObject.FindGameObjectWithTag("Player").GetComponent<Player>();
		}
		InvokeRepeating ("DoUpdate", 0.1f, 0.1f);
	}
	
	void DoUpdate () {

		if(sprite){
			if(globalControll && player){
				// Health as a fraction of the max hlt stat: hlt 200 and health 50 give 0.25, which
				// the +0.5 below makes 0.75. Health at half the maximum or more gives pure black,
				// and zero health a half-red tint.
				colorLerp = (100f / globalControll.playerStats.hlt) * player.health / 100f;
			}
			else if(!globalControll){
				if(GameObject.FindGameObjectWithTag("GlobalControll")){
					globalControll = GameObject.FindGameObjectWithTag("GlobalControll").GetComponent<GlobalControll>();
				}
			}

			else if(!player){
				if(GameObject.FindGameObjectWithTag("Player")){
					player = GameObject.FindGameObjectWithTag("Player").GetComponent<Player>();
				}
			}

			colorLerp += 0.5f;

			if(colorLerp > 1){
				colorLerp = 1;
			}

			sprite.color = Color.Lerp(Color.red, Color.black, colorLerp);
			// Color.Lerp also blends alpha, so the stored alpha is written back afterwards.
			tempColor = sprite.color;
			tempColor.a = alpha;
			sprite.color = tempColor;
		}
		else{
			sprite = GetComponent<SpriteRenderer>();
		}
	}
}
