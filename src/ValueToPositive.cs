using UnityEngine;

/// <summary>
/// Keeps value non-negative by flipping its sign every frame.
/// </summary>
public class ValueToPositive : MonoBehaviour {

	public int value;
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		if (value < 0) {
			value = -value;		
		}
	}
}
