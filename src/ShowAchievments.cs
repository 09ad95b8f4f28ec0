/*
 * Colours an achievements button by Google Play sign-in state, polling every half second after a
 * one-second delay. On click it shows the achievements screen, or a localized message when signed
 * out.
 */
using UnityEngine;
using UnityEngine.UI;
using GooglePlayGames;
using UnityEngine.SocialPlatforms;

public class ShowAchievments : MonoBehaviour {
	
	private InitGooglePlay initGooglePlay;
	public Image image;
	public Color loggedOutColor;
	public Color loggedInColor;
	public Message message;
	private SelectLanguage languageManager;


	void Start () {
		if (!languageManager && GameObject.FindGameObjectWithTag ("Language")) {
			languageManager = GameObject.FindGameObjectWithTag ("Language").GetComponent<SelectLanguage> ();
		}
		InvokeRepeating ("DoUpdate", 1, 0.5f);
	}

	void DoUpdate () {
		// InitGooglePlay is looked up lazily on each poll until found, so Show relies on a poll
		// having found it.
		if (!initGooglePlay && GameObject.FindGameObjectWithTag ("InitGooglePlay")) {
			initGooglePlay = GameObject.FindGameObjectWithTag ("InitGooglePlay").GetComponent<InitGooglePlay> ();
		}
		if (!PlayGamesPlatform.Instance.localUser.authenticated) {
			image.color = loggedOutColor;
		} else {
			image.color = loggedInColor;
		}
	}

	public void Show(){
		if (PlayGamesPlatform.Instance.localUser.authenticated) {
			initGooglePlay.ShowAchievements ();
		}
		else{
			message.setMessage(languageManager.GetText(531), false, false);
		}
	}

}
