/*
 * Recomputes the level-up price every 0.02 s from the player's level, applies a 25% discount or
 * surcharge depending on swamp quest marker files, and shows the price on the button. LevelUp uses
 * the last computed price: once the story has passed step 24 it spends gold, raises the level and
 * spawns an effect. If the gold is short it shows one of five random localized refusals instead.
 */
using UnityEngine;
using UnityEngine.UI;
using System.IO;

public class LevelUpButton : MonoBehaviour
{
    public AudioClip gold;
    public Text reduction;
    GlobalControll globalControll;
    public Text levelButtonText;
    public int cost;
    public Message message;
    public GameObject levelUpPrefab;
    Vector3 levelUpPos = new Vector3(-0.35f, -1.6f, 10f);
    Vector3 rot = new Vector3(-90, 0, 0);
    SelectLanguage languageManager;
    StoryTeller storyTeller;
    public PoolObject reviveEffect;
    string persistentDataPath;

    void Start()
    {
        persistentDataPath = Application.persistentDataPath;
        if (!storyTeller)
        {
            if (GameObject.FindGameObjectWithTag("StoryTeller"))
            {
                storyTeller = GameObject.FindGameObjectWithTag("StoryTeller").GetComponent<StoryTeller>();
            }
        }
        if (!languageManager)
        {
            if (GameObject.FindGameObjectWithTag("Language"))
            {
                languageManager = GameObject.FindGameObjectWithTag("Language").GetComponent<SelectLanguage>();
            }
        }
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
            // The base price is 250 per level, so level 4 costs 1000.
            cost = (int)(globalControll.playerLevel * 250);
        }

        // swampDone takes precedence: with it, only the priest-message file matters for the
        // discount; the surcharge needs swampFailed, the priest-message file and no swampDone.
        if (File.Exists(persistentDataPath + "/swampDone"))
        {
            if (File.Exists(persistentDataPath + "/swampDonePriestMessage"))
            {
                reduction.text = "-25%";
                reduction.color = Color.green;
                // Dividing before multiplying drops the remainder: 1250 becomes 12 * 75 = 900
                // rather than 937.5.
                cost = (cost / 100) * 75;
            }
        }
        else if (File.Exists(persistentDataPath + "/swampFailed") && File.Exists(persistentDataPath + "/swampDonePriestMessage"))
        {
            reduction.text = "+25%";
            reduction.color = Color.red;
            // Same truncation as the discount: 1250 becomes 12 * 125 = 1500.
            cost = (cost / 100) * 125;
        }

        // The text is only assigned when the price string differs, so an unchanged price leaves
        // the label alone on each tick.
        if (levelButtonText.text != cost.ToString())
        {
            levelButtonText.text = cost.ToString();
        }
    }

    public void LevelUp()
    {
        if(globalControll && storyTeller.storyStep > 24)
        { 
            // cost is whatever DoUpdate last computed, at most one 0.02 s tick old.
            if (cost <= globalControll.playerGold)
            {
                globalControll.playerGold -= cost;
                globalControll.playerLevel++;
                AudioSource.PlayClipAtPoint(gold, Camera.main.transform.position);
                // The effect spawns at the camera's x and y with z set to 0, rotated -90 degrees
                // about x.
                levelUpPos = Camera.main.transform.position;
                levelUpPos.z = 0;
                Instantiate(levelUpPrefab, levelUpPos, Quaternion.Euler(rot));
            }
            else
            {
                if (message)
                {
                    // The integer Random.Range excludes its upper bound, so each value 0 to 4 maps
                    // to one of texts 311 to 315.
                    int random = Random.Range(0, 5);
                    if (random == 0)
                    {
                        message.setMessage(languageManager.GetText(311), false, false);
                    }
                    else if (random == 1)
                    {
                        message.setMessage(languageManager.GetText(312), false, false);
                    }
                    else if (random == 2)
                    {
                        message.setMessage(languageManager.GetText(313), false, false);
                    }
                    else if (random == 3)
                    {
                        message.setMessage(languageManager.GetText(314), false, false);
                    }
                    else if (random == 4)
                    {
                        message.setMessage(languageManager.GetText(315), false, false);
                    }
                }
            }
        }
    }
}
