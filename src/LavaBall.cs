/*
 * Drives a boss-fight fireball through a cycle of flags. While active it homes in on the player.
 * On arrival it is either deflected when the swirl skill is in use, or it damages the player
 * unless a shield is up, explodes and returns to its start point. A deflected ball then homes in
 * on the boss head and sets the boss controller's hit flag. A 4 s cooldown then clears the flags
 * and deactivates the ball. A repeating DoUpdate separately moves the ball and its particles
 * between foreground and background sorting orders.
 */
using UnityEngine;

public class LavaBall : MonoBehaviour {
    public float damage;
    public AudioClip burning;
    public AudioClip[] damageClips;
    public AudioClip[] bossDamageClips;
    public bool audioFiredOnce;

    public bool active;
    public AudioClip fire_1;
    public AudioClip fire_2;
    public AudioClip fire_3;
    public AudioClip swordHit;
    public EndBossController endBossController;
    public Transform playerPos;
    public SpriteRenderer spriteRenderer;
    public ParticleSystemRenderer par_1;
    public ParticleSystemRenderer par_2;
    public bool playerHit;
    float playerHitTimer;
    public Animator playerAnimator;
    public CameraShake shake;
    public GameObject bossExplosionGo;
    public GameObject playerExplosionGo;
    public Player player;
    public InGameSkills skills;
    public GameObject bossHead;
    public bool ballHit;
    public bool bossHit;
    int soundStep;
    float timer;
    public float speed;
    Vector3 startPos;

    void Start()
    {
        startPos = transform.position;
        // Damage is fixed once at Start from the player's health at that moment, so a player
        // starting at 100 health loses 25 per hit for the rest of the fight.
        damage = player.health / 4;
        // DoUpdate first runs after 1 s and then every 0.1 s, so sorting changes can trail a
        // change of active by up to a tenth of a second.
        InvokeRepeating("DoUpdate", 1f, .1f);
    }

    void DoUpdate()
    {
        if (active)
        {
            // Orders 14 to 16 put the ball in front while it flies; the idle values 0 and 1 push
            // it behind.
            par_1.sortingOrder = 16;
            par_2.sortingOrder = 14;
            spriteRenderer.sortingOrder = 15;
        }
        else if (!active)
        {
            par_1.sortingOrder = 1;
            par_2.sortingOrder = 0;
            spriteRenderer.sortingOrder = 1;
        }
    }

    void Update () {
        if (active)
        {
            if (!playerHit && !ballHit)
            {
                timer += Time.deltaTime;
                // soundStep plays fire_1 on the first active frame and fire_2 one second later;
                // after that no flight sound plays until soundStep is reset to 0.
                if (soundStep == 0)
                {
                    AudioSource.PlayClipAtPoint(fire_1, Camera.main.transform.position);
                    timer = 0;
                    soundStep++;
                }
                else if (soundStep == 1 && timer > 1f)
                {
                    AudioSource.PlayClipAtPoint(fire_2, Camera.main.transform.position);
                    timer = 0;
                    soundStep++;
                }

                // Moves speed units per second toward the player's current position, so the ball
                // follows a moving target.
                transform.position = Vector2.MoveTowards(transform.position, playerPos.position, speed * Time.deltaTime);
                if (Vector2.Distance(transform.position, playerPos.position) < 0.1f)
                {
                    // A swirl at the moment of contact deflects the ball; ballHit sends later
                    // frames to the branch that flies toward the boss head.
                    if (skills.swirlUse)
                    {
                        AudioSource.PlayClipAtPoint(fire_2, Camera.main.transform.position);
                        AudioSource.PlayClipAtPoint(swordHit, Camera.main.transform.position);
                        shake.shake = 0.5f;
                        ballHit = true;
                    }
                    else
                    {
                        // A shield only skips damage, hit feedback and sounds; the explosion,
                        // platform shutdown and reset below still happen.
                        if (!skills.shieldUsed)
                        {
                            shake.shake = 0.5f;
                            if (!player.damageTextGo.activeSelf)
                            {
                                player.damageTextGo.SetActive(true);
                                player.damageText.SetText(damage, true, false, false);
                            }
                            // The cast truncates, so a damage value of 25.75 removes 25 health.
                            player.health -= (int)damage;
                            if (!playerAnimator.GetBool("Hit"))
                            {
                                playerAnimator.SetBool("Hit", true);
                            }
                            // Restarts the 0.2 s window after which the Hit animation flag is
                            // cleared below.
                            playerHitTimer = 0;

                            if (!audioFiredOnce)
                            {
                                AudioSource.PlayClipAtPoint(damageClips[UnityEngine.Random.Range(0, damageClips.Length)], Camera.main.transform.position);
                                AudioSource.PlayClipAtPoint(burning, Camera.main.transform.position);
                                audioFiredOnce = true;
                            }
                        }
                        soundStep = 0;
                        timer = 0;
                        if (!playerExplosionGo.activeSelf)
                        {
                            playerExplosionGo.SetActive(true);
                        }
                        shake.shakeAmount = 0.01f;
                        // Every player hit switches off all three end platforms.
                        endBossController.endPlattform_1.active = false;
                        endBossController.endPlattform_2.active = false;
                        endBossController.endPlattform_3.active = false;
                        // Clearing this lets the next impact, on the player or the boss, play its
                        // sounds again.
                        audioFiredOnce = false;
                        playerHit = true;
                        shake.shake = 0.5f;
                        transform.position = startPos;
                    }
                }
            }
            else
            {
                // After a player hit, the timer reset on impact counts 4 s before the ball
                // deactivates and both explosions are hidden.
                if (!ballHit)
                {
                    timer += Time.deltaTime;
                    if (timer > 4)
                    {
                        active = false;
                        if (bossExplosionGo.activeSelf)
                        {
                            bossExplosionGo.SetActive(false);
                        }
                        if (playerExplosionGo.activeSelf)
                        {
                            playerExplosionGo.SetActive(false);
                        }
                        playerHit = false;
                    }
                }
                else if (ballHit && !bossHit)
                {
                    // A deflected ball flies to the boss head at the same speed until it comes
                    // within 0.1 units.
                    transform.position = Vector2.MoveTowards(transform.position, bossHead.transform.position, speed * Time.deltaTime);
                    if (Vector2.Distance(transform.position, bossHead.transform.position) < 0.1f)
                    {
                        shake.shake = 0.5f;
                        if (!audioFiredOnce)
                        {
                            AudioSource.PlayClipAtPoint(bossDamageClips[UnityEngine.Random.Range(0, bossDamageClips.Length)], Camera.main.transform.position);
                            AudioSource.PlayClipAtPoint(burning, Camera.main.transform.position);
                            audioFiredOnce = true;
                        }
                        // Signals the boss controller; resetting the timer here starts the 4 s
                        // boss-hit cooldown.
                        endBossController.hit = true;
                        bossHit = true;
                        if (!bossExplosionGo.activeSelf)
                        {
                            bossExplosionGo.SetActive(true);
                        }
                        soundStep = 0;
                        timer = 0;
                        transform.position = startPos;
                    }
                }

                // After 4 s every flag returns to its initial state, so the next activation starts
                // a clean flight.
                if (bossHit)
                {
                    timer += Time.deltaTime;
                    if (timer > 4f)
                    {
                        audioFiredOnce = false;
                        bossHit = false;
                        ballHit = false;
                        active = false;
                        playerHit = false;
                        shake.shake = 0.5f;
                        if (bossExplosionGo.activeSelf)
                        {
                            bossExplosionGo.SetActive(false);
                        }
                        if (playerExplosionGo.activeSelf)
                        {
                            playerExplosionGo.SetActive(false);
                        }
                    }
                }
            }
        }

        // Runs even while the ball is inactive, so the Hit flag is always cleared about 0.2 s
        // after it was set.
        if (playerAnimator.GetBool("Hit"))
        {
            playerHitTimer += Time.deltaTime;
            if(playerHitTimer > 0.2f)
            {
                playerAnimator.SetBool("Hit", false);
            }
        }

        // Holds the ball at its start point for the whole player-hit cooldown.
        if (playerHit)
        {
            transform.position = startPos;
        }
    }
}
