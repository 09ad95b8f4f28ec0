/*
 * A pooled effect or item. SetObject places it, shows its child, parents it to the camera unless
 * it is loot, and marks it in use. Update counts how long it has been in use. Every 0.05 s
 * DoUpdate checks it: arena objects are parked while their arena spawns enemies. Other non-loot
 * objects expire after duration and return to a far-off parking spot under their original parent.
 * Clicking a sword, milk or rune object near the player picks it up.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class PoolObject : MonoBehaviour
{

    public bool inUse;
    public bool randomRotation;
    Vector3 startPos;

    public Transform mainParent;

    /// <summary>
    /// Seconds a non-loot, non-arena object stays in use before DoUpdate releases it.
    /// </summary>
    public float duration;
    public float counter;

    public GameObject child;

    public bool loot;

    Vector3 rot;

    public Arena arena;

    // Use this for initialization
    void Start()
    {
        // The original parent is remembered so the object can be moved back under it after
        // SetObject parents it to the camera.
        mainParent = transform.parent;
        // Parking spot at (1000,1000,1000) for idle objects.
        startPos = new Vector3(1000.0f, 1000.0f, 1000.0f);

        rot = new Vector3(0.0f, 0.0f, 0.0f);

        InvokeRepeating("DoUpdate", 0.05f, 0.05f);
    }
    

    private void Update()
    {
        if (inUse)
        {
            counter += Time.deltaTime;
        }
    }

    void DoUpdate()
    {        
        if (arena)
        {
            // While the arena spawns enemies, its objects are stopped and parked whatever their
            // inUse state. inUse itself is left unchanged here.
            if (arena.spawnEnemys)
            {
                if (GetComponentInChildren<Animator>())
                {
                    GetComponentInChildren<Animator>().SetBool("play", false);
                }
                else
                {
                    if (child.activeSelf)
                    {
                        child.SetActive(false);
                    }
                }
                if (transform.parent != mainParent)
                {
                    transform.SetParent(mainParent);
                }
                if (transform.position != startPos)
                {
                    transform.position = startPos;
                }
            }
        }


        if (!loot && !arena)
        {
            if (inUse)
            {

                if (!child.activeSelf)
                {
                    child.SetActive(true);
                }

                // With duration 1.5, release happens at the first check after 1.5 s of use, up to
                // 0.05 s later. A child with an Animator is told to stop playing rather than being
                // deactivated.
                if (counter > duration)
                {
                    if (child)
                    {
                        if (GetComponentInChildren<Animator>())
                        {
                            GetComponentInChildren<Animator>().SetBool("play", false);
                        }
                        else
                        {
                            if (child.activeSelf)
                            {
                                child.SetActive(false);
                            }
                        }
                    }
                    inUse = false;
                }

            }
            else if (!inUse)
            {
                // Once released, the counter restarts at zero and the object returns to its parent
                // and parking spot.
                counter = 0.0f;

                if (GetComponentInChildren<Animator>())
                {
                    GetComponentInChildren<Animator>().SetBool("play", false);
                }

                if (transform.parent != mainParent)
                {
                    transform.SetParent(mainParent);
                }
                if (transform.position != startPos)
                {


                    transform.position = startPos;

                }

            }
        }


    }

    // A click near the player picks up a dropped sword (the loot window shows it), the milk can
    // (its file opens the cow level) or a rune (its Rune_N file).
    void OnMouseOver()
    {
        PoolObjectsIndex index = GameObject.FindGameObjectWithTag("PoolObjectsIndex").GetComponent<PoolObjectsIndex>();
        // rune is 1, 2 or 3 when this object is the matching indexed rune, and 0 otherwise.
        int rune = this == index.rune_1 ? 1 : this == index.rune_2 ? 2 : this == index.rune_3 ? 3 : 0;
        if (inUse && Input.GetMouseButtonUp(0) && (tag == "LootSword" || tag == "Milk" || rune > 0))
        {
            Player player = Camera.main.GetComponentInChildren<Player>();
            LootWindow lootWindow = GameObject.FindGameObjectWithTag("LootWindow").GetComponent<LootWindow>();
            // Pickup needs no enemy near the player and a distance under 1 unit.
            if (!player.nearEnemy && Vector2.Distance(transform.position, player.transform.position) < 1)
            {
                if (tag == "Milk" || rune > 0)
                {
                    // The pickup is recorded as an empty marker file, Rune_1 to Rune_3 or milkcan,
                    // before the object is destroyed.
                    System.IO.File.Create(Application.persistentDataPath + (rune > 0 ? "/Rune_" + rune : "/milkcan")).Close();
                    Destroy(gameObject);
                }
                else if (!lootWindow.isOpen)
                {
                    // A sword is handed to the loot window only when that window is not already
                    // open.
                    lootWindow.swordGO = child;
                    lootWindow.isOpen = true;
                }
            }
        }
    }

    public void SetObject(Vector3 position)
    {
        transform.position = position;
        if (randomRotation)
        {
            // The integer overload gives a whole-degree angle from 0 to 359.
            rot.z = Random.Range(0, 360);
            child.transform.eulerAngles = rot;
        }

        if (child)
        {
            if (!child.activeSelf)
            {
                child.SetActive(true);
            }
        }

        if (!loot)
        {
            // Non-loot objects become children of the camera and move with it. Loot stays where it
            // was placed.
            transform.SetParent(Camera.main.transform);
        }

        // Setting inUse starts the counter in Update. The counter is only reset back to zero after
        // a release.
        inUse = true;
    }
}
