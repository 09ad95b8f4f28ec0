/*
 * Shows a bonus of a quarter of the player level in a text field, refreshed every tenth of a
 * second, only when a cowTalisman file exists in persistent data; otherwise the object deactivates
 * itself.
 */
using UnityEngine;
using System.IO;
using UnityEngine.UI;

public class MenuCowAmulett : MonoBehaviour {
	public Text amulettText;
    [HideInInspector]public GlobalControll globalControll;
    string persistentDataPath;

    void Start () {

        persistentDataPath = Application.persistentDataPath;
        if (!File.Exists(persistentDataPath + "/cowTalisman")) {
            this.gameObject.SetActive(false);
        }
        else {
            if (!globalControll && GameObject.FindGameObjectWithTag("GlobalControll")) {
                globalControll = GameObject.FindGameObjectWithTag("GlobalControll").GetComponent<GlobalControll>();
            }
            InvokeRepeating("DoUpdate", 0.1f, 0.1f);
        }
    }

    void DoUpdate () {
        if (globalControll) {
            // Integer division rounds down: level 10 shows +2.
            amulettText.text = "+" + (globalControll.playerLevel / 4).ToString();
        }
    }
}
