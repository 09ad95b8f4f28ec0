/*
 * Mirrors the shared musicEnabled flag every frame onto the note colour and frame sprite, and
 * enables or disables the main camera's AudioListener to match, which mutes all audio it hears.
 * Update keeps searching until a GlobalControll-tagged object exists.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class MusicOption : MonoBehaviour {
	public Image frameSprite;
	public Sprite enabledSprite;
	public Sprite disabledSprite;
	public Image noteSprite;
	GlobalControll globalControll;
	public Color enabledColor;
	public Color disabledColor;
	void Start () {
		if (!globalControll) {
			if (GameObject.FindGameObjectWithTag ("GlobalControll")) {
				globalControll = GameObject.FindGameObjectWithTag ("GlobalControll").GetComponent<GlobalControll> ();
			}
		}
	}
	void Update () {
		if (globalControll) {
			if(globalControll.musicEnabled){
				noteSprite.color = enabledColor;
				Camera.main.GetComponent<AudioListener> ().enabled = true;
				frameSprite.sprite = enabledSprite;
			}else{
				noteSprite.color = disabledColor;
				frameSprite.sprite = disabledSprite;
				Camera.main.GetComponent<AudioListener> ().enabled = false;
			}
		}else{
            if (GameObject.FindGameObjectWithTag("GlobalControll"))
            {
                globalControll = GameObject.FindGameObjectWithTag("GlobalControll").GetComponent<GlobalControll>();
            }
		}
	}
	/// <summary>
	/// Only flips the flag; the sprite, colour and listener follow on the next Update.
	/// </summary>
	public void SwitchState(){
		globalControll.musicEnabled = !globalControll.musicEnabled;
	}
}
