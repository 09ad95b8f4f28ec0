using UnityEngine;

/// <summary>
/// Map marker of one door, added by BuildMap. It stays where its door is and goes when the door
/// is destroyed.
/// </summary>
public class RelatedDoor : MonoBehaviour {

	public GameObject door;

	void Update () {
		if (!door) {
			Destroy (gameObject);
		}
	}
}
