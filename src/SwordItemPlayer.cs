using UnityEngine;

/// <summary>
/// The sword in the player's hand (object "SwordItemPlayer"): shows the weapon kept in
/// GlobalControll. LootWindow calls UpdateWeapon after a new weapon is equipped.
/// </summary>
public class SwordItemPlayer : MonoBehaviour {

	public SpriteRenderer blade;
	public SpriteRenderer guard;
	public SpriteRenderer hold;
	GlobalControll globalControll;

	void Start () {
		if (GameObject.FindGameObjectWithTag ("GlobalControll")) {
			globalControll = GameObject.FindGameObjectWithTag ("GlobalControll").GetComponent<GlobalControll> ();
		}
		// Before the first weapon the sword keeps its own sprites.
		if (globalControll && globalControll.blade) {
			UpdateWeapon ();
		}
	}

	public void UpdateWeapon () {
		if (!globalControll) {
			globalControll = GameObject.FindGameObjectWithTag ("GlobalControll").GetComponent<GlobalControll> ();
		}
		blade.sprite = globalControll.blade;
		guard.sprite = globalControll.guard;
		hold.sprite = globalControll.hold;

		blade.color = globalControll.bladeColor;
		guard.color = globalControll.guardColor;
		hold.color = globalControll.holdColor;
	}
}
