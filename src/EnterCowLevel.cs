/*
 * Offers a clickable way into the CowLevel scene, but only while a milkcan marker file exists in
 * the persistent data folder and a cowTalisman marker does not; otherwise the object hides itself
 * in Start. A left click sets the fader caption, copies the player level into the dungeon number
 * and raises fadeOut. Update then keeps the fader fading out and loads CowLevel once its colour
 * alpha reaches 1.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.IO;
public class EnterCowLevel : MonoBehaviour {
    public Fader fader;
    private bool fadeOut;
    private Player player;
    public Text faderText;
    private GlobalControll globalControll;
    private SelectLanguage languageManager;
    private string persistentDataPath;
    // Use this for initialization
    void Start() {
        persistentDataPath = Application.persistentDataPath;
        // Only the existence of the two marker files is tested; their contents are never read.
        if (!File.Exists(persistentDataPath + "/milkcan") || File.Exists(persistentDataPath + "/cowTalisman")) {
            gameObject.SetActive(false);
        }
        else {
            if (!globalControll) {
                if (GameObject.FindGameObjectWithTag("GlobalControll")) {
                    globalControll = GameObject.FindGameObjectWithTag("GlobalControll").GetComponent<GlobalControll>();
                }
            }
            if (!languageManager) {
                if (GameObject.FindGameObjectWithTag("Language")) {
                    languageManager = GameObject.FindGameObjectWithTag("Language").GetComponent<SelectLanguage>();
                }
            }
        }
    }
    // Update is called once per frame
    void Update() {
        if (fadeOut) {
            fader.fadeIn = false;
            if (fader.faderColor.a >= 1) {
                SceneManager.LoadScene("CowLevel");
            }
        }
    }

    private void OnMouseOver() {
        if (Input.GetMouseButtonDown(0)) {
            faderText.text = languageManager.GetText(453);
            fadeOut = true;
            // The cow level reuses the dungeon number slot, filled here from the player level
            // rather than from a chosen dungeon.
            globalControll.dungeonNumber = globalControll.playerLevel;
        }
    }
}
