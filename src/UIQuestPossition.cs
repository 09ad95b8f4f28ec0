using UnityEngine;

/// <summary>
/// The quest list. HandleMenus sets setPos as the quests panel closes; the list then goes back to
/// its own place, where it stood at Start.
/// </summary>
public class UIQuestPossition : MonoBehaviour {

	public bool setPos;
	Vector3 startPos;

	void Start () {
		startPos = transform.localPosition;
	}

	void LateUpdate () {
		if (setPos) {
			transform.localPosition = startPos;
			setPos = false;
		}
	}
}
