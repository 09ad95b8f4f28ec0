/*
 * Drives one pet's upgrade button: it shows the pet's level and cookie price, spends cookies on a
 * level when clicked, and plays a short cookie and jump animation. petNumber selects pet_1, pet_2
 * or pet_3 and the matching petScript on the shared GlobalControll. Start fills the texts and
 * caches whether cookies.xml exists. Update keeps the price text current from the pet's type and
 * level. Upgrade charges that same price and sets the upgrade flag, which Update's animation
 * consumes and clears.
 */
using UnityEngine;
using UnityEngine.UI;

public class PetUpgrade : MonoBehaviour {


	public Text petLevel;
	public Text levelPriceText;

	public GameObject go;
	public PoolObject levelUp;
	public Transform petTrans;
	public Animator animator;
	/// <summary>
	/// Set by a successful Upgrade and cleared when the animation ends, so a second purchase is
	/// ignored for about 1.1 seconds.
	/// </summary>
	private bool upgrade;
	private float upgradeTimer;
	public GameObject cookie;

	/// <summary>
	/// Selects which pet's data this button reads and writes; its ordinal plus one is the pet index
	/// passed to SavePet.
	/// </summary>
	public PETNUMBER petNumber;

	private GlobalControll globalControll;
	private SelectLanguage languageManager;
	private Message message;

	private string persistentDataPath;

	/// <summary>
	/// Cached once in Start; Update does not re-check the file, so a cookies.xml created after
	/// Start is not seen by this instance.
	/// </summary>
	private bool cookiesExists;

	public enum PETNUMBER
	{
		pet_1,
		pet_2,
		pet_3
	}

	// Use this for initialization
	void Start () 
	{
		persistentDataPath = Application.persistentDataPath;

		// Each reference stays null when no object carries its tag; only globalControll is retried
		// every frame in Update.
		if (!languageManager) 
		{
			if(GameObject.FindGameObjectWithTag("Language"))
			{
				languageManager = GameObject.FindGameObjectWithTag("Language").GetComponent<SelectLanguage>();
			}
		}

		if (!message) 
		{
			if(GameObject.FindGameObjectWithTag("Message"))
			{
				message = GameObject.FindGameObjectWithTag("Message").GetComponent<Message>();
			}
		}
		

		if (!globalControll) 
		{
			if(GameObject.FindGameObjectWithTag("GlobalControll"))
			{
				globalControll = GameObject.FindGameObjectWithTag("GlobalControll").GetComponent<GlobalControll>();
			}
		}



		if(globalControll)
		{
			if(System.IO.File.Exists(persistentDataPath + "/cookies.xml"))
			{
				if(petNumber == PETNUMBER.pet_1)
				{
					petLevel.text = globalControll.pet_1.level.ToString();
					// The price text starts out showing the level; Update replaces it with the
					// computed price once the pet's script is available.
					levelPriceText.text = globalControll.pet_1.level.ToString();
				}
				else if(petNumber == PETNUMBER.pet_2)
				{
					petLevel.text = globalControll.pet_2.level.ToString();
					levelPriceText.text = globalControll.pet_2.level.ToString();
				}
				else if(petNumber == PETNUMBER.pet_3)
				{
					petLevel.text = globalControll.pet_3.level.ToString();
					levelPriceText.text = globalControll.pet_3.level.ToString();
				}
			}
			else
			{
				if(go)
				{
					go.SetActive(false);
				}
			}
		}


		if(System.IO.File.Exists(persistentDataPath + "/cookies.xml"))
		{
			cookiesExists = true;
		}
	}

	// Update is called once per frame
	void Update ()
	{
		if (!globalControll) 
		{
			if(GameObject.FindGameObjectWithTag("GlobalControll"))
			{
				globalControll = GameObject.FindGameObjectWithTag("GlobalControll").GetComponent<GlobalControll>();
			}
		}

		if(upgrade)
		{
			// Timeline after a successful Upgrade: the cookie shows at once, the Jump parameter
			// turns on after 0.8 s, and at 1.1 s both are reset and the flag cleared.
			upgradeTimer += Time.deltaTime;

			cookie.SetActive(true);

			if(upgradeTimer > 0.8f)
			{
				animator.SetBool("Jump", true);
			}

			if(upgradeTimer > 1.1f)
			{
				upgradeTimer = 0;
				animator.SetBool("Jump", false);
				cookie.SetActive(false);

				upgrade = false;
			}
		}





		if(globalControll)
		{
			if (cookiesExists) 
			{
				if(go)
				{
					// The first pet's object is shown whenever cookies exist; the second and third
					// appear only once their _Done marker file exists. This branch only activates
					// go and never hides it.
					if(petNumber == PETNUMBER.pet_1)
					{
						go.SetActive(true);
					}
					else if(petNumber == PETNUMBER.pet_2)
					{
						if(System.IO.File.Exists(persistentDataPath + "/pet_2_Done"))
						{
							go.SetActive(true);
						}
					}
					else if(petNumber == PETNUMBER.pet_3)
					{
						if(System.IO.File.Exists(persistentDataPath + "/pet_3_Done"))
						{
							go.SetActive(true);
						}
					}
				}

				if(petNumber == PETNUMBER.pet_1)
				{
					if(globalControll.pet_1_set)
					{
						// Only the first pet finds its Pet script lazily by the Pet_1 tag; its
						// price is shown from the frame after the script is found.
						if(!globalControll.petScript_1)
						{
							if(GameObject.FindGameObjectWithTag("Pet_1"))
							{
								globalControll.petScript_1 = GameObject.FindGameObjectWithTag("Pet_1").GetComponent<Pet>();
							}
						}
						else
						{
							// Price by type, for level 4: damage 5 + 4*3 = 17, health 5 + 4*2 =
							// 13, agility (int)(5 + 5*2.5) = 17 after truncating 17.5, any other
							// type 5 + 6 = 11.
							if(globalControll.petScript_1.type == Pet.TYPE.damage)
							{
								levelPriceText.text = (5 + globalControll.pet_1.level * 3).ToString();
							}
							else if(globalControll.petScript_1.type == Pet.TYPE.health)
							{
								levelPriceText.text = (5 + globalControll.pet_1.level * 2).ToString();
							}
							else if(globalControll.petScript_1.type == Pet.TYPE.agility)
							{
								levelPriceText.text = ((int)(5 + ((globalControll.pet_1.level + 1) * 2.5f))).ToString();
							}
							else
							{
								levelPriceText.text = (5 + (globalControll.pet_1.level + 2)).ToString();
							}
						}
					}
				}
				else if(petNumber == PETNUMBER.pet_2)
				{
					if(globalControll.pet_2_set)
					{
						// Same formulas as pet_1, but petScript_2 is used directly without a tag
						// lookup.
						if(globalControll.petScript_2.type == Pet.TYPE.damage)
						{
							levelPriceText.text = (5 + globalControll.pet_2.level * 3).ToString();
						}
						else if(globalControll.petScript_2.type == Pet.TYPE.health)
						{	
							levelPriceText.text = (5 + globalControll.pet_2.level * 2).ToString();
						}
						else if(globalControll.petScript_2.type == Pet.TYPE.agility)
						{
							levelPriceText.text = ((int)(5 + ((globalControll.pet_2.level + 1) * 2.5f))).ToString();
						}
						else
						{
							levelPriceText.text = (5 + (globalControll.pet_2.level + 2)).ToString();
						}
					}
				}
				else if(petNumber == PETNUMBER.pet_3)
				{
					if(globalControll.pet_3_set)
					{
						if(globalControll.petScript_3.type == Pet.TYPE.damage)
						{
							levelPriceText.text = (5 + globalControll.pet_3.level * 3).ToString();
						}
						else if(globalControll.petScript_3.type == Pet.TYPE.health)
						{
							levelPriceText.text = (5 + globalControll.pet_3.level * 2).ToString();
						}
						else if(globalControll.petScript_3.type == Pet.TYPE.agility)
						{
							levelPriceText.text = ((int)(5 + ((globalControll.pet_3.level + 1) * 2.5f))).ToString();
						}
						else
						{
							levelPriceText.text = (5 + (globalControll.pet_3.level + 2)).ToString();
						}
					}
				}
			} 
			else 
			{
				if(go)
				{
					go.SetActive(false);
				}
			}
		}
	}

	public void Upgrade()
	{
		// Every branch needs the petIntroDone marker and a GlobalControll; the price is recomputed
		// with the same formulas Update displays, so the shown and charged amounts match.
		if(petNumber == PETNUMBER.pet_1)
		{
			if(System.IO.File.Exists(persistentDataPath + "/petIntroDone"))
			{
				if(globalControll)
				{
					int cookiePrice = 0;
					
					if(globalControll.petScript_1.type == Pet.TYPE.damage)
					{
						cookiePrice = 5 + globalControll.pet_1.level * 3;
					}
					else if(globalControll.petScript_1.type == Pet.TYPE.health)
					{
						cookiePrice = 5 + globalControll.pet_1.level * 2;
					}
					else if(globalControll.petScript_1.type == Pet.TYPE.agility)
					{
						cookiePrice = ((int)(5 + ((globalControll.pet_1.level + 1) * 2.5f)));
					}
					else
					{
						cookiePrice = 5 + (globalControll.pet_1.level + 2);
					}
					
					// Equal cookies suffice: with 17 cookies and a price of 17 the balance drops
					// to 0.
					if(globalControll.cookies >= cookiePrice)
					{
						// While the previous animation runs, a click with enough cookies does
						// nothing and shows no message.
						if(!upgrade)
						{
							globalControll.cookies -= cookiePrice;
							globalControll.pet_1.level ++;
							// Both the saved level record and the live Pet's attribute level are
							// raised, so the running pet and the save stay in step.
							globalControll.petScript_1.petAttribute.level ++;
							// pet_1 has ordinal 0, so this saves pet 1; pet_2 saves 2 and pet_3
							// saves 3.
							globalControll.SavePet((int)petNumber + 1);
							upgrade = true;
						}
					}
					else
					{
						// Shows localized text entry 479 when the balance is below the price.
						message.setMessage(languageManager.GetText(479), false, false);
					}
				}
			}
		}
		else if(petNumber == PETNUMBER.pet_2)
		{
			if(System.IO.File.Exists(persistentDataPath + "/petIntroDone"))
			{
				if(globalControll)
				{
					int cookiePrice = 0;

					if(globalControll.petScript_2.type == Pet.TYPE.damage)
					{
						cookiePrice = 5 + globalControll.pet_2.level * 3;
					}
					else if(globalControll.petScript_2.type == Pet.TYPE.health)
					{
						cookiePrice = 5 + globalControll.pet_2.level * 2;
					}
					else if(globalControll.petScript_2.type == Pet.TYPE.agility)
					{
						cookiePrice = ((int)(5 + ((globalControll.pet_2.level + 1) * 2.5f)));
					}
					else
					{
						cookiePrice = 5 + (globalControll.pet_2.level + 2);
					}

					if(globalControll.cookies >= cookiePrice)
					{
						if(!upgrade)
						{
							globalControll.cookies -= cookiePrice;
							globalControll.pet_2.level ++;
							globalControll.petScript_2.petAttribute.level ++;
							globalControll.SavePet((int)petNumber + 1);
							upgrade = true;
						}
					}
					else
					{
						message.setMessage(languageManager.GetText(479), false, false);
					}
				}
			}
		}
		else if(petNumber == PETNUMBER.pet_3)
		{
			if(System.IO.File.Exists(persistentDataPath + "/petIntroDone"))
			{
				if(globalControll)
				{
					int cookiePrice = 0;

					if(globalControll.petScript_3.type == Pet.TYPE.damage)
					{
						cookiePrice = 5 + globalControll.pet_3.level * 3;
					}
					else if(globalControll.petScript_3.type == Pet.TYPE.health)
					{
						cookiePrice = 5 + globalControll.pet_3.level * 2;
					}
					else if(globalControll.petScript_3.type == Pet.TYPE.agility)
					{
						cookiePrice = ((int)(5 + ((globalControll.pet_3.level + 1) * 2.5f)));
					}
					else
					{
						cookiePrice = 5 + (globalControll.pet_3.level + 2);
					}

					if(globalControll.cookies >= cookiePrice)
					{
						if(!upgrade)
						{
							globalControll.cookies -= cookiePrice;
							globalControll.pet_3.level ++;
							globalControll.petScript_3.petAttribute.level ++;
							globalControll.SavePet((int)petNumber + 1);
							upgrade = true;
						}
					}
					else
					{
						message.setMessage(languageManager.GetText(479), false, false);
					}
				}
			}
		}
	}
}
