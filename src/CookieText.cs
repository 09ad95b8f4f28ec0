/*
 * Shows the cookie count from the tagged global controller in a UI text, checked every 0.02
 * seconds: up to 9999 it shows the full number, above that whole thousands with a K suffix.
 * Without a controller the component removes itself.
 */
using UnityEngine;
using UnityEngine.UI;

public class CookieText : MonoBehaviour {

	//Managers
	GlobalControll globalControll;

	// Components
	public Text cookieText;
	int temp;
	string tempString;

	void Start () {
		
		if(!globalControll && GameObject.FindGameObjectWithTag("GlobalControll")){
			globalControll = GameObject.FindGameObjectWithTag("GlobalControll").GetComponent<GlobalControll>();
		}
		InvokeRepeating ("DoUpdate", 0.02f, 0.02f);
	}

	void DoUpdate(){
		if(globalControll){

			if(globalControll.cookies <= 9999){
				if (cookieText.text != globalControll.cookies.ToString()){
					cookieText.text = globalControll.cookies.ToString();
				}
			}
			else if (globalControll.cookies > 9999){
					
				// Integer division drops the remainder, so 12345 cookies show as "12K".
				temp = globalControll.cookies / 1000;

				tempString = temp.ToString() + "K";

				if(cookieText.text != tempString){
					cookieText.text = tempString;
				}

			}
		}
		else{
			Destroy(this);
		}
	}
}
