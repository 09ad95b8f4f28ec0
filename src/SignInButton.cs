/*
 * One day tile of a daily sign-in calendar. Its STATE is saved as JSON in a per-day file, restored
 * in Start, and drawn every 0.02 seconds by DoUpdate. When a day is used and still marked to
 * collect, DoUpdate sets collected, and Update then pays the amount once in gold or diamonds,
 * spawns pooled coin or gem effects, plays a sound and raises save. SignInButtonsManager edits the
 * state fields and raises save, and Update writes the file on the next frame.
 */
using UnityEngine;
using UnityEngine.UI;
using System.IO;

public class SignInButton : MonoBehaviour {

	/// <summary>
	/// Its day must be set before Start, because the day names the file that Load reads.
	/// </summary>
	public STATE state;
	public AudioClip coinSound;
	public AudioClip diamondClip;
	public Text amountText;
	public Text dayText;
	public Sprite goldSprite;
	public Sprite diamondsSprite;
	public Image image;
	public Image bg_1;
	public Image bg_2;
	public Image checkArrow;
	public Color bg_1_active;
	public Color bg_1_notActive;
	public Color bg_2_active;
	public Color bg_2_notActive;
	public Color text_active;
	public Color text_notActive;
	private PoolObjectsIndex poolObjectsIndex;
	private Vector3 instantiatePos;
	/// <summary>
	/// Set by DoUpdate from a used day's collect flag; Update pays while it is true.
	/// </summary>
	public bool collected;
	private GlobalControll globalControll;
	/// <summary>
	/// Nothing here resets this flag, so a tile pays at most once while this component exists.
	/// </summary>
	private bool rewardPaid;
	/// <summary>
	/// Raised here or by the manager; Update then writes the file and clears the flag.
	/// </summary>
	public bool save;
	private string persistentDataPath;

	[System.Serializable]
	public class STATE{
		public bool used;
		public bool active;
		public int amount;
		public int day;
		public bool collect = true;
		public bool gold = true;
	}

	public void Save(){
		// The file has an .xml name but holds JSON.
		File.WriteAllText (persistentDataPath + "/signInDay" + state.day + ".xml", JsonUtility.ToJson (state));
		save = false;
	}

	void Load(){
		if (File.Exists (persistentDataPath + "/signInDay" + state.day + ".xml")) {
			// Malformed JSON raises ArgumentException, and a null result is ignored; either way
			// the Inspector state stays in place.
			try {
				STATE loaded = JsonUtility.FromJson<STATE> (File.ReadAllText (persistentDataPath + "/signInDay" + state.day + ".xml"));
				if (loaded != null) {
					state = loaded;
				}
			} catch (System.ArgumentException) {
			}
		}
	}


	void Start(){
		persistentDataPath = Application.persistentDataPath;
		poolObjectsIndex = GameObject.FindGameObjectWithTag ("PoolObjectsIndex").GetComponent<PoolObjectsIndex> ();
		if (GameObject.FindGameObjectWithTag ("GlobalControll")) {
			globalControll = GameObject.FindGameObjectWithTag ("GlobalControll").GetComponent<GlobalControll> ();
		}
		// Day 1 is marked active before Load, so a saved file can still override it.
		if (state.day == 1) {
			state.active = true;
		}
		Load ();
		InvokeRepeating ("DoUpdate", 0.02f, 0.02f);
	}

	void DoUpdate () {
		if (state.used) {
			bg_1.color = bg_1_active;
			bg_2.color = bg_2_active;
			amountText.color = text_active;
			dayText.color = text_active;
			image.color = Color.white;
			checkArrow.enabled = true;
			// Only used days copy the saved collect flag.
			collected = state.collect;
		} else {
			checkArrow.enabled = false;
			if (state.active) {
				bg_1.color = bg_1_active;
				bg_2.color = bg_2_active;
				amountText.color = text_active;
				dayText.color = text_active;
				image.color = Color.white;
			} else if(!state.active){
				bg_1.color = bg_1_notActive;
				bg_2.color = bg_2_notActive;
				amountText.color = text_notActive;
				dayText.color = text_notActive;
				image.color = Color.gray;
			}
		}
		dayText.text = state.day.ToString ();
		amountText.text = state.amount.ToString ();
		if (state.gold) {
			image.sprite = goldSprite;
		} else {
			image.sprite = diamondsSprite;
		}
	}

	void Update () {
		if (save) {
			Save ();
		}
		// Example: a gold day of 50 adds 50 gold and spawns 50 / 10 = 5 pooled coins. An amount
		// under 10 spawns none.
		if (collected && !rewardPaid) {
			if (state.gold) {
				globalControll.playerGold += state.amount;
			} else if (!state.gold) {
				globalControll.diamonds += state.amount;
			}
			for (int i = 0; i < state.amount / 10; i++) {
                if (state.gold)
                {
                    instantiatePos.x = Random.Range(image.transform.position.x - 0.2f, image.transform.position.x + 0.2f);
                    instantiatePos.y = Random.Range(image.transform.position.y - 0.2f, image.transform.position.y + 0.2f);
                    instantiatePos.z = 0;
                    // Takes the first free pooled coin; if every coin is in use, that effect is
                    // skipped.
                    for (int v = 0; v < poolObjectsIndex.coins.Length; v++)
                    {
                        if (!poolObjectsIndex.coins[v].inUse)
                        {
                            poolObjectsIndex.coins[v].SetObject(instantiatePos);
                            break;
                        }
                    }
                }
				if (!state.gold) {
                    instantiatePos.x = Random.Range(image.transform.position.x - 0.2f, image.transform.position.x + 0.2f);
                    instantiatePos.y = Random.Range(image.transform.position.y - 0.2f, image.transform.position.y + 0.2f);
                    instantiatePos.z = 0;
                    for (int v = 0; v < poolObjectsIndex.gems.Length; v++) {
                        if (!poolObjectsIndex.gems[v].inUse) {
                            poolObjectsIndex.gems[v].SetObject(instantiatePos);
                            break;
                        }
                    }
				}
			}
			if (!state.gold) {
				AudioSource.PlayClipAtPoint (diamondClip, Camera.main.transform.position);
			}
			if (state.gold) {
				AudioSource.PlayClipAtPoint (coinSound, Camera.main.transform.position);
			}
			// Clearing collect and then saving keeps the reward from paying again after a reload.
			state.collect = false;
			rewardPaid = true;
			save = true;
		}
	}
}
