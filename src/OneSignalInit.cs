using UnityEngine;

/// <summary>
/// OneSignal(noti service) related stuff.
/// </summary>
public class OneSignalInit : MonoBehaviour 
{

}
