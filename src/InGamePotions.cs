/*
 * Drives the potion bar of the in-game HUD. Every 0.1 seconds it refreshes the four potion
 * counters from GlobalControll, swaps in the large heal-potion sprite and shows or hides potion
 * slots according to marker files in the persistent data folder. Only the existence of those files
 * is checked, never their contents. UsePotion takes a potion number from 1 to 4, spends a potion
 * from GlobalControll's counters, clears the matching debuff time or heals the Player, then calls
 * GlobalControll.SavePotions.
 */
using UnityEngine;
using System.IO;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class InGamePotions : MonoBehaviour {

    /// <summary>
    /// True until the first heal potion has been recorded, and always true in the FirstRun1_2
    /// scene; recomputed in Start and on every tick.
    /// </summary>
    public bool firstPotion = false;

    public Text poisonCounterText;
    public Text weakenedCounterText;
    public Text blurredCounterText;
    public Text healCounterText;

    /// <summary>
    /// Activated once the firstPotionPickedUp marker file exists; nothing here deactivates them
    /// again.
    /// </summary>
    public GameObject[] firstRunPotionsGo;
    

    public Player player;
    public GlobalControll globalControll;

    public Image healPotionImage;

    public AudioClip potionSoundClip;
    public Sprite bigPotion;

    /// <summary>
    /// Read once in Start and used to build every marker-file path.
    /// </summary>
    string persistentDataPath;

	void Start () {
        persistentDataPath = Application.persistentDataPath;

        if (!globalControll) {
            if (GameObject.FindGameObjectWithTag("GlobalControll")) {
                globalControll = GameObject.FindGameObjectWithTag("GlobalControll").GetComponent<GlobalControll>();
            }
        }

        if (!player) {
            if (GameObject.FindGameObjectWithTag("Player")) {
                player = GameObject.FindGameObjectWithTag("Player").GetComponent<Player>();
            }
        }

        // False only when the marker file exists and the active scene is not FirstRun1_2, so that
        // scene always treats the next potion as the first.
        if (File.Exists(persistentDataPath + "/firstPotionPickedUp") && SceneManager.GetActiveScene().name != "FirstRun1_2") {
            firstPotion = false;
        } else {
            firstPotion = true;
        }

        if (File.Exists(persistentDataPath + "/largePotion")) {
            healPotionImage.sprite = bigPotion;
        }

        InvokeRepeating("DoUpdate", 0.1f, 0.1f);
	}
	
	void DoUpdate () {
        if (File.Exists(persistentDataPath + "/firstPotionPickedUp") && SceneManager.GetActiveScene().name != "FirstRun1_2") {
            firstPotion = false;
        } else {
            firstPotion = true;
        }

        if (File.Exists(persistentDataPath + "/largePotion")) {
            healPotionImage.sprite = bigPotion;
        }

        // Retried on each tick in case no GlobalControll existed when Start ran.
        if (!globalControll){
            if (GameObject.FindGameObjectWithTag("GlobalControll")) {
                globalControll = GameObject.FindGameObjectWithTag("GlobalControll").GetComponent<GlobalControll>();
            }
        }

        if (globalControll) {
            // Each counter reads as count over bag size, e.g. 2 poison cures with a bagBackSize of
            // 5 shows "2/5".
            poisonCounterText.text = globalControll.poisonCounter.ToString() + "/" + globalControll.bagBackSize.ToString();
            weakenedCounterText.text = globalControll.weakenedCounter.ToString() + "/" + globalControll.bagBackSize.ToString();
            blurredCounterText.text = globalControll.blurredCounter.ToString() + "/" + globalControll.bagBackSize.ToString();
            healCounterText.text = globalControll.healCounter.ToString() + "/" + globalControll.bagBackSize.ToString();
        }

        // Until the shop_Intro marker exists, the parent objects of the poison, weakened and
        // blurred counters are hidden; the heal counter stays visible.
        if (!File.Exists(persistentDataPath + "/shop_Intro")) {
            if (poisonCounterText.transform.parent.gameObject.activeSelf) {
                poisonCounterText.transform.parent.gameObject.SetActive(false);
            }
            if (weakenedCounterText.transform.parent.gameObject.activeSelf) {
                weakenedCounterText.transform.parent.gameObject.SetActive(false);
            }
            if (blurredCounterText.transform.parent.gameObject.activeSelf) {
                blurredCounterText.transform.parent.gameObject.SetActive(false);
            }
        }

        // Records the first heal potion: once healCounter is above zero the marker file is
        // created, and from the next tick firstPotion turns false outside FirstRun1_2.
        if (firstPotion) {
            if (globalControll) {
                if (globalControll.healCounter > 0) {
                    if (!File.Exists(persistentDataPath + "/firstPotionPickedUp")) {
                        // File.Create returns an open stream; disposing it closes the handle and
                        // leaves an empty file that serves as the flag.
                        File.Create(persistentDataPath + "/firstPotionPickedUp").Dispose();
                    }
                }
            }
        }
        if (File.Exists(persistentDataPath + "/firstPotionPickedUp")) {
            for (int i = 0; i < firstRunPotionsGo.Length; i++) {
                if (!firstRunPotionsGo[i].activeSelf) {
                    if (!firstRunPotionsGo[i].activeSelf) {
                        firstRunPotionsGo[i].SetActive(true);
                    }
                }
            }
        }
	}

    /// <summary>
    /// Number 1, 2 or 3 cures poisoned, weakened or blurred, and 4 heals; any other number only
    /// saves. Nothing runs without globalControll, and player must be assigned, since it is read
    /// without a check.
    /// </summary>
    public void UsePotion(int number) {
        if (globalControll) {
            if (number == 1) {
                // A cure is spent only when the player has exactly this debuff and at least one
                // potion of that kind is left; debuffTime is then set to 0.
                if (player.debuff == Player.DEBUFF.poisoned) {
                    if (globalControll.poisonCounter > 0) {
                        globalControll.poisonCounter--;
                        if (player.debuff == Player.DEBUFF.poisoned) {
                            player.debuffTime = 0;
                        }

                        // Camera.main requires a camera tagged MainCamera in the scene; the clip
                        // plays at its position at volume 0.3.
                        AudioSource.PlayClipAtPoint(potionSoundClip, Camera.main.transform.position, 0.3f);
                    }
                }    
            } else if (number == 2) {
                if (player.debuff == Player.DEBUFF.weakened) {
                    if (globalControll.weakenedCounter > 0) {
                        globalControll.weakenedCounter--;
                        if (player.debuff == Player.DEBUFF.weakened) {
                            player.debuffTime = 0;
                        }
                        AudioSource.PlayClipAtPoint(potionSoundClip, Camera.main.transform.position, 0.3f);
                    }
                }
            } else if (number == 3) {
                if (player.debuff == Player.DEBUFF.blurred) {
                    if (globalControll.blurredCounter > 0) {
                        globalControll.blurredCounter--;
                        if (player.debuff == Player.DEBUFF.blurred) {
                            player.debuffTime = 0;
                        }
                        AudioSource.PlayClipAtPoint(potionSoundClip, Camera.main.transform.position, 0.3f);
                    }
                }
            }


            // Healing is refused when no heal potions are left, when health is already at
            // playerStats.hlt, or when health is 0 or below.
            if (number == 4) {
                if (globalControll.healCounter > 0) {
                    if (player.health < globalControll.playerStats.hlt) {
                        if (player.health > 0) {
                            // A small potion heals 10 and a large one (bigPotionsBuyed) heals 25;
                            // the potion is counted off before the amount is trimmed.
                            if (!globalControll.bigPotionsBuyed) {
                                globalControll.healCounter--;
                                int amount = 10;
                                if (globalControll) {
                                    if (player) {
                                        // Trims the heal so health lands exactly on the maximum:
                                        // with health 95, maximum 100 and amount 10, 105 - 100 = 5
                                        // is removed, leaving amount 5.
                                        if ((player.health + amount) >= globalControll.playerStats.hlt) {
                                            amount -= ((player.health + amount) - globalControll.playerStats.hlt);
                                        }
                                    }
                                }
                                // Health is below the maximum at this point, so amount is
                                // positive, and the clamp below keeps health at hlt or under.
                                if (amount > 0) {
                                    player.health += amount;
                                    if (globalControll) {
                                        if (player.health > globalControll.playerStats.hlt) {
                                            player.health = globalControll.playerStats.hlt;
                                        }
                                        // The heal number appears only if the damage text object
                                        // is not already active; a popup still on screen is left
                                        // as it is.
                                        if (!player.damageTextGo.activeSelf) {
                                            player.damageTextGo.SetActive(true);
                                            player.damageText.SetText(amount, false, false, false);
                                        }
                                    }
                                }

                                AudioSource.PlayClipAtPoint(potionSoundClip, Camera.main.transform.position, 0.3f);
                            } else if (globalControll.bigPotionsBuyed) {
                                globalControll.healCounter--;
                                int amount = 25;
                                if (globalControll) {
                                    if (player) {
                                        if ((player.health + amount) >= globalControll.playerStats.hlt) {
                                            amount -= ((player.health + amount) - globalControll.playerStats.hlt);
                                        }
                                    }
                                }
                                if (amount > 0) {
                                    player.health += amount;
                                    if (globalControll) {
                                        if (player.health > globalControll.playerStats.hlt) {
                                            player.health = globalControll.playerStats.hlt;
                                        }
                                        if (!player.damageTextGo.activeSelf) {
                                            player.damageTextGo.SetActive(true);
                                            player.damageText.SetText(amount, false, false, false);
                                        }
                                    }
                                }

                                AudioSource.PlayClipAtPoint(potionSoundClip, Camera.main.transform.position, 0.3f);
                            }
                        }
                    }
                }
            }
            // Runs after every call that has a globalControll, whether or not a potion was used.
            globalControll.SavePotions();
        }
    }
}
