// Stand-in for the Unity engine (SceneManager, Scene, AsyncOperation): a load switches scenes at the end of the frame and runs the builder the host registered for the name.
using System;

namespace UnityEngine
{
	public class AsyncOperation : YieldInstruction
	{
		internal string sceneName;
		public bool allowSceneActivation { get; set; } = true;
		public bool isDone { get; internal set; }
		public float progress { get; internal set; }
	}
}

namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		readonly string sceneName;
		internal Scene(string name) { sceneName = name; }
		public string name { get { return sceneName; } }
	}

	public static class SceneManager
	{
		public static Scene GetActiveScene() { return World.activeScene; }
		public static void LoadScene(string sceneName) { World.LoadScene(sceneName); }
		public static AsyncOperation LoadSceneAsync(string sceneName)
		{
			var op = new AsyncOperation { sceneName = sceneName };
			World.pendingAsync = op;
			return op;
		}
		// obsolete in Unity; the one-scene world drops the old scene when the next one loads
		[Obsolete("Use SceneManager.UnloadSceneAsync.")]
		public static bool UnloadScene(string sceneName) { return true; }
	}
}
