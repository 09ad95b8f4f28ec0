/*
 * Sells weapon upgrades: each call raises GlobalControll's agility or strength by one for gold.
 * The price grows by 500 with each upgrade of that stat already bought. Start finds GlobalControll
 * and the language manager by tag, loads the two bought-upgrade counters, and then refreshes the
 * prices and their labels every 0.1 s. The counters persist in their own files. The first upgrade
 * ever made, of either stat, is free and is recorded by a marker file.
 */
using UnityEngine;
using System.IO;
using System.Runtime;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine.UI;

public class UpgradeSword : MonoBehaviour {

    public GlobalControll globalControll;

	public int strenghtPrice;
	public int agilityPrice;
	public Text strenghtText;
	public Text agilityText;
	public StoryTeller storyTeller;
	public Message message;
	
	/// <summary>
	/// Upgrades bought with gold, one counter per stat. The free first upgrade does not raise them.
	/// </summary>
	int strCnt = 0;
	int agiCnt = 0;

	SelectLanguage languageManager;

	public AudioClip gold;
	public AudioClip hammer;

    /// <summary>
    /// Cached in Start and used by the load, save and agility paths.
    /// </summary>
    string persistentDataPath;
    
	// Use this for initialization
	void Start () {
        persistentDataPath = Application.persistentDataPath;
		if(globalControll == null)		{			
			if (GameObject.FindGameObjectWithTag ("GlobalControll") != null) {
				globalControll = GameObject.FindGameObjectWithTag ("GlobalControll").GetComponent<GlobalControll> ();
			}
		}
		if (languageManager == null) {
			if(GameObject.FindGameObjectWithTag ("Language") != null){
				languageManager = GameObject.FindGameObjectWithTag ("Language").GetComponent<SelectLanguage> ();
			}
		}
		Load ();
		this.InvokeRepeating ("DoUpdate", 0.1f, 0.1f);
	}

	void DoUpdate(){
		// The price is 500 times the number of the next upgrade, so agiCnt 2 gives 1500.
		agilityPrice = (agiCnt + 1) * 500;
		strenghtPrice = (strCnt + 1) * 500;
		strenghtText.text = strenghtPrice.ToString ();
		agilityText.text = agilityPrice.ToString ();
	}

	void Load(){		
		if (File.Exists (persistentDataPath+ "/agiCnt")) {
			BinaryFormatter bf = new BinaryFormatter ();
			
			FileStream file = File.Open (persistentDataPath + "/agiCnt", FileMode.Open);
			
			agiCnt = (int)(bf.Deserialize (file));
			
			file.Close ();
			
		}
		
		if (File.Exists (persistentDataPath + "/strCnt")) {
			BinaryFormatter bf = new BinaryFormatter ();
			
			FileStream file = File.Open (persistentDataPath + "/strCnt", FileMode.Open);
			
			strCnt = (int)(bf.Deserialize (file));
			
			file.Close ();			
		}	
	}
	void Save(){
		
		BinaryFormatter bf = new BinaryFormatter ();
		
		FileStream file = File.Create (persistentDataPath + "/agiCnt"); 
		
		bf.Serialize (file, agiCnt);
		
		file.Close ();
		
		BinaryFormatter bf2 = new BinaryFormatter ();
		
		FileStream file2 = File.Create (persistentDataPath + "/strCnt"); 
		
		bf2.Serialize (file2, strCnt);
		
		file2.Close ();		
	}

	/// <summary>
	/// Saves first, then acts only past story step 82 and only when no message is open.
	/// agilityPrice is the value from the last DoUpdate tick, so it can trail an agiCnt change by
	/// up to 0.1 s.
	/// </summary>
	public void UpgradeAgility(){
		Save ();
		if(storyTeller.storyStep >82 && globalControll != null && !message.show){
			// The marker is shared with UpdateStrenght, so there is only one free upgrade across
			// both stats. Dispose releases the handle that File.Create opens.
			if(!File.Exists (persistentDataPath + "/firstUpgrade")){
				globalControll.WeaponAgility = globalControll.WeaponAgility + 1;
				File.Create (persistentDataPath + "/firstUpgrade").Dispose ();
				globalControll.SaveWeapon ();
				AudioSource.PlayClipAtPoint (hammer, Camera.main.transform.position, 0.5f);
				Save ();
			}else if(globalControll.playerGold >= agilityPrice){
				globalControll.playerGold = globalControll.playerGold - agilityPrice;
				globalControll.WeaponAgility = globalControll.WeaponAgility + 1;
				globalControll.SaveWeapon ();
				AudioSource.PlayClipAtPoint (hammer, Camera.main.transform.position, 0.5f);
				AudioSource.PlayClipAtPoint (gold, Camera.main.transform.position, 0.5f);
				agiCnt++;
				Save ();
			}else{
				// Text 409 from languageManager is shown when gold is below the price.
				message.setMessage(languageManager.GetText(409),false,false);
			}
		}
	}

	/// <summary>
	/// Mirrors UpgradeAgility for weaponStrenght, strCnt and strenghtPrice, and checks the same
	/// firstUpgrade marker.
	/// </summary>
	public void UpdateStrenght(){
		Save ();
		if(storyTeller.storyStep >82 && globalControll != null && !message.show){
			if(!File.Exists (Application.persistentDataPath + "/firstUpgrade")){
				globalControll.weaponStrenght = globalControll.weaponStrenght + 1;
				File.Create (Application.persistentDataPath + "/firstUpgrade").Dispose ();
				globalControll.SaveWeapon ();
				AudioSource.PlayClipAtPoint (hammer, Camera.main.transform.position, 0.5f);
				Save ();
			}else if(globalControll.playerGold >= strenghtPrice){
				globalControll.playerGold = globalControll.playerGold - strenghtPrice;
				globalControll.weaponStrenght = globalControll.weaponStrenght + 1;
				globalControll.SaveWeapon ();
				AudioSource.PlayClipAtPoint (hammer, Camera.main.transform.position, 0.5f);
				AudioSource.PlayClipAtPoint (gold, Camera.main.transform.position, 0.5f);
				strCnt++;
				Save ();
			}else{
				message.setMessage(languageManager.GetText(409),false,false);
			}
		}
	}
}
