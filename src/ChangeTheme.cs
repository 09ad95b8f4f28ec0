/*
 * Switches the music to theme at half volume once the dungeon number passes 10, and does so only
 * once. GlobalControll is looked up by tag each frame until found, and the check starts on the
 * next frame.
 */
using UnityEngine;

public class ChangeTheme : MonoBehaviour {
    public AudioSource audioSource;
    public AudioClip theme;
    GlobalControll globalControll;
    bool themeSet;

    void Update() {
        if (!globalControll) {
            if (GameObject.FindGameObjectWithTag("GlobalControll")) {
                globalControll = GameObject.FindGameObjectWithTag("GlobalControll")
                    .GetComponent<GlobalControll>();
            }
        }
        else {
            if (!themeSet && globalControll.dungeonNumber > 10) {
                audioSource.clip = theme;
                audioSource.Play();
                audioSource.volume = 0.5f;
                themeSet = true;
            }
        }
    }
}
