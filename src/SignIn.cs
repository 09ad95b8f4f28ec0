/*
 * Opens the sign-in panel when the tagged GlobalControll allows input and sign-in is unlocked. It
 * hides the other menu panels, shows the sign-in buttons and sets the EnterDungeon panel moving.
 * Otherwise it shows a prompt.
 */
using UnityEngine;

public class SignIn : MonoBehaviour {

	public GameObject dungeonsButtonsGo;
	public GameObject signInButtonsGo;
	public GameObject deedsGo;
	public GameObject shopGo;
	public GameObject questsGo;
	public GameObject optionsGo;
	public Message message;
	public EnterDungeon enterDungeon;
	private GlobalControll globalControll;

	// Use this for initialization
	void Start () {
		if (GameObject.FindGameObjectWithTag ("GlobalControll")) {
			globalControll = GameObject.FindGameObjectWithTag ("GlobalControll").GetComponent<GlobalControll> ();
		}
	}

	public void OpenSignInPanel(){
		// Start must have found a GlobalControll, because this method has no guard for a missing
		// one.
		if (!globalControll.lockInput && !globalControll.singInLocked) {
			optionsGo.SetActive (false);
			shopGo.SetActive (false);
			questsGo.SetActive (false);
			dungeonsButtonsGo.SetActive (false);
			deedsGo.SetActive (false);
			signInButtonsGo.SetActive (true);
			enterDungeon.movePanel = true;
		} else {
			message.setMessage ("Please foloow the instructions!", false, false);
		}
	}
}
