/*
 * Writes "DAVE" with a random past date and today's date into a UI Text.
 */
using UnityEngine;
using UnityEngine.UI;

public class DyingText : MonoBehaviour {
	public Text text;

	// Use this for initialization
	void Start () {
		// Integer Random.Range excludes its maximum: day 1–30, month 1–11, year 930–998; today's
		// year is shifted back 1000.
		text.text = "DAVE\n"+Random.Range(1,31) + "." + Random.Range(1,12) +"."+ Random.Range(930,999) + " -\n" +  System.DateTime.Now.Day + "." + System.DateTime.Now.Month+ "."+ (System.DateTime.Now.Year - 1000);
	}
	
}
