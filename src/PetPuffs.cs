/*
 * Hides the pet skills object unless both the petIntroDone and oldBookStory marker files exist in
 * persistent storage, then schedules DoUpdate every 0.1 seconds.
 */
using UnityEngine;

public class PetPuffs : MonoBehaviour {


	public GameObject petSkillsGo;
	public Message message;
	public Player player;
	public MapHandler map;

	private string persistentDataPath;

	// Use this for initialization
	void Start () 
	{
		persistentDataPath = Application.persistentDataPath;

		if(!System.IO.File.Exists(persistentDataPath + "/petIntroDone") || !System.IO.File.Exists(persistentDataPath + "/oldBookStory"))
		{
			petSkillsGo.SetActive(false);
		}

		InvokeRepeating("DoUpdate",0.1f, 0.1f);
	}

	void DoUpdate()
	{
	}
}
