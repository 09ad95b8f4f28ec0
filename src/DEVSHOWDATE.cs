/*
 * Every frame, if logInTime.xml exists in the persistent data folder, reads it with
 * BinaryFormatter as an UpdateTimes.LASTTIMEUPDATE. It shows the stored month/day/year above the
 * current date.
 */
using UnityEngine;
using UnityEngine.UI;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

public class DEVSHOWDATE : MonoBehaviour {

	UpdateTimes.LASTTIMEUPDATE time;

	public Text text;

	void Start () {
	
	}
	
	void Update () {
	
		// The file is opened and read again on every frame, not cached.
		if(File.Exists(Application.persistentDataPath + "/logInTime.xml")){
			
			BinaryFormatter formatter = new BinaryFormatter();
			FileStream fileStream = File.Open(Application.persistentDataPath + "/logInTime.xml", FileMode.Open);
			this.time = (UpdateTimes.LASTTIMEUPDATE)formatter.Deserialize(fileStream);
			text.text = time.month + "/" + time.day + "/" + time.year + "\n" + System.DateTime.Now.Date.ToString();
			fileStream.Close();
		}




	}
}
