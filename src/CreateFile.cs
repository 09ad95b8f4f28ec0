/*
 * On start, creates an empty file named fileName in the persistent data folder if none exists yet.
 */
using UnityEngine;
using System.IO;

public class CreateFile : MonoBehaviour {

	public string fileName;
	void Start(){
		if(!File.Exists(Application.persistentDataPath + "/" + fileName)){
			File.Create(Application.persistentDataPath + "/" + fileName).Dispose();
		}
	}
}
