using UnityEngine;

/// <summary>
/// A rock of the occtopus attack. While fall is set it drops from its start spot for fallTime
/// seconds and then goes back up; the boss keeps setting fall for as long as the attack lasts.
/// It hurts the player at most once until the boss clears hit for the next attack. Once it lies
/// still again it clears the player's occtoAttack, which holds back his own attacks.
/// </summary>
public class FallingBrick : MonoBehaviour {

	public bool fall;
	public bool hit;
	public int damageValue;
	public float speed;
	public float fallTime;
	public Player player;

	Vector3 startPos;
	float timer;
	// Updates in a row it has lain still; the boss sets fall again each frame while its attack
	// holds, so two mean the attack is over.
	int still;

	void Start () {
		startPos = transform.localPosition;
		if (!player && GameObject.FindGameObjectWithTag ("Player")) {
			player = GameObject.FindGameObjectWithTag ("Player").GetComponent<Player> ();
		}
	}

	void Update () {
		if (fall) {
			still = 0;
			timer += Time.deltaTime;
			transform.localPosition += Vector3.down * speed * Time.deltaTime;
			if (timer > fallTime) {
				transform.localPosition = startPos;
				timer = 0;
				fall = false;
			}
		} else if (++still > 1) {
			// the boss's attack is over: the player's own attacks go on
			player.occtoAttack = false;
		}
	}

	void OnTriggerEnter2D (Collider2D other) {
		if (fall && !hit && other.tag == "PlayerBodyHitDetection") {
			hit = true;
			player.SwingingAxe (damageValue);
		}
	}
}
