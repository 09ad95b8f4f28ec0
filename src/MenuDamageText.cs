/*
 * Polls the tagged GlobalControll every 0.02 seconds and copies the player's strength into a text
 * field.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuDamageText : MonoBehaviour {
    GlobalControll globalControll;
	public Text damageText;

    // Use this for initialization
    void Start () {

        if (!globalControll && GameObject.FindGameObjectWithTag("GlobalControll")) {
            globalControll = GameObject.FindGameObjectWithTag("GlobalControll").GetComponent<GlobalControll>();
        }

        InvokeRepeating("DoUpdate", 0.02f, 0.02f);
    }

    void DoUpdate () {
        // The lookup runs only in Start, so if it failed the text never updates.
        if (globalControll) {
            damageText.text = globalControll.playerStrenght.ToString();
        }

    }
}
