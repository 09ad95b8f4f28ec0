/*
 * Shows which of three door runes are activated. At Start, each rune whose save file Rune_1,
 * Rune_2 or Rune_3 exists in persistent data gets its activated sprite and flag. Every 0.1 seconds
 * the sprite is reapplied for each flag that is set, so other code can light a rune just by
 * setting its public flag.
 */
using UnityEngine;

public class DoorRunes : MonoBehaviour {

	public SpriteRenderer rune_1_SpriteRendere;
	public SpriteRenderer rune_2_SpriteRendere;
	public SpriteRenderer rune_3_SpriteRendere;

	public Sprite rune_1_activated_Sprite;
	public Sprite rune_2_activated_Sprite;
	public Sprite rune_3_activated_Sprite;

	public bool rune_1_activated;
	public bool rune_2_activated;
	public bool rune_3_activated;

	public bool allRunesActiveted;

	public Message message;

	string persistentDataPath;

	void Start () {

		persistentDataPath = Application.persistentDataPath;

		if (System.IO.File.Exists(persistentDataPath + "/Rune_1")) {
			rune_1_SpriteRendere.sprite = rune_1_activated_Sprite;
			rune_1_activated = true;
		}

		if (System.IO.File.Exists(persistentDataPath + "/Rune_2")) {
			rune_2_SpriteRendere.sprite = rune_2_activated_Sprite;
			rune_2_activated = true;
		}

		if (System.IO.File.Exists(persistentDataPath + "/Rune_3")) {
			rune_3_SpriteRendere.sprite = rune_3_activated_Sprite;
			rune_3_activated = true;
		}

		InvokeRepeating ("DoUpdate", 0.1f, 0.1f);

	}

	void DoUpdate () {

		if (rune_1_activated) {
			rune_1_SpriteRendere.sprite = rune_1_activated_Sprite;
		}

		if (rune_2_activated) {
			rune_2_SpriteRendere.sprite = rune_2_activated_Sprite;
		}

		if (rune_3_activated) {
			rune_3_SpriteRendere.sprite = rune_3_activated_Sprite;
		}

		// allRunesActiveted is only ever set true here; clearing a rune flag later does not reset
		// it.
		if (rune_1_activated && rune_2_activated && rune_3_activated) {
			allRunesActiveted = true;
		}

	}
}
