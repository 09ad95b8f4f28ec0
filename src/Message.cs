using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Sits on the object tagged "Message" and shows one text at a time on its panel. A tap closes a
/// plain message; a dialog line only reports the tap (closeMsg) and stays up until its caller sets
/// the next line; a question waits for its Yes or No button.
/// </summary>
public class Message : MonoBehaviour {

	public GameObject messageGo;	// the panel
	public Text messageText;
	public GameObject questionGo;	// the Yes and No buttons
	public GameObject deviceGo;		// "turn the device" picture

	public bool show;
	public float timer;
	public bool accept;
	public bool isQuestion;
	public bool reward;
	public bool isDialog;
	public bool closeMsg;
	public bool showDevice;

	// A tap right after the message opened does not close it.
	float closeDelay = 0.5f;

	public void setMessage (string text, bool signEvent = false, bool isDialog = false) {
		messageText.text = text;
		// Only the event message (all enemies killed) is a reward; the exit button leaves it open.
		reward = signEvent;
		this.isDialog = isDialog;
		closeMsg = false;
		accept = false;
		timer = 0;
		show = true;
		if (!messageGo.activeSelf) {
			messageGo.SetActive (true);
		}
	}

	// Called before setMessage, so setMessage keeps it.
	public void SetIsQuestion (bool question) {
		isQuestion = question;
	}

	public void CloseMessage () {
		show = false;
		Closed ();
	}

	// Yes button.
	public void Accept () {
		// The message stays up; the one who asked reads accept and closes it.
		if (show && isQuestion) {
			accept = true;
		}
	}

	// No button.
	public void Decline () {
		accept = false;
		CloseMessage ();
	}

	void Update () {
		if (show) {
			timer += Time.deltaTime;
			if (!isQuestion && timer > closeDelay && Input.GetMouseButtonDown (0)) {
				if (isDialog) {
					// The caller answers with the next line.
					closeMsg = true;
					timer = 0;
				} else {
					show = false;
				}
			}
		}
		// Callers also close it by setting show.
		if (!show) {
			Closed ();
		}
		if (questionGo && questionGo.activeSelf != (show && isQuestion)) {
			questionGo.SetActive (show && isQuestion);
		}
		if (deviceGo && deviceGo.activeSelf != (show && showDevice)) {
			deviceGo.SetActive (show && showDevice);
		}
	}

	void Closed () {
		isQuestion = false;
		isDialog = false;
		closeMsg = false;
		reward = false;
		if (messageGo.activeSelf) {
			messageGo.SetActive (false);
		}
	}
}
