/*
 * Advances the sign-in calendar once UpdateTimes has loaded. When the day of the month changes, it
 * activates the next button, or after day 30 resets every button and restarts at day 1. SignIn
 * marks an active day as used and stores the last signed day in lastday.xml.
 */
using UnityEngine;
using System;
using System.IO;

public class SignInButtonsManager : MonoBehaviour {

	public SignInButton[] buttons;
	public GameObject signInButtonsGo;
	public UpdateTimes updateTimes;
	public int lastDay;
	private string persistentDataPath;

	void Start () {
		persistentDataPath = Application.persistentDataPath;
		signInButtonsGo.SetActive (true);
		Load ();
		InvokeRepeating ("DoUpdate", 0.02f, 0.02f);
	}
	void DoUpdate () {
		if (updateTimes.timeLoadDone) {
			// Only the day of the month is compared with the stored value.
			if (System.DateTime.Now.Day != updateTimes.lastTimUpdateLogIn.day) {
				updateTimes.lastTimUpdateLogIn.day = System.DateTime.Now.Day;
				if (lastDay < 30) {
					// lastDay is the last signed day and counts from 1, so buttons[lastDay] is the
					// next day. For example, a lastDay of 4 activates day 5.
					buttons [lastDay].state.active = true;
				} else if(lastDay == 30){
					for (int i = 0; i < buttons.Length; i++) {
						buttons [i].state.used = false;
						buttons [i].state.active = false;
						// A new month: each day pays again once signed, and keeps that in its file.
						buttons [i].state.collect = true;
						buttons [i].save = true;
					}
					lastDay = 1;
					buttons [0].state.active = true;
				}
			}
		}

	}

	public void Save(){
		File.WriteAllText (persistentDataPath + "/lastday.xml", lastDay.ToString (System.Globalization.CultureInfo.InvariantCulture));
	}

	void Load(){
		if (File.Exists (persistentDataPath + "/lastday.xml")) {
			int loadedDay;
			if (int.TryParse (File.ReadAllText (persistentDataPath + "/lastday.xml"), System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture, out loadedDay)) {
				lastDay = loadedDay;
			}
		}
	}

	public void SignIn(int day){
		// Index day - 1 maps the day, which counts from 1, to its button. Save runs even when the
		// day was not active.
		if (buttons [day - 1].state.active) {
			lastDay = day;
			if (day > 0 && day < 31) {
				if (buttons [day - 1].state.active && !buttons [day - 1].state.used) {
					buttons [day - 1].state.used = true;
				}
			}else if(day == 0){
				buttons [day - 1].state.used = true;
			}

		}
		Save ();
	}

}
