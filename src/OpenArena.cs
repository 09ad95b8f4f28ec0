/*
 * Controls the arena entry button. It stays hidden unless a Dungeon_4 marker file exists, and the
 * first time it is available it shows an arrow and an intro message. After Open is called, it
 * fades the screen out and loads the Arena scene.
 */
using UnityEngine;
using System.IO;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class OpenArena : MonoBehaviour
{
	public Image image;
	public Button button;
	public Fader fader;
	public bool arenaIntro;
	private GlobalControll globalControll;
	public Message message;
	public GameObject arrow;
	private float timer;
	private bool enterArena;
	private string persistentDataPath;
	
	void Start()
    {
		persistentDataPath = Application.persistentDataPath;

		if(!globalControll && GameObject.FindGameObjectWithTag("GlobalControll"))
		{
			globalControll = GameObject.FindGameObjectWithTag("GlobalControll").GetComponent<GlobalControll>();
		}

		// Only the existence of these marker files is checked, never their contents.
		if (!File.Exists(persistentDataPath + "/Dungeon_4"))
        {
			image.enabled = false;
			button.enabled = false;
		}
		else if(!File.Exists(persistentDataPath + "/firstArena"))
		{
			arenaIntro = true;
			// Dispose closes the new empty file at once, so it is not left open.
			File.Create (persistentDataPath + "/firstArena").Dispose ();
		}
	}

	void Update()
	{
		if(globalControll)
		{
			if(arenaIntro == true)
			{
				if(message.show == false)
				{
					// The timer stands still while a message is showing.
					timer += Time.deltaTime;
				}
				if(timer > 2.5f && !arrow.activeSelf)
				{
					arrow.SetActive(true);
				}
				
				if(timer > 3.5f)
				{
					
					message.setMessage("YOU UNLOCKED THE ARENE, THERE YOU CAN PRECTICE, COLLET GOLD AND PROPABLY NET WEAPONS!", false, false);
					// Resetting the timer lets the other branch hide the arrow one second after
					// the intro message.
					timer = 0;	
					arenaIntro = false;
				}
			}
			else if(arenaIntro == false)
			{
				if(message.show == false)
				{
					timer += Time.deltaTime;
				}
				if(timer > 1f && arrow.activeSelf)
				{
					arrow.SetActive(false);
				}
				// Each frame, this keeps the fader fading out. The scene loads only when its image
				// is fully opaque and input is not locked.
				if(enterArena && !globalControll.lockInput)
				{
					fader.fadeIn = false;
					fader.text.text = "ENTER ARENA!";
					if(fader.faderImage.color.a >= 1)
					{
						SceneManager.LoadScene("Arena");
					}
				}	
			}
		}
	}

	public void Open()
	{
		enterArena = true;
	}
}
