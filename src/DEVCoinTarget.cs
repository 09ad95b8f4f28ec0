/*
 * Every frame, writes the local positions of two target objects into a UI text, separated by a
 * space.
 */
using UnityEngine;
using UnityEngine.UI;

public class DEVCoinTarget : MonoBehaviour {

	public Text text;

	public GameObject tar_1;
	public GameObject tar_2;

	void Update () {
		text.text = tar_1.transform.localPosition + " " + tar_2.transform.localPosition;
	}
}
