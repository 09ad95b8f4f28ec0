/*
 * Every 0.02 seconds, copies whether the deeds panel is active into the global controller's
 * deedsActive flag. OpenDeedsInPanel shows the deeds panel, hides the options, quests, dungeon,
 * shop and sign-in panels, and sets enterDungeon.movePanel. If input or deeds are locked, it shows
 * a message instead.
 */
using UnityEngine;
using UnityEngine.UI;

public class DeedsManager : MonoBehaviour {
	
	public GameObject dungeonsButtonsGo;
	public GameObject signInButtonsGo;
	public GameObject deedsGo;
	public EnterDungeon enterDungeon;
	public GameObject shopGo;
	public GameObject questsGo;
	public Message message;
	public GameObject optionsGo;
	
	GlobalControll globalControll;

	void Start () {
		
		if(!globalControll && GameObject.FindGameObjectWithTag("GlobalControll")){
			globalControll = GameObject.FindGameObjectWithTag("GlobalControll").GetComponent<GlobalControll>();
		}
		InvokeRepeating ("DoUpdate", 0.02f, 0.02f);
	}

	void DoUpdate(){
		if(globalControll){
			if(deedsGo.activeSelf){
				globalControll.deedsActive = true;
			}
			else if(!deedsGo.activeSelf){
				globalControll.deedsActive = false;
			}
		}
	}

	public void OpenDeedsInPanel(){
		if(!globalControll.lockInput && !globalControll.deedsLocked){
			optionsGo.SetActive(false);
			questsGo.SetActive(false);
			dungeonsButtonsGo.SetActive(false);
			deedsGo.SetActive(true);
			shopGo.SetActive(false);
			signInButtonsGo.SetActive(false);
			enterDungeon.movePanel = true;
		}
		else {
			message.setMessage("Please foloow the instructions!", false, false);
		}
	}
}
