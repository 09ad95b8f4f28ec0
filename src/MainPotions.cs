using UnityEngine;

/// <summary>
/// The town's potion shop. Until the shop intro is done (StoryTeller) potionsLocked keeps it shut:
/// the lock covers the buy buttons.
/// </summary>
public class MainPotions : MonoBehaviour {

	public bool potionsLocked;
	public GameObject lockGo;

	void Update () {
		if (lockGo.activeSelf != potionsLocked) {
			lockGo.SetActive (potionsLocked);
		}
	}
}
