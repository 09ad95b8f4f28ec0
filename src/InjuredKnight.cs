/*
 * Runs a one-time injured-knight tutorial scene in the start room, using a marker file in
 * persistent storage so it never runs again once finished. Start destroys the object if that file
 * already exists, if the room is not the start room, or if no GlobalControll exists; otherwise it
 * locks the player. A click sets activate, and Update then steps through three localized messages.
 * Between messages it plays coughs, the death sound and the die animation, and it writes the
 * marker file. The shared timer only advances while no message is showing. The scene ends by
 * unlocking the player, briefly showing arrow_2 and disabling the component.
 */
using UnityEngine;
using System.IO;

public class InjuredKnight : MonoBehaviour {
    public AudioSource themeMusic;
    public DungeonRoom room;

    SelectLanguage languageManager;
    float volume;
    GlobalControll globalControll;
    public Canvas canvas;
    public GameController gameController;
    public AudioClip cough;
    public AudioClip die;
    public float timer;
    public bool playedCough;
    public Message message;
    public bool message_1 = true;
    public bool message_2;
    public Animator anim;
    bool diePlayer;
    bool diePlayed;
    string persistentDataPath;
    public GameObject arrow;
    public GameObject arrow_2;
    public bool activate;
    public bool message_3 = true;

	void Start () {
        persistentDataPath = Application.persistentDataPath;
        if (!globalControll)
        {
            if (GameObject.FindGameObjectWithTag("GlobalControll"))
            {
                globalControll = GameObject.FindGameObjectWithTag("GlobalControll").GetComponent<GlobalControll>();
            }
        }
        if (!languageManager)
        {
            if (GameObject.FindGameObjectWithTag("Language"))
            {
                languageManager = GameObject.FindGameObjectWithTag("Language").GetComponent<SelectLanguage>();
            }
        }
        if (File.Exists(persistentDataPath + "/InjuredKnight") || !room.startRoom || !GameObject.FindGameObjectWithTag("GlobalControll"))
        {
            Destroy(gameObject);
            return;
        }
        else
        {
            volume = themeMusic.volume;
            gameController.lockPlayer = true;
        }
    }
	
	void Update () {
        // The hint arrow appears once the tutorial reaches step_4; after the click destroys it,
        // the Unity null check fails and this stops.
        if (globalControll && globalControll.tutSteps == GlobalControll.TUTSTEPS.step_4 && arrow && !arrow.activeSelf)
        {
            arrow.SetActive(true);
        }
        if (activate)
        {
            // The timer pauses while any message or dialog is on screen, so every delay below
            // counts only idle time.
            if (!message.show && !message.isDialog)
            {
                timer += Time.deltaTime;
            }

            // Closing a dialog pushes the timer past every threshold, so the next stage runs on
            // this same frame instead of waiting.
            if (message.show && message.isDialog && message.closeMsg)
            {
                timer = 99;
                message.closeMsg = false;
            }

            // Fades the theme by about one volume unit per second until it reaches 0.1 or less.
            if (themeMusic.volume > 0.1f)
            {
                themeMusic.volume -= Time.deltaTime;
            }

            if (!message_1 && !message.show)
            {
                if (!playedCough)
                {
                    AudioSource.PlayClipAtPoint(cough, Camera.main.transform.position, 0.3f);
                    playedCough = true;
                }
            }
            else if (!message_2 && !message_1 && !message.show)
            {
                playedCough = false;
            }

            // Gives a cough about 0.1 s into each idle stretch whenever playedCough is still
            // clear.
            if (timer > 0.1f)
            {
                if (!playedCough)
                {
                    AudioSource.PlayClipAtPoint(cough, Camera.main.transform.position, 0.4f);
                    playedCough = true;
                }

                // Runs once, after both scripted messages have been shown and closed; the marker
                // file written here makes Start destroy this object in later sessions.
                if (!message_1 && !message_2 && !diePlayed && !message.show)
                {
                    diePlayed = true;
                    AudioSource.PlayClipAtPoint(die, Camera.main.transform.position, 0.3f);
                    anim.SetBool("die", true);
                    // Only the file's existence is checked later.
                    File.Create(persistentDataPath + "/InjuredKnight").Dispose();
                }
            }
            
            // message_1 starts true, so the first 2 s idle stretch shows text 251 and arms
            // message_2; the next 2 s stretch shows 252 with a cough.
            if (timer > 2f)
            {
                if (message_1)
                {
                    message.setMessage(languageManager.GetText(251), false, true);
                    timer = 0;
                    message_1 = false;
                    message_2 = true;
                }
                else if (message_2)
                {
                    AudioSource.PlayClipAtPoint(cough, Camera.main.transform.position, 0.3f);
                    message.setMessage(languageManager.GetText(252), false, false);
                    message_2 = false;
                    timer = 0;
                }
            }

            // 3 s after the last scripted message the player is released, arrow_2 is shown and
            // text 542 appears; message_3 false arms the final step.
            if (!message_1 && !message_2 && timer > 3f)
            {
                if (!arrow_2.activeSelf)
                {
                    arrow_2.SetActive(true);
                }
                gameController.lockPlayer = false;
                message_3 = false;
                message.setMessage(languageManager.GetText(542), false, false);
                timer = 0;
            }
            // Hides arrow_2 2 s after the final message and disables the component, so Update
            // stops and the scene is over.
            if (!message_3 && timer > 2f && arrow_2.activeSelf)
            {
                arrow_2.SetActive(false);
                this.enabled = false;
            }
        }
	}

    /// <summary>
    /// Needs a collider on this object for mouse events; clicks are ignored while GlobalControll
    /// locks input or is missing.
    /// </summary>
    void OnMouseOver()
    {
        if (Input.GetMouseButtonDown(0) && globalControll && !globalControll.lockInput)
        {
            Destroy(arrow);
            activate = true;
        }
    }
}
