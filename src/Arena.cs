/*
 * Runs arena waves in a loop: show the wave number, spawn enemies at random spawn points, wait
 * until every spawned enemy is gone, then count down a skippable break before the next wave.
 * Update drives this from two clocks: levelStart, the time since load, and timer, which restarts
 * at each phase change. The spawnEnemys and showWaveText flags select the phase, and SkipTime ends
 * a break by zeroing countDown.
 */
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine;

public class Arena : MonoBehaviour
{
    /// <summary>
    /// Starts true, so the cleared-arena check below waits until the first wave has spawned.
    /// </summary>
    public bool spawnEnemys = true;
    public GameObject[] SpawnPoints;
    public PoolObject[] puffParticle;

    public GameObject[] enemyPrefabs;
    public int waveCounter = 1;

    public Player player;
    public Animator textAnimator;
    public Text waveText;
    public Text countdownText;
    public bool showWaveText = true;

    private SelectLanguage languageManager;

    public GameObject skipButton;
    public float countDown;

    /// <summary>
    /// One slot per spawn point index, eight in all; destroyed enemies test as false, which is how
    /// a cleared wave is detected.
    /// </summary>
    public GameObject[] enemys;
    public Message message;
    private float levelStart;
    public float timer;
    private LootWindow lootWindow;

    // Start is called before the first frame update
    void Start()
    {
       
        enemys = new GameObject[8];

        if (!lootWindow && GameObject.FindGameObjectWithTag("LootWindow"))
        {
            lootWindow = GameObject.FindGameObjectWithTag("LootWindow").GetComponent<LootWindow>();
        }

        if (!languageManager && GameObject.FindGameObjectWithTag("Language"))
        {
            languageManager = GameObject.FindGameObjectWithTag("Language").GetComponent<SelectLanguage>();
        }

        if (skipButton.activeSelf)
            skipButton.SetActive(false);

        countdownText.text = string.Empty;
    }

    /// <summary>
    /// 0 while waiting to show the wave label, 1 while it is on screen.
    /// </summary>
    private int textStep = 0;

    // Update is called once per frame
    void Update()
    {
        levelStart += Time.deltaTime;

        // timer runs only after 2 s. With countDown at zero or less at start, the label shows near
        // 3 s, hides near 3.5 s and enemies spawn near 7.5 s.
        if(levelStart > 2f)
        {
            timer += Time.deltaTime;
        }
       

        if(levelStart > 4f && spawnEnemys == false)
        {
            if(!enemys[0] && !enemys[1] && !enemys[2] && !enemys[3] && !enemys[4] && !enemys[5] && !enemys[6] && !enemys[7])
            {
                if(countDown > 0)
                {
                    if (!skipButton.activeSelf)
                        skipButton.SetActive(true);

                    // The break pauses while the player is dead, a message is showing or the loot
                    // window is open; lootWindow must have been found in Start.
                    if (player.health > 0 && !message.show && !lootWindow.isOpen)
                        countDown -= Time.deltaTime;

                    countdownText.text = countDown.ToString("F2");
                }

                if (countDown <= 0)
                {
                    if (skipButton.activeSelf)
                        skipButton.SetActive(false);

                    spawnEnemys = true;
                    // Resetting timer makes the next label appear 1 s later and the enemies 4.5 s
                    // after that.
                    timer = 0;
                    waveCounter++;
                    showWaveText = true;
                    countdownText.text = string.Empty;
                }
            }
        }


        if (showWaveText)
        {
            if (textStep == 0)
            {
                if(timer > 1f)
                {
                    if (languageManager)
                        waveText.text = languageManager.GetText(185) + " " + waveCounter.ToString();
                    else
                        waveText.text =  "WELLE " + waveCounter.ToString();

                    textAnimator.SetBool("show", true);
                    textStep++;
                    timer = 0f;
                }
            }

            else if(textStep == 1)
            {
                if(timer > 0.5f)
                {
                    textAnimator.SetBool("show", false);
                    showWaveText = false;
                    textStep = 0;
                    timer = 0f;
                }
            }
        }
        else
        {
            if (countDown <= 0 && timer > 4f && spawnEnemys == true)
            {
                for (int i = 0; i < SpawnPoints.Length; i++)
                {
                    // Random.Range(0, 2) yields 0 or 1, so each point spawns with half chance. A
                    // wave may spawn none, which starts the break at once. puffParticle and enemys
                    // need at least SpawnPoints.Length entries.
                    int rand = Random.Range(0, 2);

                    if (rand == 1)
                    {
                        puffParticle[i].SetObject(SpawnPoints[i].transform.position);

                        // Before wave 11 only the first three prefabs are drawn.
                        if (waveCounter < 11)
                            enemys[i] = Instantiate(enemyPrefabs[Random.Range(0, 3)], SpawnPoints[i].transform.position, Quaternion.identity);
                        else
                            enemys[i] = Instantiate(enemyPrefabs[Random.Range(0, enemyPrefabs.Length)], SpawnPoints[i].transform.position, Quaternion.identity);
                    }
                        
                }

                spawnEnemys = false;
                countDown = 10.01f;
            }
        }
    }

    public void SkipTime()
    {
        countDown = 0;
    }
}
