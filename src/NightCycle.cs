/*
 * Once a second, reads the local clock hour and sets the alpha of the night and nightLight
 * overlays and enables the ambient audio sources, following a fixed daily schedule: fade in from
 * 20:00, full night from 22:00 to 06:00, fade out until 08:00, then clear.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class NightCycle : MonoBehaviour
{
	public Image night;
	public Image nightLight;
	public AudioSource forest;
	public AudioSource rooster;
	public int dayHour;
	private Color tmpColor;
	public GameObject sunShafts;
	public Color secColor;


    void Start()
    {
		// DoUpdate runs at once and then every second, so a change of minute shows within a
		// second.
		InvokeRepeating("DoUpdate",0f,1f);
    }
	
	void DoUpdate(){
		dayHour = DateTime.Now.Hour;
		
		if(dayHour >= 20 && dayHour < 22){
			sunShafts.SetActive(false);
			forest.enabled = true;
			int pa = DateTime.Now.Minute;
			if(dayHour == 21){
				pa += 60;
			}
			tmpColor = night.color;
			// At 21:30 pa is 90, so night alpha is 0.5625; at pa 120 it would reach 0.75, the
			// full-night value.
			tmpColor.a = 0.00625f * pa;
			night.color = tmpColor;
			tmpColor = nightLight.color;
			tmpColor.a = 0.083333336f * pa;
			nightLight.color = tmpColor;
		} else  if((dayHour >= 22 && dayHour <= 24) || (dayHour >= 0 && dayHour < 6)){
			sunShafts.SetActive(false);
			forest.enabled = true;
			tmpColor = night.color;
			tmpColor.a = 0.75f;
			night.color = tmpColor;
			tmpColor = nightLight.color;
			tmpColor.a = 1.0f;
			nightLight.color = tmpColor;
		} else if(dayHour >= 6 && dayHour < 8){
			sunShafts.SetActive(false);
			rooster.enabled = true;
			forest.enabled = true;
			int pa = DateTime.Now.Minute;
			if(dayHour == 7){
				pa += 60;
			}
			tmpColor = night.color;
			// At 6:00 pa is 0, giving alpha 0.25; at 7:00 pa is 60, giving 0. Color.Lerp clamps t,
			// so from minute 12 the result is secColor.
			tmpColor.a = 0.25f - 0.004166667f * pa;
			secColor.a = 0.25f - 0.004166667f * pa;
			night.color = Color.Lerp(tmpColor,secColor,0.083333336f * pa);
			tmpColor = nightLight.color;
			tmpColor.a = 1.0f - 0.083333336f * pa;
			nightLight.color = tmpColor;
		} else if(dayHour >= 8 && dayHour < 20){
			// This branch only clears both overlays; no branch re-activates sunShafts or disables
			// the audio sources.
			tmpColor = night.color;
			tmpColor.a = 0.0f;
			night.color = tmpColor;
			tmpColor = nightLight.color;
			tmpColor.a = 0.0f;
			nightLight.color = tmpColor;
		}
	}
	

}
