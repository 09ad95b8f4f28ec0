/*
 * Runs a caged-pet prompt. The cage rattles with sound and animation at random intervals. After
 * 3.5 s with no message on screen, it shows a localized message, reveals an arrow and becomes
 * clickable. A click frees the pet by spawning a buff, activating the pet, shaking the camera and
 * destroying the cage. state moves from state_1 to state_2 once the message is shown.
 */
using UnityEngine;

public class Cage : MonoBehaviour {
    GlobalControll globalControll;
    public GameObject buffPrefab, pet;
    public CameraShake shake;
    public Message message;
    bool firstMessage = true;
    SelectLanguage languageManager;
    public Animator camAnim;
    public GameObject arrow;
    public BoxCollider2D boxCollider;
    public Animator animator;
    public bool rattle = true, setTime = true;
    public float rattleTimer, rndTime, animTimer;
    public bool startedPlayAnim;
    public GameController gameController;
    float timer;
    bool msgShown;
    public AudioClip[] sounds;

    public enum STATE {
        state_1,
        state_2,
        state_3,
        state_4
    }
    public STATE state;

    void Start() {
        if (!languageManager && GameObject.FindGameObjectWithTag("Language")) {
            languageManager = GameObject.FindGameObjectWithTag("Language")
                .GetComponent<SelectLanguage>();
        }

        if (!globalControll && GameObject.FindGameObjectWithTag("GlobalControll")) {
            globalControll = GameObject.FindGameObjectWithTag("GlobalControll")
                .GetComponent<GlobalControll>();
        }

        animator.enabled = false;

        state = STATE.state_1;
    }

    void Update() {
        if (rattle) {
            if (setTime) {
                // Float Random.Range includes both ends, so the wait before each rattle is 1 to 3
                // seconds.
                rndTime = Random.Range(1f, 3f);
                setTime = false;
            }

            if (!setTime) {
                rattleTimer += Time.deltaTime;
                if (rattleTimer > rndTime && !startedPlayAnim) {
                    // Plays one of sounds 0 to 2 (integer Range excludes 3), with sound 3 quieter
                    // underneath, so sounds needs at least four clips.
                    AudioSource.PlayClipAtPoint(sounds[Random.Range(0, 3)],
                    Camera.main.transform.position, 0.5f);
                    AudioSource.PlayClipAtPoint(sounds[3],
                    Camera.main.transform.position, 0.2f);
                    animator.enabled = true;
                    startedPlayAnim = true;
                }

                if (startedPlayAnim) {
                    animTimer += Time.deltaTime;
                    // The rattle animation runs for just over 1 s; then all timers reset and a new
                    // random wait is drawn.
                    if (animTimer > 1.0f) {
                        animator.enabled = false;
                        startedPlayAnim = false;
                        setTime = true;
                        animTimer = 0;
                        rattleTimer = 0;
                        rndTime = 0;
                    }
                }
            }
        }

        timer += Time.deltaTime;
        // Reset while a message is showing, so the 3.5 s counts from the last frame a message was
        // visible.
        if (message.show) {
            timer = 0;
        }

        if (firstMessage && state == STATE.state_1) {
            if (timer > 3.5f) {
                if (languageManager) {
                    message.setMessage(languageManager.GetText(197), false, false);
                }
                firstMessage = false;
                if (!arrow.activeSelf) {
                    arrow.SetActive(true);
                }
                state = STATE.state_2;
            }
        }
    }

    void OnMouseOver() {
        // Acts on releasing the left button over the cage, only after the prompt (state_2) and
        // while no message is shown.
        if (Input.GetMouseButtonUp(0) && !message.show) {
            if (state == STATE.state_2) {
                camAnim.enabled = false;

                if (arrow.activeSelf) {
                    arrow.SetActive(false);
                }

                Instantiate(buffPrefab, transform.position, Quaternion.identity);

                if (!pet.activeSelf) {
                    pet.SetActive(true);
                }

                shake.shake = .4f;

                Destroy(gameObject);
            }
        }
    }
}
