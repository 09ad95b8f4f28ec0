// Stand-in for the Unity engine (Application, RuntimePlatform): answers what the host set (save folder, platform); OpenURL and Quit are recorded.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum RuntimePlatform { IPhonePlayer = 8, Android = 11 }

	public static class Application
	{
		internal static string dataPath = System.IO.Path.GetTempPath();
		internal static RuntimePlatform runtimePlatform = RuntimePlatform.Android;
		internal static readonly List<string> urls = new List<string>();
		internal static bool quitCalled;

		public static string persistentDataPath { get { return dataPath; } }
		public static RuntimePlatform platform { get { return runtimePlatform; } }
		public static bool isEditor { get { return false; } }
		public static string version { get { return "1.0"; } }
		public static void OpenURL(string url) { urls.Add(url); }
		// recorded; the behaviours hear OnApplicationQuit, as the app quits
		public static void Quit() { quitCalled = true; World.Quit(); }
	}
}
