/*
 * Runs a tutorial sequence as a state machine. A timer that advances only while no message or
 * dialog is open paces texts 304 to 306, and a click on this object moves on from state_2. The
 * final state marks the hint done, raises GameController's gold to 250 if it is short, and then
 * lets the level be exited.
 */
using UnityEngine;

public class Plate : MonoBehaviour {

	public Message message;
	public GameObject arrow;
	public BoxCollider2D boxCollider;
	public GameController gameController;
	public float timer;
	public bool firstMessage = true, msgShown;
	public Player player;

	private GlobalControll globalControll;
	private SelectLanguage languageManager;
	private string persistentDataPath;

	public enum STATE
	{
		state_1,
		state_2,
		state_3,
		state_4,
		state_3_1
	}

	public STATE state;



	// Use this for initialization
	void Start () 
	{
		persistentDataPath = Application.persistentDataPath;

		if (!languageManager) 
		{
			if(GameObject.FindGameObjectWithTag("Language"))
			{
				languageManager = GameObject.FindGameObjectWithTag("Language").GetComponent<SelectLanguage>();
			}
		}

		
		if (!globalControll) 
		{
			if(GameObject.FindGameObjectWithTag("GlobalControll"))
			{
				globalControll = GameObject.FindGameObjectWithTag("GlobalControll").GetComponent<GlobalControll>();
			}
		}

		if (globalControll) 
		{
			// Resets the shared debuff time on GlobalControll when this object starts.
			globalControll.debuffTime = 0;
		}

		state = STATE.state_1;
	}
	
	// Update is called once per frame
	void Update () 
	{
		if (!message.show && !message.isDialog) 
		{
			timer += Time.deltaTime;
		}

		// Closing a dialog forces the timer past 1, so the next timed step fires in this same
		// Update instead of waiting another second.
		if (message.show && message.isDialog && message.closeMsg) 
		{
			timer = 99;
			message.closeMsg = false;
		}

		if (state == STATE.state_1) 
		{
			if(timer > 1)
			{
				message.setMessage(languageManager.GetText(304), false, false);
				firstMessage = false;
				timer = 0;
			}

			// firstMessage is cleared in the same frame the message is sent, so the arrow and
			// collider turn on together with it.
			if(!firstMessage)
			{
				arrow.SetActive(true);
				boxCollider.enabled = true;
				
				timer = 0;
				state = STATE.state_2;
			}
		}
		else if(state == STATE.state_3)
		{
			if(timer > 1)
			{
				message.setMessage(languageManager.GetText(305),false, true);
				arrow.SetActive(false);
				timer = 0;

				state = STATE.state_3_1;
			}
		}
		else if(state == STATE.state_3_1)
		{
			if(timer > 1)
			{
				message.setMessage(languageManager.GetText(306), false, false);
				timer = 0;
				state = STATE.state_4;
			}
		}
		else if(state == STATE.state_4)
		{
			if(!message.show)
			{
				if(timer > 1)
				{
					if(!System.IO.File.Exists(persistentDataPath + "/hint_1_done"))
					{
						System.IO.File.Create(persistentDataPath + "/hint_1_done").Dispose();
					}

					if(globalControll)
					{
						if(globalControll.playerGold < 250)
						{
							if(!msgShown)
							{
								// Example: with 240 gold the shortfall is 10 and text 308 follows
								// the number; with 249 it is 1 and text 309 is used instead.
								if(250 - globalControll.playerGold > 1)
								{
									message.setMessage(languageManager.GetText(307) + " " + (250 - globalControll.playerGold) + " "+ languageManager.GetText(308), false,false);
								}
								else if(250 - globalControll.playerGold == 1)
								{
									message.setMessage(languageManager.GetText(307)  + " "+ (250 - globalControll.playerGold) + " " +  languageManager.GetText(309), false, false);
								}
								

								gameController.playerGold = 250;
								msgShown = true;
							}
						}

						// The key and exit are granted only once no message is showing, so any
						// gold message must be closed first.
						if(!message.show)
						{
							gameController.playerHaveKey = true;
							gameController.exitLevel = true;
						}
					}
				}
			}
		}
	}


	void OnMouseOver()
	{
		if (Input.GetMouseButtonUp (0)) 
		{
			// Only a left-button release over the object while no message is open moves state_2
			// on; clicks in other states are ignored.
			if(state == STATE.state_2)
			{
				if(!message.show)
				{
					state = STATE.state_3;
				}
			}
		}
	}
}
