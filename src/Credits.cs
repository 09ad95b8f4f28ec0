/*
 * Every frame, sets the credits panel active or inactive to match show; OpenPanel and ClosePanel
 * only flip the flag, so the panel changes on the next Update.
 */
using UnityEngine;

public class Credits : MonoBehaviour {

	public GameObject creditsPanelGo;
	public bool show = false;

	void Update () {
		if(show){
			if(!creditsPanelGo.activeSelf){
				creditsPanelGo.SetActive(true);
			}
		}
		else if(creditsPanelGo.activeSelf){
			creditsPanelGo.SetActive(false);
		}
		
	}

	public void OpenPanel(){
		show = true;
	}
	public void ClosePanel(){
		show = false;
	}
}
