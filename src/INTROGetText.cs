/*
 * Replaces this object's UI Text with the localized string for textNumber, uppercased and trimmed,
 * when a Language-tagged SelectLanguage exists at startup; otherwise leaves the text unchanged.
 */
using UnityEngine;
using UnityEngine.UI;

public class INTROGetText : MonoBehaviour {
    SelectLanguage languageManager;
    Text text;
    public int textNumber;
	
	void Start () {
        if (GameObject.FindGameObjectWithTag("Language"))
        {
            languageManager = GameObject.FindGameObjectWithTag("Language").GetComponent<SelectLanguage>();
        }
        text = GetComponent<Text>();
        if (languageManager)
        {
            text.text = languageManager.GetText(textNumber).ToString().ToUpper().Trim();
        }
    }
}
