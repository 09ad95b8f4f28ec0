using UnityEngine;

/// <summary>
/// plays random sounds from a list on an audio source, one after another
/// </summary>
public class OverWorldCarriageFightSounds : MonoBehaviour {

    //audio source of the monster
	public AudioSource audioSource;

    //array of sounds to be played
	public AudioClip[] soundClips;

	void Start () 
	{
		// Polling every 0.1 s starts the next clip at most 0.1 s after the previous one ends.
		this.InvokeRepeating ("DoUpdate", 0.1f, 0.1f);
	}
	
	void DoUpdate () 
	{
        //if configured audio source of the monster is not playing
        //set the sound of the audio source to a random sound of the sound-array that has been
        //supplied from outside
        //play the sound as audio source, if you are allowed to do so 

		if (!audioSource.isPlaying) 
		{
			// The upper bound of Random.Range for ints is exclusive, so every index is valid; an
			// empty array would throw here.
			audioSource.clip = this.soundClips [Random.Range (0, this.soundClips.Length)];
			// The clip is still assigned while the source is inactive, but Play is called only
			// when it is active and enabled.
			if (audioSource.isActiveAndEnabled) 
			{
				audioSource.Play ();	
			}
		}
	}
}
