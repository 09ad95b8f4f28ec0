/*
 * Every 0.02 seconds, writes the character and player level from the GlobalControll-tagged object
 * into a text as character(level). If that object was not found at Start, the text is never
 * updated.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerNameAndLevel : MonoBehaviour
{
    GlobalControll globalControll;

    public Text charNameeLevelText;

    // Use this for initialization
    void Start()
    {
        if (GameObject.FindGameObjectWithTag("GlobalControll"))
        {
            globalControll = GameObject.FindGameObjectWithTag("GlobalControll").GetComponent<GlobalControll>();
        }


        InvokeRepeating("DoUpdate", 0.02f, 0.02f);
    }

    void DoUpdate()
    {
        if (globalControll)
        {

            charNameeLevelText.text =   globalControll.character.ToString() + "(" + globalControll.playerLevel + ")";

        }
    }
}
