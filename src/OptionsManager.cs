using UnityEngine;

/// <summary>
/// This class handles the options screen that pop up when the player interacted with the radio after completing the crypt quest.
/// </summary>
public class OptionsManager : MonoBehaviour
{
	public GameObject optionsGo;
	public GameObject dungeonsButtonsGo;
	public GameObject signInButtonsGo;
	public GameObject deedsGo;
	public GameObject questsGo;
	public EnterDungeon enterDungeon;
	public GameObject shopGo;
	public Message message;
	private GlobalControll globalControll;
	
	void Start () 
	{
		if(!globalControll && GameObject.FindGameObjectWithTag("GlobalControll"))
		{
			globalControll = GameObject.FindGameObjectWithTag("GlobalControll").GetComponent<GlobalControll>();
		}
	}
	
	/// <summary>
	/// Opens the screen
	/// </summary>
	public void OpenPanel()
	{
		// Does nothing when GlobalControll is missing.
		if(globalControll)
		{
			if(globalControll.lockInput == false && globalControll.optionsLocked == false)
			{
				// Shows options and hides the other panels so only one is open.
				optionsGo.SetActive(true);
				shopGo.SetActive(false);
				questsGo.SetActive(false);
				dungeonsButtonsGo.SetActive(false);
				deedsGo.SetActive(false);
				signInButtonsGo.SetActive(false);		
				enterDungeon.movePanel = true;	
				
			}
			else
			{
				// Shown when input or options are locked.
				message.setMessage("Please follow the instructions!", false, false);
			}
		}
	}
}
