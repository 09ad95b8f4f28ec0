using UnityEngine;

/// <summary>
/// The quest list. While the quests menu is open HandleMenus sets setPos every frame and the list
/// sits at menuPos inside the menu; otherwise it is back at its own place.
/// </summary>
public class UIQuestPossition : MonoBehaviour {

	public bool setPos;
	public Vector3 menuPos;
	Vector3 startPos;

	void Start () {
		startPos = transform.localPosition;
	}

	// After HandleMenus' Update, so this frame's setPos counts.
	void LateUpdate () {
		if (setPos) {
			transform.localPosition = menuPos;
		} else {
			transform.localPosition = startPos;
		}
		setPos = false;
	}
}
