/*
 * Drives a level exit door. Every 0.02 seconds it decides whether the door is open and swaps the
 * open, closed and light sprites and the particles to match. In normal dungeons the door opens
 * once GameController reports the player has a key; in crack dungeons it opens when no enemies
 * remain. Clicking the door within 1 unit of the player sets exitLevel if it is open, or else
 * shows a localized hint. Each hint is shown at most twice, counted in small binary files in
 * persistent data.
 */
using UnityEngine;

public class DropDoor : MonoBehaviour {

	public bool open;

	public SpriteRenderer openSprite;
	public SpriteRenderer closedSprite;
	public SpriteRenderer lightSprite;

	public GameObject particles;

	Player player;
	Message message;
	GameController gameController;
	GameObject exitGo;
	GlobalControll globalControll;
	SelectLanguage languageManager;
	MapHandler map;

	string persistentDataPath;

	void Start () {

		persistentDataPath = Application.persistentDataPath;

		if (!languageManager) {
			if (GameObject.FindGameObjectWithTag ("Language")) {
				languageManager = GameObject.FindGameObjectWithTag ("Language").GetComponent<SelectLanguage> ();
			}
		}

		// The player is looked up as a component under the main camera, not by tag.
		if (Camera.main.GetComponentInChildren<Player> ()) {
			player = Camera.main.GetComponentInChildren<Player> ();
		}

		if (GameObject.FindGameObjectWithTag ("Message")) {
			message = GameObject.FindGameObjectWithTag ("Message").GetComponent<Message> ();
		}

		if (GameObject.FindGameObjectWithTag ("GameController")) {
			gameController = GameObject.FindGameObjectWithTag ("GameController").GetComponent<GameController> ();
		}

		if (!globalControll) {
			if (GameObject.FindGameObjectWithTag ("GlobalControll")) {
				globalControll = GameObject.FindGameObjectWithTag ("GlobalControll").GetComponent<GlobalControll> ();
			}
		}

		if (!map) {
			if (GameObject.FindGameObjectWithTag ("Map")) {
				map = GameObject.FindGameObjectWithTag ("Map").GetComponent<MapHandler> ();
			}
		}

		InvokeRepeating ("DoUpdate", 0.02f, 0.02f);
	}
	
	void DoUpdate () {

		// The Exit child is looked up once, on the first tick, and hidden when dungeonNumber is
		// above 3 or dungeonLevel is above 1. For example, dungeon 2 level 1 keeps it and dungeon
		// 2 level 2 hides it.
		if (!exitGo) {
			exitGo = transform.Find ("Exit").gameObject;

			if (globalControll) {
				
				if (globalControll.dungeonNumber > 3 || globalControll.dungeonLevel > 1) {
					if (exitGo.activeSelf) {
						exitGo.SetActive (false);
					}
				}

			}
		}

		// open is only ever set true here, so once opened the door stays open for the life of this
		// object.
		if (globalControll) {
			if (!globalControll.crackDungeon) {
				if (gameController.playerHaveKey) {
					open = true;
				}
			} else {
				// In crack dungeons no key is needed; the door opens when the GameController enemy
				// count reaches 0.
				if(gameController.enemys == 0){
					open = true;
				}
			}
		}

		if (!open) {
			
			openSprite.enabled = false;
			closedSprite.enabled = true;
			lightSprite.enabled = false;

			if (particles.activeSelf) {
				particles.SetActive (false);
			}

		} else if (open) {

			openSprite.enabled = true;
			closedSprite.enabled = false;
			lightSprite.enabled = true;

			if (!particles.activeSelf) {
				particles.SetActive (true);
			}

		}
	}

	void OnMouseOver () {

		// Inside OnMouseOver, GetMouseButtonUp(0) means the left button was released over the
		// door's collider; clicks do nothing while a message or the map is shown.
		if (Input.GetMouseButtonUp (0) && !message.show && !map.show) {

			if (!globalControll.crackDungeon) {

				// The branches cover clicks within 1 unit while the player is not attacking. Open
				// with no enemy near exits. Closed shows key hint 352 whether or not an enemy is
				// near. Open with an enemy near shows hint 353 instead of exiting.
				if (!player.attack && !message.show && !player.nearEnemy && Vector2.Distance ((Vector2)transform.position, player.transform.position) < 1.0f && open) {
					gameController.exitLevel = true;
				
				} else if (!player.attack && !message.show && !player.nearEnemy && Vector2.Distance ((Vector2)transform.position, player.transform.position) < 1.0f && !open) {
					// keyInfoCount holds one Int32. It is created holding 1 with the first hint
					// and rewritten as 2 with the second, and from 2 on no hint is shown.
					if (!System.IO.File.Exists (persistentDataPath + "/keyInfoCount")) {
						message.setMessage (languageManager.GetText (352), false, false);
						System.IO.FileStream file = System.IO.File.Create (persistentDataPath + "/keyInfoCount");
						System.IO.BinaryWriter binWriter = new System.IO.BinaryWriter (file);
						int x = 1;
						binWriter.Write (x);
						file.Close ();
					} else {

						System.IO.FileStream file = System.IO.File.Open (persistentDataPath + "/keyInfoCount", System.IO.FileMode.Open);
						System.IO.BinaryReader binReader = new System.IO.BinaryReader (file);
						int count = binReader.ReadInt32 ();

						// Worked example: a stored 1 shows the hint and writes 2; a stored 2 only
						// closes the file.
						if (count < 2) {
							message.setMessage (languageManager.GetText (352), false, false);
							// The read stream is closed before File.Create reopens the same path,
							// which truncates it so it holds just the incremented count.
							file.Close ();
							System.IO.FileStream file1 = System.IO.File.Create (persistentDataPath + "/keyInfoCount");
							System.IO.BinaryWriter binWriter = new System.IO.BinaryWriter (file1);
							count++;
							binWriter.Write (count);
							file1.Close ();

						} else {
							file.Close ();
						}

					}

				} else if (!player.attack && !message.show && player.nearEnemy && Vector2.Distance ((Vector2)transform.position, player.transform.position) < 1.0f && open) {
					// killInfoCount limits hint 353 to two showings, the same way keyInfoCount
					// limits hint 352.
					if (!System.IO.File.Exists (persistentDataPath + "/killInfoCount")) {
						message.setMessage (languageManager.GetText (353), false, false);
						System.IO.FileStream file = System.IO.File.Create (persistentDataPath + "/killInfoCount");
						System.IO.BinaryWriter binWriter = new System.IO.BinaryWriter (file);
						int x = 1;
						binWriter.Write (x);
						file.Close ();
					} else {

						System.IO.FileStream file = System.IO.File.Open (persistentDataPath + "/killInfoCount", System.IO.FileMode.Open);
						System.IO.BinaryReader binReader = new System.IO.BinaryReader (file);
						int count = binReader.ReadInt32 ();

						if (count < 2) {
							message.setMessage (languageManager.GetText (353), false, false);
							file.Close ();
							System.IO.FileStream file1 = System.IO.File.Create (persistentDataPath + "/killInfoCount");
							System.IO.BinaryWriter binWriter = new System.IO.BinaryWriter (file1);
							count++;
							binWriter.Write (count);
							file1.Close ();

						} else {
							file.Close ();
						}

					}

				} else if (!player.attack && !message.show && player.nearEnemy && Vector2.Distance ((Vector2)transform.position, player.transform.position) < 1.0f && !open) {
					if (!System.IO.File.Exists (persistentDataPath + "/keyInfoCount")) {
						message.setMessage (languageManager.GetText (352), false, false);
						System.IO.FileStream file = System.IO.File.Create (persistentDataPath + "/keyInfoCount");
						System.IO.BinaryWriter binWriter = new System.IO.BinaryWriter (file);
						int x = 1;
						binWriter.Write (x);
						file.Close ();
					} else {

						System.IO.FileStream file = System.IO.File.Open (persistentDataPath + "/keyInfoCount", System.IO.FileMode.Open);
						System.IO.BinaryReader binReader = new System.IO.BinaryReader (file);
						int count = binReader.ReadInt32 ();

						if (count < 2) {
							message.setMessage (languageManager.GetText (352), false, false);
							file.Close ();
							System.IO.FileStream file1 = System.IO.File.Create (persistentDataPath + "/keyInfoCount");
							System.IO.BinaryWriter binWriter = new System.IO.BinaryWriter (file1);
							count++;
							binWriter.Write (count);
							file1.Close ();

						} else {
							file.Close ();
						}

					}
				}

			} else { // CRACK DUNGEON STUFF

				// In a crack dungeon no distance or player state is checked; a closed door only
				// shows hint 541.
				if (!open) {
					message.setMessage (languageManager.GetText (541), false, false);

					return;
				}

				// Exiting a crack dungeon also marks the key as held in GameController before
				// exitLevel is set.
				gameController.playerHaveKey = true;
				gameController.exitLevel = true;

			}
		}
	}
}
