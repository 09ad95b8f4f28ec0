/*
 * A Unity loot panel that compares a dropped sword with the equipped one and lets the player equip
 * it or turn it into gold. Update looks up missing scene objects every frame; while isOpen is true
 * it rolls new stats once per opening, copies the dropped sword's sprites, colours the stat texts
 * and pops the panel in, and while closed it re-arms the roll and pops the panel out. Accept
 * writes the displayed parts and stats into the shared GlobalControll, refreshes the player's
 * sword and saves. Decline pays out gold based on the rolled stats. Both destroy the dropped item
 * and close the window by clearing isOpen.
 */
using UnityEngine;
using UnityEngine.UI;
using System.IO;

public class LootWindow : MonoBehaviour {

	/// <summary>
	/// Drives Update: true shows the panel and rolls stats, false hides it; Accept and Decline set
	/// it back to false.
	/// </summary>
	public bool isOpen;

	public Animator animator;

	public Message message;

	public Image newBladeImage;
	public Image newGuardImage;
	public Image newHoldImage;

	public Image currentBladeImage;
	public Image currentGuardImage;
	public Image currentHoldImage;

	public Text newAgilityText;
	public Text newStrenghtText;

	public Text currentAgilityText;
	public Text currentStrenghtText;

	public GlobalControll globalControll;

    public Color textColor;

    /// <summary>
    /// Its child SpriteRenderers are read in order as blade, guard and hold, and its parent object
    /// is destroyed when the player accepts or declines.
    /// </summary>
    public GameObject swordGO; // item witch player can choose
    /// <summary>
    /// Rolled stats for the offered sword; Update overwrites them each time the window opens while
    /// globalControll is found.
    /// </summary>
    public int newStrenght;
    public int newAility;

    public AudioClip goldSoundClip;
    public AudioClip equipSoundClip;

    public SwordItemPlayer playerSword;

    private PoolObjectsIndex poolObjectsIndex;
    public GameController gameController;
    public Player player;

    private SelectLanguage languageManager;

    private string persistentDataPath;

    /// <summary>
    /// True while the window is closed, so the first open frame rolls stats exactly once and later
    /// frames keep them.
    /// </summary>
    private bool randomStats = true;

    private void Start()
    {
        gameObject.tag = "LootWindow";

        persistentDataPath = Application.persistentDataPath;

        if (!languageManager && GameObject.FindGameObjectWithTag("Language"))
        {
            languageManager = GameObject.FindGameObjectWithTag("Language").GetComponent<SelectLanguage>();
        }

        if (GameObject.FindGameObjectWithTag("GlobalControll"))
        {
            globalControll = GameObject.FindGameObjectWithTag("GlobalControll").GetComponent<GlobalControll>();
        }

        if (!poolObjectsIndex && GameObject.FindGameObjectWithTag("PoolObjectsIndex"))
        {
            poolObjectsIndex = GameObject.FindGameObjectWithTag("PoolObjectsIndex").GetComponent<PoolObjectsIndex>();
        }

        if (!player && GameObject.FindGameObjectWithTag("Player"))
        {
            player = GameObject.FindGameObjectWithTag("Player").GetComponent<Player>();
        }

        if (!gameController && GameObject.FindGameObjectWithTag("GameController"))
        {
            gameController = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>();
        }

        if (!playerSword && GameObject.Find("SwordItemPlayer"))
        {
            playerSword = GameObject.Find("SwordItemPlayer").GetComponent<SwordItemPlayer>();
        }
               

        // Stats below 1 are raised to 1 before the first display; the equipped sword's stats and
        // parts are shown from GlobalControll.
        if (globalControll)
        {
            if (newAility < 1)
            {
                newAility = 1;
            }

            if (newStrenght < 1)
            {
                newStrenght = 1;
            }

            currentAgilityText.text = globalControll.WeaponAgility.ToString();
            currentStrenghtText.text = globalControll.weaponStrenght.ToString();

            newAgilityText.text = newAility.ToString();
            newStrenghtText.text = newStrenght.ToString();

            currentBladeImage.sprite = globalControll.blade;
            currentGuardImage.sprite = globalControll.guard;
            currentHoldImage.sprite = globalControll.hold;

            currentBladeImage.color = globalControll.bladeColor;
            currentGuardImage.color = globalControll.guardColor;
            currentHoldImage.color = globalControll.holdColor;
        }
    }

    private void Update () {

        if (!globalControll && GameObject.FindGameObjectWithTag("GlobalControll"))
        {
            globalControll = GameObject.FindGameObjectWithTag("GlobalControll").GetComponent<GlobalControll>();
        }

        if (!poolObjectsIndex && GameObject.FindGameObjectWithTag("PoolObjectsIndex"))
        {
            poolObjectsIndex = GameObject.FindGameObjectWithTag("PoolObjectsIndex").GetComponent<PoolObjectsIndex>();
        }

        if (!player && GameObject.FindGameObjectWithTag("Player"))
        {
            player = GameObject.FindGameObjectWithTag("Player").GetComponent<Player>();
        }

        if (!gameController && GameObject.FindGameObjectWithTag("GameController"))
        {
            gameController = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>();
        }

        if (isOpen)
        {
            // The empty marker file makes the message with text 320 appear only on the first
            // opening on this device; Dispose closes the handle File.Create returns.
            if (!File.Exists(persistentDataPath + "/first_weapon_info"))
            {
                message.setMessage(languageManager.GetText(320), false, false);

                File.Create(persistentDataPath + "/first_weapon_info").Dispose();
            }

            // show agility color
            if (newAility > globalControll.WeaponAgility)
            {
                newAgilityText.color = Color.green;
                currentAgilityText.color = Color.red;

                newAgilityText.text = newAility.ToString() + "(+" + (newAility - globalControll.WeaponAgility) + ")";
            }

            else if (newAility < globalControll.WeaponAgility)
            {
                newAgilityText.color = Color.red;
                currentAgilityText.color = Color.green;

                newAgilityText.text = newAility.ToString() + "(" + (newAility - globalControll.WeaponAgility) + ")";
            }

            else if (newAility == globalControll.WeaponAgility)
            {
                newAgilityText.color = textColor;
                currentAgilityText.color = textColor;

                newAgilityText.text = newAility.ToString();
            }

            // show strenght color
            if (newStrenght > globalControll.weaponStrenght)
            {
                newStrenghtText.color = Color.green;
                currentStrenghtText.color = Color.red;

                newStrenghtText.text = newStrenght.ToString() + "(+" + (newStrenght - globalControll.weaponStrenght) + ")";
            }

            else if (newStrenght < globalControll.weaponStrenght)
            {
                newStrenghtText.color = Color.red;
                currentStrenghtText.color = Color.green;

                newStrenghtText.text = newStrenght.ToString() + "(" + (newStrenght - globalControll.weaponStrenght) + ")";
            }

            else if (newStrenght == globalControll.weaponStrenght)
            {
                newStrenghtText.color = textColor;
                currentStrenghtText.color = textColor;

                newStrenghtText.text = newStrenght.ToString();
            }

            if (globalControll)
            {
                if (randomStats)
                {
                    // The new sword shows the dropped one's parts (its renderers: blade, guard, hold).
                    SpriteRenderer[] parts = swordGO.GetComponentsInChildren<SpriteRenderer>();
                    // Needs at least three SpriteRenderers under swordGO; fewer would throw an
                    // index exception here.
                    newBladeImage.sprite = parts[0].sprite;
                    newBladeImage.color = parts[0].color;
                    newGuardImage.sprite = parts[1].sprite;
                    newGuardImage.color = parts[1].color;
                    newHoldImage.sprite = parts[2].sprite;
                    newHoldImage.color = parts[2].color;

                    if (!globalControll.arena)
                    {
                        // Random.Range with ints excludes the upper bound, so stats fall in
                        // a..a+4. Example: dungeonNumber 12 gives a = 7 and stats 7 to 11;
                        // dungeonNumber 3 clamps a to 0, giving 0 to 4.
                        int a = (int)globalControll.dungeonNumber - 5;
                        if (a < 0)
                        {
                            a = 0;
                        }

                        newStrenght = Random.Range(a, a + 5); // randomize strenght
                        newAility = Random.Range(a, a + 5); // randomize agility
                    }

                    else
                    {
                        // The cast happens before the division, so this is integer division:
                        // dungeonNumber 15 gives 7 - 5 = 2 and stats 2 to 6.
                        int a = (int)globalControll.dungeonNumber / 2 - 5;
                        if (a < 0)
                        {
                            a = 0;
                        }

                        newStrenght = Random.Range(a, a + 5); // randomize strenght
                        newAility = Random.Range(a, a + 5); // randomize agility
                    }

                    // A roll of 0 is possible whenever a is 0, so both stats are raised to a
                    // minimum of 1.
                    if (newAility < 1)
                    {
                        newAility = 1;
                    }

                    if (newStrenght < 1)
                    {
                        newStrenght = 1;
                    }
                }
                       

                currentAgilityText.text = globalControll.WeaponAgility.ToString();
                currentStrenghtText.text = globalControll.weaponStrenght.ToString();

                currentBladeImage.sprite = globalControll.blade;
                currentGuardImage.sprite = globalControll.guard;
                currentHoldImage.sprite = globalControll.hold;

                currentBladeImage.color = globalControll.bladeColor;
                currentGuardImage.color = globalControll.guardColor;
                currentHoldImage.color = globalControll.holdColor;

                // PopIn and PopOut are kept opposite so the animator plays the opening state.
                animator.SetBool("PopIn", true);
                animator.SetBool("PopOut", false);

                // Cleared only after a successful pass, so the roll is retried every frame until
                // globalControll exists.
                randomStats = false;
            }
        }

        else
        {
            // Re-arms the roll so the next opening gets fresh stats and sprites.
            randomStats = true;

            // The bools are written only when they differ, leaving the animator alone on frames
            // where nothing changes.
            if (animator.GetBool("PopIn") == true)
            {
                animator.SetBool("PopIn", false);
            }

            if (animator.GetBool("PopOut") == false)
            {
                animator.SetBool("PopOut", true);
            }
        }
    }

    public void Accept()
    {
        // Does nothing while the message is on screen, so the first-time message cannot be skipped
        // by accepting.
        if (globalControll && !message.show)
        {
            // The agiCnt and strCnt files, if present, are removed before the new stats are
            // stored.
            if (File.Exists(persistentDataPath + "/agiCnt"))
            {
                File.Delete(persistentDataPath + "/agiCnt");
            }

            if (File.Exists(persistentDataPath + "/strCnt"))
            {
                File.Delete(persistentDataPath + "/strCnt");
            }

            // Marker file created only once, when the first weapon is accepted.
            if (!File.Exists(persistentDataPath + "/first_weapon"))
            {
                File.Create(persistentDataPath + "/first_weapon").Dispose();
            }                       

            AudioSource.PlayClipAtPoint(equipSoundClip, Camera.main.transform.position, 1);

            // Parts are taken from the Images that Update filled from swordGO, so the player gets
            // exactly what was displayed.
            globalControll.blade = newBladeImage.sprite;
            globalControll.guard = newGuardImage.sprite;
            globalControll.hold = newHoldImage.sprite;

            globalControll.bladeColor = newBladeImage.color;
            globalControll.guardColor = newGuardImage.color;
            globalControll.holdColor = newHoldImage.color;

            globalControll.weaponStrenght = newStrenght;

            globalControll.WeaponAgility = newAility;

            Destroy(swordGO.transform.parent.gameObject);

            // GlobalControll is updated first so UpdateWeapon and SaveWeapon both read the new
            // parts and stats.
            playerSword.UpdateWeapon();

            globalControll.SaveWeapon();

            isOpen = false;
        }
    }

    public void Decline()
    {
        // Unlike Accept, this only checks that message exists, not whether it is showing.
        if (globalControll && message)
        {
            AudioSource.PlayClipAtPoint(goldSoundClip, Camera.main.transform.position, 1);

            int val = 0;

            // Int Random.Range excludes the max, so newAility 3 gives 30 to 74 and newStrenght 2
            // gives 20 to 49, a total of 50 to 123 gold.
            int agilityValue = UnityEngine.Random.Range(newAility * 10, newAility * 25);
            int strenghtValue = UnityEngine.Random.Range(newStrenght * 10, newStrenght * 25);

            val = agilityValue + strenghtValue;
            
            // Every free coin among the first 20 pooled coins is placed at the hold image. The
            // number of coins shown does not depend on val, and the pool must hold at least 20
            // entries.
            for (int i = 0; i < 20; i++)
            {
                if (!poolObjectsIndex.coins[i].inUse)
                {
                    poolObjectsIndex.coins[i].SetObject(newHoldImage.transform.position);
                }
            }

            // The same amount is added in four places: the player, the GameController's total and
            // both GlobalControll counters.
            player.GetGold(val);

            gameController.playerGold += val;
            globalControll.allGoldCollectedConuter += val;
            globalControll.inGameGoldCollectet += val;

            Destroy(swordGO.transform.parent.gameObject);

            // Closing lets the next Update pop the panel out and re-arm the stat roll.
            isOpen = false;
        }
    }
}
