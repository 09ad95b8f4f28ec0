/*
 * Runs one deed card. Load reads its progress from a JSON file named after the GameObject in the
 * persistent data folder; Save writes it back only when the save flag is set. Every 0.02 seconds,
 * DoUpdate redraws the counter text, the width of the progress bar mask and the collect buttons.
 * Collect pays a gold or diamond reward into the global controller, spawns pooled coins or gems
 * and resets the counter. Stackable deeds move through three tiers whose requirement, reward, type
 * and text replace the inspector values, and filled stars show the finished tiers.
 */
using UnityEngine;
using UnityEngine.UI;
using System.IO;

public class Deed : MonoBehaviour {
	
	public bool stackable;
	public bool levelUp;
	public Image star_1;
	public Image star_2;
	public Image star_3;
	public Sprite emptyStar;
	public Sprite fullStar;

	public Text requirementText;
	public Text rewardText;
	public Text stateText;
	public string requirementTextString;
	public int requirementAmount;
	public Image maskImage;
	public float maskSizeX;
	public Vector2 maskSize;
	/// <summary>
	/// Mask width for one percent of progress; the bar width is the percentage times this value.
	/// </summary>
	float onePercentSize;

	PoolObjectsIndex poolObjectsIndex;
	public int reward;
	public Sprite goldSprite;
	public Sprite diamondsSprite;
	public Image rewardImage;

	public AudioClip coinSound;
	public AudioClip diamondClip;
	Vector3 instantiatePos;

	public GameObject collectButton;
	public GameObject collectedButton;

	/// <summary>
	/// Tier settings for stackable deeds; state.stack picks the tier that applies, and stack 3
	/// means all three are done.
	/// </summary>
	public STACK stack_0;
	public STACK stack_1;
	public STACK stack_2;
	/// <summary>
	/// Set by a loaded state or by Collect, so the next DoUpdate applies the current tier's
	/// settings again.
	/// </summary>
	bool stackUpdate;

	public STATE state;
	/// <summary>
	/// Last counter seen by DoUpdate; a change sets save, so progress is written once per change.
	/// </summary>
	public int oldCounter;

	/// <summary>
	/// Save writes only while this is set, then clears it.
	/// </summary>
	public bool save;

	GlobalControll globalControll;
	string persistentDataPath;
	void Start () {
		persistentDataPath = Application.persistentDataPath;
		if(!poolObjectsIndex && GameObject.FindGameObjectWithTag("PoolObjectsIndex")){
			poolObjectsIndex = GameObject.FindGameObjectWithTag("PoolObjectsIndex").GetComponent<PoolObjectsIndex>();
		}
		if(!globalControll && GameObject.FindGameObjectWithTag("GlobalControll")){
			globalControll = GameObject.FindGameObjectWithTag("GlobalControll").GetComponent<GlobalControll>();
		}
	
		// Load must run before the setup below, because it can replace state, whose counter, type
		// and stack are read next.
		Load();
				
		collectButton.SetActive(false);
		collectedButton.SetActive(false);
		
		// The mask's starting width is taken as the width of a full bar.
		maskSize = maskImage.rectTransform.rect.size;
		maskSizeX = maskSize.x;
		requirementText.text = requirementTextString;
		
		// This uses the inspector requirement; for stackable deeds the tier value below replaces
		// it, and DoUpdate rewrites the text.
		stateText.text = state.counter.ToString() + "/" + requirementAmount.ToString();
		
		onePercentSize = maskSizeX / 100;
		rewardText.text = reward.ToString ();
		
		if(state.type == STATE.TYPE.diamonds){
			rewardImage.sprite = diamondsSprite;
		}
		else if(state.type == STATE.TYPE.gold){
			rewardImage.sprite = goldSprite;
		}
		
		if(!stackable){
			star_1.enabled = false;
			star_2.enabled = false;
			star_3.enabled = false;
		}


		if(stackable){



			if(state.stack == 0){
				star_1.sprite = emptyStar;
				star_2.sprite = emptyStar;
				star_3.sprite = emptyStar;
				requirementAmount = stack_0.requirement;
				reward = stack_0.reward;
				state.type = (STATE.TYPE)stack_0.type;
				requirementText.text = stack_0.text;
			}
			else if(state.stack == 1){
				star_1.sprite = fullStar;
				star_2.sprite = emptyStar;
				star_3.sprite = emptyStar;
				requirementAmount = stack_1.requirement;
				reward = stack_1.reward;
				state.type = (STATE.TYPE)stack_1.type;
				requirementText.text = stack_1.text;
			}
			else if(state.stack == 2){
				star_1.sprite = fullStar;
				star_2.sprite = fullStar;
				star_3.sprite = emptyStar;
				requirementAmount = stack_2.requirement;
				reward = stack_2.reward;
				state.type = (STATE.TYPE)stack_2.type;
				requirementText.text = stack_2.text;
			}
			else if(state.stack == 3){
				star_1.sprite = fullStar;
				star_2.sprite = fullStar;
				star_3.sprite = fullStar;
			}
			onePercentSize = maskSizeX / 100;
			rewardText.text = reward.ToString ();
			if(state.type == STATE.TYPE.diamonds){
				rewardImage.sprite = diamondsSprite;
			}
			else if(state.type == STATE.TYPE.gold){
				rewardImage.sprite = goldSprite;
			}
		}


		InvokeRepeating ("DoUpdate", 0.02f, 0.02f);
	}

	/// <summary>
	/// Reads the state as JSON, though the file ends in .xml. If the file is missing, or
	/// JsonUtility throws ArgumentException on bad text, the inspector state is kept and written
	/// out at once.
	/// </summary>
	public void Load(){
		STATE loaded = null;
		if (File.Exists(persistentDataPath + "/" + name + ".xml")){
			try{
				loaded = JsonUtility.FromJson<STATE>(File.ReadAllText(persistentDataPath + "/" + name + ".xml"));
			}
			catch(System.ArgumentException){
			}
		}
		if(loaded != null){
			state = loaded;
			stackUpdate = true;
		}
		else{
			save = true;
			Save();
		}
	}
	void Save(){
		if(save){
			File.WriteAllText(persistentDataPath + "/" + name + ".xml", JsonUtility.ToJson(state));
			save = false;
		}
	}

	void DoUpdate(){
		// For levelUp deeds the counter follows the global player level on every tick.
		if(levelUp){
			if(globalControll){
				state.counter = globalControll.playerLevel;
			}
		}
		if(stackable && stackUpdate){
			


			if(state.stack == 0){
				star_1.sprite = emptyStar;
				star_2.sprite = emptyStar;
				star_3.sprite = emptyStar;
				requirementAmount = stack_0.requirement;
				reward = stack_0.reward;
				state.type = (STATE.TYPE)stack_0.type;
				requirementText.text = stack_0.text;

			}
			if(state.stack == 1){
				star_1.sprite = fullStar;
				star_2.sprite = emptyStar;
				star_3.sprite = emptyStar;
				requirementAmount = stack_1.requirement;
				reward = stack_1.reward;
				state.type = (STATE.TYPE)stack_1.type;
				requirementText.text = stack_1.text;
			}
			if(state.stack == 2){
				star_1.sprite = fullStar;
				star_2.sprite = fullStar;
				star_3.sprite = emptyStar;
				requirementAmount = stack_2.requirement;
				reward = stack_2.reward;
				state.type = (STATE.TYPE)stack_2.type;
				requirementText.text = stack_2.text;
			}
			// A finished deed keeps showing the last tier's requirement, reward and text.
			if(state.stack == 3){
				star_1.sprite = fullStar;
				star_2.sprite = fullStar;
				star_3.sprite = fullStar;
				requirementAmount = stack_2.requirement;
				reward = stack_2.reward;
				state.type = (STATE.TYPE)stack_2.type;
				requirementText.text = stack_2.text;
			}
			onePercentSize = maskSizeX / 100;
			rewardText.text = reward.ToString ();
			if(state.type == STATE.TYPE.diamonds){
				rewardImage.sprite = diamondsSprite;
			}
			else if(state.type == STATE.TYPE.gold){
				rewardImage.sprite = goldSprite;
			}
			// Below stack 3 the refresh ends and collected is cleared, so the new tier can be
			// claimed; at 3 collected stays true.
			if(state.stack < 3){
				stackUpdate = false;
				state.collected = false;
			}
			save = true;
				
		}
		if(oldCounter != state.counter){
			save = true;
			oldCounter = state.counter;
		}

		// Progress is capped at the requirement. An unclaimed deed shows the collect button; a
		// claimed one shows the collected button.
		if(state.counter >= requirementAmount && !state.collected){
			state.counter = requirementAmount;
			collectButton.SetActive(true);
		}
		else if(state.counter >= requirementAmount && state.collected){
			state.counter = requirementAmount;
			collectedButton.SetActive(true);
			collectButton.SetActive(false);
		}
		stateText.text = state.counter + "/" + requirementAmount;
		// Percent times the one-percent width: with requirement 50, counter 20 and mask width 300,
		// the result is (100/50)*20*3 = 120.
		maskSize.x = (100f / requirementAmount) * state.counter * onePercentSize;
		maskImage.rectTransform.sizeDelta = maskSize;
		Save();
	}

	/// <summary>
	/// Does nothing once the deed is collected, so a reward cannot be paid twice.
	/// </summary>
	public void Collect(){
		if(!state.collected){
			if(state.type == STATE.TYPE.gold){
				globalControll.playerGold += reward;
			}
			else if(state.type == STATE.TYPE.diamonds){
				globalControll.diamonds += reward;
			}
			// Spawns one pooled effect per 10 reward, using integer division: 25 spawns 2, and
			// under 10 spawns none. Each uses the first unused coin or gem, placed within 0.2
			// units of the reward icon.
			for(int x = 0; x < (reward / 10); x++){

				if(state.type == STATE.TYPE.gold){
					instantiatePos.x = Random.Range(rewardImage.transform.position.x - 0.2f, rewardImage.transform.position.x + 0.2f);
					instantiatePos.y = Random.Range(rewardImage.transform.position.y - 0.2f, rewardImage.transform.position.y + 0.2f);
					instantiatePos.z = 0;
					for(int y = 0; y < poolObjectsIndex.coins.Length; y++){
						if(!poolObjectsIndex.coins[y].inUse){
							poolObjectsIndex.coins[y].SetObject(instantiatePos);
							break;
						}
					}
				}

				if(state.type == STATE.TYPE.diamonds){
					instantiatePos.x = Random.Range(rewardImage.transform.position.x - 0.2f, rewardImage.transform.position.x + 0.2f);
					instantiatePos.y = Random.Range(rewardImage.transform.position.y - 0.2f, rewardImage.transform.position.y + 0.2f);
					instantiatePos.z = 0;
					for(int y = 0; y < poolObjectsIndex.gems.Length; y++){
						if(!poolObjectsIndex.gems[y].inUse){
							poolObjectsIndex.gems[y].SetObject(instantiatePos);
							break;
						}
					}
				}
			}

			if(state.type == STATE.TYPE.diamonds){
				AudioSource.PlayClipAtPoint(diamondClip, Camera.main.transform.position, 1);
			}
			if(state.type == STATE.TYPE.gold){
				AudioSource.PlayClipAtPoint(coinSound, Camera.main.transform.position, 1);
			}
			collectButton.SetActive(false);
			state.collected = true;
			// A stackable deed moves up one tier, to at most 3, and asks for a refresh. A
			// non-stackable deed stays collected while its counter starts again from zero.
			if(stackable && state.stack < 3){
				state.stack ++;
				stackUpdate = true;
			}
			state.counter = 0;
			save = true;
		}
	}

	/// <summary>
	/// Tier settings from the inspector. Its TYPE is cast to STATE.TYPE by position, so both enums
	/// must list gold and diamonds in the same order.
	/// </summary>
	[System.Serializable]
	public class STACK{
		public string text;
		public int reward;
		public int requirement;
		public int neededDungeon;	
		public TYPE type;
		public enum TYPE{
			gold, diamonds
		}
	}

	/// <summary>
	/// Saved progress written by JsonUtility; stack counts the finished tiers, from 0 to 3.
	/// </summary>
	[System.Serializable]
	public class STATE{
		public int counter;
		public bool collected;
		public TYPE type;
		public int stack;
		public enum TYPE{
			gold, diamonds
		}
	}

}
