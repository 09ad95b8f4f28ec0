/*
 * Mirrors GlobalControll's gem count into a Text every 0.02 seconds, shortening values above 9999
 * to thousands with a K suffix. Unlike Gems, it does not check for a save file.
 */
using UnityEngine;
using UnityEngine.UI;
public class GemsText : MonoBehaviour
{
    GlobalControll globalControll;
    public Text gemsText;
    int temp;
    string tempString;
    // Use this for initialization
    void Start()
    {
        if (!globalControll)
        {
            if (GameObject.FindGameObjectWithTag("GlobalControll"))
            {
                globalControll = GameObject.FindGameObjectWithTag("GlobalControll").GetComponent<GlobalControll>();
            }
        }
        InvokeRepeating("DoUpdate", 0.02f, 0.02f);
    }

    void DoUpdate()
    {
        if (globalControll)
        {
            if (globalControll.diamonds <= 9999)
            {
                if (gemsText.text != globalControll.diamonds.ToString())
                {
                    gemsText.text = globalControll.diamonds.ToString();
                }
            }
            else if (globalControll.diamonds > 9999)
            {
                // Integer division drops the remainder, so 25600 shows as 25K.
                temp = globalControll.diamonds / 1000;
                tempString = temp + "K";

                if (gemsText.text != tempString)
                {
                    gemsText.text = tempString;
                }
            }
        }
        else
        {
            // Removes only this component, which ends the repeating poll when no GlobalControll
            // was found at Start.
            Destroy(this);
        }
    }
}
