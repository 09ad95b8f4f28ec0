/*
 * Sells back-bag size upgrades for diamonds, from size 5 to 10 to 15, held in
 * GlobalControll.bagBackSize. DoUpdate polls every 0.1 s, starting 1 s after Start, to show the
 * next price and bag sprite. UpgradeBag charges the price, plays sounds and saves through
 * SaveBackBag.
 */
using UnityEngine;


public class BagBackHandler : MonoBehaviour
{
    public GlobalControll globalControll;
    public Sprite medBag;
    public Sprite bigBag;
    public UnityEngine.UI.Image diamonds;
    public SelectLanguage languageManager;
    /// <summary>
    /// bagPrice[0] is the cost of going from 5 to 10, and bagPrice[1] of going from 10 to 15.
    /// </summary>
    public int[] bagPrice;
    public UnityEngine.UI.Text bagPriceText;
    public Message message;
    public UnityEngine.UI.Image bagImage;
    public AudioClip cristals;
    public AudioClip upgradeSound;

    // Start is called before the first frame update
    void Start()
    {
        if (!globalControll && GameObject.FindGameObjectWithTag("GlobalControll"))
        {
            globalControll = GameObject.FindGameObjectWithTag("GlobalControll").GetComponent<GlobalControll>();
        }

        if (!languageManager && GameObject.FindGameObjectWithTag("Language"))
        {
            languageManager = GameObject.FindGameObjectWithTag("Language").GetComponent<SelectLanguage>();
        }

        InvokeRepeating("DoUpdate", 1f, 0.1f);
    }

    void DoUpdate()
    {
        if (globalControll.bagBackSize == 5)
        {
            bagPriceText.text = bagPrice[0].ToString();
        }
        else if (globalControll.bagBackSize == 10)
        {
            bagImage.sprite = medBag;
            bagPriceText.text = bagPrice[1].ToString();
        }

        else if (globalControll.bagBackSize == 15)
        {
            bagImage.sprite = bigBag;
            bagPriceText.text = string.Empty;
            diamonds.enabled = false;
        }
    }

    /// <summary>
    /// At size 15, or any value other than 5 or 10, nothing happens.
    /// </summary>
    public void UpgradeBag()
    {
        if (globalControll.bagBackSize == 5)
        {
            // The check is >=, so an exact amount suffices: with 30 diamonds and a price of 20,
            // the size becomes 10 and 10 diamonds remain.
            if (globalControll.diamonds >= bagPrice[0])
            {
                globalControll.bagBackSize = 10;

                globalControll.diamonds -= bagPrice[0];
                AudioSource.PlayClipAtPoint(cristals, Camera.main.transform.position);
                AudioSource.PlayClipAtPoint(upgradeSound, Camera.main.transform.position);

                globalControll.SaveBackBag();

            }
            else
            {
                // Too few diamonds shows localized text 535 instead.
                message.setMessage(languageManager.GetText(535), false, false);
            }
        }
        else if (globalControll.bagBackSize == 10)
        {
            if (globalControll.diamonds >= bagPrice[1])
            {
                globalControll.bagBackSize = 15;

                globalControll.diamonds -= bagPrice[1];
                AudioSource.PlayClipAtPoint(cristals, Camera.main.transform.position);
                AudioSource.PlayClipAtPoint(upgradeSound, Camera.main.transform.position);
                globalControll.SaveBackBag();
            }
            else
            {
                message.setMessage(languageManager.GetText(535), false, false);
            }
        }
    }


}
