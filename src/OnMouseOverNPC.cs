/*
 * Turns mouse hover over a scene object into a hover flag on StoryTeller, chosen by the
 * GameObject's name. OnMouseOver raises the flag and OnMouseExit clears it. Start clears some of
 * these flags, and Update counts a start-up delay and keeps looking up Message and CharacterWindow
 * by tag. Hover is ignored during the first 5 seconds and while a menu, message, character window,
 * options screen or the fast-travel button is in use.
 */
using UnityEngine;

public class OnMouseOverNPC : MonoBehaviour 
{
	public FastTravel fastTravel;
	public StoryTeller storyTeller;
	public Message message;
	public CharacterWindow charWindow;
	public OptionsScreen options;
	public HandleMenus menus;
	private float startDelay;

    void Start ()
	{
        if(!message && GameObject.FindGameObjectWithTag("Message"))
		{
			message = GameObject.FindGameObjectWithTag("Message").GetComponent<Message>();
		}

		if(!charWindow && GameObject.FindGameObjectWithTag("CharacterWindow"))
		{
			charWindow = GameObject.FindGameObjectWithTag("CharacterWindow").GetComponent<CharacterWindow>();
		}

		// Only these flags are reset here; the others keep their current values. overZombie needs
		// at least four elements.
		storyTeller.mouseOverPriest = false;
		storyTeller.mouseOverShop = false;	
		storyTeller.mouseOverGuard = false;	
		storyTeller.overZombie[0] = false;	
		storyTeller.overZombie[1] = false;		
		storyTeller.overZombie[2] = false;		
		storyTeller.overZombie[3] = false;	
		storyTeller.mouseOverCrack = false;

		InvokeRepeating("DoUpdate",5f,0.01f);
	}

	void Update()
	{
		// The counter stops just past 6, which is enough for the greater-than-5 test in
		// OnMouseOver.
		if(startDelay < 6)
		{
			startDelay += Time.deltaTime;
		}
		// The lookup repeats each frame until it succeeds, so objects that appear after Start are
		// still found.
		if(!message && GameObject.FindGameObjectWithTag("Message"))
		{
			message = GameObject.FindGameObjectWithTag("Message").GetComponent<Message>();
		}

		if(!charWindow && GameObject.FindGameObjectWithTag("CharacterWindow"))
		{
			charWindow = GameObject.FindGameObjectWithTag("CharacterWindow").GetComponent<CharacterWindow>();
		}
		
	}
	
	void DoUpdate()
	{

	}

	void OnMouseOver()
	{
		// Message and charWindow must already be found. Names that match no branch below do
		// nothing.
		if(!fastTravel.mouseOverTravelButton && menus.activeMenu == HandleMenus.ACTIVEMENU.none && startDelay > 5 && message && charWindow && message.show == false && charWindow.charWindowOpen == false && options.isOpen == false)
		{	
			if(name == "OldMan")
			{
				storyTeller.mouseOverOldMan = true;
			}
			else if(name == "BankGuy")
			{
				storyTeller.mouseOverBank = true;
			}
			else if(name == "FUSE")
			{
				storyTeller.mouseOverFuse = true;
			}
			else if(name == "PlayerCannon")
			{
				storyTeller.mouseOverCannon = true;
			}
			else if(name == "SwampGuard")
			{
				storyTeller.mouseOverSwampGuard = true;
			}
			else if(name == "Smith")
			{
				storyTeller.mouseOverSmith = true;
			}
			else if(name == "ArenaGuy")
			{
				storyTeller.mouseOverArenaGuy = true;
			}
			else if(name == "SignInGuy")
			{
				storyTeller.mouseOverSignInGuy = true;
			}
			else if(name == "Priest")
			{
				storyTeller.mouseOverPriest = true;
			}
			else if(name == "PotionShop")
			{
				// The shop flag is raised only while the player is not locked and the shop object
				// is active.
				if(storyTeller.lockPlayer == false && storyTeller.shopGo.activeSelf == true)
				{
					storyTeller.mouseOverShop = true;
				}
			}
			else if(name == "Guard")
			{
				storyTeller.mouseOverGuard = true;
			}
			else if(name == "Zombie_1")
			{
				storyTeller.overZombie[0] = true;
			}
			else if(name == "Zombie_2")
			{
				storyTeller.overZombie[1] = true;
			}
			else if(name == "Zombie_3")
			{
				storyTeller.overZombie[2] = true;
			}
			else if(name == "Zombie_4")
			{
				storyTeller.overZombie[3] = true;
			}
			else if(name == "Crack")
			{
				storyTeller.mouseOverCrack = true;
			}
			else if(name == "Father")
			{
				storyTeller.mouseOverFather = true;
			}
		}
	}

	/// <summary>
	/// Exit clears flags without the gate checks, so a flag raised earlier is cleared even if a
	/// menu has opened since.
	/// </summary>
	void OnMouseExit()
	{
		if(name == "OldMan")
		{
			storyTeller.mouseOverOldMan = false;
		}
		else if(name == "BankGuy")
		{
			storyTeller.mouseOverBank = false;
		}
		else if(name == "FUSE")
		{
			storyTeller.mouseOverFuse = false;
		}
		else if(name == "SwampGuard")
		{
			storyTeller.mouseOverSwampGuard = false;
		}
		else if(name == "PlayerCannon")
		{
			storyTeller.mouseOverCannon = false;
		}
		else if(name == "ArenaGuy")
		{
			storyTeller.mouseOverArenaGuy = false;
		}
		else if(name == "Father")
		{
			storyTeller.mouseOverFather = false;
		}
		else if(name == "SignInGuy")
		{
			storyTeller.mouseOverSignInGuy = false;
		}
		else if(name == "Smith")
		{
			storyTeller.mouseOverSmith = false;
		}
		else if(name == "Priest")
		{
			storyTeller.mouseOverPriest = false;
		}
		else if(name == "PotionShop")
		{
			storyTeller.mouseOverShop = false;
		}
		else if(name == "Guard")
		{
			storyTeller.mouseOverGuard = false;
		}
		else if(name == "Zombie_1")
		{
			storyTeller.overZombie[0] = false;
		}
		else if(name == "Zombie_2")
		{
			storyTeller.overZombie[1] = false;
		}
		else if(name == "Zombie_3")
		{
			storyTeller.overZombie[2] = false;
		}
		else if(name == "Zombie_4")
		{
			storyTeller.overZombie[3] = false;
		}
		else if(name == "Crack")
		{
			storyTeller.mouseOverCrack = false;
		}
	}

}
