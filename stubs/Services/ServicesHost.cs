// Host surface of the SDK stand-ins (not SDK API): puts ads, billing and Play Games back to their start state between runs.
public static class ServicesHost
{
	public static void Reset()
	{
		UnityEngine.Advertisements.Advertisement.Reset();
		UnityEngine.Purchasing.UnityPurchasing.TestPays = false;
		GooglePlayGames.PlayGamesPlatform.Reset();
		UnityEngine.Social.Active = null;
	}
}
