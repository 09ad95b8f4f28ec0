/*
 * Updates a UI text with the player's gold every 0.02 seconds. Amounts up to 9999 are shown in
 * full, and larger ones in whole thousands with a K. If the global controller was not found, the
 * component removes itself.
 */
using UnityEngine;
using UnityEngine.UI;

public class GoldText : MonoBehaviour
{
    GlobalControll globalControll;
    public Text goldText;
    private int temp;
    string tempString;
    void Start()
    {
        if (!globalControll && GameObject.FindGameObjectWithTag("GlobalControll"))
        {
            globalControll = GameObject.FindGameObjectWithTag("GlobalControll").GetComponent<GlobalControll>();
        }
        InvokeRepeating("DoUpdate", 0.02f, 0.02f);
    }
    void DoUpdate()
    {
        if (globalControll)
        {
            if (globalControll.playerGold <= 9999)
            {
                // The text is assigned only when it differs, so unchanged values cause no UI
                // update.
                if (goldText.text != globalControll.playerGold.ToString())
                {
                    goldText.text = globalControll.playerGold.ToString();
                }
            }
            else if (globalControll.playerGold > 9999)
            {
                // Integer division truncates, so 12345 becomes 12 and is shown as "12K".
                temp = globalControll.playerGold / 1000;
                tempString = temp + "K";
                if (goldText.text != tempString)
                {
                    goldText.text = tempString;
                }
            }
        }
        else
        {
            // Destroys only this component, which also stops the repeating DoUpdate calls.
            Destroy(this);
        }
    }
}
