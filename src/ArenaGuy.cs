/*
 * Gives the arena host's click lines. Once StoryTeller's mouseOverArenaGuy flag is set and
 * storyStep passes 109.9, each click picks one of three phrasings at random and shows a message
 * built from localized texts and the wave record loaded by ArenaEntrance. Which lines apply
 * depends on whether the arenePetPart_1 and pet_2_Done files exist in persistent data. Every
 * displayed count is waveRecord minus one, so a record of 5 is shown as 4.
 */
using System.IO;
using UnityEngine;

public class ArenaGuy : MonoBehaviour
{
    public StoryTeller storyTeller;
    public Message message;
    public ArenaEntrance arenaEntrance;

    private SelectLanguage languageManager;

    private string persistentDataPath;

    // Start is called before the first frame update
    void Start()
    {
        persistentDataPath = Application.persistentDataPath;

        // Every message path reads languageManager, so the Language-tagged object must exist.
        if (!languageManager && GameObject.FindGameObjectWithTag("Language"))
        {
            languageManager = GameObject.FindGameObjectWithTag("Language").GetComponent<SelectLanguage>();
        }
    }

    void OnMouseOver()
    {

        if (storyTeller.mouseOverArenaGuy && storyTeller.storyStep > 109.9f)
        {
            // Without the arenePetPart_1 file, clicks show record lines even while another message
            // is open.
            if (File.Exists(persistentDataPath + "/arenePetPart_1") == false)
            {
                if (Input.GetMouseButtonDown(0))
                {
                    //Record not done and did not get pet

                    int rand = Random.Range(0, 3);

                    // These blocks are not exclusive. A record of 2 gets only the first set (texts
                    // 188, 190, 191). A record of 3 or more passes both, so setMessage is called
                    // twice with the second set (192 to 194) last. A record of 1 or below shows
                    // nothing, except 0, which shows text 195.
                    if (arenaEntrance.waveRecord > 1)
                    {
                        if (rand == 0)
                        {
                            message.setMessage(languageManager.GetText(187) + " " + (arenaEntrance.waveRecord - 1) + " " + languageManager.GetText(188), false, false);
                        }
                        else if (rand == 1)
                        {
                            message.setMessage(languageManager.GetText(189) + " " + (arenaEntrance.waveRecord - 1) + " " + languageManager.GetText(190), false, false);
                        }
                        else if (rand == 2)
                        {
                            message.setMessage("\"" + (arenaEntrance.waveRecord - 1) + " " + languageManager.GetText(191), false, false);
                        }
                    }
                    if (arenaEntrance.waveRecord > 2)
                    {
                        if (rand == 0)
                        {
                            message.setMessage(languageManager.GetText(187) + " " + (arenaEntrance.waveRecord - 1) + " " + languageManager.GetText(192), false, false);
                        }
                        else if (rand == 1)
                        {
                            message.setMessage(languageManager.GetText(189) + " " + (arenaEntrance.waveRecord - 1) + " " + languageManager.GetText(193), false, false);
                        }
                        else if (rand == 2)
                        {
                            message.setMessage("\"" + (arenaEntrance.waveRecord - 1) + " " + languageManager.GetText(194), false, false);
                        }
                    }
                    else if (arenaEntrance.waveRecord == 0)
                    {
                        message.setMessage(languageManager.GetText(195), false, false);
                    }


                }
            }
            else
            {
                // With the arenePetPart_1 file present, clicks are ignored while a message is
                // showing.
                if (Input.GetMouseButtonDown(0))
                {
                    if (message.show == false)
                    {
                        //PetDone So get Record Shouts
                        if (File.Exists(persistentDataPath + "/pet_2_Done") == false)
                        {
                            if (arenaEntrance.arenaEnable)
                            {
                                if (File.Exists(persistentDataPath + "/arenePetPart_1") == false)
                                {
                                    message.setMessage(languageManager.GetText(196), false, false);
                                }
                            }

                        }
                        else
                        {
                            //Record not done and did get pet

                            int rand = Random.Range(0, 3);

                            if (arenaEntrance.waveRecord > 1)
                            {
                                if (rand == 0)
                                {
                                    message.setMessage(languageManager.GetText(187) + " " + (arenaEntrance.waveRecord - 1) + " " + languageManager.GetText(188), false, false);
                                }
                                else if (rand == 1)
                                {
                                    message.setMessage(languageManager.GetText(189) + " " + (arenaEntrance.waveRecord - 1) + " " + languageManager.GetText(190), false, false);
                                }
                                else if (rand == 2)
                                {
                                    message.setMessage("\"" + (arenaEntrance.waveRecord - 1) + " " + languageManager.GetText(191), false, false);
                                }
                            }
                            if (arenaEntrance.waveRecord > 2)
                            {
                                if (rand == 0)
                                {
                                    message.setMessage(languageManager.GetText(187) + " " + (arenaEntrance.waveRecord - 1) + " " + languageManager.GetText(192), false, false);
                                }
                                else if (rand == 1)
                                {
                                    message.setMessage(languageManager.GetText(189) + " " + (arenaEntrance.waveRecord - 1) + " " + languageManager.GetText(193), false, false);
                                }
                                else if (rand == 2)
                                {
                                    message.setMessage("\"" + (arenaEntrance.waveRecord - 1) + " " + languageManager.GetText(194), false, false);
                                }
                            }
                            else if (arenaEntrance.waveRecord == 0)
                            {
                                message.setMessage(languageManager.GetText(195), false, false);
                            }

                        }

                    }
                }
            }
        }
    }
}
