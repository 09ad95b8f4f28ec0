/*
 * Deactivates its object at start when a language manager exists and its language differs from
 * this object's language field; without a manager the object stays active.
 */
using UnityEngine;

public class aimText : MonoBehaviour
{
    public SelectLanguage.LANGUAGES language;
    private SelectLanguage languageManager;

    // Start is called before the first frame update
    void Start()
    {
        if (!languageManager && GameObject.FindGameObjectWithTag("Language"))
        {
            languageManager = GameObject.FindGameObjectWithTag("Language").GetComponent<SelectLanguage>();
        }
       

        if (languageManager && language != languageManager.language)
        {
            gameObject.SetActive(false);
        }
    }
}
