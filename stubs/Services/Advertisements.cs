// Stand-in for Unity Ads (UnityEngine.Advertisements): after Initialize an ad is ready; Show completes at once.
namespace UnityEngine.Advertisements
{
	public static class Advertisement
	{
		public static bool isInitialized { get; private set; }

		// Nothing is ever left playing: Show has finished before it returns.
		public static bool isShowing { get { return false; } }

		public static void Initialize(string gameId)
		{
			isInitialized = true;
		}

		public static bool IsReady()
		{
			return isInitialized;
		}

		public static void Show()
		{
		}

		internal static void Reset()
		{
			isInitialized = false;
		}
	}
}
