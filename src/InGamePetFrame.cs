/*
 * Keeps an in-game pet frame in step with whichever pet GlobalControll marks as following. Every
 * 0.1 seconds it reads that pet's type and level, swaps the frame sprite to match the type and
 * writes the level into the label. The GlobalControll reference is looked up once by tag in Start,
 * and InvokeRepeating drives DoUpdate instead of Update. When followPetNumber is anything other
 * than 1, 2 or 3, the frame destroys its own GameObject.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class InGamePetFrame : MonoBehaviour
{
	public enum PET { pet_1, pet_2, pet_3 }
	public Image frame;
	public Text levelText;
	public PET pet;

	/// <summary>
	/// One sprite per pet type; each tick copies the matching one onto frame, and the health type
	/// uses heal.
	/// </summary>
	public Sprite human;
	public Sprite monster;
	public Sprite animals;
	public Sprite damage;
	public Sprite heal;
	public Sprite agility;

	/// <summary>
	/// Stays null if no object tagged GlobalControll exists when Start runs. It is never looked up
	/// again, so DoUpdate then does nothing on every tick.
	/// </summary>
	GlobalControll globalControll;
	
	void Start ()
	{
		if (GameObject.FindGameObjectWithTag ("GlobalControll")) {
			globalControll = GameObject.FindGameObjectWithTag ("GlobalControll").GetComponent<GlobalControll> ();
		}
		
		// The first call comes after 0.1 seconds, then one every 0.1 seconds for as long as this
		// component exists.
		InvokeRepeating ("DoUpdate", 0.1f, 0.1f);
	}
	
	void DoUpdate ()
	{
		if (globalControll) {
			// The three slot branches are the same apart from which pet they read; followPetNumber
			// picks pet_1, pet_2 or pet_3.
			if (globalControll.followPetNumber == 1) {
				// A type that matches none of the six cases leaves the sprite from the previous
				// tick in place.
				if (globalControll.pet_1.type == GlobalControll.PET.TYPE.animals || globalControll.pet_1.type == GlobalControll.PET.TYPE.animals) {
					frame.sprite = animals;
				} else if (globalControll.pet_1.type == GlobalControll.PET.TYPE.human || globalControll.pet_1.type == GlobalControll.PET.TYPE.human) {
					frame.sprite = human;
				} else if (globalControll.pet_1.type == GlobalControll.PET.TYPE.monster || globalControll.pet_1.type == GlobalControll.PET.TYPE.monster) {
					frame.sprite = monster;
				} else if (globalControll.pet_1.type == GlobalControll.PET.TYPE.damage || globalControll.pet_1.type == GlobalControll.PET.TYPE.damage) {
					frame.sprite = damage;
				} else if (globalControll.pet_1.type == GlobalControll.PET.TYPE.health || globalControll.pet_1.type == GlobalControll.PET.TYPE.health) {
					frame.sprite = heal;
				} else if (globalControll.pet_1.type == GlobalControll.PET.TYPE.agility || globalControll.pet_1.type == GlobalControll.PET.TYPE.agility) {
					frame.sprite = agility;
				}
				
				// Whatever the type, the label ends up as a plus sign followed by the level, so a
				// level of 3 reads "+3".
				if (globalControll.pet_1.type != GlobalControll.PET.TYPE.damage || globalControll.pet_1.type != GlobalControll.PET.TYPE.damage) {
					levelText.text = "+" + globalControll.pet_1.level.ToString ();
				} else if (globalControll.pet_1.type == GlobalControll.PET.TYPE.damage || globalControll.pet_1.type == GlobalControll.PET.TYPE.damage) {
					levelText.text = "+" + globalControll.pet_1.level.ToString ();
				}
			} else if (globalControll.followPetNumber == 2) {
				if (globalControll.pet_2.type == GlobalControll.PET.TYPE.animals || globalControll.pet_2.type == GlobalControll.PET.TYPE.animals) {
					frame.sprite = animals;
				} else if (globalControll.pet_2.type == GlobalControll.PET.TYPE.human || globalControll.pet_2.type == GlobalControll.PET.TYPE.human) {
					frame.sprite = human;
				} else if (globalControll.pet_2.type == GlobalControll.PET.TYPE.monster || globalControll.pet_2.type == GlobalControll.PET.TYPE.monster) {
					frame.sprite = monster;
				} else if (globalControll.pet_2.type == GlobalControll.PET.TYPE.damage || globalControll.pet_2.type == GlobalControll.PET.TYPE.damage) {
					frame.sprite = damage;
				} else if (globalControll.pet_2.type == GlobalControll.PET.TYPE.health || globalControll.pet_2.type == GlobalControll.PET.TYPE.health) {
					frame.sprite = heal;
				} else if (globalControll.pet_2.type == GlobalControll.PET.TYPE.agility || globalControll.pet_2.type == GlobalControll.PET.TYPE.agility) {
					frame.sprite = agility;
				}
				
				if (globalControll.pet_2.type != GlobalControll.PET.TYPE.damage || globalControll.pet_2.type != GlobalControll.PET.TYPE.damage) {
					levelText.text = "+" + globalControll.pet_2.level.ToString ();
				} else if (globalControll.pet_2.type == GlobalControll.PET.TYPE.damage || globalControll.pet_2.type == GlobalControll.PET.TYPE.damage) {
					levelText.text = "+" + globalControll.pet_2.level.ToString ();
				}
			} else if (globalControll.followPetNumber == 3) {
				if (globalControll.pet_3.type == GlobalControll.PET.TYPE.animals || globalControll.pet_3.type == GlobalControll.PET.TYPE.animals) {
					frame.sprite = animals;
				} else if (globalControll.pet_3.type == GlobalControll.PET.TYPE.human || globalControll.pet_3.type == GlobalControll.PET.TYPE.human) {
					frame.sprite = human;
				} else if (globalControll.pet_3.type == GlobalControll.PET.TYPE.monster || globalControll.pet_3.type == GlobalControll.PET.TYPE.monster) {
					frame.sprite = monster;
				} else if (globalControll.pet_3.type == GlobalControll.PET.TYPE.damage || globalControll.pet_3.type == GlobalControll.PET.TYPE.damage) {
					frame.sprite = damage;
				} else if (globalControll.pet_3.type == GlobalControll.PET.TYPE.health || globalControll.pet_3.type == GlobalControll.PET.TYPE.health) {
					frame.sprite = heal;
				} else if (globalControll.pet_3.type == GlobalControll.PET.TYPE.agility || globalControll.pet_3.type == GlobalControll.PET.TYPE.agility) {
					frame.sprite = agility;
				}
				
				if (globalControll.pet_3.type != GlobalControll.PET.TYPE.damage || globalControll.pet_3.type != GlobalControll.PET.TYPE.damage) {
					levelText.text = "+" + globalControll.pet_3.level.ToString ();
				} else if (globalControll.pet_3.type == GlobalControll.PET.TYPE.damage || globalControll.pet_3.type == GlobalControll.PET.TYPE.damage) {
					levelText.text = "+" + globalControll.pet_3.level.ToString ();
				}
			}else{
				// Any other followPetNumber, such as 0, removes this frame's GameObject at once,
				// which also ends the repeating DoUpdate calls.
				DestroyImmediate(gameObject);
			}
		}
	}
}
