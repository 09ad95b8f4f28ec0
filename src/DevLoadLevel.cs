/*
 * Loads the scene named levelName once just over 0.2 seconds have passed, then removes this
 * component immediately.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class DevLoadLevel : MonoBehaviour {

	public string levelName;

	float timer;
	void Update () {
		timer += Time.deltaTime;
		if(timer > 0.2f){
			SceneManager.LoadScene(levelName);
			DestroyImmediate(this);
		}
	}
}
