/*
 * Shows localized text 543 through the assigned Message when ShowMessage is called, and does
 * nothing unless both a language manager and a message are set.
 */
using UnityEngine;

public class Boat : MonoBehaviour
{
    public Message message;
    public SelectLanguage language;

    // Start is called before the first frame update
    void Start()
    {
        if (GameObject.FindGameObjectWithTag("Language"))
        {
            language = GameObject.FindGameObjectWithTag("Language").GetComponent<SelectLanguage>();
        }
    }


    public void ShowMessage()
    {
        if(language && message)
        {
            message.setMessage(language.GetText(543), false);
        }
    }
}
