using UnityEngine;
using UnityEngine.UI;

public class Version : MonoBehaviour {

    public Text text;

	// Use this for initialization
	void Start () {
        // Uses the build version set in the player settings.
        text.text = "Version " + Application.version;
	}
}
