/*
 * Leaves the current play scene and returns to NewMain after a confirmation question. Exit decides
 * what the exit button does: close the map, dismiss a message, warn, or ask the exit question,
 * with a separate question in the Arena. Update re-finds missing references each frame and mirrors
 * the player's quick-time state into QTE. It turns an accepted question into exitGame once the
 * InjuredKnight marker exists and the scene is not a FirstRun scene. While exitGame is set it
 * fades out, flags in GlobalControll which area is being left, and in the Arena saves the last and
 * best wave counts. NewMain loads when the fader is opaque.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

public class ExitGame : MonoBehaviour {
    private SelectLanguage languageManager;
    public Message message;
    public bool showMessage;
    public bool exitGame;
    public MapHandler map;
    private GlobalControll globalControll;
    public Fader fader;
    public Arena arena;
    public Player player;
    public bool QTE;
    private string persistentDataPath;
    public LootWindow lootWindow;
    private GameController gameController;

    /// <summary>
    /// Limits deserialization of arenaRecord to int: any other type name in the stream throws a
    /// SerializationException instead of being bound.
    /// </summary>
    private sealed class IntOnlyBinder : SerializationBinder
    {
        public override System.Type BindToType(string assemblyName, string typeName)
        {
            if (typeName == typeof(int).FullName) return typeof(int);
            throw new SerializationException("Unexpected type in save data: " + typeName);
        }
    }

	// Use this for initialization
	void Start () {
        persistentDataPath = Application.persistentDataPath;
        if (!languageManager)
        {
            if (GameObject.FindGameObjectWithTag("Language"))
            {
                languageManager = GameObject.FindGameObjectWithTag("Language").GetComponent<SelectLanguage>();
            }
        }
        if (!map)
        {
            if (GameObject.FindGameObjectWithTag("Map"))
            {
                map = GameObject.FindGameObjectWithTag("Map").GetComponent<MapHandler>();
            }
        }
        if (!globalControll)
        {
            if (GameObject.FindGameObjectWithTag("GlobalControll"))
            {
                globalControll = GameObject.FindGameObjectWithTag("GlobalControll").GetComponent<GlobalControll>();
            }
        }
        // The player is not looked up in NewMain. There it stays unset unless assigned in the
        // Inspector, which keeps QTE false.
        if (SceneManager.GetActiveScene().name != "NewMain")
        {
            if (!player)
            {
                if (GameObject.FindGameObjectWithTag("Player"))
                {
                    player = GameObject.FindGameObjectWithTag("Player").GetComponent<Player>();
                }
            }
        }
        if (!lootWindow)
        {
            if (GameObject.FindGameObjectWithTag("LootWindow"))
            {
                lootWindow = GameObject.FindGameObjectWithTag("LootWindow").GetComponent<LootWindow>();
            }
        }
        if (!gameController)
        {
            if (GameObject.FindGameObjectWithTag("GameController"))
            {
                gameController = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>();
            }
        }

    }

    // Update is called once per frame
    void Update()
    {
        // Repeats Start's lookups every frame for any reference still missing, so objects created
        // after Start are picked up. References already found are kept.
        if (!languageManager)
        {
            if (GameObject.FindGameObjectWithTag("Language"))
            {
                languageManager = GameObject.FindGameObjectWithTag("Language").GetComponent<SelectLanguage>();
            }
        }
        if (!map)
        {
            if (GameObject.FindGameObjectWithTag("Map"))
            {
                map = GameObject.FindGameObjectWithTag("Map").GetComponent<MapHandler>();
            }
        }
        if (!globalControll)
        {
            if (GameObject.FindGameObjectWithTag("GlobalControll"))
            {
                globalControll = GameObject.FindGameObjectWithTag("GlobalControll").GetComponent<GlobalControll>();
            }
        }
        if(SceneManager.GetActiveScene().name != "NewMain")
        {
            if (!player)
            {
                if (GameObject.FindGameObjectWithTag("Player"))
                {
                    player = GameObject.FindGameObjectWithTag("Player").GetComponent<Player>();
                }
            }
        }
        if (!lootWindow)
        {
            if (GameObject.FindGameObjectWithTag("LootWindow"))
            {
                lootWindow = GameObject.FindGameObjectWithTag("LootWindow").GetComponent<LootWindow>();
            }
        }

        // An accepted question becomes an exit only while the message is still shown, the
        // InjuredKnight marker exists, and the scene is neither FirstRun1_1 nor FirstRun1_2.
        if (message.accept == true && message.isQuestion == true)
        {
            if (message.show == true)
            {
                if (File.Exists(persistentDataPath + "/InjuredKnight"))
                {
                    if (SceneManager.GetActiveScene().name != "FirstRun1_1")
                    {
                        if (SceneManager.GetActiveScene().name != "FirstRun1_2")
                        {
                            exitGame = true;
                        }
                    }
                }
            }
        }
        // QTE mirrors player.quickTimeRunning and is false when no player is found. Exit's no-map
        // path reads it.
        if (player)
        {
            if (player.quickTimeRunning)
            {
                QTE = true;
            }
            else
            {
                QTE = false;
            }
        }
        else
        {
            QTE = false;
        }
        // Everything in this block repeats every frame until the fader is opaque, including the
        // Arena file writes.
        if (exitGame)
        {
            fader.fadeIn = false;
            message.show = false;
            if (!fader.text.enabled)
            {
                fader.text.enabled = true;
            }
            // Caption 198 is the default; the Arena replaces it with 461.
            fader.text.text = languageManager.GetText(198);
            if (SceneManager.GetActiveScene().name == "Arena")
            {
                fader.text.text = languageManager.GetText(461);
                // Arena sets exitArena and clears exitDungeon. CowLevel sets exitCowLevel and
                // clears the other two. Any other scene sets exitDungeon and clears exitArena.
                globalControll.exitDungeon = false;
                globalControll.exitArena = true;
                BinaryFormatter arenaFormatter = new BinaryFormatter();
                // lastArena is recreated each time and holds only the wave count just reached.
                FileStream arenaFS = File.Create(persistentDataPath + "/lastArena");
                arenaFormatter.Serialize(arenaFS, arena.waveCounter);
                arenaFS.Close();
                // arenaRecord keeps the highest waveCounter. It is written as-is the first time
                // and later rewritten only for a strictly greater count. Example: with a record of
                // 12, reaching 15 stores 15, while reaching 12 leaves the file alone.
                if (!File.Exists(persistentDataPath + "/arenaRecord"))
                {
                    BinaryFormatter recordFormatter = new BinaryFormatter();
                    FileStream recordFS = File.Create(persistentDataPath + "/arenaRecord");
                    recordFormatter.Serialize(recordFS, arena.waveCounter);
                    recordFS.Close();
                }
                else
                {
                    int bestArena = 0;
                    BinaryFormatter recordFormatter = new BinaryFormatter();
                    // The stored record is read back through IntOnlyBinder, so a file holding
                    // anything but an int throws here before any comparison.
                    recordFormatter.Binder = new IntOnlyBinder();
                    FileStream recordFS = File.Open(persistentDataPath + "/arenaRecord", FileMode.Open);
                    bestArena = (int)recordFormatter.Deserialize(recordFS);
                    recordFS.Close();
                    if (arena.waveCounter > bestArena)
                    {
                        BinaryFormatter updatedRecordFormatter = new BinaryFormatter();
                        FileStream updatedRecordFS = File.Create(persistentDataPath + "/arenaRecord");
                        updatedRecordFormatter.Serialize(updatedRecordFS, arena.waveCounter);
                        updatedRecordFS.Close();
                    }
                }
            }
            else if(SceneManager.GetActiveScene().name == "CowLevel")
            {
                if (globalControll)
                {
                    globalControll.exitArena = false;
                    globalControll.exitDungeon = false;
                    globalControll.exitCowLevel = true;
                }
            }
            else
            {
                if (globalControll)
                {
                    globalControll.exitArena = false;
                    globalControll.exitDungeon = true;
                }
            }

            // The message object is deactivated, not only hidden, so it stays off while the fade
            // finishes.
            message.gameObject.SetActive(false);
            if (fader.faderColor.a >= 1f)
            {
                SceneManager.LoadScene("NewMain");
            }

        }
    }
    /// <summary>
    /// With a map present, an open map or open loot window makes the button set map.show to false.
    /// Otherwise a visible message is dismissed unless it is a reward, and with no message the
    /// button warns or asks. Without a map, it acts only when no quick-time event runs and always
    /// asks, skipping the InjuredKnight and FirstRun checks.
    /// </summary>
    public void Exit()
    {
        if (map)
        {
            if (!map.show && !lootWindow.isOpen)
            {
                if (!message.show)
                {
                    // Before InjuredKnight exists, only the warning is shown.
                    if (!File.Exists(persistentDataPath + "/InjuredKnight"))
                    {
                        message.setMessage(languageManager.GetText(199), false, false);
                    }
                    else if (SceneManager.GetActiveScene().name == "FirstRun1_1" || SceneManager.GetActiveScene().name == "FirstRun1_2")
                    {
                        message.setMessage(languageManager.GetText(200), false, false);
                    }
                    else
                    {
                        if (SceneManager.GetActiveScene().name != "Arena")
                        {
                            // Zeroing message.timer and marking the message as a question makes it
                            // the prompt that Update watches through accept and isQuestion. The
                            // Arena uses text 460 instead of 201.
                            message.timer = 0;
                            message.SetIsQuestion(true);
                            if (languageManager)
                            {
                                message.setMessage(languageManager.GetText(201), false, false);
                            }
                        }
                        else if (SceneManager.GetActiveScene().name == "Arena")
                        {
                            message.timer = 0;
                            message.SetIsQuestion(true);
                            if (languageManager)
                            {
                                message.setMessage(languageManager.GetText(460), false, false);
                            }
                        }
                    }
                }
                else
                {
                    // A reward message cannot be dismissed with the exit button.
                    if (!message.reward)
                    {
                        message.show = false;
                    }
                }
            }
            else
            {
                map.show = false;
            }
        }
        else
        {
            if (!QTE)
            {
                if (!message.show)
                {
                    if (SceneManager.GetActiveScene().name != "Arena")
                    {
                        message.timer = 0;
                        message.SetIsQuestion(true);
                        if (languageManager)
                        {
                            message.setMessage(languageManager.GetText(201), false, false);
                        }
                    }
                    else if (SceneManager.GetActiveScene().name == "Arena")
                    {
                        message.timer = 0;
                        message.SetIsQuestion(true);
                        if (languageManager)
                        {
                            message.setMessage(languageManager.GetText(460), false, false);
                        }
                    }
                }
                else
                {
                    if (!message.reward)
                    {
                        message.show = false;
                    }
                }
            }
        }
    }
    public void Quit()
    {
        // Application.Quit closes a built player and is ignored in the Unity Editor.
        Application.Quit();
    }
}
