/*
 * Moves a guard along a chain of waypoint transforms in scripted runs that outside code starts by
 * setting the public run flags. A crypt run walks the indices from 2 down to 0. A street run walks
 * from 0 up to 11 and then starts the linked zombie and guard fights. Once all four listed zombies
 * report dead, the guard waits about a second, runs to waypoint 12, advances the story step and
 * disables itself. Facing is set by swapping between the starting scale and its x-mirrored copy,
 * and the run animation, footstep audio and collider follow the active run.
 */
using UnityEngine;

public class Guard : MonoBehaviour
{
    public Animator animator;
    public AudioSource running;
    private BoxCollider2D boxCollider;
    public FightingZombie zombie;
    public FightingGuard guard;

    /// <summary>
    /// Indices 0 through 12 are all used below, so the array needs at least 13 entries.
    /// </summary>
    public Transform[] wayPoints;
    public bool runToStreet = false;
    public bool runToCrypt = false;
    public bool runToPlayer = false;
    private float timer = 0;
    public float speed;
    public int nextWayPoint;
    Vector3 leftScale;
    Vector3 rightScale;
    public FightingZombie zombie_1;
    public FightingZombie zombie_2;
    public FightingZombie zombie_3;
    public FightingZombie zombie_4;
    public StoryTeller storyTeller;
    // Start is called before the first frame update
    void Start()
    {
        boxCollider = GetComponent<BoxCollider2D>();
        // The scale as placed counts as facing left, and the right-facing scale is the same with x
        // negated, so an x scale of 1 becomes -1.
        leftScale = transform.localScale;
        rightScale = transform.localScale;
        rightScale.x = -rightScale.x;
    }

    // Update is called once per frame
    void Update()
    {
        // Footstep audio plays only during a crypt or street run. The later run to the player
        // leaves it off.
        if(runToCrypt == false && runToStreet == false)
        {
            running.enabled = false;
        }
        else
        {
            running.enabled = true;
        }      
        if(runToCrypt == true)
        {
            if(runToCrypt == true || runToStreet == true){
                running.enabled = true;
                // The collider stays off after a crypt run and is switched back on only when the
                // guard reaches waypoint 12.
                boxCollider.enabled = false;
                if(transform.position.x > wayPoints[nextWayPoint].position.x)
                {
                    	transform.localScale = leftScale;
                }
                else
                {
                    transform.localScale = rightScale;
                }
            }
            // A false run flag marks the first frame of this run, so the route restarts at index 2
            // and is then walked down towards 0.
            if(animator.GetBool("run") == false)
            {
                nextWayPoint = 2;
                animator.SetBool("run",true);
            }
            if(Vector2.Distance(transform.position, wayPoints[nextWayPoint].position) > 0.01f)
            {
                transform.position = Vector2.MoveTowards(transform.position,wayPoints[nextWayPoint].position, Time.deltaTime * speed);
            }
            else
            {
                // Reaching index 0 ends the crypt run, and the idle branch clears the run
                // animation on the next frame.
                if(nextWayPoint == 0)
                {
                    runToCrypt = false;
                    transform.localScale = leftScale;
                }
                else
                {
                    nextWayPoint = nextWayPoint - 1;
                }
            }
        }
        else if(runToStreet == true)
        {
            if(nextWayPoint < wayPoints.Length)
            {
                if(transform.position.x > wayPoints[nextWayPoint].position.x)
                {
                    transform.localScale = leftScale;
                }
                else
                {
                    transform.localScale = rightScale;
                }
            }

            // This is the same first-frame reset as the crypt run, but it starts the street route
            // at index 0.
            if(animator.GetBool("run") == false)
            {
                nextWayPoint = 0;
                animator.SetBool("run",true);
            }
            // Street waypoints count as reached within 0.1 units, which is looser than the 0.01
            // used on the crypt route.
            if(Vector2.Distance(transform.position, wayPoints[nextWayPoint].position) > 0.1f)
            {
                transform.position = Vector2.MoveTowards(transform.position,wayPoints[nextWayPoint].position, Time.deltaTime * speed);
            }
            else
            {
                // Index 11 ends the street route. The fights start and the run stops; before that,
                // each arrival steps to the next index.
                if(nextWayPoint == 11)
                {
                    zombie.fight = true;
                    guard.enabled = true;
                    
                    guard.fight = true;
                    runToStreet = false;
                    animator.SetBool("run",false);
                    running.enabled = false;
                }
                else
                {
                    nextWayPoint = nextWayPoint + 1;
                }
            }
        }
        else if(runToCrypt == false && runToStreet == false){
            // Once all four zombies are dead this flag stays set, since nothing here clears it.
            if(zombie_1.die && zombie_2.die && zombie_3.die && zombie_4.die)
            {
                runToPlayer = true;

            }
            if(animator.GetBool("run") == true)
            {
                animator.SetBool("run",false);
            }
        }
        if(runToPlayer == true)
        {
            timer += Time.deltaTime;
            if(timer > 1.0f)
            {
                transform.localScale = leftScale;
                if(Vector2.Distance(transform.position, wayPoints[12].position) > 0.1f)
                {
                    transform.position = Vector2.MoveTowards(transform.position,wayPoints[12].position, Time.deltaTime * speed);
                    if(animator.GetBool("run") == false){
                        animator.SetBool("run",true);
                    }
                }
                else
                {
                    // On arrival this component disables itself, so Update stops and the whole
                    // sequence plays only once.
                    boxCollider.enabled = true;
                    storyTeller.storyStep = storyTeller.storyStep + 1;
                    animator.SetBool("run",false);
                    this.enabled = false;
                }
            }
        }
    }
}
