/*
 * Loads the "Init" scene in the background with activation held back. Escape, Skip or skip_2 fade
 * fadeImage to black at two alpha units per second.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class SkipIntro : MonoBehaviour
{
	private AsyncOperation asyncOp;
	public Image fadeImage;
	public bool skip, skip_2;
	Color color;
	float alpha;
	
	void Start()
	{
		color = Color.black;
		color.a = 0;
		StartCoroutine(LoadScene());


	}
	IEnumerator LoadScene()
	{
		asyncOp = SceneManager.LoadSceneAsync("Init");
		asyncOp.allowSceneActivation = false;	

		while (!asyncOp.isDone) 
		{
			yield return null;
		}
	}

	void Update()
	{
		if (Input.GetKeyDown (KeyCode.Escape))
			skip = true;
		
		if (skip || skip_2) {
			if (alpha < 1) {
				alpha += 2 * Time.deltaTime;
			}
			if (alpha > 1) {
				alpha = 1;
			}
			color.a = alpha;
			fadeImage.color = color;

			// With activation held back, loading pauses at 0.9 progress, so the scene switches
			// once fully black and loaded.
			if (alpha == 1 && asyncOp.progress >= 0.9f) {
				asyncOp.allowSceneActivation = true;
			}
		}
	}

	public void Skip()
	{
		skip = true;
	}
}
