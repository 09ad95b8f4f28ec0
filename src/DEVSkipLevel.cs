/*
 * SKIP sets the game controller's key and level-exit flags; the controller is found by tag on
 * start unless assigned.
 */
using UnityEngine;


public class DEVSkipLevel : MonoBehaviour {

	public GameController gc;

	void Start () {
		if(!gc && GameObject.FindGameObjectWithTag("GameController")){
			gc = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>();
		}
	}

	public void SKIP(){
		gc.playerHaveKey = true;
		gc.exitLevel = true;
	}
}
