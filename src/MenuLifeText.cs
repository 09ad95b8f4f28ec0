/*
 * Polls the tagged GlobalControll every 0.02 seconds and copies the player's health into a text
 * field.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuLifeText : MonoBehaviour {
    GlobalControll globalControll;
	public Text lifeText;

    // Use this for initialization
    void Start () {
        if (!globalControll && GameObject.FindGameObjectWithTag("GlobalControll")) {
            globalControll = GameObject.FindGameObjectWithTag("GlobalControll").GetComponent<GlobalControll>();
        }
        InvokeRepeating("DoUpdate", 0.02f, 0.02f);
	}
	
	void DoUpdate () {
        // If no GlobalControll was found in Start, the text keeps whatever it had.
        if (globalControll) {
            lifeText.text = globalControll.playerHealth.ToString();
        }

	}
}
