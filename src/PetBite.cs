/*
 * Follows the pet and shows the bite effect for about 0.7 seconds each time the Pet on "Pet
 * Dungeon" raises its bite flag.
 */
using UnityEngine;

public class PetBite : MonoBehaviour {

	public Transform petTrans;
	public Pet pet;
	public GameObject petBite;
	private float biteTimer;
	// Use this for initialization
	void Start () 
	{
		if (GameObject.Find("_Pet")) 
		{
			petTrans = GameObject.Find("_Pet").transform;
		}

		if(GameObject.Find("Pet Dungeon"))
		{
			pet = GameObject.Find("Pet Dungeon").GetComponent<Pet>();
		}


		petBite.SetActive(false);

		// Parks the object far off-screen; it stays there when no Pet is found, since Update then
		// does nothing.
		transform.position = new Vector3(9999, 9999, 0);
	}

	// Update is called once per frame
	void Update () 
	{
		if (pet) 
		{
			transform.position = petTrans.position;

			if(pet.bite)
			{
				petBite.SetActive(true);
				pet.bite = false;
			}

			if(petBite.activeSelf)
			{
				biteTimer += Time.deltaTime;

				if(biteTimer > 0.7f)
				{
					petBite.SetActive(false);
					biteTimer = 0;
				}
			}
		}
	}
}
