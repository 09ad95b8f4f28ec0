using UnityEngine;

/// <summary>
/// Sits on the object tagged "Map". show opens the big map; the marker layer (mapObjects, filled
/// by BuildMap) sits at mapObjectsStartPos, which MoveCamera shifts by 600 per room step so the
/// player's room stays in the middle.
/// </summary>
public class MapHandler : MonoBehaviour {

	public bool show;
	public Vector3 mapObjectsStartPos;
	public GameObject mapGo;
	public GameObject mapObjects;

	void Update () {
		if (mapGo.activeSelf != show) {
			mapGo.SetActive (show);
		}
		mapObjects.transform.localPosition = mapObjectsStartPos;
	}

	// Map button: opens or closes the map.
	public void ShowMap () {
		show = !show;
	}
}
