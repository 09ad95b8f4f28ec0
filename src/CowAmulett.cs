/*
 * Runs the amulet drop after the boss cow's health reaches zero. On the first such frame it plays
 * a drop sound, shakes the camera and shows the clickable amulet. After the amulet is clicked,
 * three messages play one after another. The fourth step creates a marker file in the persistent
 * data folder, plays a second sound, enables the level exit and deactivates this object's whole
 * root hierarchy.
 */
using UnityEngine;

using System.IO;

public class CowAmulett : MonoBehaviour {

	public GameObject exitLevel;
	public AudioClip drop_1;
	public AudioClip drop_2;
	public Sprite amulettBody;
	public SpriteRenderer bodySprite;

	SelectLanguage languageManager;
	public Message message;
	
	public GameObject amulettGo;
	public Enemy bossCow;
	public CameraShake shake;


	/// <summary>
	/// Cleared after the first drop frame, so the sound, shake and reveal run only once.
	/// </summary>
	bool drop = true;

	bool pickUp;

	float messageTimer;

	int messageStep = 1;

	string persistentDataPath;

	void Start () {
		persistentDataPath = Application.persistentDataPath;
		amulettGo.SetActive(false);
		if(!languageManager && GameObject.FindGameObjectWithTag("Language")){
			languageManager = GameObject.FindGameObjectWithTag("Language"). GetComponent<SelectLanguage>();
		}


		// The collider stays off until the drop, so OnMouseOver cannot register a pick-up before
		// the amulet appears.
		GetComponent<BoxCollider2D>().enabled = false;
	}
	

	void Update () {
		if(bossCow.health <= 0){
			if(drop){
				AudioSource.PlayClipAtPoint(drop_1, Camera.main.transform.position);
				GetComponent<BoxCollider2D>().enabled = true;
				shake.shake = 0.7f;
				amulettGo.SetActive(true);
				drop = false;
			}
			// The timer only runs while no message or dialog is shown, so each half-second gap
			// starts after the previous message closes.
			if(!message.show && !message.isDialog){
				messageTimer += Time.deltaTime;
			}
			// Closing a dialog sets the timer to 99, so the next step fires on the next frame
			// instead of waiting.
			if(message.show && message.isDialog && message.closeMsg){
				messageTimer = 99;
				message.closeMsg = false;
			}
			if(pickUp && messageTimer > 0.5f){
				if(messageStep == 1){
					if(languageManager){
						message.setMessage(languageManager.GetText (455) , false, true);
					}
					else{
						message.setMessage ("1", false, false);
					}

					messageTimer = 0;
					messageStep ++;
				}
				else if(messageStep == 2){
					if(languageManager){
						message.setMessage(languageManager.GetText (456) , false, true);
					}
					else{
						message.setMessage ("2", false, false);
					}
					messageTimer = 0;
					messageStep ++;
				}
				else if(messageStep == 3){
					if(languageManager){
						message.setMessage(languageManager.GetText (457) , false, false);
					}
					else{
						message.setMessage ("3", false, false);
					}
					// Step 3 does not reset the timer; step 4 waits for message.show to turn false
					// instead.
					messageStep ++;
				}
				else if(messageStep == 4 && !message.show){
					// The sprite swap happens only when the marker file is first created.
					if(!File.Exists(persistentDataPath + "/cowTalisman")){
						File.Create(persistentDataPath + "/cowTalisman").Dispose();
						if(bodySprite.sprite != amulettBody){
							bodySprite.sprite = amulettBody;
						}
					}
						
					AudioSource.PlayClipAtPoint(drop_2, Camera.main.transform.position);
					
					if(!exitLevel.activeSelf){
						exitLevel.SetActive(true);

					}
					if(gameObject.transform.root.gameObject.activeSelf){
						gameObject.transform.root.gameObject.SetActive(false);
					}
				}
			}
		}
	}

	public void OnMouseOver(){
		if(Input.GetMouseButtonDown(0)){
			pickUp = true;
		}
	}
}
