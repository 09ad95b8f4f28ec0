using UnityEngine;

/// <summary>
/// Spins the object around its local Z axis.
/// </summary>
public class gearRotate : MonoBehaviour {
    public bool rotate;
    public float speed;
	// Update is called once per frame
    void Update () {
        if(rotate)
        {
            // speed is in degrees per second.
            transform.Rotate(Vector3.forward * speed * Time.deltaTime);
        }
    }
}
