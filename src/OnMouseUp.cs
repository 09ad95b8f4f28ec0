/*
 * On a left click over this object, opens the HandleMenus panel named by objectDescriper, but only
 * when that panel's unlock flags are set and no message or fast-travel hover is active.
 */
using UnityEngine;

public class OnMouseUp : MonoBehaviour 
{
	public FastTravel fastTravel;
	public string objectDescriper;
	public HandleMenus handleMenus;
	public StoryTeller storyTeller;
	public Message message;

	void OnMouseOver()
	{
		// GetMouseButtonDown is true only in the frame of the press, so each click opens the panel
		// at most once.
		if (Input.GetMouseButtonDown(0) && !fastTravel.mouseOverTravelButton && !message.show)
		{
			if(objectDescriper == "Quests")
			{
				if(storyTeller.questsActive == true)
				{
					handleMenus.OpenPanel(objectDescriper);
				}
			}
			else if(objectDescriper == "Bank")
			{
				if(handleMenus.bankEnabled == true && handleMenus.bankGuyEnabled == true)
				{
					handleMenus.OpenPanel(objectDescriper);
				}
			}
			else if (objectDescriper == "Dungeons")
			{
				if(storyTeller.cryptActive == true)
				{
					handleMenus.OpenPanel(objectDescriper);
				}
			}
		}
	}
}
