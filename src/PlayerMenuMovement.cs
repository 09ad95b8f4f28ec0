/*
 * Moves the player toward a target point, mouseClickPos, that is steered by an on-screen joystick.
 * LateUpdate runs in a fixed order: it eases the camera zoom, shows the joystick or hides it while
 * the story locks the player, and then updates the target from input. It then walks the object
 * toward the target, flipping the sprite to face it and driving footsteps and the Walk animation.
 * Input counts only while the fader is nearly transparent and no menu, options screen or message
 * is up. Collisions and open menus pin the target so no motion remains. Start caches mirrored
 * scales and swaps the body sprite when a save file exists.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using CnControls;
using System.IO;

public class PlayerMenuMovement : MonoBehaviour
{
    public GameObject joystickGo;
    Canvas joyStickCanvas;
    public ParticleSystem moveDust;

    public Sprite amulettBody;
    public OptionsScreen optionsScreen;

    public SpriteRenderer bodySprite;
    public SpriteRenderer UIbodySprite;

    public float playerMoveSpeed;

    public Transform cameraTransform;

    public Message message;

    /// <summary>
    /// The point the object walks toward. Its z is kept at -10, and it is reset to the current
    /// position whenever there is no movement input.
    /// </summary>
    public Vector3 mouseClickPos;

    public HandleMenus handleMenus;

    public Animator animator;
    private Animator camAnimator;

    public Transform playerTransform;

    public Vector3 left;
    public Vector3 right;

    public StoryTeller storyTeller;

    public Fader fader;

    private Vector3 camPos;

    public AudioSource footSteps;

    public bool resizeOrtho;
    public float orthoSize = 4.5f;

    /// <summary>
    /// Seconds the movement input has been held. It resets to zero on release.
    /// </summary>
    private float mouseClickCounter;

    private string persistentDataPath;

    public bool moveAvailable;

    public SimpleJoystick joyStick;

    // Use this for initialization
    void Start()
    {
        joyStickCanvas = joystickGo.GetComponent<Canvas>();
        persistentDataPath = Application.persistentDataPath;
        camAnimator = GetComponent<Animator>();
        mouseClickPos = transform.position;

        // Mirrored scales for facing, built from the starting scale: a scale of (1,1,1) gives left
        // (-1,1,1) and right (1,1,1).
        left.x = -playerTransform.localScale.x;
        left.y = playerTransform.localScale.y;
        left.z = playerTransform.localScale.z;

        right.x = playerTransform.localScale.x;
        right.y = playerTransform.localScale.y;
        right.z = playerTransform.localScale.z;


        // A cowTalisman file in persistent data switches both the world and UI body sprites to the
        // amulet sprite.
        if (File.Exists(persistentDataPath + "/cowTalisman") && bodySprite.sprite != amulettBody)
        {
            bodySprite.sprite = amulettBody;
            UIbodySprite.sprite = amulettBody;
        }
    }

    void Resize()
    {
        // With resizeOrtho set, this object's Animator is disabled and the zoom eases toward
        // orthoSize. Each frame closes 3*deltaTime of the gap: from 5 toward 4.5 at 0.02 s, the
        // size becomes 4.97.
        if (resizeOrtho)
        {
            camAnimator.enabled = false;
            if (Camera.main.orthographicSize != orthoSize)
            {
                Camera.main.orthographicSize = Mathf.Lerp(Camera.main.orthographicSize, orthoSize, 3.0f * Time.deltaTime);
            }
        }
    }

    void LateUpdate()
    {
        Resize();
        // The activeSelf checks keep SetActive from being called every frame when the joystick is
        // already in the wanted state.
        if (storyTeller.lockPlayer)
        {
            if (joystickGo.activeSelf)
            {
                joystickGo.SetActive(false);
            }
        }
        else
        {
            if (!joystickGo.activeSelf)
            {
                joystickGo.SetActive(true);
            }
        }

        // Nothing moves, and no input is read, until the fader alpha drops to 0.1 or less.
        if (fader.faderImage.color.a <= 0.1f)
        {
            // Holding the mouse button counts as movement input, and so do these story step and
            // arena pet step ranges even without a press. Otherwise the target snaps back to the
            // current position and the dust stops.
            if ((Input.GetMouseButton(0) || (storyTeller.storyStep >= 60 && storyTeller.storyStep <= 62) || (storyTeller.storyStep >= 109.3f && storyTeller.storyStep <= 109.51f) || (storyTeller.storyStep >= 122 && storyTeller.storyStep <= 129) || (storyTeller.storyStep >= 131 && storyTeller.storyStep <= 133) || (storyTeller.storyStep == 187) || (storyTeller.arenaPetStoryStep >= 2 && storyTeller.arenaPetStoryStep <= 4) || (storyTeller.arenaPetStoryStep == 11)))
            {
                mouseClickCounter += Time.deltaTime;

                if (handleMenus.activeMenu == HandleMenus.ACTIVEMENU.none && !optionsScreen.isOpen)
                {
                    if (!message.show && !storyTeller.lockPlayer && !storyTeller.mouseOverCharButton)
                    {

                        if (Camera.main)
                        {

                            var em = moveDust.emission;

                            // Each nonzero axis puts the target that far from the current
                            // position, so it stays at most about one axis unit ahead, and turns
                            // the dust on. A zero axis leaves that coordinate of the target
                            // unchanged.
                            if (joyStick.HorizintalAxis.Value > 0) { mouseClickPos.x = this.transform.position.x + joyStick.HorizintalAxis.Value; em.enabled = true; }
                            if (joyStick.HorizintalAxis.Value < 0) { mouseClickPos.x = this.transform.position.x + joyStick.HorizintalAxis.Value; em.enabled = true; }
                            if (joyStick.VerticalAxis.Value > 0) { mouseClickPos.y = this.transform.position.y + joyStick.VerticalAxis.Value; em.enabled = true; }
                            if (joyStick.VerticalAxis.Value < 0) { mouseClickPos.y = this.transform.position.y + joyStick.VerticalAxis.Value; em.enabled = true; }

                            mouseClickPos.z = -10;
                        }
                    }
                }
            }
            else
            {
                moveAvailable = false;
                mouseClickPos = transform.position;
                var em = moveDust.emission;
                em.enabled = false;
                mouseClickCounter = 0.0f;
            }

            // While a menu panel is open the target is pinned to the current position so the player
            // cannot drift.
            if (handleMenus.activeMenu != HandleMenus.ACTIVEMENU.none)
            {
                mouseClickPos = transform.position;
                mouseClickPos.z = -10;
            }

            //////////  moving the player

            if (Vector2.Distance(transform.position, mouseClickPos) > 0.01f)
            {
                // Facing is frozen during story steps 55 to 57 and at step 61. In other steps the
                // sprite faces the side the target is on.
                if ((storyTeller.storyStep != 61 && storyTeller.storyStep < 55) || (storyTeller.storyStep != 61 && storyTeller.storyStep > 57))
                {
                    if (playerTransform.transform.position.x <= mouseClickPos.x)
                    {
                        playerTransform.localScale = right;
                    }
                    else if (playerTransform.transform.position.x > mouseClickPos.x)
                    {
                        playerTransform.localScale = left;
                    }
                }
                if (!footSteps.isPlaying)
                {
                    footSteps.Play();
                }
                footSteps.volume = 0.3f;
                // The object steps at most playerMoveSpeed*deltaTime per frame: speed 2 at 0.02 s
                // moves 0.04 units. The Vector2 result drops z, so z is restored to -10 before it
                // is applied.
                transform.position = Vector2.MoveTowards(transform.position, mouseClickPos, Time.deltaTime * playerMoveSpeed);
                camPos = transform.position;
                camPos.z = -10;
                transform.position = camPos;
                animator.SetBool("Walk", true);
            }
            else
            {
                // When the object stops, the footsteps are silenced and stopped and the Walk flag
                // is cleared.
                footSteps.volume = 0.0f;

                if (footSteps.isPlaying)
                {
                    footSteps.Stop();
                }

                animator.SetBool("Walk", false);
            }
        }
    }
    private void OnDisable()
    {
        
        // Zeroing both axes keeps stale joystick input from carrying over when the component is
        // enabled again.
        joyStick.HorizintalAxis.Value = 0;
        joyStick.VerticalAxis.Value = 0;
        Debug.Log("Disable");
    }

    public void move(string direction)
    {
        // Only "left" has an effect: it shifts cameraTransform left by speed*deltaTime and clears
        // Walk. Any other string does nothing.
        if (direction == "left")
        {
            cameraTransform.Translate(Vector3.left * (playerMoveSpeed * Time.deltaTime));
            animator.SetBool("Walk", false);
        }
    }

    private void OnCollisionEnter2D()
    {
        // Any contact resets the target to cameraTransform's position with z -10. The Stay handler
        // repeats this on every frame of contact.
        mouseClickPos = cameraTransform.position;
        mouseClickPos.z = -10.0f;
    }
    private void OnCollisionStay2D()
    {
        mouseClickPos = cameraTransform.position;
        mouseClickPos.z = -10.0f;
    }
}
