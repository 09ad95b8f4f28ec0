/*
 * Runs a scripted boss encounter as a frame-driven state machine. Entering this object's trigger
 * locks the player and starts a chain of timed steps. These steps shake the cameras, hand
 * rendering from mainCam to secCam for panned cutscenes, spawn two waves of three enemies that
 * slide into columns, and let the player click a door that a follower object then flies over and
 * blasts open. Update runs at most one branch per frame, chosen by state; each branch waits on the
 * shared timer, then assigns the next state and usually zeroes timer. Once both doors are open and
 * all four chain enemies are at zero health, the sequence ends by writing a marker file and
 * raising exit flags. OnTriggerEnter2D starts the sequence from none and resumes it from state_31,
 * the only step with no timed way out.
 */
using System.IO;
using UnityEngine;

/// <summary>
/// Update dereferences most public references below without checks, so they must be assigned in the
/// Inspector. OnTriggerEnter2D only receives contacts if this GameObject takes part in a 2D trigger
/// contact.
/// </summary>
public class FirstBossLockDoors : MonoBehaviour {
    /// <summary>
    /// Its follow flag is turned off while the follower flies to a door and turned back on in
    /// state_21 and state_40.
    /// </summary>
    public FollowPlayer fairyFollow;
    /// <summary>
    /// Only the health of the four chain enemies is read. state_23 waits for one chain on the
    /// chosen side to reach zero, state_24 for both chains on a side, and state_42 for all four.
    /// </summary>
    public Enemy leftChainTop;
    public Enemy leftChainBottom;
    public Enemy rightChainTop;
    public Enemy rightChainBottom;
    public GameObject fallingRocksBoss;
    /// <summary>
    /// Left and right stay disabled from Start until their door is blown open in state_18 or
    /// state_37. Bottom is switched off in state_1 and not switched on again in this class.
    /// </summary>
    public BoxCollider2D leftRoomBoxCollider2D;
    public BoxCollider2D rightRoomBoxCollider2D;
    public BoxCollider2D bottomRoomBoxCollider2D;
    /// <summary>
    /// Found by tag in Start when not already set. It is only used in state_51, to flag the dungeon
    /// exit.
    /// </summary>
    GlobalControll globalControll;
    public DoorChecker doorCheckerDown;
    SelectLanguage languageManager;
    public BoxCollider2D playerCollider;
    public BoxCollider2D fatBossRoomCollider;
    /// <summary>
    /// Disabled when the door prompt appears (state_15_1) and again when a door is chosen
    /// (state_16).
    /// </summary>
    public BoxCollider2D camCollider;
    public GameObject interfaceGo;
    public Canvas interFacceCanvas;
    /// <summary>
    /// Their mouseOver flags decide which door a click selects in state_16.
    /// </summary>
    public BlockedDoorArrowChecker leftChecker;
    public BlockedDoorArrowChecker rightChecker;
    public GameObject leftExplosion;
    public GameObject rightExplosion;
    public GameObject leftRocks;
    public GameObject rightRocks;
    /// <summary>
    /// At most one of these is true after state_16. state_35 and state_46 swap them once the camera
    /// returns, so the steps from state_36 to state_40 act on the door not yet opened.
    /// </summary>
    public bool leftDoorSelected, rightDoorSelected;
    public Player player;
    public Message message;
    public GameController gameController;
    /// <summary>
    /// Each step writes to the shake of the camera that is rendering at that moment: shake while
    /// mainCam is active, secCamShake while secCam is. state_3, which sets both, is the one
    /// exception.
    /// </summary>
    public CameraShake shake, secCamShake;

    /// <summary>
    /// Seconds since the last reset. It advances only while no message and no dialog is shown.
    /// Steps compare against it and set it back to 0 when they move on, though a few (state_15,
    /// state_19, state_24_1) move on without a reset.
    /// </summary>
    public float timer;

    /// <summary>
    /// Stays none until the player enters the trigger. After that, only explicit assignments in
    /// Update and OnTriggerEnter2D move it.
    /// </summary>
    public STATE state;
    /// <summary>
    /// Members are declared out of numeric order; for example state_7 comes before state_6 and
    /// state_10 comes last. Flow uses names only. Unity serializes enum fields by their integer
    /// value, though, so inserting or reordering members changes which step a saved scene or prefab
    /// holds.
    /// </summary>
    public enum STATE
    {
        none, state_1, state_2, state_3, state_4, state_5, state_7, state_6, state_8, state_9,
        state_11, state_12, state_13, state_14, state_15, state_16, state_17, state_18, state_19,
        state_20, state_21, state_22, state_13_1, state_23, state_24, state_25, state_26, state_27
 , state_28, state_29, state_24_1, state_30, state_31, state_32, state_33, state_34, state_35, state_36, state_37, state_38, state_39, state_40,
        state_41, state_42, state_15_1, state_24_2, state_43, state_44, state_45, state_46, state_47, state_50, state_48, state_49, state_51,
        state_11_1, state_10
    }
    /// <summary>
    /// Indexed from 0 to 4 by the steps below. The array needs at least five entries, or reaching
    /// state_45 throws.
    /// </summary>
    public AudioClip[] clips;
    /// <summary>
    /// Faded out from state_3 onward and then destroyed as a component in state_6. The if (theme)
    /// tests in state_5 and state_6 use Unity's destroyed-object check.
    /// </summary>
    public AudioSource theme;
    public BoxCollider2D doorCheckerCollider;
    public GameObject rocks;
    public Camera mainCam, secCam;
    /// <summary>
    /// Scratch vector for restoring the secondary camera's depth. Assigning a Vector2 to a
    /// transform position sets z to 0, so after each 2D lerp the camera's z is written back to
    /// -9.999849.
    /// </summary>
    Vector3 secCamPos;
    public GameObject secCamGO;
    public GameObject lights;
    public GameObject backGroundGO;

    public GameObject fatBossGO;
    public GameObject nameTextGO;
    public MoveCamera moveCamera;
    public GameObject doorArrows;
    public GameObject knightGO;
    public Animator bossAnimator;
    /// <summary>
    /// Guards the one-time sound and animator bools at the start of each spawn wave. state_27
    /// clears it, so state_28 fires them again.
    /// </summary>
    bool bossAnimSet;
    public GameObject schlund;
    public GameObject[] enemyPrefabs;
    /// <summary>
    /// Accumulates only while a wave has fewer than three enemies and is zeroed after each spawn.
    /// Each enemy therefore appears just over 0.7 s after the previous one: about 0.7 s, 1.4 s and
    /// 2.1 s into the wave.
    /// </summary>
    float enemySpawnTimer;
    /// <summary>
    /// Number of enemies spawned in the current wave, from 0 to 3. It is reset to 0 in state_14 and
    /// state_34, after the wave is gone, so the next wave can spawn.
    /// </summary>
    public int enemyCounter;
    /// <summary>
    /// Only element 0 of each array is read, as the resting spot for the enemy of the same number.
    /// </summary>
    public GameObject[] enemyColumn_1, enemyColumn_2, enemyColumn_3;
    /// <summary>
    /// The current wave. Unity's bool test on a destroyed GameObject is false, so the steps detect
    /// a cleared wave when all three test false.
    /// </summary>
    GameObject enemy_1, enemy_2, enemy_3;

    /// <summary>
    /// Its world position is the target of the fight-view pans. state_42 moves the marker itself up
    /// to y 6.6 before the last pan.
    /// </summary>
    public GameObject camFightPos;
    /// <summary>
    /// Enabled in state_5 and parented to secCamGO so it travels with the secondary camera. It is
    /// faded out in state_43.
    /// </summary>
    public AudioSource fatBossTheme;
    public GameObject fairyGO;
   public Animator fairyAnimator;
    Vector3 fairyPos;
    /// <summary>
    /// Captured once in Start. The follower returns here after each door blast.
    /// </summary>
    private Vector3 fairyStartPos;
    /// <summary>
    /// Cached in Start and used only in state_50 to build the marker file's path.
    /// </summary>
    string persistentDataPath;

    /// <summary>
    /// Caches the start values, closes both side rooms, and fills in the two tag-found references.
    /// No step has run yet, because state starts as none.
    /// </summary>
    void Start()
    {
        persistentDataPath = Application.persistentDataPath;
        timer = 0;
        fairyStartPos = fairyGO.transform.position;

        leftRoomBoxCollider2D.enabled = false;
        rightRoomBoxCollider2D.enabled = false;
        // Each tag lookup runs only when the field is unset, and it searches twice: once to test
        // and once to read. If nothing carries the tag, the field stays null, and every message
        // step skips setMessage.
        if (!languageManager && GameObject.FindGameObjectWithTag("Language"))
        {
            languageManager = GameObject.FindGameObjectWithTag("Language").GetComponent<SelectLanguage>();
        }
        if (!globalControll && GameObject.FindGameObjectWithTag("GlobalControll"))
        {
            globalControll = GameObject.FindGameObjectWithTag("GlobalControll").GetComponent<GlobalControll>();
        }
    }

    // Update is called once per frame
    void Update() {
        // Freezing the timer while any message is up means a wait such as timer > 1 counts only
        // time the player can act or watch. Reading time does not count.
        if (!message.show && !message.isDialog)
        {
            timer += Time.deltaTime;
        }
        // While a dialog is open the timer is frozen, so a step that waits on it would never pass.
        // A close request forces timer to 99, and this happens before the state branch in the same
        // frame, so that step's test passes at once. The flag is cleared so the request is used
        // only once.
        if (message.show && message.isDialog && state != STATE.none && message.closeMsg)
        {
            timer = 99;
            message.closeMsg = false;
        }
        // The player is held locked every frame of this step. The inner test decides, so the step
        // passes once timer exceeds 1 s.
        if (state == STATE.state_1)
        {
            gameController.lockPlayer = true;

            bottomRoomBoxCollider2D.enabled = false;
            if (timer > .1f)
            {
                if (timer > 1)
                {
                    shake.shake = 3.8f;
                    // Camera.main returns the first enabled camera tagged MainCamera. One-shot
                    // sounds therefore play at whichever camera the current step has enabled and
                    // tagged.
                    AudioSource.PlayClipAtPoint(clips[0], Camera.main.transform.position);
                    timer = 0;
                    state = STATE.state_2;
                }
            }
        }
        else if (state == STATE.state_2)
        {
            // A silent five-second pause before the first message.
            if (timer > 5)
            {
                timer = 0;
                state = STATE.state_3;
            }
        }
        else if (state == STATE.state_3)
        {
            // On the first frame after state_2 resets it the timer holds only that frame's time
            // (the top of Update has added it), so this message is set once. Later frames hold
            // the timer at .1 while the message shows, so the check does not repeat it.
            if (timer <= Time.deltaTime && !message.show)
            {
                if (languageManager)
                {
                    message.setMessage(languageManager.GetText(219), false, false);
                }
            }
            // At 0.1 per second, a theme at full volume (1.0) reaches 0 after ten seconds. The
            // fade keeps running while the message is up, and state_6 finishes it.
            if (theme.volume > 0)
            {
                theme.volume -= .1f * Time.deltaTime;
            }
            if (message.show)
            {
                timer = .1f;
            }
            // Runs only after the message is closed. The timer was held at .1 while the message
            // showed, so this fires about 0.9 s later.
            if (timer > 1 && !message.show)
            {
                if (!rocks.activeSelf)
                {
                    rocks.SetActive(true);
                }
                doorCheckerCollider.enabled = false;
                shake.shake = 2;
                secCamShake.shake = 2;
                timer = 0;
              
                AudioSource.PlayClipAtPoint(clips[0], Camera.main.transform.position);
                // First camera swap. Only secCam renders from here, and the interface and canvas
                // follow it. Lights and background are parented to secCamGO so they move with the
                // panning camera. mainCam keeps its tag here.
                mainCam.enabled = false;
                secCam.enabled = true;
                interfaceGo.gameObject.transform.SetParent(secCam.transform);
                interFacceCanvas.worldCamera = secCam;
                secCam.tag = "MainCamera";
                lights.transform.SetParent(secCamGO.transform);
                backGroundGO.transform.SetParent(secCamGO.transform);
          
                doorCheckerDown.doorExists = false;
                state = STATE.state_4;
            }
        }

        else if (state == STATE.state_4)
        {
            // Three seconds after the rocks fall, a second message appears. Its closing gates the
            // pan in state_5.
            if (timer > 3)
            {
                if (languageManager)
                {
                    message.setMessage(languageManager.GetText(220), false, false);
                }
                state = STATE.state_5;
                timer = 0;
            }
        }
        else if (state == STATE.state_5)
        {
            // Lerp with factor 2 * deltaTime moves a fixed share of the remaining distance each
            // frame, about 3.3 % at 60 fps. The pan slows as it nears and is ended by the 0.05
            // arrival test rather than by reaching the target exactly.
            if (timer > 1 && !message.show)
            {
                if (Vector2.Distance(secCamGO.transform.localPosition, fatBossGO.transform.localPosition) > .01f)
                {
                    secCamGO.transform.localPosition = Vector2.Lerp(secCamGO.transform.localPosition, fatBossGO.transform.localPosition, 2 * Time.deltaTime);
                }
                if (Vector2.Distance(secCamGO.transform.localPosition, fatBossGO.transform.localPosition) < .05f)
                {
                    secCamShake.shake = 2;
                    if (!nameTextGO.activeSelf)
                    {
                        nameTextGO.SetActive(true);
                    }
                    bossAnimator.SetBool("Growl", true);
                    state = STATE.state_6;
                    timer = 0;
                    // The boss theme is set up once. If theme still exists it is disabled at the
                    // same moment, so the two tracks never play together.
                    if (!fatBossTheme.enabled)
                    {
                        fatBossTheme.transform.position = secCamGO.transform.position;
                        fatBossTheme.transform.SetParent(secCamGO.transform);
                        fatBossTheme.enabled = true;
                        if (theme)
                        {
                            theme.enabled = false;
                        }
                    }
                }
            }
            // This depth restore runs every frame of state_5, including frames before the pan
            // starts.
            secCamPos = secCam.transform.localPosition;
            secCamPos.z = -9.999849f;
            secCam.transform.localPosition = secCamPos;
        }
        else if (state == STATE.state_6)
        {
            // Destroy removes the AudioSource component at the end of the frame. From then on the
            // if (theme) test is false, so the fade stops trying.
            if (theme)
            {
                if (theme.volume > .01f)
                {
                    theme.volume -= .1f * Time.deltaTime;
                }
                else
                {
                    Destroy(theme);
                }
            }
            // Written every frame of this step. state_8 later writes 1.8 to the same field.
            player.camOrthoStartSize = 2.12f;
            bossAnimator.SetBool("Growl", false);
            if (lights.transform.localScale.x < 2.5f)
            {
                // Eases the light scale toward 2.5 at factor 3 * deltaTime. No snap is applied, so
                // it only gets close to 2.5.
                lights.transform.localScale = Vector2.Lerp(lights.transform.localScale, new Vector2(2.5f, 2.5f), 3 * Time.deltaTime);
            }
            if (timer > 3 && nameTextGO.activeSelf)
            {
                nameTextGO.SetActive(false);
            }
            // Three seconds after the growl, the name text hides and the camera pans to the fight
            // view. It reaches the view when within 0.05.
            if (timer > 3)
            {
                if (Vector2.Distance(camFightPos.transform.position, secCamGO.transform.localPosition) > .01f)
                {
                    secCamGO.transform.localPosition = Vector2.Lerp(secCamGO.transform.localPosition, camFightPos.transform.position, 2 * Time.deltaTime);
                }
                if (Vector2.Distance(camFightPos.transform.position, secCamGO.transform.localPosition) < .05f)
                {
                    timer = 0;
                    moveCamera.position.x = 0;
                    state = STATE.state_7;
                }
                secCamPos = secCam.transform.localPosition;
                secCamPos.z = -9.999849f;
                secCam.transform.localPosition = secCamPos;
            }
        }


        else if (state == STATE.state_7)
        {
            // The first wave starts one second after the pan ends. The sound and the poop and
            // exhausted bools are set once, guarded by bossAnimSet.
            if (timer > 1)
            {

                if (!bossAnimSet)
                {
                    AudioSource.PlayClipAtPoint(clips[1], Camera.main.transform.position);
                    bossAnimator.SetBool("poop", true);
                    bossAnimator.SetBool("exhausted", true);
                    bossAnimSet = true;
                }

                // Spawns one enemy per 0.7 s until three exist. Each starts at zero scale at the
                // schlund position and grows while it slides to its column.
                if (enemyCounter < 3)
                {
                    enemySpawnTimer += Time.deltaTime;
                    if (enemySpawnTimer > .7f)
                    {
                        if (enemyCounter == 0)
                        {
                            enemyCounter++;

                            // Random.Range with int arguments excludes the upper bound, so any
                            // prefab index can be picked. enemyPrefabs needs at least one entry.
                            enemy_1 = Instantiate(enemyPrefabs[Random.Range(0, enemyPrefabs.Length)], schlund.transform.position, Quaternion.identity);
                            enemy_1.transform.localScale = new Vector3(0, 0, 0);
                            enemySpawnTimer = 0;
                        secCamShake.shake = .5f;

                        }
                        else if (enemyCounter == 1)
                        {
                            enemyCounter++;

                            enemy_2 = Instantiate(enemyPrefabs[Random.Range(0, enemyPrefabs.Length)], schlund.transform.position, Quaternion.identity);
                            enemy_2.transform.localScale = new Vector3(0, 0, 0);
                            enemySpawnTimer = 0;
                        secCamShake.shake = .5f;

                        }
                        else if (enemyCounter == 2)
                        {
                            enemyCounter++;

                            enemy_3 = Instantiate(enemyPrefabs[Random.Range(0, enemyPrefabs.Length)], schlund.transform.position, Quaternion.identity);
                            enemy_3.transform.localScale = new Vector3(0, 0, 0);
                            enemySpawnTimer = 0;
                        secCamShake.shake = .5f;

                        }


                    }
                }
            }
            // The poop bool is held on for the first three seconds of the step.
            if (timer > 3)
            {
                bossAnimator.SetBool("poop", false);
            }
            if (enemy_1)
            {
                if (enemy_1.transform.localScale.x < 1)
                {
                    enemy_1.transform.localScale = Vector3.Lerp(enemy_1.transform.localScale, new Vector3(1, 1, 1), 1.8f * Time.deltaTime);
                }
                // Assigning the Vector2 lerp result sets z to 0. Once within 0.01, the snap writes
                // the column's full position, and only after that can the equality test below
                // pass.
                if (Vector2.Distance(enemy_1.transform.position, enemyColumn_1[0].transform.position) > .01f)
                {
                    enemy_1.transform.position = Vector2.Lerp(enemy_1.transform.position, enemyColumn_1[0].transform.position, 1.8f * Time.deltaTime);
                }
                else
                {
                    enemy_1.transform.position = enemyColumn_1[0].transform.position;
                }
            }
            if (enemy_2)
            {
                if (enemy_2.transform.localScale.x < 1)
                {
                    enemy_2.transform.localScale = Vector3.Lerp(enemy_2.transform.localScale, new Vector3(1, 1, 1), 1.8f * Time.deltaTime);
                }
                if (Vector2.Distance(enemy_2.transform.position, enemyColumn_2[0].transform.position) > .01f)
                {
                    enemy_2.transform.position = Vector2.Lerp(enemy_2.transform.position, enemyColumn_2[0].transform.position, 1.8f * Time.deltaTime);
                }
                else
                {
                    enemy_2.transform.position = enemyColumn_2[0].transform.position;
                }
            }
            if (enemy_3)
            {
                if (enemy_3.transform.localScale.x < 1)
                {
                    enemy_3.transform.localScale = Vector3.Lerp(enemy_3.transform.localScale, new Vector3(1, 1, 1), 1.8f * Time.deltaTime);
                }
                if (Vector2.Distance(enemy_3.transform.position, enemyColumn_3[0].transform.position) > .01f)
                {
                    enemy_3.transform.position = Vector2.Lerp(enemy_3.transform.position, enemyColumn_3[0].transform.position, 1.8f * Time.deltaTime);
                }
                else
                {
                    enemy_3.transform.position = enemyColumn_3[0].transform.position;
                }
            }
            // The step ends once all three enemies exist and sit exactly on their columns. Unity's
            // Vector3 == allows a tiny tolerance, which the snaps satisfy.
            if (enemy_1 && enemy_2 && enemy_3)
            {
                if (enemy_1.transform.position == enemyColumn_1[0].transform.position && enemy_2.transform.position == enemyColumn_2[0].transform.position && enemy_3.transform.position == enemyColumn_3[0].transform.position)
                {
                    state = STATE.state_8;
                    timer = 0;
                }
            }
        }
        else if (state == STATE.state_8)
        {
            // The follower appears two seconds into this step, while the camera pans back toward
            // mainCam's position.
            if (timer > 2 && !fairyGO.activeSelf)
            {
                fairyGO.SetActive(true);
            }
            if (timer > 1)
            {
                player.camOrthoStartSize = 1.8f;
                if (Vector2.Distance(mainCam.transform.position, secCamGO.transform.localPosition) > .01f)
                {
                    secCamGO.transform.localPosition = Vector2.Lerp(secCamGO.transform.localPosition, mainCam.transform.position, 2 * Time.deltaTime);
                }
                if (Vector2.Distance(mainCam.transform.position, secCamGO.transform.localPosition) < .05f)
                {
                    timer = 0;
                    state = STATE.state_9;
                }
                secCamPos = secCam.transform.localPosition;
                secCamPos.z = -9.999849f;
                secCam.transform.localPosition = secCamPos;
            }
        }
        else if (state == STATE.state_9)
        {
            // From here through state_11, one message follows another at one-second gaps, each
            // with clip 2. A dialog freezes the timer, so each of these steps passes only after
            // the close request in Update forces timer to 99.
            if (timer > 1)
            {
                AudioSource.PlayClipAtPoint(clips[2], Camera.main.transform.position);
                if (languageManager)
                {
                    message.setMessage(languageManager.GetText(221), false, true);
                }

                timer = 0;
                state = STATE.state_10;
            }
        }
        else if(state == STATE.state_10)
        {
            if (timer > 1)
            {
                AudioSource.PlayClipAtPoint(clips[2], Camera.main.transform.position);
                if (languageManager)
                {
                    message.setMessage(languageManager.GetText(222), false, true);
                }
            
                timer = 0;
                state = STATE.state_11;
            }
        }
        else if (state == STATE.state_11)
        {
            if (timer > 1)
            {
                AudioSource.PlayClipAtPoint(clips[2], Camera.main.transform.position);
                if (languageManager)
                {
                    message.setMessage(languageManager.GetText(223), false, false);
                }
                state = STATE.state_12;
                timer = 0;
            }
        }
        else if (state == STATE.state_12)
        {
            // Pans back to the fight view and widens secCam toward 2.3. Mathf.Lerp never quite
            // reaches 2.3, so the < 2.3 test keeps easing every frame of the step.
            if(timer > 1)
            {
                if (Vector2.Distance(camFightPos.transform.position, secCamGO.transform.localPosition) > .01f)
                {
                    secCamGO.transform.localPosition = Vector2.Lerp(secCamGO.transform.localPosition, camFightPos.transform.position, 2 * Time.deltaTime);
                }
                else
                {
                    // Within 0.01 also means within 0.05, so on that frame the arrival block below
                    // runs too, and the timer reset and unlock always happen.
                    state = STATE.state_13;
                }
                if (Vector2.Distance(camFightPos.transform.position, secCamGO.transform.localPosition) < .05f)
                {
                    
                    state = STATE.state_13;
                    timer = 0;
                    moveCamera.position.x = 0;
                    moveCamera.position.y = 4.5f;
                    // The player fights the first wave with secCam still rendering. mainCam takes
                    // over again only in state_13_1.
                    gameController.lockPlayer = false;
                }
                if (secCam.orthographicSize < 2.3f)
                {
                    secCam.orthographicSize = Mathf.Lerp(secCam.orthographicSize, 2.3f, 1 * Time.deltaTime);
                }
                secCamPos = secCam.transform.localPosition;
                secCamPos.z = -9.999849f;
                secCam.transform.localPosition = secCamPos;
            }
        }
        else if (state == STATE.state_13)
        {
            // While any enemy is alive, the camera and the player's start position are re-pinned
            // every frame. When all three are destroyed, both get new values and the camera heads
            // back.
            moveCamera.position.y = 4.5f;
            player.startPos.y = .45f;
            player.startPos.x = 0;
            if (!enemy_1&&!enemy_2 && !enemy_3)
            {

                moveCamera.position = new Vector3(0, 4.2f, -10);
                player.startPos.y = 0;
                player.startPos.x = 0;

                state = STATE.state_13_1;
            }
            
        }
        else if (state == STATE.state_14)
        {
            // Lights shrink back to 1.6 now that mainCam renders again. enemyCounter resets so
            // state_28 can spawn a full wave.
            if (lights.transform.localScale.x > 1.6f)
            {
                lights.transform.localScale = Vector2.Lerp(lights.transform.localScale, new Vector2(1.6f, 1.6f), 3 * Time.deltaTime);
            }
            if (!enemy_1 && !enemy_2 && !enemy_3)
            {

                    enemyCounter = 0;
                
                if (timer > .1f)
                {
                    AudioSource.PlayClipAtPoint(clips[2], Camera.main.transform.position);
                    if (languageManager)
                    {
                        message.setMessage(languageManager.GetText(224), false, false);
                    }
                   
                    state = STATE.state_15;
                    timer = 0;
                }
            }
        }

        else if (state == STATE.state_15)
        {
            // The timer is not reset when entering state_15_1, so its one-second and two-second
            // waits count from the reset made when state_14 ended.
            if (lights.transform.localScale.x > 1.6f)
            {
                lights.transform.localScale = Vector2.Lerp(lights.transform.localScale, new Vector2(1.6f, 1.6f), 3 * Time.deltaTime);
            }
            if (lights.transform.localScale.x < 1.61f)
            {
                state = STATE.state_15_1;
            }

        }

        else if (state == STATE.state_15_1)
        {
            if (lights.transform.localScale.x > 1.6f)
            {
                lights.transform.localScale = Vector2.Lerp(lights.transform.localScale, new Vector2(1.6f, 1.6f), 3 * Time.deltaTime);
            }
            if (timer > 1)
            {
                if (!doorArrows.activeSelf)
                {
                    doorArrows.SetActive(true);
                }
            }
            if (timer > 2)
            {
                AudioSource.PlayClipAtPoint(clips[2], Camera.main.transform.position);
                if (languageManager)
                {
                    message.setMessage(languageManager.GetText(225), false, false);
                }  
                timer = 0;
                camCollider.enabled = false;
                state = STATE.state_16;
            }
        }
        else if (state == STATE.state_13_1)
        {
            // Return pan. Once position and size both match mainCam exactly, rendering goes back
            // to mainCam. The snaps within 0.01 make those exact equality tests reachable.
            if (timer > 1 && !message.show)
            {
                if (Vector2.Distance(secCamGO.transform.localPosition, mainCam.transform.localPosition) > .01f)
                {
                    secCamGO.transform.localPosition = Vector2.Lerp(secCamGO.transform.localPosition, mainCam.transform.localPosition, 2 * Time.deltaTime);
                }
                if (Vector2.Distance(secCamGO.transform.localPosition, mainCam.transform.localPosition) < .01f)
                {
                    secCamGO.transform.position = mainCam.transform.position;
                }
                if (secCam.orthographicSize > 2)
                {
                    // The target 2.00003 lies just above 2.
                    secCam.orthographicSize = Mathf.Lerp(secCam.orthographicSize, 2.00003f, 1 * Time.deltaTime);
                }
                if (mainCam.orthographicSize - secCam.orthographicSize < .01f)
                {
                    secCam.orthographicSize = mainCam.orthographicSize;
                }
                if (secCam.transform.position == mainCam.transform.position && secCam.orthographicSize == mainCam.orthographicSize)
                {
                    mainCam.enabled = true;
                    secCam.enabled = false;
                    interFacceCanvas.worldCamera = mainCam;
                    interfaceGo.transform.SetParent(mainCam.transform);
                    mainCam.tag = "MainCamera";
                    timer = 0;
                    // The player stays locked through the door prompt and the blast. state_21
                    // unlocks them.
                    gameController.lockPlayer = true;
                    state = STATE.state_14;              
                }
            }
            secCamPos = secCam.transform.localPosition;
            secCamPos.z = -9.999849f;
            secCam.transform.localPosition = secCamPos;
        }


        else if (state == STATE.state_16)
        {
            // While no door is chosen, the timer is zeroed every frame. The 0.1 s wait below
            // therefore starts only after a click, made while no message shows, on a checker whose
            // mouseOver is set. If both report mouseOver, the left door wins.
            if (!leftDoorSelected && !rightDoorSelected)
            {
                if (Input.GetMouseButtonDown(0) && !message.show)
                {
                    if (leftChecker.mouseOver)
                    {
                        leftDoorSelected = true;
                        if (doorArrows.activeSelf)
                        {
                            doorArrows.SetActive(false);
                        }
                    }
                    else if(rightChecker.mouseOver)
                    {
                        rightDoorSelected = true;
                        if (doorArrows.activeSelf)
                        {
                            doorArrows.SetActive(false);
                        }
                    }
                }
                timer = 0;
            }
            if (timer > .1f)
            {
            
                AudioSource.PlayClipAtPoint(clips[2], Camera.main.transform.position);
                if (languageManager)
                {
                    message.setMessage(languageManager.GetText(226), false, false);
                }
                timer = 0;
                camCollider.enabled = false;
                state = STATE.state_17;

            }
        }
        else if (state == STATE.state_17)
        {
            // After one second, the follower stops following and eases toward the chosen door's
            // explosion object. Once within 0.05, the else branch snaps it there and the blast
            // step begins.
            if (timer > 1)
            {
                if (leftDoorSelected)
                {
                    if (Vector2.Distance(fairyGO.transform.position, leftExplosion.transform.position) > .05f)
                    {
                        fairyFollow.follow = false;
                        fairyGO.transform.position = Vector3.Lerp(fairyGO.transform.position, leftExplosion.transform.position, 2 * Time.deltaTime);
                    }
                    else if (Vector2.Distance(fairyGO.transform.position, leftExplosion.transform.position) < .06f)
                    {
                        fairyGO.transform.position = leftExplosion.transform.position;
                        state = STATE.state_18;
                        timer = 0;
                    }
                    // z is forced to -1 every frame, including after a snap that copied the
                    // target's own z.
                    fairyPos = fairyGO.transform.position;
                    fairyPos.z = -1;
                    fairyGO.transform.position = fairyPos;
                }
                else if (rightDoorSelected)
                {
                    if (Vector2.Distance(fairyGO.transform.position, rightExplosion.transform.position) > .05f)
                    {
                        fairyFollow.follow = false;
                        fairyGO.transform.position = Vector3.Lerp(fairyGO.transform.position, rightExplosion.transform.position, 2 * Time.deltaTime);
                    }
                    else if (Vector2.Distance(fairyGO.transform.position, rightExplosion.transform.position) < .06f)
                    {
                        fairyGO.transform.position = rightExplosion.transform.position;
                        state = STATE.state_18;
                        timer = 0;
                    }
                    fairyPos = fairyGO.transform.position;
                    fairyPos.z = -1;
                    fairyGO.transform.position = fairyPos;
                }
            }
        }

        else if (state == STATE.state_18)
        {
            // The explosion object is turned on at once. Half a second later the rocks vanish and
            // the side room's collider is enabled.
            if (leftDoorSelected)
            {
                if (!leftExplosion.activeSelf)
                {
                    leftExplosion.SetActive(true);
                }
                if (timer > .5f)
                {
                    if (leftRocks.activeSelf)
                    {
                        leftRocks.SetActive(false);
                    }
                    leftRoomBoxCollider2D.enabled=true;
                    state = STATE.state_19;
                    timer = 0;
                }
            }
            else if (rightDoorSelected)
            {
                if (!rightExplosion.activeSelf)
                {
                    rightExplosion.SetActive(true);
                }
                if (timer > .5f)
                {
                    if (rightRocks.activeSelf)
                    {
                        rightRocks.SetActive(false);
                    }
                    rightRoomBoxCollider2D.enabled = true;
                    state = STATE.state_19;
                    timer = 0;
                }
            }
        }
        else if (state == STATE.state_19)
        {
            // The timer is not reset here. state_20 does not read it and resets it itself on
            // arrival.
            if (timer > .3f)
            {
                shake.shake = 2.5f;
                state = STATE.state_20;
            }
        }
        else if (state == STATE.state_20)
        {
            // The follower eases back to where it stood in Start and snaps there once within 0.05.
            if (Vector2.Distance(fairyGO.transform.position, fairyStartPos) > .05f)
            {
                fairyGO.transform.position = Vector3.Lerp(fairyGO.transform.position, fairyStartPos, 2 * Time.deltaTime);
            }
            else if (Vector2.Distance(fairyGO.transform.position, fairyStartPos) < .06f)
            {
                fairyGO.transform.position = fairyStartPos;
                state = STATE.state_21;
                timer = 0;
            }
        }
        else if (state == STATE.state_21)
        {
            // Hands control back: the player is unlocked, the follower follows again, and lights
            // and background return to mainCam. This step does not reset the timer, and state_22
            // only resets it on exit.
            if (timer > .2f)
            {
                AudioSource.PlayClipAtPoint(clips[2], Camera.main.transform.position);
                if (languageManager)
                {
                    message.setMessage(languageManager.GetText(227), false, false);
                }
                fairyFollow.follow = true;
                gameController.lockPlayer = false;
                moveCamera.doorCheckers.transform.position = moveCamera.doorCheckerPos;
                lights.transform.SetParent(mainCam.transform);
                backGroundGO.transform.SetParent(mainCam.transform);
                state = STATE.state_22;
            }
        }
        else if (state == STATE.state_22)
        {
            // Rewritten every frame of this step.
            player.nearEnemy = false;
            if (lights.transform.localScale.x > 1.6f)
            {
                lights.transform.localScale = Vector2.Lerp(lights.transform.localScale, new Vector2(1.6f, 1.6f), 3 * Time.deltaTime);
            }
            if (lights.transform.localScale.x <= 1.61f)
            {
                // Once the lights are at 1.6, this takes three frames: the first writes
                // doorCheckerPos.y, the second moveButtonsPos.y, and the third sees both and moves
                // on. The exact float comparisons hold because the same literals were just stored.
                if (moveCamera.doorCheckerPos.y == -.21f)
                {
                    if (moveCamera.moveButtonsPos.y == -524)
                    {
                        moveCamera.room = MoveCamera.ROOMS.none;
                        state = STATE.state_23;
                        timer = 0;
                    }
                    else
                    {
                        moveCamera.moveButtonsPos.y = -524;
                    }
                }
                else
                {
                    moveCamera.doorCheckerPos.y = -.21f;
                }
            }
        }
        else if (state == STATE.state_23)
        {
            // One destroyed chain on the chosen side triggers the next message. The left side
            // waits 0.5 s and the right 1.5 s, both counted from the end of state_22.
            if (leftDoorSelected)
            {
                if (leftChainTop.health <= 0 || leftChainBottom.health <= 0)
                {
                    if (timer > .5f)
                    {
                        AudioSource.PlayClipAtPoint(clips[2], Camera.main.transform.position);
                        if (languageManager)
                        {
                            message.setMessage(languageManager.GetText(228), false, false);
                        }
                        state = STATE.state_24;
                    }
                }
            }
            else if (rightDoorSelected)
            {
                if (rightChainTop.health <= 0 || rightChainBottom.health <= 0)
                {
                    if (timer > 1.5f)
                    {
                        AudioSource.PlayClipAtPoint(clips[2], Camera.main.transform.position);
                        if (languageManager)
                        {
                            message.setMessage(languageManager.GetText(228), false, false);
                        }
                        state = STATE.state_24;
                    }
                }
            }
        }
        else if (state == STATE.state_24)
        {
            if (leftDoorSelected || rightDoorSelected)
            {
                // && binds tighter than ||, so this reads (left top and left bottom dead) or
                // (right top and right bottom dead). Either side fully broken passes.
                if (leftChainTop.health <= 0 && leftChainBottom.health <= 0 || rightChainTop.health <= 0 && rightChainBottom.health <= 0)
                {
                    // secCam is first placed exactly on mainCam with the same size, so switching
                    // rendering to it shows no jump. It is then panned from there.
                    secCam.transform.position = mainCam.transform.position;
                    secCam.orthographicSize = mainCam.orthographicSize;
                    secCamShake.SetPos();
                    interfaceGo.gameObject.transform.SetParent(secCam.transform);
                    interFacceCanvas.worldCamera = secCam;
                    mainCam.enabled = false;
                    mainCam.tag = "Untagged";
                    secCam.enabled = true;
                    secCam.tag = "MainCamera";
                    backGroundGO.transform.SetParent(secCamGO.transform);
                    lights.transform.SetParent(secCamGO.transform);
                    timer = 0;
                    gameController.lockPlayer = true;
                    secCamShake.shake = 2.8f;
                    AudioSource.PlayClipAtPoint(clips[0], Camera.main.transform.position);
                    state = STATE.state_24_1;
                }
            }
        }
        else if (state == STATE.state_24_1)
        {
            // The timer keeps running into state_24_2, whose 0.5 s test therefore comes about 0.4
            // s after this step ends.
            if (timer > .1f)
            {
                state = STATE.state_24_2;
            }
        }
        else if (state == STATE.state_24_2)
        {
            if (timer > .5f)
            {
                if (leftDoorSelected || rightDoorSelected)
                {
                    // The chain test is repeated every frame of the pan, so the pan proceeds only
                    // while a side is still fully broken.
                    if (leftChainTop.health <= 0 && leftChainBottom.health <= 0 || rightChainTop.health <= 0 && rightChainBottom.health <= 0)
                    {
                        if (Vector2.Distance(secCamGO.transform.position, camFightPos.transform.position) > .01f)
                        {
                            // This pan works in world positions at factor 3 and snaps within 0.01.
                            // The depth restore below writes secCamGO's world z.
                            secCamGO.transform.position = Vector3.Lerp(secCamGO.transform.position, camFightPos.transform.position, 3 * Time.deltaTime);
                        }
                        else if (Vector2.Distance(secCamGO.transform.position, camFightPos.transform.position) <= .01f)
                        {
                            secCamGO.transform.position = camFightPos.transform.position;
                            print(secCamGO.transform.position);
                            timer = 0;
                            state = STATE.state_25;
                        }

                        secCamPos = secCamGO.transform.position;
                        secCamPos.z = -9.999849f;
                        secCamGO.transform.position = secCamPos;
                    }
                }
            }
        }
        else if (state == STATE.state_25)
        {
            if (timer > .1f)
            {
                bossAnimator.SetBool("exhausted", false);
                bossAnimator.SetBool("Growl", true);
                timer = 0;
                state = STATE.state_26;
            }
        }
        else if (state == STATE.state_26)
        {
            // Half a second after the growl starts, the lights widen to 2.5. They snap to 2.5 once
            // above 2.45, which ends the step.
            if (timer > .5f)
            {
                if (lights.transform.localScale.x < 2.5f)
                {
                    lights.transform.localScale = Vector2.Lerp(lights.transform.localScale, new Vector2(2.5f, 2.5f), 3 * Time.deltaTime);
                }
                if (lights.transform.localScale.x > 2.45f)
                {
                    lights.transform.localScale = new Vector2(2.5f, 2.5f);
                    timer = 0;
                    state = STATE.state_27;
                }
            }
        }
        else if (state == STATE.state_27)
        {
            if (timer > 1)
            {
                bossAnimator.SetBool("Growl", false);
                timer = 0;
                bossAnimSet = false;
                state = STATE.state_28;
            }
        }
        else if (state == STATE.state_28)
        {
            // Second wave, run the same way as state_7. The sound is played at mainCam's position
            // and no shake is started per spawn. The poop bool is held on for 3.5 s instead of 3.
            if (timer > 1.5f)
            {

                if (!bossAnimSet)
                {
                    AudioSource.PlayClipAtPoint(clips[1], mainCam.transform.position);
                    bossAnimator.SetBool("poop", true);
                    bossAnimator.SetBool("exhausted", true);
                    bossAnimSet = true;
                }
               

                if (enemyCounter < 3)
                {
                    enemySpawnTimer += Time.deltaTime;
                    if (enemySpawnTimer > .7f)
                    {
                        if (enemyCounter == 0)
                        {
                            enemyCounter++;

                            enemy_1 = Instantiate(enemyPrefabs[Random.Range(0, enemyPrefabs.Length)], schlund.transform.position, Quaternion.identity);
                            enemy_1.transform.localScale = new Vector3(0, 0, 0);
                            enemySpawnTimer = 0;
                        }
                        else if (enemyCounter == 1)
                        {
                            enemyCounter++;

                            enemy_2 = Instantiate(enemyPrefabs[Random.Range(0, enemyPrefabs.Length)], schlund.transform.position, Quaternion.identity);
                            enemy_2.transform.localScale = new Vector3(0, 0, 0);
                            enemySpawnTimer = 0;
                        }
                        else if (enemyCounter == 2)
                        {
                            enemyCounter++;

                            enemy_3 = Instantiate(enemyPrefabs[Random.Range(0, enemyPrefabs.Length)], schlund.transform.position, Quaternion.identity);
                            enemy_3.transform.localScale = new Vector3(0, 0, 0);
                            enemySpawnTimer = 0;
                        }
                    }
                }
            }
            if (timer > 3.5f)
            {
                bossAnimator.SetBool("poop", false);
            }
            if (enemy_1)
            {
                if (enemy_1.transform.localScale.x < 1)
                {
                    enemy_1.transform.localScale = Vector3.Lerp(enemy_1.transform.localScale, new Vector3(1, 1, 1), 1.8f * Time.deltaTime);
                }
                if (Vector2.Distance(enemy_1.transform.position, enemyColumn_1[0].transform.position) > .01f)
                {
                    enemy_1.transform.position = Vector2.Lerp(enemy_1.transform.position, enemyColumn_1[0].transform.position, 1.8f * Time.deltaTime);
                }
                else
                {
                    enemy_1.transform.position = enemyColumn_1[0].transform.position;
                }
            }
            if (enemy_2)
            {
                if (enemy_2.transform.localScale.x < 1)
                {
                    enemy_2.transform.localScale = Vector3.Lerp(enemy_2.transform.localScale, new Vector3(1, 1, 1), 1.8f * Time.deltaTime);
                }
                if (Vector2.Distance(enemy_2.transform.position, enemyColumn_2[0].transform.position) > .01f)
                {
                    enemy_2.transform.position = Vector2.Lerp(enemy_2.transform.position, enemyColumn_2[0].transform.position, 1.8f * Time.deltaTime);
                }
                else
                {
                    enemy_2.transform.position = enemyColumn_2[0].transform.position;
                }
            }
            if (enemy_3)
            {
                if (enemy_3.transform.localScale.x < 1)
                {
                    enemy_3.transform.localScale = Vector3.Lerp(enemy_3.transform.localScale, new Vector3(1, 1, 1), 1.8f * Time.deltaTime);
                }
                if (Vector2.Distance(enemy_3.transform.position, enemyColumn_3[0].transform.position) > .01f)
                {
                    enemy_3.transform.position = Vector2.Lerp(enemy_3.transform.position, enemyColumn_3[0].transform.position, 1.8f * Time.deltaTime);
                }
                else
                {
                    enemy_3.transform.position = enemyColumn_3[0].transform.position;
                }
            }
            if (enemy_1 && enemy_2 && enemy_3)
            {
                if (enemy_1.transform.position == enemyColumn_1[0].transform.position && enemy_2.transform.position == enemyColumn_2[0].transform.position && enemy_3.transform.position == enemyColumn_3[0].transform.position)
                {
                    state = STATE.state_29;
                    timer = 0;
                }
            }
        }

        else if (state == STATE.state_29)
        {
            // While the lights are still above 1.6 they are re-parented to secCamGO each frame. On
            // arrival they go to mainCam, and state_31 moves them back there if they shrink
            // further.
            if (lights.transform.localScale.x > 1.6f)
            {
                lights.transform.localScale = Vector2.Lerp(lights.transform.localScale, new Vector2(1.6f, 1.6f), 3 * Time.deltaTime);
                lights.transform.SetParent(secCamGO.transform);
            }
            if (timer > .3f)
            {
                // secCam eases onto mainCam at factor 3. On arrival, rendering, both tags,
                // interface, canvas, background and lights all switch back to mainCam.
                if (Vector2.Distance(secCam.transform.position, mainCam.transform.position) > .01f)
                {
                    secCam.transform.position = Vector2.Lerp(secCam.transform.position, mainCam.transform.position, 3 * Time.deltaTime);
                }
                else if (Vector2.Distance(secCam.transform.position, mainCam.transform.position) <= .01f)
                {
                    secCam.transform.position = mainCam.transform.position;
                    mainCam.enabled = true;
                    mainCam.tag = "MainCamera";
                    secCam.enabled = false;
                    secCam.tag = "Untagged";
                    backGroundGO.transform.SetParent(mainCam.transform);
                    interfaceGo.gameObject.transform.SetParent(mainCam.transform);
                    interFacceCanvas.worldCamera = mainCam;
                    lights.transform.SetParent(mainCam.transform);
                    timer = 0;
                    state = STATE.state_30;
                }
                secCamPos = secCam.transform.position;
                secCamPos.z = -9.999849f;
                secCam.transform.position = secCamPos;
            }
        }
        else if (state == STATE.state_30)
        {
            if (lights.transform.localScale.x > 1.6f)
            {
                lights.transform.localScale = Vector2.Lerp(lights.transform.localScale, new Vector2(1.6f, 1.6f), 3 * Time.deltaTime);
                lights.transform.SetParent(secCamGO.transform);
            }

            // The player gets control back with the second wave still out. fatBossRoomCollider is
            // enabled, and the machine then rests in state_31.
            if (timer > .3f)
            {
                if (languageManager)
                {
                    message.setMessage(languageManager.GetText(229), false, false);
                }
                timer = 0;
                gameController.lockPlayer = false;
                fatBossRoomCollider.enabled = true;
                state = STATE.state_31;
            }
        }
        else if (state == STATE.state_31)
        {
            // This step never changes state. Only the player entering the trigger again moves it
            // to state_32.
            if (lights.transform.localScale.x > 1.6f)
            {
                lights.transform.localScale = Vector2.Lerp(lights.transform.localScale, new Vector2(1.6f, 1.6f), 3 * Time.deltaTime);
                lights.transform.SetParent(mainCam.transform);
            }
        }
        else if (state == STATE.state_32)
        {
            // For the first 0.4 s secCam is kept on mainCam. The swap after 0.5 s is repeated
            // every frame until the pan to the fight view arrives.
            if (timer < .4f)
            {
                secCam.transform.position = mainCam.transform.position;
            }

            if (lights.transform.localScale.x < 2.5f)
            {
                lights.transform.localScale = Vector2.Lerp(lights.transform.localScale, new Vector2(2.5f, 2.5f), 3 * Time.deltaTime);
                lights.transform.SetParent(secCamGO.transform);
            }

            if (timer > .5f)
            {

                mainCam.enabled = false;
                mainCam.tag = "Untagged";
                secCam.enabled = true;
                secCam.tag = "MainCamera";
                interfaceGo.gameObject.transform.SetParent(secCam.transform);
                interFacceCanvas.worldCamera = secCam;
  

                if (Vector2.Distance(secCamGO.transform.localPosition, camFightPos.transform.position) > .01f)
                {
                    secCamGO.transform.localPosition = Vector2.Lerp(secCamGO.transform.localPosition, camFightPos.transform.position, 2 * Time.deltaTime);
                }
                if (Vector2.Distance(secCamGO.transform.localPosition, camFightPos.transform.position) < .05f)
                {
                    timer = 0;
                    // The player is unlocked on arrival and fights the second wave with secCam
                    // rendering.
                    gameController.lockPlayer = false;
                    state = STATE.state_33;
                }
                if (secCam.orthographicSize < 2.3f)
                {
                    secCam.orthographicSize = Mathf.Lerp(secCam.orthographicSize, 2.3f, 1 * Time.deltaTime);
                }
                secCamPos = secCam.transform.localPosition;
                secCamPos.z = -9.999849f;
                secCam.transform.localPosition = secCamPos;
            }
        }
        else if (state == STATE.state_33)
        {
            // Same pinning as state_13, applied to the wave spawned in state_28. The start height
            // is .24 once the wave is gone.
            if(enemy_1 || enemy_2 || enemy_3)
            {
                player.startPos.y = .45f;
                player.startPos.x = 0;

                moveCamera.position.y = 4.5f;
            }
            if (!enemy_1 && !enemy_2 && !enemy_3)
            {
                player.startPos.y = .24f;
                player.startPos.x = 0;
                moveCamera.position = new Vector3(0, 4f, -10);
                state = STATE.state_34;
            }
        }
        else if(state == STATE.state_34)
        {
            // Re-applies the cleared-wave values each frame until the 0.1 s wait passes. It also
            // resets enemyCounter and sets the button height used until state_41.
            if (!enemy_1 && !enemy_2 && !enemy_3)
            {
                player.startPos.y = .24f;
                player.startPos.x = 0;
                moveCamera.position = new Vector3(0, 4f, -10);
                moveCamera.moveButtonsPos.y = -470f;
                enemyCounter = 0;

                if (timer > .1f)
                {
                    AudioSource.PlayClipAtPoint(clips[2], Camera.main.transform.position);
                    if (languageManager)
                    {
                        message.setMessage(languageManager.GetText(230), false, false);
                    }
           
                    state = STATE.state_35;
                    timer = 0;
                }
            }
        }
        else if (state == STATE.state_35)
        {
            // Same return to mainCam as state_13_1. On handover it also swaps the door flags, so
            // state_36 sends the follower to the other door.
            if (lights.transform.localScale.x > 1.6f)
            {
                lights.transform.localScale = Vector2.Lerp(lights.transform.localScale, new Vector2(1.6f, 1.6f), 3 * Time.deltaTime);
            }
            if (timer > 1 && !message.show)
            {
                if (Vector2.Distance(secCamGO.transform.localPosition, mainCam.transform.localPosition) > .01f)
                {
                    secCamGO.transform.localPosition = Vector2.Lerp(secCamGO.transform.localPosition, mainCam.transform.localPosition, 2 * Time.deltaTime);
                }
                if (Vector2.Distance(secCamGO.transform.localPosition, mainCam.transform.localPosition) < .01f)
                {
                    secCamGO.transform.position = mainCam.transform.position;
          
                }
                if (secCam.orthographicSize > 2)
                {
                    secCam.orthographicSize = Mathf.Lerp(secCam.orthographicSize, 2.00003f, 1 * Time.deltaTime);
                }
                if (mainCam.orthographicSize - secCam.orthographicSize < .01f)
                {
                    secCam.orthographicSize = mainCam.orthographicSize;
                }
                if (secCam.transform.position == mainCam.transform.position && secCam.orthographicSize == mainCam.orthographicSize)
                {
                    lights.transform.SetParent(mainCam.transform);

                    mainCam.enabled = true;
                    secCam.enabled = false;
                    mainCam.tag = "MainCamera";
                    interfaceGo.gameObject.transform.SetParent(mainCam.transform);
                    interFacceCanvas.worldCamera = mainCam;
                    timer = 0;
                    gameController.lockPlayer = true;
                    if (leftDoorSelected)
                    {
                        rightDoorSelected = true;
                        leftDoorSelected = false;
                    }
                    else if (rightDoorSelected)
                    {
                        rightDoorSelected = false;
                        leftDoorSelected = true;
                    }
                    state = STATE.state_36;
          
                }
            }
            secCamPos = secCam.transform.localPosition;
            secCamPos.z = -9.999849f;
            secCam.transform.localPosition = secCamPos;
        }

        else if (state == STATE.state_36)
        {
            // Repeats state_17 for the door selected by the swap.
            if (timer > 1)
            {
                if (leftDoorSelected)
                {
                    if (Vector2.Distance(fairyGO.transform.position, leftExplosion.transform.position) > .05f)
                    {
                        fairyFollow.follow = false;
                        fairyGO.transform.position = Vector3.Lerp(fairyGO.transform.position, leftExplosion.transform.position, 2 * Time.deltaTime);
                    }
                    else if (Vector2.Distance(fairyGO.transform.position, leftExplosion.transform.position) < .06f)
                    {
                        fairyGO.transform.position = leftExplosion.transform.position;
                        state = STATE.state_37;
                        timer = 0;
                    }
                    fairyPos = fairyGO.transform.position;
                    fairyPos.z = -1;
                    fairyGO.transform.position = fairyPos;
                }
                else if (rightDoorSelected)
                {
                    if (Vector2.Distance(fairyGO.transform.position, rightExplosion.transform.position) > .05f)
                    {
                        fairyFollow.follow = false;
                        fairyGO.transform.position = Vector3.Lerp(fairyGO.transform.position, rightExplosion.transform.position, 2 * Time.deltaTime);
                    }
                    else if (Vector2.Distance(fairyGO.transform.position, rightExplosion.transform.position) < .06f)
                    {
                        fairyGO.transform.position = rightExplosion.transform.position;
                        state = STATE.state_37;
                        timer = 0;
                    }
                    fairyPos = fairyGO.transform.position;
                    fairyPos.z = -1;
                    fairyGO.transform.position = fairyPos;
                }
            }
        }

        else if (state == STATE.state_37)
        {
            // Repeats state_18: the explosion, then 0.5 s later the rocks go and the room collider
            // is enabled.
            if (leftDoorSelected)
            {
                if (!leftExplosion.activeSelf)
                {
                    leftExplosion.SetActive(true);
                }
                if (timer > .5f)
                {
                    if (leftRocks.activeSelf)
                    {
                        leftRocks.SetActive(false);
                    }
                    leftRoomBoxCollider2D.enabled = true;
                    state = STATE.state_38;
                    timer = 0;
                }
            }
            else if (rightDoorSelected)
            {
                if (!rightExplosion.activeSelf)
                {
                    rightExplosion.SetActive(true);
                }
                if (timer > .5f)
                {  
                    if (rightRocks.activeSelf)
                    {
                        rightRocks.SetActive(false);
                    }
                    rightRoomBoxCollider2D.enabled = true;
                    state = STATE.state_38;
                    timer = 0;

                }
            }
        }
        else if (state == STATE.state_38)
        {
            // As in state_19, the timer keeps running, and state_39 resets it only on arrival.
            if (timer > .3f)
            {
                shake.shake = 2.5f;
                state = STATE.state_39;
            }
        }
        else if (state == STATE.state_39)
        {
            if (Vector2.Distance(fairyGO.transform.position, fairyStartPos) > .05f)
            {
                fairyGO.transform.position = Vector3.Lerp(fairyGO.transform.position, fairyStartPos, 2 * Time.deltaTime);
            }
            else if (Vector2.Distance(fairyGO.transform.position, fairyStartPos) < .06f)
            {
                fairyGO.transform.position = fairyStartPos;
                state = STATE.state_40;
                timer = 0;
            }
        }
        else if (state == STATE.state_40)
        {
            // Repeats state_21, reusing message 227, and also clears nearEnemy once instead of
            // every frame.
            if (timer > .2f)
            {

                AudioSource.PlayClipAtPoint(clips[2], Camera.main.transform.position);
                if (languageManager)
                {
                    message.setMessage(languageManager.GetText(227), false, false);
                }
                fairyFollow.follow = true;
                player.nearEnemy = false;
                gameController.lockPlayer = false;
                moveCamera.doorCheckers.transform.position = moveCamera.doorCheckerPos;
                lights.transform.SetParent(mainCam.transform);
                backGroundGO.transform.SetParent(mainCam.transform);
                state = STATE.state_41;
            }
        }
        else if (state == STATE.state_41)
        {
            // Same three-frame settle as state_22, with 0 for doorCheckerPos.y and -430 for
            // moveButtonsPos.y.
            if (lights.transform.localScale.x > 1.6f)
            {
                lights.transform.localScale = Vector2.Lerp(lights.transform.localScale, new Vector2(1.6f, 1.6f), 3 * Time.deltaTime);
            }
            if (lights.transform.localScale.x <= 1.61f)
            {
                if (moveCamera.doorCheckerPos.y == 0)
                {
                    if (moveCamera.moveButtonsPos.y == -430)
                    {
                        moveCamera.room = MoveCamera.ROOMS.none;
                        state = STATE.state_42;
                        timer = 0;
                        
                    }
                    else
                    {
                        moveCamera.moveButtonsPos.y = -430;
                    }
                }
                else
                {
                    moveCamera.doorCheckerPos.y = 0;
          
                    
                }
            }
        }
        else if (state == STATE.state_42)
        {
            // The lights' local position is pinned every frame of this step.
            if(lights.transform.localPosition != new Vector3(0, .346f, 8))
            {
                lights.transform.localPosition = new Vector3(0, .346f, 8);
            }



            // Nothing happens until all four chains are at zero health. The first frame that finds
            // this locks the player and resets the timer; state_40 had unlocked the player, so the
            // guard runs only once.
            if (leftChainBottom.health <= 0 && leftChainTop.health <= 0 && rightChainBottom.health <= 0 && rightChainTop.health <= 0)
            {
                if (!gameController.lockPlayer)
                {
                    gameController.lockPlayer = true;
                    timer = 0f;
                }
              


                // As in state_32, secCam sits on mainCam for 0.4 s, and the swap after 0.5 s is
                // repeated until arrival.
                if (timer < .4f)
                {
                    secCam.transform.position = mainCam.transform.position;
                }

                lights.transform.SetParent(secCamGO.transform);
                backGroundGO.transform.SetParent(secCamGO.transform);
                

                if (lights.transform.localScale.x < 2.3f)
                {
                    lights.transform.localScale = Vector2.Lerp(lights.transform.localScale, new Vector2(2.3f, 2.3f), 3 * Time.deltaTime);
                }

                if (timer > .5f)
                {

                    mainCam.enabled = false;
                    mainCam.tag = "Untagged";
                    secCam.enabled = true;
                    secCam.tag = "MainCamera";
                    interfaceGo.gameObject.transform.SetParent(secCam.transform);
                    interFacceCanvas.worldCamera = secCam;

                    // Moves the shared fight-view marker up to y 6.6. The pan below then ends
                    // higher than the earlier fight-view pans.
                    camFightPos.transform.position= new Vector3(camFightPos.transform.position.x, 6.6f, camFightPos.transform.position.z);

                    if (Vector2.Distance(secCamGO.transform.localPosition, camFightPos.transform.position) > .01f)
                    {
                        secCamGO.transform.localPosition = Vector2.Lerp(secCamGO.transform.localPosition, camFightPos.transform.position, 2 * Time.deltaTime);
                    }
                    if (Vector2.Distance(secCamGO.transform.localPosition, camFightPos.transform.position) < .05f)
                    {
                        timer = 0;
                        gameController.lockPlayer = true;
                        AudioSource.PlayClipAtPoint(clips[3], mainCam.transform.position);
                        state = STATE.state_43;
                    }
                    if (secCam.orthographicSize < 2.3f)
                    {
                        secCam.orthographicSize = Mathf.Lerp(secCam.orthographicSize, 2.3f, 1 * Time.deltaTime);
                    }
                    secCamPos = secCam.transform.localPosition;
                    secCamPos.z = -9.999849f;
                    secCam.transform.localPosition = secCamPos;
                  
                }
            }
        }
     
        else if (state == STATE.state_43)
        {
            // At 0.5 per second, a boss theme at full volume fades to 0 in two seconds.
            if (fatBossTheme.volume > 0)
            {
                fatBossTheme.volume -= .5f * Time.deltaTime;
            }
            if (timer > .5f)
            {
                secCamShake.shake = 4;


                // state_44 is reached only on a frame where shakeAmount is below 0.035. That frame
                // also nudges it up by 0.01 * deltaTime.
                if (secCamShake.shakeAmount < 0.035f)
                {
                    secCamShake.shakeAmount += .01f * Time.deltaTime;

                    timer = 0;
                    state = STATE.state_44;
                }
                }
        }
        else if (state == STATE.state_44)
        {
            // The rocks object is turned on here. state_45 checks again before replaying the
            // growl's end.
            if (timer > 1)
            {
                if (!fallingRocksBoss.activeSelf)
                {
                    fallingRocksBoss.SetActive(true);
                }
                bossAnimator.SetBool("Growl", true);
                timer = 0;
                state = STATE.state_45;
            }
        }
        else if (state == STATE.state_45)
        {
            // Clip 4 plays 0.3 s after the growl starts. The boss is left with exhausted on and
            // its exhausted_speed parameter at 0.
            if (timer > .3f)
            {
                AudioSource.PlayClipAtPoint(clips[4], mainCam.transform.position);
                if (!fallingRocksBoss.activeSelf)
                {
                    fallingRocksBoss.SetActive(true);
                }
                bossAnimator.SetBool("Growl", false);
                bossAnimator.SetBool("exhausted", true);
                bossAnimator.SetFloat("exhausted_speed", 0);
                timer = 0;
                state = STATE.state_46;
            }
        }
        else if (state == STATE.state_46)
        {




            // Waits five seconds and for any message to close, then returns to mainCam as state_35
            // does, swapping the door flags again on handover.
            if (lights.transform.localScale.x > 1.6f)
            {
                lights.transform.localScale = Vector2.Lerp(lights.transform.localScale, new Vector2(1.6f, 1.6f), 3 * Time.deltaTime);
            }
            if (timer > 5 && !message.show)
            {
                if (Vector2.Distance(secCamGO.transform.localPosition, mainCam.transform.localPosition) > .01f)
                {
                    secCamGO.transform.localPosition = Vector2.Lerp(secCamGO.transform.localPosition, mainCam.transform.localPosition, 2 * Time.deltaTime);
                }
                if (Vector2.Distance(secCamGO.transform.localPosition, mainCam.transform.localPosition) < .01f)
                {
                    secCamGO.transform.position = mainCam.transform.position;
                }
                if (secCam.orthographicSize > 2)
                {
                    secCam.orthographicSize = Mathf.Lerp(secCam.orthographicSize, 2.00003f, 1 * Time.deltaTime);
                }

                if (mainCam.orthographicSize - secCam.orthographicSize < .01f)
                {
                    secCam.orthographicSize = mainCam.orthographicSize;
                }
                if (secCam.transform.position == mainCam.transform.position && secCam.orthographicSize == mainCam.orthographicSize)
                {
                    lights.transform.SetParent(mainCam.transform);

                    mainCam.enabled = true;
                    secCam.enabled = false;
                    mainCam.tag = "MainCamera";
                    interfaceGo.gameObject.transform.SetParent(mainCam.transform);
                    interFacceCanvas.worldCamera = mainCam ;
                    timer = 0;
                    gameController.lockPlayer = true;
                    if (leftDoorSelected)
                    {
                        rightDoorSelected = true;
                        leftDoorSelected = false;
                    }
                    else if (rightDoorSelected)
                    {
                        rightDoorSelected = false;
                        leftDoorSelected = true;
                    }
                    state = STATE.state_47;

                }
            }
            secCamPos = secCam.transform.localPosition;
            secCamPos.z = -9.999849f;
            secCam.transform.localPosition = secCamPos;
        }
      
        else if (state == STATE.state_47)
        {
            // From here through state_50, messages follow each other 0.2 s apart. The dialogs in
            // state_47 to state_49 hold the timer until Update's close request forces it to 99.
            if (timer > .2f)
            {
                AudioSource.PlayClipAtPoint(clips[2], Camera.main.transform.position);
                if (languageManager)
                {
                    message.setMessage(languageManager.GetText(231), false, true);
                }
                timer = 0;
                state = STATE.state_48;
            }
        }
        else if (state == STATE.state_48)
        {
            if (timer > .2f)
            {
                AudioSource.PlayClipAtPoint(clips[2], Camera.main.transform.position);
                if (languageManager)
                {
                    message.setMessage(languageManager.GetText(232), false, true);
                }
                timer = 0;
                state = STATE.state_49;
            }
        }
        else if (state == STATE.state_49)
        {
            if (timer > .2f)
            {
                AudioSource.PlayClipAtPoint(clips[2], Camera.main.transform.position);
                if (languageManager)
                {
                    message.setMessage(languageManager.GetText(233), false, true);
                }
                timer = 0;
                state = STATE.state_50;
            }
        }
        else if (state == STATE.state_50)
        {
            if (timer > .2f)
            {
                AudioSource.PlayClipAtPoint(clips[2], Camera.main.transform.position);
                if (languageManager)
                {
                    message.setMessage(languageManager.GetText(234), false, false);
                }
                // File.Create makes the file, or empties an existing one, and returns an open
                // FileStream. Dispose closes it at once, leaving an empty file whose presence is
                // the record.
                File.Create(persistentDataPath + "/FatKilled").Dispose();
                timer = 0;
                state = STATE.state_51;
            }

        }
        else if (state == STATE.state_51)
        {
            // No state follows. The timer keeps growing, so the three exit flags are written again
            // every frame after the first 0.2 s.
            if (timer > .2f)
            {
                globalControll.exitDungeon = true;
                gameController.playerHaveKey = true;
                gameController.exitLevel = true;

            }

        }
    }
    /// <summary>
    /// Only Player-tagged colliders count, and only in two states. In none, the first contact
    /// starts the sequence. In state_31, a contact resumes it at state_32 with a fresh timer.
    /// Contacts in any other state are ignored.
    /// </summary>
    private void OnTriggerEnter2D(Collider2D other)
    {
        if (state == STATE.none)
        {
            if (other.tag == "Player")
            {
                // Disabling this collider on entry means that collider cannot report a second
                // entry. state_30 turns it back on before the wait in state_31.
                fatBossRoomCollider.enabled = false;
                gameController.lockPlayer = true;
                state = STATE.state_1;
            }
        }
        else if (state == STATE.state_31)
        {
            if (other.tag == "Player")
            {
                fatBossRoomCollider.enabled = false;
                timer = 0;
                gameController.lockPlayer = true;
                state = STATE.state_32;
            }
        }
    }
}
