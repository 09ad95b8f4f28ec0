/*
 * Shows the four skill slots on the HUD (swirl, heal, shield, heavy) and tracks their cooldowns.
 * Start hides the skill bar unless a "churchman" file exists in the persistent data folder. It
 * then lights up each active skill's slot with its level. A repeating DoUpdate refreshes the
 * overlays ten times a second. Outside the "EndBoss" scene, cooldowns advance by one count per
 * action flagged on globalControll. In that scene, Update restarts a cooldown when the player
 * fires a skill, and EndBossSkillHandling advances it once per second. All of these share the
 * per-skill coolDown and coolDownCounter on globalControll and the player's useSkill request.
 */
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class InGameSkills : MonoBehaviour
{
    /// <summary>
    /// Found by tag in Start when left unassigned. Holds each skill's active flag, level, coolDown
    /// and coolDownCounter, which every method here reads and writes.
    /// </summary>
    public GlobalControll globalControll;
    /// <summary>
    /// Taken from the children of the object tagged MainCamera. DoUpdate retries this lookup on
    /// every tick while it is still missing.
    /// </summary>
    public Player         player;

    /// <summary>
    /// Set when swirl fires in the EndBoss scene. EndBossSkillHandling clears it once swirlTimer
    /// passes 0.1 s, so it stays true only briefly after firing.
    /// </summary>
    public bool  swirlUse;
    /// <summary>
    /// The xUsed flags mark a skill that is cooling down in the EndBoss scene. Each is cleared when
    /// its counter reaches coolDown.
    /// </summary>
    public bool  swirlUsed;
    public bool  healUsed;
    public bool  shieldUsed;
    public bool  hammerUsed;
    /// <summary>
    /// useShield is set when the shield fires and cleared only when its EndBoss cooldown ends.
    /// useHammer is set during the hammer cooldown and cleared by the ready branch.
    /// </summary>
    public bool  useShield;
    public bool  useHammer;

    /// <summary>
    /// These timers accumulate Time.deltaTime in the EndBoss scene. Each time one passes 1 s, its
    /// skill's counter gains one and the timer restarts at zero.
    /// </summary>
    public float swirlTimer;
    public float healTimer;
    public float shieldTimer;
    float        hammerTimer;

    public  GameObject healPrefab;

    /// <summary>
    /// Slot order is 1 swirl, 2 heal, 3 shield, 4 heavy. An enabled dark overlay greys out a slot
    /// that cannot be used.
    /// </summary>
    public  Image dark_1;
    public  Image dark_2;
    public  Image dark_3;
    public  Image dark_4;

    /// <summary>
    /// Sand clocks and counters are shown together while a slot cools down. The counter text is
    /// always coolDown minus coolDownCounter.
    /// </summary>
    public  Image sandClock_1;
    public  Image sandClock_2;
    public  Image sandClock_3;
    public  Image sandClock_4;

    public  Text counter_1;
    public  Text counter_2;
    public  Text counter_3;
    public  Text counter_4;

    public  Text level_1;
    public  Text level_2;
    public  Text level_3;
    public  Text level_4;

    /// <summary>
    /// Parent of all slots. Its visibility is decided once in Start from the churchman file and the
    /// skill levels.
    /// </summary>
    public  GameObject skillButtons;

    string persistentDataPath;

    // Start is called before the first frame update
    void Start()
    {
        // Cached here because both file checks below use it.
        persistentDataPath = Application.persistentDataPath;

        // Only the file's presence matters; its content is never read here.
        if (!File.Exists(persistentDataPath + "/churchman"))
        {
            skillButtons.SetActive(false);
        }

        // The lookup runs only when the field is empty. The object is found a second time to fetch
        // its component after confirming it exists.
        if (!globalControll && GameObject.FindGameObjectWithTag("GlobalControll"))
        {
            globalControll = GameObject.FindGameObjectWithTag("GlobalControll").GetComponent<GlobalControll>();
        }

        if (!player && GameObject.FindGameObjectWithTag("MainCamera"))
        {
            player = GameObject.FindGameObjectWithTag("MainCamera").GetComponentInChildren<Player>();
        }

        // Clocks and counters start hidden for every slot. Only active skills lose their dark
        // overlay and show a level; inactive slots keep their scene state.
        if (globalControll)
        {
            sandClock_1.enabled = false;
            counter_1.enabled   = false;
            sandClock_2.enabled = false;
            counter_2.enabled   = false;
            sandClock_3.enabled = false;
            counter_3.enabled   = false;
            sandClock_4.enabled = false;
            counter_4.enabled   = false;

            if (globalControll.swirlAttack.active)
            {
                dark_1.enabled    = false;
                level_1.enabled   = true;
                level_1.text      = globalControll.swirlAttack.level.ToString();
            }

            if (globalControll.heal.active)
            {
                dark_2.enabled  = false;
                level_2.enabled = true;
                level_2.text    = globalControll.heal.level.ToString();
            }

            if (globalControll.shield.active)
            {
                dark_3.enabled  = false;
                level_3.enabled = true;
                level_3.text    = globalControll.shield.level.ToString();
            }

            // The heavy slot shows no level text. It stays dark when godsHammerUsed is already
            // set.
            if (globalControll.heavyAttack.active && !globalControll.godsHammerUsed)
            {
                dark_4.enabled  = false;
                level_4.enabled = true;
                level_4.text    = string.Empty;
            }
        }

        // The bar is revealed only if the file exists and at least one skill level is above zero.
        // If the file exists but no level is above zero, the bar keeps its scene state.
        if (globalControll && File.Exists(persistentDataPath + "/churchman"))
        {
            if (globalControll.swirlAttack.level > 0   || 
                globalControll.heal.level        > 0   || 
                globalControll.shield.level      > 0   || 
                globalControll.heavyAttack.level > 0)
            {
                skillButtons.SetActive(true);
            }
        }

        // DoUpdate first runs 0.1 s after Start and then every 0.1 s, so the overlays refresh
        // independently of the frame rate.
        InvokeRepeating("DoUpdate", .1f, .1f);
    }

    // Update is called once per frame
    void Update()
    {
        // Outside this scene Update does nothing, and cooldowns are driven only by actions in
        // DoUpdate.
        if (SceneManager.GetActiveScene().name == "EndBoss")
        {
            // All four timers run every frame, whether or not their skill is cooling.
            swirlTimer  += Time.deltaTime;
            healTimer   += Time.deltaTime;
            shieldTimer += Time.deltaTime;
            hammerTimer += Time.deltaTime;

            // Consumes the player's request: the matching counter is reset to 0 and the used flag
            // starts the countdown in EndBossSkillHandling. Clearing useSkill at the end means
            // each request is handled once. For example, swirl fired with coolDown 5 shows 5, then
            // counts down to 0 over about five seconds.
            if (player.useSkill)
            {
                if (player.skill == Player.SKILL.swirl)
                {
                    swirlTimer                         = 0;
                    globalControll.swirlAttack.coolDownCounter = 0;
                    swirlUse                           = true;
                    swirlUsed                          = true;
                }

                if (player.skill == Player.SKILL.heal)
                {
                    healTimer                   = 0;
                    globalControll.heal.coolDownCounter = 0;
                    healUsed                    = true;
                }

                // useShield set here stays true for the whole shield cooldown.
                if (player.skill == Player.SKILL.shield)
                {
                    useShield                     = true;
                    shieldTimer                   = 0;
                    globalControll.shield.coolDownCounter = 0;
                    shieldUsed                    = true;
                }

                if (player.skill == Player.SKILL.heavy)
                {
                    hammerTimer                         = 0;
                    globalControll.heavyAttack.coolDownCounter = 0;
                    hammerUsed                          = true;
                }

                player.useSkill = false;
            }
        }
    }

    void DoUpdate()
    {
        if (!player && GameObject.FindGameObjectWithTag("MainCamera"))
        {
            player = GameObject.FindGameObjectWithTag("MainCamera").GetComponentInChildren<Player>();
        }

        // Nothing updates until both references exist.
        if (globalControll && player)
        {
            if (SceneManager.GetActiveScene().name != "EndBoss")
            {
                // action is a one-shot flag: each set advances every counter by one and is then
                // cleared, so one action is never counted twice. The shield counter advances only
                // while the player's shieldPower is at or below zero.
                if (globalControll.action)
                {
                    globalControll.swirlAttack.coolDownCounter++;
                    globalControll.heal.coolDownCounter++;
                    if (player.shieldPower <= 0) {
                        globalControll.shield.coolDownCounter++;
                    }
                    globalControll.heavyAttack.coolDownCounter++;

                    globalControll.action = false;
                }

                // Heal and heavy are locked once their used flag on globalControll is set.
                // Cancelling useSkill here sends this tick into the shield display branch below.
                if (globalControll.healUsed && player.skill == Player.SKILL.heal)
                {
                    dark_2.enabled = true;
                    sandClock_2.enabled = false;
                    counter_2.enabled = false;
                    player.useSkill = false;
                }

                if (globalControll.godsHammerUsed && player.skill == Player.SKILL.heavy)
                {
                    dark_4.enabled = true;
                    sandClock_4.enabled = false;
                    counter_4.enabled = false;
                    player.useSkill = false;
                }

                // A swirl request restarts its cooldown at zero. useSkill is not cleared here.
                if (player.useSkill)
                {
                    if (player.skill == Player.SKILL.swirl)
                    {
                        dark_1.enabled                     = true;
                        globalControll.swirlAttack.coolDownCounter = 0;
                    }
                }
                else
                {
                    // The shield slot updates only when no request is pending. It stays dark while
                    // the skill is inactive or the shield still has power. Otherwise it counts
                    // down: with coolDown 4 and counter 1, the counter shows 3.
                    if (!globalControll.shield.active)
                    {
                        dark_3.enabled = true;
                    }
                    else
                    {
                        if (player.shieldPower > 0)
                        {
                            dark_3.enabled = true;
                        }

                        if (player.shieldPower <= 0)
                        {
                            if (globalControll.shield.coolDownCounter < globalControll.shield.coolDown)
                            {
                                dark_3.enabled = true;
                                sandClock_3.enabled = true;
                                counter_3.enabled = true;
                                counter_3.text = (globalControll.shield.coolDown - globalControll.shield.coolDownCounter).ToString();
                            }
                            else
                            {
                                sandClock_3.enabled = false;
                                counter_3.enabled = false;
                                dark_3.enabled = false;
                            }
                        }
                    }
                }

                // Only swirl and shield show countdowns in normal scenes; heal and heavy change
                // here only through the locks above.
                if (globalControll.swirlAttack.active)
                {
                    if (globalControll.swirlAttack.coolDownCounter < globalControll.swirlAttack.coolDown)
                    {
                        sandClock_1.enabled = true;
                        counter_1.enabled = true;
                        dark_1.enabled    = true;
                        counter_1.text = (globalControll.swirlAttack.coolDown - globalControll.swirlAttack.coolDownCounter).ToString();
                    }
                    else
                    {
                        dark_1.enabled = false;
                        sandClock_1.enabled = false;
                        counter_1.enabled = false;
                    }
                }
            }
            else
            {
                EndBossSkillHandling();
            }
        }
    }

    /// <summary>
    /// Each slot has three branches: cooling (used and active), ready (active, not used) and
    /// inactive (dark). A timer is reset to 0 after passing 1 s, which drops any overshoot, so each
    /// count takes slightly over a second.
    /// </summary>
    void EndBossSkillHandling()
    {
        if (swirlUsed && globalControll.swirlAttack.active)
        {
            // Swirl's coolDown is overwritten to 5 on every cooling tick. With counter 0 the text
            // shows 5; once the counter reaches 5, swirlUsed clears and the next tick hides the
            // overlay.
            globalControll.swirlAttack.coolDown = 5;
            sandClock_1.enabled = true;
            dark_1.enabled = true;
            counter_1.enabled = true;
            counter_1.text = (globalControll.swirlAttack.coolDown - globalControll.swirlAttack.coolDownCounter).ToString();

            if (swirlTimer > 0.1f)
            {
                swirlUse = false;
            }

            if (swirlTimer > 1)
            {
                globalControll.swirlAttack.coolDownCounter++;
                swirlTimer = 0;
            }

            if (globalControll.swirlAttack.coolDownCounter >= globalControll.swirlAttack.coolDown)
            {
                swirlUsed = false;
            }
        }
        else if (!swirlUsed && globalControll.swirlAttack.active)
        {
            sandClock_1.enabled = false;
            dark_1.enabled = false;
            counter_1.enabled = false;
        }
        else if (!globalControll.swirlAttack.active)
        {
            dark_1.enabled = true;
        }

        if (healUsed && globalControll.heal.active)
        {
            sandClock_2.enabled = true;
            dark_2.enabled = true;
            counter_2.enabled = true;
            counter_2.text = (globalControll.heal.coolDown - globalControll.heal.coolDownCounter).ToString();

            // Heal keeps whatever coolDown globalControll holds, unlike swirl and heavy.
            if (healTimer > 1)
            {
                globalControll.heal.coolDownCounter++;
                healTimer = 0;
            }

            if (globalControll.heal.coolDownCounter >= globalControll.heal.coolDown)
            {
                healUsed = false;
            }
        }
        else if (!healUsed && globalControll.heal.active)
        {
            sandClock_2.enabled = false;
            dark_2.enabled = false;
            counter_2.enabled = false;
        }
        else if (!globalControll.heal.active)
        {
            dark_2.enabled = true;
        }

        if (shieldUsed && globalControll.shield.active)
        {
            // Logs the counter and coolDown to the console on every cooling tick.
            print(globalControll.shield.coolDownCounter + " " + globalControll.shield.coolDown);
            sandClock_3.enabled = true;
            dark_3.enabled = true;
            counter_3.enabled = true;
            counter_3.text = (globalControll.shield.coolDown - globalControll.shield.coolDownCounter).ToString();

            if (shieldTimer > 1)
            {
                globalControll.shield.coolDownCounter++;
                shieldTimer = 0;
            }

            // When the cooldown ends, the player's shine and shield objects are switched off and
            // all shield flags are cleared. In this scene the shield therefore lasts exactly as
            // long as its cooldown.
            if (globalControll.shield.coolDownCounter >= globalControll.shield.coolDown)
            {
                if (player.shineGo.activeSelf)
                {
                    player.shineGo.SetActive(false);
                }

                if (player.shieldGo.activeSelf)
                {
                    player.shieldGo.SetActive(false);
                }

                player.useShield = false;
                shieldUsed       = false;
                useShield        = false;
            }
        }
        else if (!shieldUsed && globalControll.shield.active)
        {
            sandClock_3.enabled = false;
            dark_3.enabled = false;
            counter_3.enabled = false;
        }
        else if (!globalControll.shield.active)
        {
            dark_3.enabled = true;
        }

        if (hammerUsed && globalControll.heavyAttack.active)
        {
            // Heavy's cooldown is also forced to five counts here.
            globalControll.heavyAttack.coolDown = 5;
            sandClock_4.enabled = true;
            dark_4.enabled = true;
            counter_4.enabled = true;
            counter_4.text = (globalControll.heavyAttack.coolDown - globalControll.heavyAttack.coolDownCounter).ToString();

            // useHammer is set on any cooling tick where hammerTimer is under 2 s.
            if(hammerTimer < 2f) {
                useHammer = true;
            }

            if (hammerTimer > 1)
            {
                globalControll.heavyAttack.coolDownCounter++;
                hammerTimer = 0;
            }

            if (globalControll.heavyAttack.coolDownCounter >= globalControll.heavyAttack.coolDown)
            {
                // Clearing godsHammerUsed removes the lock that Start and DoUpdate apply to the
                // heavy slot.
                globalControll.godsHammerUsed = false;
                hammerUsed = false;
            }
        }
        else if (!hammerUsed && globalControll.heavyAttack.active)
        {
            useHammer = false;
            sandClock_4.enabled = false;
            dark_4.enabled = false;
            counter_4.enabled = false;
        }
        else if (!globalControll.heavyAttack.active)
        {
            dark_4.enabled = true;
        }
    }
}
