/*
 * Collects numbered log lines, keeps the latest 31, and shows them in a child text. Adding a
 * message opens the panel; CloseDevPanel hides it.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class DevLog : MonoBehaviour {

	Text devText;
	string devString;
	public bool active;

	public GameObject devPanel;

	 Dictionary<int, string> logMessages;


	int messageCounter = 1;
	
	void Start () {
		devText = GetComponentInChildren<Text>();
		logMessages = new Dictionary<int, string>();
	}
	
	void Update () {
		if(!active){
			if(devPanel.activeSelf){
				devPanel.SetActive(false);
			}
		}
		else{
			if(!devPanel.activeSelf){
				devPanel.SetActive(true);
			}
		}
		devText.text = devString;
	}

	public void CloseDevPanel(){
		active = false;
	}

	public void AddMessage(string text){
		active = true;
		messageCounter ++;
		// Once there are more than 30 entries, the oldest key (counter minus 31) is dropped:
		// adding key 33 removes key 2, leaving 31.
		if(logMessages.Count > 30){
			logMessages.Remove((messageCounter - 31));
		}
		logMessages.Add(messageCounter, text);
		devString = string.Empty;
		foreach(KeyValuePair<int, string> entry in logMessages){
			devString += entry.Key + "    " + entry.Value + "\n";
		}
	}
}
