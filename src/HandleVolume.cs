/*
 * Fades this object's AudioSource by its distance to the main camera, recomputed every 0.1 seconds
 * through InvokeRepeating. It stays muted until the start delay has passed and leaves the volume
 * unchanged while there is no main camera.
 */
using UnityEngine;

public class HandleVolume : MonoBehaviour
{
    public float dist;
    AudioSource audioSource;
    public float maxVolume;
    float timer;
    public float delay;
    public bool shortDist;
    // Start is called before the first frame update
    void Start()
    {
        audioSource = gameObject.GetComponent<AudioSource>();
        InvokeRepeating("DoUpdate",0.0f,0.1f);
    }

    void DoUpdate()
    {
        if(Camera.main)
        {
            if(timer < delay)
            {
                timer = timer + Time.deltaTime;
                audioSource.volume = 0;
            }
            else
            {
                // Volume falls by 0.2 per unit of distance and is then clamped to the range 0 to
                // maxVolume. For example, 2.5 units gives 0.5, or 0.1 with shortDist.
                dist = Vector2.Distance(transform.position,Camera.main.transform.position)/5;
                if(shortDist == false)
                {
                    audioSource.volume = 1 - dist;
                }
                else
                {
                    audioSource.volume = 1 - (dist + 0.4f);
                }
                
                
                if(audioSource.volume < 0)
                {
                    audioSource.volume = 0;
                }
                if(audioSource.volume > maxVolume)
                {
                    audioSource.volume = maxVolume;
                }
            }
        }
    }
}
