/*
 * Drives a sliding dungeon-selection panel and the fade into the dungeon scene. OpenPanel shows
 * the dungeon button group, hides the other menu groups and sets movePanel. DoUpdate, repeated
 * every 0.02 s, eases the panel toward the top marker or back to its start position, turning two
 * gears in opposite directions and playing one gear clip per move. The up flag flips after each
 * finished move, so moves alternate direction. FoodCost is called before Enter: it stores the cost
 * and marks food paid when affordable. Enter then deducts the cost and raises enterDungeon, and
 * DoUpdate fades out and loads the scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.Runtime.Serialization.Formatters.Binary;

public class EnterDungeon : MonoBehaviour {
    public bool movePanel;
    public Vector3 targetPos;
    public Transform panelTrans;
    public Vector3 startPos = Vector3.zero;
    public float speed;
    public GlobalControll globalControll;
    public GameObject dungeonPanel;
    public UpdateTimes updateTimes;
    public gearRotate gear_1;
    public gearRotate gear_2;
    public Message message;
    /// <summary>
    /// Direction of the next panel move: true slides toward the top marker, false back to startPos.
    /// It flips when a move snaps into place.
    /// </summary>
    bool up = true;
    /// <summary>
    /// Stored by FoodCost and deducted by Enter; it is 0 until FoodCost runs. DoUpdate also needs
    /// foodPaid, which only FoodCost sets in this class.
    /// </summary>
    private int dungeonCost;
    /// <summary>
    /// Lets each move play its gear clip once; it is re-armed only while the panel is idle.
    /// </summary>
    bool playClip = true;
    public AudioClip gearMove_1;
    public AudioClip gearMove_2;
    public Fader fader;
    public bool foodPaid;
    private string sceneName = "Dungeon";
    public bool enterDungeon;
    private AsyncOperation async;
    public GameObject dungeonsButtonsGo;
    public GameObject signInButtonsGo;
    public GameObject deedsGo;
    public GameObject shopGo;
    public GameObject questsGo;
    public GameObject optionsGo;
    public GameObject top;
    public GameObject bottom;
    private SelectLanguage languageManager;

    // Use this for initialization
    void Start()
    {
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
        // DoUpdate runs on a fixed 0.02 s repeat rather than per frame, yet the Lerp below is
        // still scaled by Time.deltaTime.
        InvokeRepeating("DoUpdate", 0.02f, 0.02f);
        // The resting local position is the target of every downward move, so it must be captured
        // before any move starts.
        startPos = dungeonPanel.transform.localPosition;
        targetPos.y = Camera.main.WorldToScreenPoint(new Vector3(0.5f, 1f, 0)).y * 2;
    }
    void DoUpdate()
    {
        if (globalControll)
        {
            if (movePanel == true) {
                if (up == true) {
                    // Snap once within 2 units of the top marker. Lerp covers only a fraction of
                    // the remaining gap each tick, so without the snap the panel would approach
                    // forever and never arrive.
                    if (Vector3.Distance(dungeonPanel.transform.position, top.transform.position) < 2f)
                    {
                        if (globalControll.firstRun)
                        {
                            globalControll.lockInput = true;
                        }
                        dungeonPanel.transform.position = top.transform.position;
                        gear_1.rotate = false;
                        gear_2.rotate = false;
                        movePanel = false;
                        up = false;
                    }
                    // After the snap the y values are equal, so this block is skipped and the
                    // gears stay stopped.
                    if (dungeonPanel.transform.position.y < top.transform.position.y) {
                        if (playClip == true) {
                            AudioSource.PlayClipAtPoint(gearMove_1, Camera.main.transform.position);
                            playClip = false;
                        }
                        // Example: with speed 5 and a deltaTime of 0.02, the factor is 0.1, so
                        // each tick closes 10% of the remaining gap.
                        dungeonPanel.transform.position = Vector3.Lerp(dungeonPanel.transform.position, top.transform.position, speed * Time.deltaTime);
                        gear_1.speed = -200;
                        gear_2.speed = 200;
                        gear_1.rotate = true;
                        gear_2.rotate = true;
                    }
                }
                else if (up == false) {
                    // The return trip compares localPosition with startPos, matching how startPos
                    // was captured. The upward trip uses world positions against the top marker.
                    if (Vector3.Distance(dungeonPanel.transform.localPosition, startPos) < 2f)
                    {
                        dungeonPanel.transform.localPosition = startPos;
                        gear_1.rotate = false;
                        gear_2.rotate = false;
                        movePanel = false;
                        up = true;
                    }
                    if (dungeonPanel.transform.localPosition.y > startPos.y) {
                        if (playClip == true) {
                            AudioSource.PlayClipAtPoint(gearMove_2, Camera.main.transform.position);
                            playClip = false;
                        }
                        dungeonPanel.transform.localPosition = Vector3.Lerp(dungeonPanel.transform.localPosition, startPos, speed * Time.deltaTime);
                        gear_1.speed = 200;
                        gear_2.speed = -200;
                        gear_1.rotate = true;
                        gear_2.rotate = true;
                    }
                }
            }
            else
            {
                // While idle, re-arm the clip and stop both gears, so the next move plays its
                // sound again.
                playClip = true;
                gear_1.rotate = false;
                gear_2.rotate = false;
            }
            // Entry needs three things: Enter has raised enterDungeon, FoodCost has marked food
            // paid, and input is not locked. The fader is pushed toward opaque on every tick until
            // the scene switches.
            if (enterDungeon && foodPaid && !globalControll.lockInput) {
                fader.fadeIn = false;
                // crackDungeon selects caption 540 instead of 250.
                if (!globalControll.crackDungeon)
                {
                    fader.text.text = languageManager.GetText(250);
                }
                else
                {
                    fader.text.text = languageManager.GetText(540);
                }
                // The scene switches at alpha 0.99. First-run players go to FirstRun1_1 instead of
                // Dungeon.
                if (fader.faderImage.color.a >= 0.99f) {
                    if (globalControll.firstRun) {
                        SceneManager.LoadScene("FirstRun1_1");
                    }
                    else
                    {
                        SceneManager.LoadScene("Dungeon");
                    }
                }
            }
        }
    }

	/// <summary>
	/// Shows only the dungeon group and starts a move whose direction comes from up. Calling it
	/// while the panel is already at the top therefore slides the panel back down. On first run,
	/// input is locked only when the dungeon group was not yet active. With locked input, message
	/// 310 is shown instead. Without a GlobalControll, the same show-and-move happens without
	/// checks.
	/// </summary>
	public void OpenPanel() {
        if (globalControll) {
            if (!globalControll.lockInput) {
                if (globalControll.firstRun && !dungeonsButtonsGo.activeSelf)
                {
                    globalControll.lockInput = true;
                }
                optionsGo.SetActive(false);
                signInButtonsGo.SetActive(false);
                deedsGo.SetActive(false);
                dungeonsButtonsGo.SetActive(true);
                questsGo.SetActive(false);
                shopGo.SetActive(false);
                if (!movePanel) {
                    movePanel = true;
                }
            }
            else {
                message.setMessage(languageManager.GetText(310), false, false);
            }
        } else {
            optionsGo.SetActive(false);
            signInButtonsGo.SetActive(false);
            deedsGo.SetActive(false);
            dungeonsButtonsGo.SetActive(true);
            questsGo.SetActive(false);
            shopGo.SetActive(false);
            if (!movePanel) {
                movePanel = true;
            }
        }
	}
	/// <summary>
	/// Starts a move in whatever direction up holds; it does nothing on first run.
	/// </summary>
	public void ClosePanel() {
        if (!globalControll.firstRun)
        {
            if (!movePanel)
            {
                movePanel = true;
            }
        }
    }
    /// <summary>
    /// Ignored once food is paid. An unaffordable cost still overwrites dungeonCost and shows
    /// message 284. Example: with 10 food, cost 15 stores 15 and shows the message; a later cost 8
    /// stores 8 and sets foodPaid.
    /// </summary>
    public void FoodCost(int cost) {
        if (!foodPaid) {
            dungeonCost = cost;
            if (cost <= updateTimes.food) {
                foodPaid = true;
            }
            else {
                message.setMessage(languageManager.GetText(284), false, false);
            }
        }
    }
    /// <summary>
    /// The enterDungeon guard stops a second call from deducting again. Affordability is checked
    /// once more against current food before the deduction.
    /// </summary>
    public void Enter(int dungeonNumber) {
        if (!enterDungeon && globalControll && !globalControll.lockInput) {
            globalControll.dungeonNumber = dungeonNumber;
            if (dungeonCost <= updateTimes.food) {
                enterDungeon = true;
                updateTimes.food -= dungeonCost;
            }
        }
    }
}
