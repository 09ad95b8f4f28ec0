/*
 * Opens the shop panel from a UI action. When the tagged GlobalControll object allows input and
 * the shop is unlocked, it hides the other menu panels, shows the shop and sets the EnterDungeon
 * panel moving. Otherwise it shows a prompt.
 */
using UnityEngine;

public class ShopManager : MonoBehaviour {

	public GameObject dungeonsButtonsGo;
	public GameObject signInButtonsGo;
	public GameObject deedsGo;
	public GameObject questsGo;
	public EnterDungeon enterDungeon;
	public GameObject shopGo;
	public Message message;
	private GlobalControll globalControll;
	public GameObject optionsGo;

	// Use this for initialization
	void Start () {
		if (!globalControll && GameObject.FindGameObjectWithTag("GlobalControll")){
			globalControll = GameObject.FindGameObjectWithTag("GlobalControll").GetComponent<GlobalControll> ();
		}
	}

	public void OpenPanel(){
		// If Start found no GlobalControll, the call does nothing at all.
		if (globalControll) {
			if (!globalControll.lockInput && !globalControll.shopLocked) {
				optionsGo.SetActive (false);
				shopGo.SetActive (true);
				questsGo.SetActive (false);
				dungeonsButtonsGo.SetActive (false);
				deedsGo.SetActive (false);
				signInButtonsGo.SetActive (false);
				enterDungeon.movePanel = true;
			} else {
				message.setMessage ("Please follow the instructions!", false, false);
			}
		}
	}
		
}
