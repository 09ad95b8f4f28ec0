/*
 * Shows the saved gem count in the UI, or hides it. Start finds GlobalControll by tag and then
 * polls DoUpdate every 0.1 seconds. DoUpdate shows the counter text, its image and the optional go
 * only while diamonds.xml exists in persistentDataPath. Counts above 9999 are shortened with a K
 * suffix. Without GlobalControll nothing is shown or hidden.
 */
using UnityEngine;
using UnityEngine.UI;
using System.IO;
public class Gems : MonoBehaviour
{
    public Text diamondsCounterText;
    public Image diamondsImage;
    GlobalControll globalControll;
    float temp;
    string tempString;
    string persistentDataPath;
    public GameObject go;
    // Use this for initialization
    void Start()
    {
        persistentDataPath = Application.persistentDataPath;
        if (!globalControll)
        {
            if (GameObject.FindGameObjectWithTag("GlobalControll"))
            {
                globalControll = GameObject.FindGameObjectWithTag("GlobalControll").GetComponent<GlobalControll>();
            }
        }
        if (globalControll)
        {
            if (File.Exists(persistentDataPath + "/diamonds.xml"))
            {
                diamondsCounterText.text = globalControll.diamonds.ToString();
            }
            else
            {
                if(go)
                {
                    go.SetActive(false);
                }
                diamondsImage.enabled = false;
                if (diamondsCounterText)
                {
                    diamondsCounterText.enabled = false;
                }
            }
        }
        // A 0.1 second poll is enough to notice the file appearing or disappearing and the count
        // changing.
        InvokeRepeating("DoUpdate", 0.1f, 0.1f);
    }

    void DoUpdate()
    {
        if (globalControll)
        {
            if (File.Exists(persistentDataPath + "/diamonds.xml"))
            {
                if(go)
                {
                    go.SetActive(true);
                }
                if(diamondsCounterText)
                {
                    diamondsCounterText.enabled = true;
                }
                diamondsImage.enabled = true;
                if (globalControll.diamonds <= 9999)
                {
                    // Comparing first means the text is assigned only when the shown value
                    // actually changes.
                    if (diamondsCounterText.text != globalControll.diamonds.ToString())
                    {
                        diamondsCounterText.text = globalControll.diamonds.ToString();
                    }
                }
                else if (globalControll.diamonds > 9999)
                {
                    // The count divides as an integer before it is stored in the float, so 12345
                    // becomes 12 and shows as 12K.
                    temp = globalControll.diamonds / 1000;
                    tempString = temp + "K";

                    if (diamondsCounterText.text != tempString)
                    {
                        diamondsCounterText.text = tempString;
                    }
                }
            }
            else
            {
                if (go)
                {
                    go.SetActive(false);
                }
                if (diamondsCounterText)
                {
                    diamondsCounterText.enabled = false;
                }
                diamondsImage.enabled = false;
            }
        }
    }
}
