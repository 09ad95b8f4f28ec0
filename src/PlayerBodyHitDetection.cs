using UnityEngine;

/// <summary>
/// Component with empty Start and Update; adding it to an object has no effect.
/// </summary>
public class PlayerBodyHitDetection : MonoBehaviour {

    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
