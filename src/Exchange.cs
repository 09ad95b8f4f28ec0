/*
 * Converts diamonds into gold at one of six rates held in steps, selected by currentStep from 1 to
 * 6. Add and Sub move the selection. Add moves up only when the player has more diamonds than the
 * threshold for the current step. DoUpdate runs every 0.1 s and shows the selected step's diamond
 * and gold amounts. Change spends that step's diamonds, adds its gold and then re-picks the
 * selection from the diamonds left. Once a firstPurchase marker file exists, DoUpdate removes the
 * first-buy info object and moves the exchange panel to pos1.
 */
using UnityEngine;
using UnityEngine.UI;
using System.IO;
public class Exchange : MonoBehaviour {
    public Text diamondsText;
    public Text goldText;
    /// <summary>
    /// The selected rate, counted from 1. Add caps it at 6 and Sub floors it at 1.
    /// </summary>
    public int currentStep = 1;
    public Vector3 pos1;
    public Message message;
    public GlobalControll globalControll;
    public AudioClip click;
    public AudioClip gold;

    public GameObject firstBuyInfoGo;
    public GameObject exchangeGo;
    [System.Serializable]
    public class STEPS
    {
        public int diamonds;
        public int gold;
    }
    /// <summary>
    /// Indexed by currentStep - 1, so it needs at least six entries for every step to display.
    /// </summary>
    public STEPS[] steps;
    private SelectLanguage languageManager;
    private string persistentDataPath;

    // Use this for initialization
    void Start () {
        persistentDataPath = Application.persistentDataPath;
        if (!languageManager)
        {
            if(GameObject.FindGameObjectWithTag("Language"))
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

        InvokeRepeating("DoUpdate", 0.1f, 0.1f);
    }
	
	void DoUpdate () {
        // Checked on every tick. Once firstBuyInfoGo is destroyed it tests false, so later ticks
        // only reposition the panel.
        if (File.Exists(persistentDataPath + "/firstPurchase"))
        {
            if (firstBuyInfoGo)
            {
                Destroy(firstBuyInfoGo);
            }
            if(exchangeGo)
            {
                exchangeGo.transform.localPosition = pos1;
            }
        }

        // currentStep N shows steps[N-1]. A value outside 1 to 6 leaves both texts unchanged.
        if(currentStep == 1)
        {
            diamondsText.text = steps[0].diamonds.ToString();
            goldText.text = steps[0].gold.ToString();
        }
        else if(currentStep == 2)
        {
            diamondsText.text = steps[1].diamonds.ToString();
            goldText.text = steps[1].gold.ToString();
        }
        else if (currentStep == 3)
        {
            diamondsText.text = steps[2].diamonds.ToString();
            goldText.text = steps[2].gold.ToString();
        }
        else if (currentStep == 4)
        {
            diamondsText.text = steps[3].diamonds.ToString();
            goldText.text = steps[3].gold.ToString();
        }
        else if(currentStep == 5)
        {
            diamondsText.text = steps[4].diamonds.ToString();
            goldText.text = steps[4].gold.ToString();
        }
        else if (currentStep == 6)
        {
            diamondsText.text = steps[5].diamonds.ToString();
            goldText.text = steps[5].gold.ToString();
        }
    }
    /// <summary>
    /// Thresholds to move up: more than 50 diamonds from step 1, then more than 100, 200, 500 and
    /// 1000. Example: with 150 diamonds the selection can rise from 1 to 3 but not to 4. A refused
    /// step plays no sound.
    /// </summary>
    public void Add()
    {
        if (currentStep < 6)
        {
            if (currentStep == 1)
            {
                if (globalControll.diamonds > 50)
                {
                    AudioSource.PlayClipAtPoint(click, Camera.main.transform.position);
                    currentStep += 1;
                }
            }
            else if (currentStep == 2)
            {
                if (globalControll.diamonds > 100)
                {
                    AudioSource.PlayClipAtPoint(click, Camera.main.transform.position);
                    currentStep += 1;
                }
            }
            else if (currentStep == 3)
            {
                if(globalControll.diamonds > 200)
                {
                    AudioSource.PlayClipAtPoint(click, Camera.main.transform.position);
                    currentStep += 1;
                }
            }
            else if (currentStep == 4)
            {
                if (globalControll.diamonds > 500)
                {
                    AudioSource.PlayClipAtPoint(click, Camera.main.transform.position);
                    currentStep += 1;
                }
            }
            else if (currentStep == 5)
            {
                if(globalControll.diamonds > 1000)
                {
                    AudioSource.PlayClipAtPoint(click, Camera.main.transform.position);
                    currentStep += 1;
                }
            }
        }
    }
    /// <summary>
    /// Moving down is always allowed above step 1 and needs no diamond check.
    /// </summary>
    public void Sub()
    {
        if (currentStep > 1)
        {
            AudioSource.PlayClipAtPoint(click, Camera.main.transform.position);
            currentStep -= 1;
        }
    }
    /// <summary>
    /// Only checks that the selected step's diamond cost is covered. The reset below leaves the
    /// selection unchanged at 1000 diamonds or more. Example: 300 diamonds at step 4 with a step
    /// cost of 200 leaves 100. That is not below 100 but is below 200, so the selection becomes 3.
    /// </summary>
    public void Change()
    {
        if (globalControll)
        {
            
            if (globalControll.diamonds >= steps[currentStep - 1].diamonds)
            {
                AudioSource.PlayClipAtPoint(gold, Camera.main.transform.position);
                globalControll.diamonds -= steps[currentStep - 1].diamonds;
                globalControll.playerGold += steps[currentStep - 1].gold;

                if (globalControll.diamonds < 50)
                {
                    currentStep = 1;
                }
                else if (globalControll.diamonds < 100)
                {
                    currentStep = 2;
                }
                else if (globalControll.diamonds < 200)
                {
                    currentStep = 3;
                }
                else if (globalControll.diamonds < 500)
                {
                    currentStep = 4;
                }
                else if (globalControll.diamonds < 1000)
                {
                    currentStep = 5;
                }
            }
            else
            {
                // The shortfall message 357 appears only if no message is already showing.
                if (!message.show)
                {
                    message.setMessage(languageManager.GetText(357), false, false);
                }
            }
        }
    }
}
