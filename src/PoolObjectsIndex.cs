/*
 * Gathers pooled objects by tag into arrays per kind, so other code can look them up through this
 * component. This happens once at Start in any scene other than NewMain. Each array is sized to
 * the number of tagged objects. The single crit and hit entries are looked up only if they were
 * not set in the inspector. The buff entry is optional and is retried every frame until found. The
 * rune entries are not filled here.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class PoolObjectsIndex : MonoBehaviour
{
    public PoolObject[] bloodBullets;
    public PoolObject[] webBullets;
    public PoolObject crit;
    public PoolObject hitParticle;
    public PoolObject buffParticle;
    public PoolObject[] loot;
    public PoolObject[] coins;
    public PoolObject[] blood;
    public PoolObject[] gems;
    public PoolObject[] cookies;
    public PoolObject[] swords;

    public PoolObject rune_1, rune_2, rune_3,milkCan;
    
	// Use this for initialization
	void Start ()
    {
        // In the NewMain scene nothing is gathered, and inspector values stay as they are.
        if (SceneManager.GetActiveScene().name != "NewMain")
        {

            // milkCan is always taken from the Milk-tagged object here, replacing any inspector
            // value.
            milkCan = GameObject.FindGameObjectWithTag("Milk").GetComponent<PoolObject>();

            // Each array is sized by one tag query and filled by index from repeated queries, so
            // entry i holds the PoolObject of the i-th object returned. A tag with no objects
            // gives an empty array.
            bloodBullets = new PoolObject[GameObject.FindGameObjectsWithTag("BloodBullet").Length];
            for (int i = 0; i < bloodBullets.Length; i++)
            {
                bloodBullets[i] = GameObject.FindGameObjectsWithTag("BloodBullet")[i].GetComponent<PoolObject>();
            }

            webBullets = new PoolObject[GameObject.FindGameObjectsWithTag("WebBullet").Length];
            for (int i = 0; i < webBullets.Length; i++)
            {
                webBullets[i] = GameObject.FindGameObjectsWithTag("WebBullet")[i].GetComponent<PoolObject>();
            }
            cookies = new PoolObject[GameObject.FindGameObjectsWithTag("Cookie").Length];
            for (int i = 0; i < cookies.Length; i++)
            {
                cookies[i] = GameObject.FindGameObjectsWithTag("Cookie")[i].GetComponent<PoolObject>();
            }
            if (!crit)
            {
                crit = GameObject.FindGameObjectWithTag("Crit_Enemy").GetComponent<PoolObject>();
            }
            if (!hitParticle)
            {
                hitParticle = GameObject.FindGameObjectWithTag("EnemyHit").GetComponent<PoolObject>();
            }
            // Buff is looked up only when a Buff-tagged object exists, unlike crit and hit.
            if (!buffParticle && GameObject.FindGameObjectWithTag("Buff"))
            {
                buffParticle = GameObject.FindGameObjectWithTag("Buff").GetComponent<PoolObject>();
            }
            coins = new PoolObject[GameObject.FindGameObjectsWithTag("Coin").Length];
            for (int i = 0; i < coins.Length; i++)
            {
                coins[i] = GameObject.FindGameObjectsWithTag("Coin")[i].GetComponent<PoolObject>();
            }
            loot = new PoolObject[GameObject.FindGameObjectsWithTag("Loot").Length];
            for (int i = 0; i < loot.Length; i++)
            {
                loot[i] = GameObject.FindGameObjectsWithTag("Loot")[i].GetComponent<PoolObject>();
            }
            blood = new PoolObject[GameObject.FindGameObjectsWithTag("Blood").Length];
            for (int i = 0; i < blood.Length; i++)
            {
                blood[i] = GameObject.FindGameObjectsWithTag("Blood")[i].GetComponent<PoolObject>();
            }
            gems = new PoolObject[GameObject.FindGameObjectsWithTag("Gem").Length];
            for (int i = 0; i < gems.Length; i++)
            {
                gems[i] = GameObject.FindGameObjectsWithTag("Gem")[i].GetComponent<PoolObject>();
            }
            swords = new PoolObject[GameObject.FindGameObjectsWithTag("LootSword").Length];
            for (int i = 0; i < swords.Length; i++)
            {
                swords[i] = GameObject.FindGameObjectsWithTag("LootSword")[i].GetComponent<PoolObject>();
            }
        }
    }

    // Update is called once per frame
    void Update () {
		if(SceneManager.GetActiveScene().name != "NewMain")
        {
            // Each frame until buffParticle is set, it checks for an object named Buff and then
            // takes the Buff-tagged object's PoolObject.
            if (!buffParticle)
            {
                if (GameObject.Find("Buff"))
                {
                    buffParticle = GameObject.FindGameObjectWithTag("Buff").GetComponent<PoolObject>();
                }
            }
            
        }
        
	}
}
