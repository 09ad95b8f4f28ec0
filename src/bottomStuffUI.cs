/*
 * Decides which currency displays appear from marker files in persistent data: gold.xml for gold,
 * diamonds.xml for gems and firstCookie for cookies. DoUpdate polls every 0.1 s after a 1 s delay.
 * It first hides displays whose file is missing, then switches on the displays and layout object
 * that match the combination found. If the firstRunDone file was absent at Start, it hides
 * everything, mainGo included, and turns the component off.
 */
using System.Runtime.Serialization.Formatters.Binary;
using System.Security.Cryptography;
using System.IO;
using UnityEngine;

public class bottomStuffUI : MonoBehaviour
{
    public GameObject gold;
    public GameObject gems;
    public GameObject cookies;
    public GameObject mainGo;
    public UnityEngine.UI.Text goldText;
    public UnityEngine.UI.Text gemsText;
    public UnityEngine.UI.Text cookieText;
    private GlobalControll globalControll;

    public GameObject iGold;
    public GameObject iGoldGems;
    public GameObject iGoldCookie;
    public GameObject iAll;
    public FastTravel fastTravel;

    /// <summary>
    /// True only when the firstRunDone file existed at Start; it is not re-checked later.
    /// </summary>
    public bool firstRun;

    private string persistentDataPath;
    public bool goldActive;
    public bool gemsActive;
    public bool cookieActive;

    // Use this for initialization
    void Start()
    {
        persistentDataPath = Application.persistentDataPath;

        if (!globalControll && GameObject.FindGameObjectWithTag("GlobalControll"))
        {
            globalControll = GameObject.FindGameObjectWithTag("GlobalControll").GetComponent<GlobalControll>();
        }

        if (!File.Exists(persistentDataPath + "/firstRunDone"))
            firstRun = false;
        else
            firstRun = true;


        // Polling every 0.1 s picks up marker files created after Start.
        InvokeRepeating("DoUpdate", 1f, 0.1f);
    }

    void DoUpdate()
    {
        // Each check sets its Active flag and deactivates the matching display when the file is
        // gone; a present file activates nothing by itself.
        if (!File.Exists(persistentDataPath+"/gold.xml"))
        {
            goldActive = false;
            if (gold.activeSelf)
            {
                gold.SetActive(false);
            }
        }
        else
            goldActive = true;

        if (!File.Exists(persistentDataPath + "/diamonds.xml"))
        {
            if (gems.activeSelf)
            {
                gems.SetActive(false);
            }

            gemsActive = false;
        }
        else
            gemsActive = true;




        if (!File.Exists(persistentDataPath + "/firstCookie"))
        {
            if (cookies.activeSelf)
            {
                cookies.SetActive(false);
            }

            cookieActive = false;
        }
        else
            cookieActive = true;

        //Only gold active
        if (goldActive == true && gemsActive == false && cookieActive == false)
        {
            if (iAll.activeSelf == true)
            {
                iAll.SetActive(false);
            }

            if (iGold.activeSelf != true)
            {
                iGold.SetActive(true);
            }

            if (gold.activeSelf != true)
            {
                gold.SetActive(true);
            }
            
        }

        //None active
        else if (goldActive == false && gemsActive == false && cookieActive == false)
        {
            if (iAll.activeSelf == true)
            {
                iAll.SetActive(false);
            }
        }

        else if (goldActive == true && gemsActive == true && cookieActive == false)
        {
            if (iAll.activeSelf == true)
            {
                iAll.SetActive(false);
            }

            if (iGoldGems.activeSelf != true)
            {
                iGoldGems.SetActive(true);
            }

            if (gems.activeSelf != true)
            {
                gems.SetActive(true);
            }

            if (gold.activeSelf != true)
            {
                gold.SetActive(true);
            }
        }

        else if (goldActive == true && gemsActive == false && cookieActive == true)
        {
            if (iAll.activeSelf == true)
            {
                iAll.SetActive(false);
            }

            if (iGoldCookie.activeSelf != true)
            {
                iGoldCookie.SetActive(true);
            }

            if (cookies.activeSelf != true)
            {
                cookies.SetActive(true);
            }

            if (gold.activeSelf != true)
            {
                gold.SetActive(true);
            }

            if (iGoldCookie.activeSelf != true)
            {
                iGoldCookie.SetActive(true);
            }
        }

        else if (goldActive == true && gemsActive == true && cookieActive == true)
        {
            if (gold.activeSelf != true)
            {
                gold.SetActive(true);
            }

            if (gems.activeSelf != true)
            {
                gems.SetActive(true);
            }

            if (cookies.activeSelf != true)
            {
                cookies.SetActive(true);
            }

            if (iAll.activeSelf != true)
            {
                iAll.SetActive(true);
            }
        }


        // This hiding runs after the cases above, so it wins within the same call.
        if (!firstRun)
        {
            if (iAll.activeSelf == true)
            {
                iAll.SetActive(false);
            }

            if (gold.activeSelf == true)
            {
                gold.SetActive(false);
            }

            if (gems.activeSelf == true)
            {
                gems.SetActive(false);
            }

            if (cookies.activeSelf == true)
            {
                cookies.SetActive(false);
            }

            if (mainGo.activeSelf == true)
            {
                mainGo.SetActive(false);
            }

            this.enabled = false;
        }
    }

}
