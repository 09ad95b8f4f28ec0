/*
 * Opens the adress URL with the platform's handler when OpenLink is called.
 */
using UnityEngine;

public class OpenTwitter : MonoBehaviour
{
	public string adress;
	public void OpenLink()
	{
		Application.OpenURL(adress);
	}
}
