/*
 * Shows a countdown to the next quest reset in a Text on the same GameObject, using local time
 * with resets at 8:00, 16:00 and midnight. Every 0.2 seconds DoUpdate first finds the three quest
 * entries by object name, then decides whether the timer should show, and computes and formats the
 * time left. Last, it hides the text whenever a message, story sequence, map, loot window or menu
 * is open, or all quest entries are inactive. The timer stays hidden until the gotQuests marker
 * file exists in the persistent data folder.
 */
using UnityEngine;
using System;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.IO;

public class InGameQuestTimer : MonoBehaviour {

    /// <summary>
    /// Labels for the 8-hour window the current hour falls in: night is 0 to 7, morning 8 to 15 and
    /// midday 16 to 23.
    /// </summary>
    public enum DAYTIME { morning, midday, night }

    private DateTime date;
    /// <summary>
    /// The hours, minutes and seconds left in the current window, recomputed on every tick.
    /// </summary>
    public int hours;
    public int minutes;
    public int seconds;

    Text text;

    public UIQuestText quest_1;
    public UIQuestText quest_2;
    public UIQuestText quest_3;

    public DAYTIME dayTime;

    /// <summary>
    /// Becomes true once the gotQuests marker file is seen, and nothing here sets it back to false.
    /// </summary>
    bool gotQuests;

    Message message;
    MapHandler map;

    LootWindow lootWindow;

    public HandleMenus handleMenus;

    StoryTeller storyTeller;

	// Use this for initialization
	void Start () {
        if (!message) {
            if (GameObject.FindGameObjectWithTag("Message")) {
                message = GameObject.FindGameObjectWithTag("Message").GetComponent<Message>();
            }
        }
        if (!storyTeller) {
            if (GameObject.FindGameObjectWithTag("StoryTeller")) {
                storyTeller = GameObject.FindGameObjectWithTag("StoryTeller").GetComponent<StoryTeller>();
            }
        }
        if (!lootWindow) {
            if (GameObject.FindGameObjectWithTag("LootWindow")) {
                lootWindow = GameObject.FindGameObjectWithTag("LootWindow").GetComponent<LootWindow>();
            }
        }
        if (!map) {
            if (GameObject.FindGameObjectWithTag("Map")) {
                map = GameObject.FindGameObjectWithTag("Map").GetComponent<MapHandler>();
            }
        }

        // Requires a Text component on this GameObject; every tick reads and writes it.
        text = GetComponent<Text>();

        if (File.Exists(Application.persistentDataPath + "/gotQuests")) {
            gotQuests = true;
        }

        // The first call runs at once, then one follows every 0.2 seconds.
        InvokeRepeating("DoUpdate", 0f, 0.2f);
	}
	
	void DoUpdate () {
        // In the NewMain scene the quest entries are not looked up, but references already held
        // are kept.
        if (SceneManager.GetActiveScene().name != "NewMain") {
            if (!quest_1) {
                if (GameObject.Find("Quest_1")) {
                    quest_1 = GameObject.Find("Quest_1").GetComponent<UIQuestText>();
                }
            }
            if (!quest_2) {
                if (GameObject.Find("Quest_2")) {
                    quest_2 = GameObject.Find("Quest_2").GetComponent<UIQuestText>();
                }
            }
            if (!quest_3) {
                if (GameObject.Find("Quest_3")) {
                    quest_3 = GameObject.Find("Quest_3").GetComponent<UIQuestText>();
                }
            }
        }

        if (!gotQuests) {
            if (File.Exists(Application.persistentDataPath + "/gotQuests")) {
                gotQuests = true;
            }
        }

        if (gotQuests) {
            // With all three quest entries found, the timer hides only when all their texts are
            // empty; if any entry is missing, the else branch shows the timer without that check.
            if (quest_1 && quest_2 && quest_3) {
                if (quest_1.questText.text == string.Empty && quest_2.questText.text == string.Empty && quest_3.questText.text == string.Empty) {
                    if (text.enabled) {
                        text.enabled = false;
                    }
                } else {
                    if (!text.enabled) {
                        text.enabled = true;
                    }

                    if (DateTime.Now.Hour >= 0 && DateTime.Now.Hour < 8) {
                        dayTime = DAYTIME.night;
                    } else if (DateTime.Now.Hour >= 8 && DateTime.Now.Hour < 16) {
                        dayTime = DAYTIME.morning;
                    } else if (DateTime.Now.Hour >= 16 && DateTime.Now.Hour < 24) {
                        dayTime = DAYTIME.midday;
                    }


                    // seconds is 60 minus the current second and minutes is 59 minus the current
                    // minute, so 14:35:20 gives minutes 24 and seconds 40.
                    seconds = 60 - DateTime.Now.Second;
                    minutes = 60 - DateTime.Now.Minute - 1;
                    // hours is the whole hours left before the window ends: at 14:35:20, in the
                    // morning window, 16 - (14 + 1) = 1, so the text reads "1 : 24 : 40".
                    if (dayTime == DAYTIME.morning) {
                        hours = 16 - (DateTime.Now.Hour + 1);
                    } else if (dayTime == DAYTIME.midday) {
                        hours = 24 - (DateTime.Now.Hour + 1);
                    } else if (dayTime == DAYTIME.night) {
                        if (DateTime.Now.Hour <= 23) {
                            hours = 8 - (DateTime.Now.Hour + 1);
                        }
                    }

                    // At second 0 the subtraction gives 60, which is shown as 0.
                    if (seconds == 60) {
                        seconds = 0;
                    }
                    if (minutes == 60) {
                        minutes = 0;
                    }
                    if (hours == 24) {
                        hours = 0;
                    }


                    // Minutes and seconds below 10 get a leading zero but hours never do, e.g. "3
                    // : 05 : 09".
                    if (seconds < 10 && minutes < 10) {
                        text.text = hours + " : 0" + minutes + " : 0" + seconds;
                    }
                    if (seconds < 10 && minutes >= 10) {
                        text.text = hours + " : " + minutes + " : 0" + seconds;
                    }
                    if (seconds >= 10 && minutes >= 10) {
                        text.text = hours + " : " + minutes + " : " + seconds;
                    }
                    if (seconds >= 10 && minutes < 10) {
                        text.text = hours + " : 0" + minutes + " : " + seconds;
                    }
                }
            } else {
                if (!text.enabled) {
                    text.enabled = true;
                }

                // Same computation as above, used when any of the three quest references is
                // missing.
                if (DateTime.Now.Hour >= 0 && DateTime.Now.Hour < 8) {
                    dayTime = DAYTIME.night;
                } else if (DateTime.Now.Hour >= 8 && DateTime.Now.Hour < 16) {
                    dayTime = DAYTIME.morning;
                } else if (DateTime.Now.Hour >= 16 && DateTime.Now.Hour < 24) {
                    dayTime = DAYTIME.midday;
                }


                seconds = 60 - DateTime.Now.Second;
                minutes = 60 - DateTime.Now.Minute - 1;
                if (dayTime == DAYTIME.morning) {
                    hours = 16 - (DateTime.Now.Hour + 1);
                } else if (dayTime == DAYTIME.midday) {
                    hours = 24 - (DateTime.Now.Hour + 1);
                } else if (dayTime == DAYTIME.night) {
                    if (DateTime.Now.Hour <= 23) {
                        hours = 8 - (DateTime.Now.Hour + 1);
                    }
                }

                if (seconds == 60) {
                    seconds = 0;
                }
                if (minutes == 60) {
                    minutes = 0;
                }
                if (hours == 24) {
                    hours = 0;
                }


                if (seconds < 10 && minutes < 10) {
                    text.text = hours + " : 0" + minutes + " : 0" + seconds;
                }
                if (seconds < 10 && minutes >= 10) {
                    text.text = hours + " : " + minutes + " : 0" + seconds;
                }
                if (seconds >= 10 && minutes >= 10) {
                    text.text = hours + " : " + minutes + " : " + seconds;
                }
                if (seconds >= 10 && minutes < 10) {
                    text.text = hours + " : 0" + minutes + " : " + seconds;
                }
            }
        } else {
            if (text.enabled) {
                text.enabled = false;
            }
        }


        // These checks run after the show decision, so each one overrides it; the text can be
        // enabled and then disabled again within the same tick.
        if (message) {
            if (message.show) {
                if (text.enabled) {
                    text.enabled = false;
                }
            }
        }
        if (storyTeller) {
            if (storyTeller.lockPlayer) {
                if (text.enabled) {
                    text.enabled = false;
                }
            }
        }
        if (map) {
            if (map.show) {
                if (text.enabled) {
                    text.enabled = false;
                }
            }
        }

        // Hidden when all three quest entries are found and all of them are inactive.
        if (quest_1 && quest_2 && quest_3) {
            if (!quest_1.gameObject.activeSelf && !quest_2.gameObject.activeSelf && !quest_3.gameObject.activeSelf) {
                if (text.enabled) {
                    text.enabled = false;
                }
            }
        }

        if (lootWindow) {
            if (lootWindow.isOpen) {
                if (text.enabled) {
                    text.enabled = false;
                }
            }
        }

        if (handleMenus) {
            // Any active menu other than none hides the timer.
            if (handleMenus.activeMenu != HandleMenus.ACTIVEMENU.none) {
                if (text.enabled) {
                    text.enabled = false;
                }
            }
        }
	}
}
