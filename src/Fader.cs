using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Full-screen black image. fadeIn clears it, fadeIn false fades it to black; the alpha stops at
/// exactly 0 or 1, which callers wait for. text is shown on the black screen by its callers.
/// </summary>
public class Fader : MonoBehaviour {

	public bool fadeIn = true;
	public Image faderImage;
	public Color faderColor = Color.black;
	public float speed = 1f;	// alpha per second
	public Text text;

	void Awake () {
		// Also while disabled (DelayFader) the image shows faderColor.
		if (faderImage) {
			faderImage.color = faderColor;
		}
	}

	void Update () {
		if (fadeIn) {
			faderColor.a -= speed * Time.deltaTime;
			if (faderColor.a < 0f) {
				faderColor.a = 0f;
			}
		} else {
			faderColor.a += speed * Time.deltaTime;
			if (faderColor.a > 1f) {
				faderColor.a = 1f;
			}
		}
		faderImage.color = faderColor;
	}
}
