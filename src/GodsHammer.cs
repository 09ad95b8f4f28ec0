/*
 * Shows a hammer object and shakes the camera while hammerAktive is true, then turns itself off
 * after five seconds. One second into the shake, the shake gets stronger (except in end-boss mode)
 * and the fader speed is set. In scenes outside a fixed list, and when the global controller's
 * crackDungeon flag is off, it also tells the GameController to lock the player, grant the key and
 * exit the level. Once hammerAktive is false, the hammer is hidden and shaking is re-armed for the
 * next activation.
 */
using UnityEngine;

public class GodsHammer : MonoBehaviour
{
    GlobalControll globalControll;
    public bool hammerAktive;
    public CameraShake shake;
    public Fader fader;
    public GameController gc;
    float shakeTimer;
    public MoveCamera moveCam;
    /// <summary>
    /// Starts true so the first activation shakes; it is set back to true on every frame the hammer
    /// is inactive.
    /// </summary>
    bool toShake = true;
    /// <summary>
    /// Seconds the hammer has been active; it is reset only when it passes 5, so time left from an
    /// earlier activation carries over if hammerAktive is cleared elsewhere.
    /// </summary>
    float timer;
    public GameObject hammerGO;
    public bool endBoss;
    // Start is called before the first frame update
    void Start()
    {
        // If no object has the tag, globalControll stays null and the level-exit branch below is
        // never taken.
        if (!globalControll && GameObject.FindGameObjectWithTag("GlobalControll"))
        {
            globalControll = GameObject.FindGameObjectWithTag("GlobalControll").GetComponent<GlobalControll>();
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (hammerAktive)
        {
            timer += Time.deltaTime;
            // Ending here still leaves hammerGO active for this frame; the next frame's else
            // branch hides it and re-arms toShake.
            if (timer > 5 && hammerAktive)
            {
                timer = 0;
                hammerAktive = false;
                toShake = false;
                shakeTimer = 0;
            }
            if (toShake)
            {
                shakeTimer += Time.deltaTime;
                // End-boss mode uses a shake value of 1 instead of 3.
                if (!endBoss)
                {
                    shake.shake = 3;
                }
                else
                {
                    shake.shake = 1;
                }

                shake.shakeAmount = 0.02f;
                // Runs once per activation, because toShake is cleared at its end.
                if (shakeTimer > 1)
                {
                    if (!endBoss)
                    {
                        shake.shakeAmount = 0.05f;
                    }
                    fader.speed = 0.4f;
                    if (globalControll)
                    {
                        // The exit is triggered only when the active scene is none of these five
                        // names.
                        if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name != "Arena")
                        {
                            if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name != "OcctoBoss")
                            {
                                if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name != "FatBoss")
                                {
                                    if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name != "CowLevel")
                                    {
                                        if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name != "EndBoss")
                                        {
                                            if (!globalControll.crackDungeon)
                                            {
                                                // All three GameController flags are set together,
                                                // so the player is locked, holds the key and leaves
                                                // the level.
                                                gc.lockPlayer = true;
                                                gc.playerHaveKey = true;
                                                gc.exitLevel = true;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    toShake = false;
                }
            }
            hammerGO.SetActive(true);
        }
        else
        {
            hammerGO.SetActive(false);
            toShake = true;
        }

    }
}
