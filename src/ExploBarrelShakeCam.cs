/*
 * Turns the shake flag into a one-off camera shake: the first frame a tagged camera is found sets
 * its shake to 1 and clears the flag.
 */
using UnityEngine;

public class ExploBarrelShakeCam : MonoBehaviour
{

	public bool shake;
	public CameraShake swampCamShake;
    void Start()
    {
        if(!swampCamShake && GameObject.FindGameObjectWithTag("MainCamera"))
			{
				swampCamShake = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<CameraShake>();
			}
	}

    // Update is called once per frame
    void Update()
    {
		// Retried each frame so a camera added after Start is still found.
		if(!swampCamShake && GameObject.FindGameObjectWithTag("MainCamera"))
		{
			swampCamShake = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<CameraShake>();
		} 

		if(shake && swampCamShake){
			swampCamShake.shake = 1;
			shake = false;;
		}
	}
}
