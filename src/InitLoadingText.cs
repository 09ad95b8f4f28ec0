/*
 * At start, sets the assigned label to entry 235 from the tagged language object, if one exists.
 */
using UnityEngine;
using UnityEngine.UI;

public class InitLoadingText : MonoBehaviour {

	public Text text;
	SelectLanguage language;
	// Use this for initialization
	void Start () {
		if (GameObject.FindGameObjectWithTag("Language")) {
			language = GameObject.FindGameObjectWithTag("Language").GetComponent<SelectLanguage>();
		}
		// Without a SelectLanguage component, the label keeps its existing text.
		if (language) {
			text.text = language.GetText (235);
		}
	}
}
