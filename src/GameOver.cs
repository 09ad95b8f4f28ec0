/*
 * Runs the death and revive flow of a level scene. Start collects references by tag and reads from
 * GlobalControll whether the ad and gem revives were already used. It also scales the gem price by
 * dungeon number or arena wave. Each frame, Update either revives the player automatically on a
 * first run or shows the revive panel while the player is dead, and it finishes revives that
 * ReviveAds and ReviveDiamonts only start. When the revive countdown reaches zero or Exit is
 * called, die is set, GlobalControll learns which scene is being left, arena waves are saved and
 * NewMain loads once the fader is opaque.
 */
using UnityEngine;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Advertisements;

/// <summary>
/// Shares state with ReviveCountDown through its counter and enabled flag. Update reads counter to
/// decide when the run ends, and each revive writes a fresh value back.
/// </summary>
public class GameOver : MonoBehaviour
{

    public GlobalControll globalControll;
    public Player player;
    public Animator animator;
    public GameController gameController;
    public GameObject exitButton;
    public UnityEngine.UI.Image adsImage;
    public Image[] gemsImage;

    public Color adsAvailableColor;
    public Color adsNotAvailableColor;

    public Fader fader;
    /// <summary>
    /// Once set, nothing here clears it, so every later frame keeps running the save and fade
    /// branch until the scene changes.
    /// </summary>
    public bool die;
    public Text diamondsText;
    public GameObject AdsRevive;
    /// <summary>
    /// Copied from GlobalControll in Start, so one ad revive covers the whole run rather than one
    /// per scene. ReviveAds sets this local copy, and Update's ad branch sets the shared one.
    /// </summary>
    public bool adsUsed;
    /// <summary>
    /// Works as a request flag. ReviveDiamonts sets it, and Update then plays the effect, doubles
    /// the price, resets the countdown and clears it.
    /// </summary>
    public bool diamondsUsed;
    /// <summary>
    /// Seconds counted down after an ad revive starts. The revive is applied only after this
    /// reaches zero and no ad is showing.
    /// </summary>
    float adsRevDelay = 0.5f;
    public GameObject diamondReviveGo;
    /// <summary>
    /// Price of the next gem revive. Start replaces it with GlobalControll's base cost times the
    /// dungeon number or arena wave.
    /// </summary>
    public int diamondsCost = 5;
    public ReviveCountDown reviveCountDown;
    public PoolObject reviveEffect;
    /// <summary>
    /// True from ReviveAds until the frame on which Update applies the ad revive.
    /// </summary>
    bool adsRevive;
    /// <summary>
    /// Whether the revive panel is shown. Update recomputes it each frame from the player's health
    /// and the countdown.
    /// </summary>
    public bool show;
    public AudioClip healSound;
    public Message message;
    bool firstRunReviveDone;
    /// <summary>
    /// Seconds counted within the first-run auto-revive steps. It is reset to 0 at each step
    /// change.
    /// </summary>
    float firstRunTimer;
    public Arena arena;
    SelectLanguage languageManager;
    string persistentDataPath;
    /// <summary>
    /// True when diamonds.xml exists at Start. Without that file the gem revive stays tinted as
    /// unavailable.
    /// </summary>
    public bool gotDiamonds;
    /// <summary>
    /// Steps of the first-run auto-revive. step_1 waits after death, step_2 waits for the message
    /// to close, and step_3 waits for health to return before re-arming step_1.
    /// </summary>
    enum STEPS { step_1, step_2, step_3 }
    STEPS steps;
    void Start()
    {
        // Takes the first Image found in the child named Image under AdsRevive or in its children.
        // Update tints this image to show whether an ad revive is possible.
        adsImage = AdsRevive.transform.Find("Image").GetComponentInChildren<Image>();
        adsAvailableColor = Color.white;
        adsNotAvailableColor = new Color(0.3764706f, 0.3764706f, 0.3764706f, 0.5f);
        persistentDataPath = Application.persistentDataPath;
        // Every Image under the Diamonds child is tinted together, so the gem revive looks enabled
        // or disabled as a whole.
        gemsImage = diamondReviveGo.transform.Find("Diamonds").GetComponentsInChildren<Image>();
        steps = STEPS.step_1;
        message = GameObject.FindGameObjectWithTag("Message").GetComponent<Message>();
        // Kept off so the countdown does not run before Update shows the panel.
        reviveCountDown.enabled = false;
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
        if (!player)
        {
            if (GameObject.FindGameObjectWithTag("Player"))
            {
                player = GameObject.FindGameObjectWithTag("Player").GetComponent<Player>();
            }
        }
        if (!globalControll)
        {
            if (GameObject.FindGameObjectWithTag("GlobalControll"))
            {
                globalControll = GameObject.FindGameObjectWithTag("GlobalControll").GetComponent<GlobalControll>();
            }
        }
        // Shows the inspector price at first. Update rewrites this text every frame after the
        // scaling below takes effect.
        diamondsText.text = diamondsCost.ToString();
        if (!reviveEffect)
        {
            if (GameObject.FindGameObjectWithTag("ReviveEffect"))
            {
                reviveEffect = GameObject.FindGameObjectWithTag("ReviveEffect").GetComponent<PoolObject>();
            }
        }
        if (globalControll)
        {
            adsUsed = globalControll.adsUsed;
            if (!arena)
            {
                // With a base cost of 5, dungeon 3 costs 15. In the arena the wave is the
                // multiplier instead, so wave 4 costs 20.
                diamondsCost = globalControll.diamondsCost * globalControll.dungeonNumber;
            }
            else
            { 
                diamondsCost = globalControll.diamondsCost * arena.waveCounter;
            }
            diamondsUsed = globalControll.diamondsUsed;
        }
        if (File.Exists(persistentDataPath + "/diamonds.xml"))
        {
            gotDiamonds = true;
        }
    }

    void Update()
    {
        // Initialize is called again on every frame in which ads are not initialized or no ad is
        // ready.
        if (!Advertisement.isInitialized || !Advertisement.IsReady())
        {
            Advertisement.Initialize("UNITY_ADS_GAME_ID");
        }
        // A countdown at zero or below ends the run. Exactly one exit flag is set for each of the
        // three named scenes, any other scene name leaves the flags unchanged, and die is set in
        // every case.
        if (reviveCountDown.counter <= 0)
        {
            if (SceneManager.GetActiveScene().name == "Arena")
            {
                globalControll.exitDungeon = false;
                globalControll.exitArena = true;
                globalControll.exitCowLevel = false;
            }
            else if (SceneManager.GetActiveScene().name == "Dungeon")
            {
                globalControll.exitArena = false;
                globalControll.exitDungeon = true;
                globalControll.exitCowLevel = false;
            }
            else if (SceneManager.GetActiveScene().name == "CowLevel")
            {
                globalControll.exitArena = false;
                globalControll.exitDungeon = false;
                globalControll.exitCowLevel = true;
            }
            show = false;
            die = true;
        }
        if (die)
        {
            if (arena)
            {
                // Saves the wave reached, as ExitGame does (the readers show one less); dying on
                // wave 1 saves nothing.
                if(arena.waveCounter - 1 > 0)
                {
                    // lastArena is rewritten with the current wave on every frame the die branch
                    // runs, until the scene loads.
                    BinaryFormatter bf = new BinaryFormatter();
                    FileStream file = File.Create(persistentDataPath + "/lastArena");
                    bf.Serialize(file, arena.waveCounter);
                    file.Close();
                    // arenaRecord keeps the highest wave. It is created when missing; otherwise it
                    // is replaced only by a larger wave. For example, a stored 7 and wave 9 writes
                    // 9, while a stored 10 is kept.
                    if(!File.Exists(persistentDataPath + "/arenaRecord"))
                    {
                        BinaryFormatter bf1 = new BinaryFormatter();
                        FileStream file1 = File.Create(persistentDataPath + "/arenaRecord");
                        bf1.Serialize(file1, arena.waveCounter);
                        file1.Close();
                    }
                    else
                    {
                        int t = 0;
                        BinaryFormatter bf1 = new BinaryFormatter();
                        FileStream file1 = File.Open(persistentDataPath + "/arenaRecord", FileMode.Open);
                        t = (int)bf1.Deserialize(file1);
                        file1.Close();
                        if(arena.waveCounter>t)
                        {
                            BinaryFormatter bf2 = new BinaryFormatter();
                            FileStream file2 = File.Create(persistentDataPath + "/arenaRecord");
                            bf2.Serialize(file2, arena.waveCounter);
                            file2.Close();
                        }
                    }
                }
            }
            // fadeIn is cleared on every frame while dying. NewMain loads only once the fader's
            // color alpha reaches 1.
            fader.fadeIn = false;
            if (fader.faderColor.a >= 1)
            {
                SceneManager.LoadScene("NewMain");
            }
        }
        if (globalControll)
        {
            // On a first run the panel logic below is skipped, and the player is revived for free
            // after each death.
            if (globalControll.firstRun)
            {
                if (player.health <= 0)
                {
                    if (steps == STEPS.step_1)
                    {
                        // Waits just over one second after death before showing language text 382
                        // with signEvent false.
                        firstRunTimer += Time.deltaTime;
                        if (firstRunTimer > 1)
                        {
                            message.setMessage(languageManager.GetText(382), signEvent:false);
                            firstRunTimer = 0;
                            steps = STEPS.step_2;
                        }
                    }
                    else if (steps == STEPS.step_2)
                    {
                        // The half second accumulates only while the message is closed, so the
                        // revive waits until the message is dismissed.
                        if (!message.show)
                        {
                            firstRunTimer += Time.deltaTime;
                        }
                        if (firstRunTimer > 0.5f)
                        {
                            // Restores half of playerStats.hlt, so 100 gives 50. Parenting the
                            // revive effect to the player makes it follow them.
                            player.health = globalControll.playerStats.hlt/2;
                            reviveEffect.SetObject(player.transform.position);
                            reviveEffect.transform.SetParent(player.transform);
                            firstRunTimer = 0;
                            steps = STEPS.step_3;
                        }
                    }
                }
                else
                {
                    // After the revive, health is above zero again, so step_3 returns to step_1
                    // ready for the next death.
                    if(steps == STEPS.step_3)
                    {
                        steps = STEPS.step_1;
                    }
                }
            }
            else
            {
                // The gem revive is tinted unavailable when the run's gems are below the price or
                // diamonds.xml was missing at Start. The else branch covers exactly the opposite
                // case.
                if (gameController.playerGems < diamondsCost || !gotDiamonds)
                {
                    for (int i = 0; i < gemsImage.Length; i++)
                    {
                        gemsImage[i].color = adsNotAvailableColor;
                    }
                    Color tempC = diamondsText.color;
                    tempC.a = 0.3f;
                    diamondsText.color = tempC;
                }
                else if (gameController.playerGems >= diamondsCost && gotDiamonds)
                {
                    for (int i = 0; i < gemsImage.Length; i++)
                    {
                        gemsImage[i].color = adsAvailableColor;
                    }
                    Color tempC = diamondsText.color;
                    tempC.a = 1;
                    diamondsText.color = tempC;
                }
                // While a message is shown, the panel, the ad tint and revive completion all wait.
                if (!message.show)
                {
                    if (player.health <= 0)
                    {
                        show = true;
                    }
                    else if (player.health > 0)
                    {
                        show = false;
                    }

                    // The ad image is bright only when no ad revive was used and an ad is ready.
                    if (!adsUsed)
                    {
                        if (Advertisement.IsReady())
                        {
                            adsImage.color = adsAvailableColor;
                        }
                        else
                        {
                            adsImage.color = adsNotAvailableColor;
                        }
                    }
                    else
                    {
                        adsImage.color = adsNotAvailableColor;
                    }
                    // Hides the panel once the countdown falls below 1, one step before the zero
                    // that ends the run.
                    if (reviveCountDown.counter < 1)
                    {
                        show = false;
                    }
                    if (show)
                    {
                        this.animator.enabled = true;
                        this.animator.SetBool("show", true);
                        // Pauses the countdown while an ad plays, so time spent watching does not
                        // count against the player.
                        if (!Advertisement.isShowing)
                        {
                            if (!this.reviveCountDown.enabled)
                            {
                                this.reviveCountDown.enabled = true;
                            }
                        }
                        else
                        {
                            if (this.reviveCountDown.enabled)
                            {
                                this.reviveCountDown.enabled = false;
                            }
                        }
                        if (this.exitButton.activeSelf)
                        {
                            this.exitButton.SetActive(false);
                        }
                        // Completes an ad revive once adsRevDelay has run out and no ad is
                        // showing. It gives half health, sets the shared adsUsed in
                        // GlobalControll, plays the heal sound and puts 12 back on the countdown.
                        if (this.adsRevive)
                        {
                            adsRevDelay -= Time.deltaTime;
                            if (!Advertisement.isShowing)
                            {
                                if (adsRevDelay <= 0)
                                {
                                    reviveEffect.SetObject(player.transform.position);
                                    reviveEffect.transform.SetParent(player.transform);
                                    if (globalControll)
                                    {
                                        globalControll.adsUsed = true;
                                        player.health = globalControll.playerStats.hlt / 2;
                                    }
                                    AudioSource.PlayClipAtPoint(healSound, Camera.main.transform.position, 0.4f);
                                    this.adsRevive = false;
                                    this.reviveCountDown.counter = 12;
                                }
                            }

                        }
                    }
                    else if (!show)
                    {
                        if (!exitButton.activeSelf)
                        {
                            exitButton.SetActive(true);
                        }
                        if (!exitButton.activeSelf)
                        {
                            exitButton.SetActive(true);
                        }
                        this.animator.SetBool("show", false);
                    }
                    diamondsText.text = diamondsCost.ToString();
                    // A gem revive doubles the next gem price, e.g. 15 then 30, and doubles the
                    // unscaled price in GlobalControll so the next level's Start scales that.
                    if (diamondsUsed)
                    {
                        reviveEffect.SetObject(player.transform.position);
                        reviveEffect.transform.SetParent(player.transform);
                        diamondsCost = 2 * diamondsCost;
                        if (globalControll)
                        {
                            globalControll.diamondsCost = 2 * globalControll.diamondsCost;
                            globalControll.diamondsUsed = false;
                        }
                        diamondsUsed = false;
                        reviveCountDown.counter = 12;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Charges diamondsCost gems and restores half health while the player is dead. The effect,
    /// price doubling and countdown reset happen on Update's next qualifying frame, when it sees
    /// diamondsUsed.
    /// </summary>
    public void ReviveDiamonts()
    {
        if (player.health <= 0)
        {
            if (globalControll)
            {
                // The run's gems pay the price; GameController copies them to GlobalControll on
                // its next tick.
                if (gameController.playerGems >= diamondsCost)
                {
                    gameController.playerGems -= diamondsCost;
                    this.diamondsUsed = true;
                    diamondsText.text = diamondsCost.ToString();
                    player.health = globalControll.playerStats.hlt / 2;
                    AudioSource.PlayClipAtPoint(healSound, Camera.main.transform.position, 0.4f);
                }
            }
            else
            {
                this.diamondsUsed = true;
                diamondsText.text = diamondsCost.ToString();
                player.health = globalControll.playerStats.hlt / 2;
                AudioSource.PlayClipAtPoint(healSound, Camera.main.transform.position, 0.4f);
            }
        }
    }

    /// <summary>
    /// Starts an ad revive only when the player is dead, an ad is ready and none was used this run.
    /// The countdown is disabled and set to 11 while the ad plays, and Update applies the revive
    /// after the ad closes.
    /// </summary>
    public void ReviveAds()
    {
        if (player.health <= 0 && Advertisement.IsReady() && !adsUsed)
        {
            reviveCountDown.enabled = false;
            adsRevive = true;
            adsUsed = true;
            adsImage.color = adsNotAvailableColor;
            Advertisement.Show();
            reviveCountDown.counter = 11;
        }
    }

    /// <summary>
    /// Ends the run without waiting for the countdown. It sets die and the same scene exit flag
    /// that Update sets, and Update then saves and changes scenes.
    /// </summary>
    public void Exit()
    {
        die = true;
        if (SceneManager.GetActiveScene().name == "Arena")
        {
            globalControll.exitDungeon = false;
            globalControll.exitArena = true;
            globalControll.exitCowLevel = false;
        }
        else if (SceneManager.GetActiveScene().name == "Dungeon")
        {
            globalControll.exitArena = false;
            globalControll.exitDungeon = true;
            globalControll.exitCowLevel = false;
        }
        else if (SceneManager.GetActiveScene().name == "CowLevel")
        {
            globalControll.exitArena = false;
            globalControll.exitDungeon = false;
            globalControll.exitCowLevel = true;
        }
    }
}
