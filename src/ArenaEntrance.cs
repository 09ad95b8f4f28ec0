/*
 * Controls the arena door: it loads the best wave count from a binary save, keeps the arena host
 * object's active state in step with arenaGuyEnable, and turns mouse clicks into first opening the
 * door and then entering. Entering sets enterArena. After that, Update sets the fader's text,
 * keeps fadeIn false and loads the Arena scene once the fader alpha reads exactly 1.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;

public class ArenaEntrance : MonoBehaviour
{

    public SpriteRenderer entranceSpriteRenderer;
    public Sprite openSprite;
    public bool open;
    public AudioClip openSound;
    public GameObject arenaGuyGo;
    public bool arenaEnable;
    public bool arenaGuyEnable;
    public StoryTeller storyTeller;
    public Message message;
    private bool enterArena;
    public Fader fader;
    public int waveRecord;

    private SelectLanguage languageManager;


    private string persistentDataPath;

    /// <summary>
    /// Restricts deserialization to the int type, so the record file can only yield a boxed int;
    /// any other type name raises a SerializationException out of Start.
    /// </summary>
    private sealed class WaveRecordBinder : SerializationBinder
    {
        public override System.Type BindToType(string assemblyName, string typeName)
        {
            if (typeName == typeof(int).FullName)
                return typeof(int);

            throw new SerializationException("Unexpected type in arena record: " + typeName);
        }
    }

    // Start is called before the first frame update
    void Start()
    {
        persistentDataPath = Application.persistentDataPath;

        if (!languageManager && GameObject.FindGameObjectWithTag("Language"))
        {
            languageManager = GameObject.FindGameObjectWithTag("Language").GetComponent<SelectLanguage>();
        }

        // Without a record file, waveRecord keeps its Inspector value.
        if (File.Exists(persistentDataPath + "/arenaRecord"))
        {
            BinaryFormatter bf = new BinaryFormatter();
            bf.Binder = new WaveRecordBinder();
            FileStream file = File.Open(persistentDataPath + "/arenaRecord", FileMode.Open);

            waveRecord = (int)bf.Deserialize(file);

            file.Close();
        }
    }

    // Update is called once per frame
    void Update()
    {
        if(arenaGuyEnable == false)
        {
            if (arenaGuyGo.activeSelf)
                arenaGuyGo.SetActive(false);
        }
        else
        {
            if (!arenaGuyGo.activeSelf)
                arenaGuyGo.SetActive(true);
        }

        if (enterArena)
        {
            // Runs every frame while entering and needs languageManager to have been found in
            // Start.
            fader.text.text = languageManager.GetText(186);

            fader.fadeIn = false;

            if(fader.faderColor.a == 1)
            {
                SceneManager.LoadScene("Arena");
            }
        }
    }

    /// <summary>
    /// OnMouseOver runs every frame the cursor is on the collider, but GetMouseButtonDown is true
    /// only on the press frame. So each click advances one step: the first opens the door with a
    /// sound and the open sprite, a later one enters.
    /// </summary>
    void OnMouseOver()
    {
        if (!storyTeller.lockPlayer)
        {
            if(arenaEnable)
            {
                if (!open)
                {
                    if (Input.GetMouseButtonDown(0))
                    {
                        open = true;
                        AudioSource.PlayClipAtPoint(openSound, Camera.main.transform.position);
                        entranceSpriteRenderer.sprite = openSprite;
                    }
                }
                else
                {
                    if (Input.GetMouseButtonDown(0))
                    {
                        if (message.show == false)
                        {
                            // Entering also needs no message on screen and a story step above
                            // 109.56.
                            if(storyTeller.storyStep > 109.56f)
                            {
                                enterArena = true;
                            }

                        }
                    }
                }
            }
        }
        else
        {
            // While the story locks the player, the door responds only when storyStep equals
            // 109.55 exactly.
            if(storyTeller.storyStep == 109.55f && arenaEnable)
            {
                if (!open)
                {
                    if (Input.GetMouseButtonDown(0))
                    {
                        open = true;
                        AudioSource.PlayClipAtPoint(openSound, Camera.main.transform.position);
                        entranceSpriteRenderer.sprite = openSprite;
                    }
                }
                else
                {
                    if (Input.GetMouseButtonDown(0))
                    {
                        if (message.show == false)
                        {
                            if (storyTeller.storyStep > 109.56f)
                            {
                                enterArena = true;
                            }

                        }
                    }
                }

            }
        }

        

      
    }
}
