/*
 * Drives a small enemy in the end-boss scene. After its animator first reaches the idle state, it
 * creeps toward the player, latches on within 0.3 to 0.4 units and then sits at eatPos with
 * player.bloodTrop set. Each click counts a tap with a sound, a hit animation and a particle. Ten
 * taps, or the boss's health dropping to 1 or below, remove it, credit a kill and clear bloodTrop.
 */
using UnityEngine;

public class BloodMonster : MonoBehaviour
{
    public Transform playerTrans;
    public float speed;
    public bool moveToPlayer;
    public bool eatPlayer;
    public PoolObjectsIndex poolObjectsIndex;
    public EndBossPlayerController playerController;
    public Animator anim;
    public int tapCounter;
    public int lifes;
    public Transform buffSpawnPos;
    public Player player;
    private GlobalControll globalControll;
    public AudioClip[] damageClips;
    private int audioRand;
    public AnimatorStateInfo currentAnimation;
    /// <summary>
    /// Static, so all instances share one hash, overwritten by whichever instance ran Start last.
    /// </summary>
    private static int idleState;
    public string idlelAnimName;
    private float animTimer;
    private Vector3 flipScale;
    private Vector3 normalScale;

    private EndBossController endBossController;

    public Vector2 eatPos;
    public GameObject hitParticle;

    // Use this for initialization
    void Start()
    {
        flipScale = new Vector3(-transform.localScale.x, transform.localScale.y, transform.localScale.z);
        normalScale = transform.localScale;

        endBossController = GameObject.Find("EndBossController").GetComponent<EndBossController>();

        idleState = Animator.StringToHash(idlelAnimName);

        if (!poolObjectsIndex && GameObject.FindGameObjectWithTag("PoolObjectsIndex"))
        {
            poolObjectsIndex = GameObject.FindGameObjectWithTag("PoolObjectsIndex").GetComponent<PoolObjectsIndex>();
        }

        if (!globalControll && GameObject.FindGameObjectWithTag("GlobalControll"))
        {
            globalControll = GameObject.FindGameObjectWithTag("GlobalControll").GetComponent<GlobalControll>();
        }

        if (!playerTrans && GameObject.FindGameObjectWithTag("Player"))
        {
            playerTrans = GameObject.FindGameObjectWithTag("Player").transform;
        }

        if (!player && GameObject.FindGameObjectWithTag("Player"))
        {
            player = GameObject.FindGameObjectWithTag("Player").GetComponent<Player>();
        }

        if (!playerController && GameObject.FindGameObjectWithTag("Player"))
        {
            playerController = GameObject.FindGameObjectWithTag("Player").GetComponent<EndBossPlayerController>();
        }

        // A fixed point plus a random offset of up to 0.1 units; assigning this Vector2 to
        // position later also sets z to 0.
        eatPos = new Vector2(-0.08014539f, -0.9609711f) + Random.insideUnitCircle * 0.1f;

        tapCounter = 0;
    }

    void OnMouseOver()
    {  
        //Tap for hp loss
        if (Input.GetMouseButtonDown(0))
        {
            // The hit particle appears at buffSpawnPos x, 0.14 above the monster and at z -5.
            Vector3 pos = buffSpawnPos.position;
            pos.z = -5;
            pos.y = transform.position.y + 0.14f;

            //DamageAudio;
            audioRand = Random.Range(0, damageClips.Length);
            AudioSource.PlayClipAtPoint(damageClips[audioRand], Camera.main.transform.position);
            anim.SetBool("hit", true);
            animTimer = 0f;
            Instantiate(hitParticle, pos, Quaternion.identity);
            tapCounter++;
        }
    }
    // Update is called once per frame
    void Update()
    {
        // Mirrors the sprite so it faces the player, using flipScale when it stands to the
        // player's right.
        if (transform.position.x > playerTrans.position.x)
            transform.localScale = flipScale;
        else
            transform.localScale = normalScale;


        if (gameObject)
        {
            if (anim)
                currentAnimation = anim.GetCurrentAnimatorStateInfo(0);

            if(!eatPlayer && !moveToPlayer)
            {
                if (currentAnimation.shortNameHash == idleState)
                {
                    moveToPlayer = true;
                }
            }

            if (moveToPlayer)
            {

                animTimer += Time.deltaTime;

                // The hit flag clears 0.5 s after the last tap, but only once moving has begun.
                if(animTimer > 0.5f)
                {
                    anim.SetBool("hit", false);
                }

                if (!eatPlayer)
                {
                    if (Vector2.Distance(transform.position, playerTrans.position) > 0.4f)
                    {
                        // It advances only while the player is on platform 0; otherwise it waits
                        // with the move animation off.
                        if (playerController.currentPlattform == 0)
                        {
                            anim.SetBool("Move", true);
                            // Lerp moves speed * deltaTime of the remaining gap each frame, so it
                            // slows as it nears; with speed 2 at 50 fps it covers 4% per frame.
                            transform.position = Vector2.Lerp(transform.position, playerTrans.position, speed * Time.deltaTime);
                        }
                        else
                        {
                            anim.SetBool("Move", false);
                        }
                    }
                    else if (Vector2.Distance(transform.position, playerTrans.position) > 0.3f && Vector2.Distance(transform.position, playerTrans.position) <= 0.4f)
                    {
                        anim.SetBool("Attack", true);
                        // The 30x factor pushes t to 1 quickly, and Vector2.Lerp clamps t, so with
                        // speed 2 at 60 fps it lands on the player in one step.
                        transform.position = Vector2.Lerp(transform.position, playerTrans.position, speed * 30 * Time.deltaTime);
                        eatPlayer = true;
                    }
                }

                else if (eatPlayer)
                {
                    player.bloodTrop = true;
                    transform.position = eatPos;
                }
            }

            if (tapCounter > 9)
            {
                if (globalControll)
                {
                    globalControll.inGameKilledEnemys++;
                    globalControll.inGameKilledEnemysDeeds++;
                }

                poolObjectsIndex.buffParticle.SetObject(buffSpawnPos.position);
                player.bloodTrop = false;
                DestroyImmediate(this.gameObject);
            }

            // Forcing tapCounter to 10 makes the check above remove the monster on the next frame.
            if (endBossController.health <= 1)
                tapCounter = 10;
        }
    }
}
