using UnityEngine;
using System.IO;

/// <summary>
/// A dig spot. Once the player owns the shovel (Shovel sets ownShovel and writes the "shovel"
/// marker), a tap on the spot digs up the treasure.
/// </summary>
public class TreassureDigging : MonoBehaviour {

	public bool ownShovel;
	public GameObject treasureGo;

	void Start () {
		if (File.Exists (Application.persistentDataPath + "/shovel")) {
			ownShovel = true;
		}
	}

	void OnMouseOver () {
		if (ownShovel && Input.GetMouseButtonDown (0)) {
			treasureGo.SetActive (true);
			gameObject.SetActive (false);
		}
	}
}
