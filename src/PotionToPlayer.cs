/*
 * Flies a potion icon toward the on-screen target for its type and removes it on arrival. SetType
 * picks the type from an integer and sets the target and sprite. DoUpdate re-reads the target
 * position every 0.3 s, after a first call at 0.1 s, so a moving target is followed. Update eases
 * the icon toward the target, gives heal potions the big sprite once big potions are bought, and
 * destroys the object within 0.1 units. GlobalControll is looked up by tag and retried each frame
 * until found.
 */
using UnityEngine;

public class PotionToPlayer : MonoBehaviour
{
    /// <summary>
    /// SetType casts an integer, so 0 is heal, 1 poison, 2 blurred and 3 weakened.
    /// </summary>
    public enum POTIONTYPE
    {
        heal,
        poison,
        blurred,
        weakened        
    };
    public POTIONTYPE potionType;

    public Sprite poisonSprite;
    public Sprite blurredSprite;
    public Sprite weakenedSprite;

    public Sprite bigPotion;

    public Vector3 target;
    public SpriteRenderer spriteRenderer;

    public GlobalControll globalControll;

    // Use this for initialization
    void Start()
    {

        if (!globalControll)
        {
            if (GameObject.FindGameObjectWithTag("GlobalControll"))
            {
                globalControll = GameObject.FindGameObjectWithTag("GlobalControll").GetComponent<GlobalControll>();
            }
        }

        InvokeRepeating("DoUpdate", 0.1f, 0.3f);
    }

    // Update is called once per frame
    void Update()
    {
        // Each frame covers 8*deltaTime of the remaining gap, which is 16 percent at 0.02 s, so
        // the icon slows as it nears the target.
        transform.position = Vector2.Lerp(transform.position, target, Time.deltaTime * 8.0f);

        if (globalControll)
        {
            if ((globalControll.bigPotionsBuyed) && (potionType == POTIONTYPE.heal))
            {
                spriteRenderer.sprite = bigPotion;
            }
        }
        else if (!globalControll)
        {
            if (GameObject.FindGameObjectWithTag("GlobalControll"))
            {
                globalControll = GameObject.FindGameObjectWithTag("GlobalControll").GetComponent<GlobalControll>();
            }
        }
        // Arrival is measured in x and y only, with a threshold under 0.1 units.
        if (Vector2.Distance(transform.position, target) < 0.1f)
        {

            DestroyImmediate(gameObject);
        }
    }
    void DoUpdate()
    {

        if (potionType == POTIONTYPE.blurred)
        {
            target = GameObject.Find("BlurredTarget").transform.position;
        }
        else if (potionType == POTIONTYPE.heal)
        {
            target = GameObject.Find("HealTarget").transform.position;
        }
        else if (potionType == POTIONTYPE.weakened)
        {
            target = GameObject.Find("WeakenedTarget").transform.position;
        }
        else if (potionType == POTIONTYPE.poison)
        {
            target = GameObject.Find("PoisonTarget").transform.position;
        }

    }

    public void SetType(int typeNumber)
    {
        potionType = (POTIONTYPE)typeNumber;
        if (potionType == POTIONTYPE.blurred)
        {
            target = GameObject.Find("BlurredTarget").transform.position;
        }
        else if (potionType == POTIONTYPE.heal)
        {
            target = GameObject.Find("HealTarget").transform.position;
        }
        else if (potionType == POTIONTYPE.weakened)
        {
            target = GameObject.Find("WeakenedTarget").transform.position;
        }
        else if (potionType == POTIONTYPE.poison)
        {
            target = GameObject.Find("PoisonTarget").transform.position;
        }

        // Heal has no case here, so it keeps its existing sprite unless Update swaps in bigPotion.
        if (potionType == POTIONTYPE.blurred)
        {
            spriteRenderer.sprite = blurredSprite;
        }
        else if (potionType == POTIONTYPE.weakened)
        {
            spriteRenderer.sprite = weakenedSprite;
        }
        else if (potionType == POTIONTYPE.poison)
        {
            spriteRenderer.sprite = poisonSprite;
        }


    }
}
