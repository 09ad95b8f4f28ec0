using UnityEngine;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;

/// <summary>
/// this Class handles all the logic for the options screen on the main-menu map
/// that is, the ui gear in the top-right corner
/// </summary>
public class OptionsScreen : MonoBehaviour {

    //audiclip called, when the options screen is opened or closed
	public AudioClip gearMove;

    //audioclip called, when one of the ui option changes
	public AudioClip cklickClip;

	//connection to storyteller-instance
	public StoryTeller storyTeller;

    //connection to message instance
	public Message message;

    //default connection to global controller-instance
	public GlobalControll globalControll;

    //bool only for logic-handling,
    //has nothing to do with other instance
    public bool isOpen;

	//nedded to lock player when opening the options screen
	public PlayerMenuMovement player;

	//connection to the animator
	public Animator animator;

    //gameobjects to show the checkmarks in top-right corner,
    //that the vibration, auto-battle and bloom options are active
    public GameObject check_1_GO, check_2_GO, check_3_GO;

    //boolean in this class for logic-state,
    //holding info about the ui options, supplied to the globalController-instance for other classes
	public bool vibChecked, bloomChecked, battleChecked;

    //all the object to hide when the player-controller is locked
	public GameObject[] screenGo;

    /// <summary>
    /// start this instance. Here we set all the varibales to defaults
    /// </summary>
    private void Start () 
	{
		//set vars
		this.vibChecked = true;
		// Auto-battle and vibration start on and bloom starts off; these defaults stay only when
		// no global controller is found.
		this.battleChecked= true;
		this.bloomChecked = false;

		// The tag lookup runs only when nothing was assigned in the inspector, so an assigned
		// controller is never replaced.
		if (!this.globalControll && GameObject.FindGameObjectWithTag("GlobalControll")) 
		{
			this.globalControll = GameObject.FindGameObjectWithTag("GlobalControll").GetComponent<GlobalControll>();
		}
		// Without a controller the defaults above stay in force and nothing is loaded or pushed
		// back.
		if (this.globalControll) 
		{
			//tell the global controller instance to load all settings

			this.globalControll.LoadSettings ();

			//if the savestate had the bloom-option on the default is bloom checked
			this.bloomChecked = this.globalControll.bloom;

			//update all boolean states for the other settings-options too
			this.battleChecked = this.globalControll.autoBattle;
			// Load runs before the copy so the local flags start from the saved choices rather
			// than the defaults.
			this.vibChecked = this.globalControll.vibrate;
		}
	}
	
    /// <summary>
    /// update this instance. set boolean states, we can set as an effect of playerinteraction
    /// </summary>
    private void Update () 
	{
        //if global conttroller is there
        //set attribute of controller coresponding to local bool state

		if (this.globalControll) 
		{
			// The controller is overwritten from the local flags every frame, so changes made to
			// these controller fields elsewhere are lost by the next frame; the local flags are
			// the source of truth.
			this.globalControll.autoBattle = this.battleChecked;
			this.globalControll.vibrate = this.vibChecked;
			this.globalControll.bloom = this.bloomChecked;
		}

        //check if the player is locked
        //if yes or a message is shown, we hide all the screen elements we supplied from the outside
        //otherwise we show them again

		if (message.show || storyTeller.lockPlayer) 
		{
			// The screen elements are hidden while a message is shown or the story teller locks
			// the player, and shown again once neither holds.
			for (int i = 0; i < this.screenGo.Length; i++) 
			{
				// SetActive is called only on a state change, so the toggle does not repeat every
				// frame.
				if (this.screenGo [i].activeSelf && this.screenGo[i].activeSelf) 
				{
					this.screenGo [i].SetActive (false);
				}
			}
		} 
		else if (!message.show && !storyTeller.lockPlayer) 
		{
			for(int i = 0; i < this.screenGo.Length; i++)
			{
				if (!this.screenGo [i].activeSelf && !this.screenGo[i].activeSelf) 
				{
					this.screenGo [i].SetActive (true);
				}
			}
		}
			
        //set checkmark series in top-right corner based on local boolean states
		//turn the checkmarks on, when the state is true
        //and off, when it is false
		//for all three options

		if (vibChecked) 
		{
			// Each checkmark mirrors its flag: check 1 is vibration, check 2 auto-battle, check 3
			// bloom.
			if (!check_1_GO.activeSelf) 
			{
				check_1_GO.SetActive(true);	
			}
		} 
		else if (check_1_GO.activeSelf) 
		{
			check_1_GO.SetActive(false);	
		}

		if (battleChecked) 
		{
			if (!check_2_GO.activeSelf) 
			{
				check_2_GO.SetActive(true);	
			}
		}
		else if (check_2_GO.activeSelf) 
		{
			check_2_GO.SetActive(false);	
		}

		if (bloomChecked) 
		{
			if (!check_3_GO.activeSelf) 
			{
				check_3_GO.SetActive(true);	
			}
		}
		else if (check_3_GO.activeSelf) 
		{
			check_3_GO.SetActive(false);	
		}

        //check if animaor is there
        //set the animation for the gear-animation to play or stay, based on local state
        //for opening and closing

		if (animator) 
		{
			// The first frame only enables the animator; the isOpen parameter is set from the next
			// frame on.
			if (!animator.enabled) 
			{
				animator.enabled = true;	
			}

			else if (animator.enabled)
			{
				if (isOpen) 
				{
					// The gear animation follows isOpen every frame, so OpenScreen and CloseScreen
					// only have to flip the flag.
					animator.SetBool ("isOpen",true);
				}
				else 
				{
					animator.SetBool ("isOpen",false);
				}
			}
		}
	}

	/// <summary>
	/// This method is called, when the player clicks the options gear.
	/// The player stops where he currently stands.
	/// The state of the is open will be toggled in the local state of the instance
	/// For the GUI we supplied
	/// </summary>
	public void OpenScreen() 
	{
        //play sound

		AudioSource.PlayClipAtPoint(this.gearMove,Camera.main.transform.position,1);

        //stop the player at his current position and set state to opend
		if (!isOpen) 
		{
			// Moving the click target to the player's own position stops the player where he
			// stands, on both opening and closing.
			this.player.mouseClickPos = this.player.transform.position;

			isOpen = true;
		} 

        //else  if its alread opened
        //stop the player at his current position and set state to closed
		else if (isOpen)
		{
			this.player.mouseClickPos = this.player.transform.position;

			isOpen = false;
		}
	}
	/// <summary>
	/// Closes the screen.
	/// This method is called, when the player has closed the options screen
	/// the player stops where he currently stands
	/// if the option screen is currently open.
	/// The local state fo the GUI is stored in this instance
	/// </summary>
	public void CloseScreen()
	{
		// The sound plays even when the screen is already closed, though the state is left
		// unchanged then.
		AudioSource.PlayClipAtPoint(this.gearMove,Camera.main.transform.position,1);
		if (isOpen) 
		{
			player.mouseClickPos = player.transform.position;	

			isOpen = false;
		}
	}

    /// <summary>
    /// Switch the res of the game.
    /// Note: Right now thats not possible, so this method does nothing.
    /// </summary>
	public void SwitchRes ()
	{
	}

    /// <summary>
    /// This method is called when the vibration-check-mark is clicked
    /// This method will change the state and store the result
    /// </summary>
	public void SwitchVib ()
	{
        //play sound
		AudioSource.PlayClipAtPoint(cklickClip, Camera.main.transform.position, 1f);

        //if the state is vibrate is true, we are told that we do not want vibration
        //so we switch the state to false
        //in a binary file we store the information, that the option has been chosen
        //so we can laod this state the next time the game is started
		if (vibChecked) 
		{
			// The file keeps the name dontVibrate but stores the vibrate flag itself, so false
			// means no vibration.
			this.vibChecked = false;
			BinaryFormatter bf = new BinaryFormatter();
			// File.Create overwrites any earlier file, so each file only ever holds the latest
			// choice.
			FileStream file = File.Create(Application.persistentDataPath + "/dontVibrate");
			// The value is written as a serialized bool, so whatever loads it has to deserialize
			// it as a bool.
			bf.Serialize(file, this.vibChecked);
			file.Close();
		} 

        //if the state is vibrate is false, we are told that we do want vibration
        //so we switch the state to true
        //in a binary file we store the information, that the option has been chosen
        //so we can laod this state the next time the game is started
        else 
		{
			this.vibChecked = true;
			BinaryFormatter bf = new BinaryFormatter();
			FileStream file = File.Create(Application.persistentDataPath + "/dontVibrate");
			bf.Serialize(file, this.vibChecked);
			file.Close();
		}
	}

    /// <summary>
    /// This method is called when the auto-battle-check-mark is clicked
    /// This method will change the state and store the result
    /// </summary>
    public void SwitchBattle ()
	{
        //play sound
		AudioSource.PlayClipAtPoint(cklickClip, Camera.main.transform.position, 1f);

        //if the battle is not check, we are told that we want auto-battle
        //so we switch the state to true
        //in a binary file we store the information, that the option has been chosen
        //so we can laod this state the next time the game is started
        if (!battleChecked) 
		{
			this.battleChecked = true;
			BinaryFormatter bf = new BinaryFormatter();
			// Same pattern as vibration: one file per option, rewritten on each toggle with the
			// new value.
			FileStream file = File.Create(Application.persistentDataPath + "/autoBattle");
			bf.Serialize(file, this.battleChecked);
			file.Close();
		}

        //if the battle is checked, we are told that we do not want auto-battle
        //so we switch the state to false
        //in a binary file we store the information, that the option has been chosen
        //so we can laod this state the next time the game is started
        else 
		{
			this.battleChecked = false;
			BinaryFormatter bf = new BinaryFormatter();
			FileStream file = File.Create(Application.persistentDataPath + "/autoBattle");
			bf.Serialize(file, this.battleChecked);
			file.Close();
		}
	}

    /// <summary>
    /// This method is called when the bloom-check-mark is clicked
    /// This method will change the state and store the result
    /// </summary>
    public void SwitchBloom ()
	{
        //play sound
        AudioSource.PlayClipAtPoint(cklickClip, Camera.main.transform.position, 1f);

        //if the bloom is not check, we are told that we want bloom
        //so we switch the state to true
        //in a binary file we store the information, that the option has been chosen
        //so we can laod this state the next time the game is started
        if (!bloomChecked) 
		{
			this.bloomChecked = true;
			BinaryFormatter bf = new BinaryFormatter();
			// The bloom file holds the new value after the toggle, matching the flag the
			// controller receives next frame.
			FileStream file = File.Create(Application.persistentDataPath + "/bloom");
			bf.Serialize(file, this.bloomChecked);
			file.Close();
		}

        //if the bloom is checked, we are told that we do not want bloom
        //so we switch the state to false
        //in a binary file we store the information, that the option has been chosen
        //so we can laod this state the next time the game is started
        else 
		{
			this.bloomChecked = false;
			BinaryFormatter bf = new BinaryFormatter();
			FileStream file = File.Create(Application.persistentDataPath + "/bloom");
			bf.Serialize(file, this.bloomChecked);
			file.Close();
		}
	}
}
