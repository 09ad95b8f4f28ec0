// Stand-in for the Unity engine: EngineHost is the stand-in's own host surface (not Unity API): the tests and the example drive the world through it.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class EngineHost
	{
		// destroys every object, clears scene builders, input, pending invokes/coroutines; time 0, timeScale 1, Random.InitState(0), platform Android, no active scene
		public static void Reset()
		{
			World.Reset();
			Time.Reset();
			Input.Reset();
			Physics2D.Reset();
			Random.InitState(0);
			Application.runtimePlatform = RuntimePlatform.Android;
			Application.urls.Clear();
			Application.quitCalled = false;
		}

		public static string PersistentDataPath { get { return Application.dataPath; } set { Application.dataPath = value; } }
		public static RuntimePlatform Platform { get { return Application.runtimePlatform; } set { Application.runtimePlatform = value; } }
		public static float FrameTime { get { return Time.frameTime; } set { Time.frameTime = value; } }

		public static void RegisterScene(string name, Action build) { World.builders[name] = build; }
		// SceneManager.LoadScene(name) and one frame so it is active
		public static void LoadScene(string name)
		{
			World.LoadScene(name);
			Frame();
		}

		public static void Frame() { World.Frame(); }
		public static void RunFrames(int n) { for (int i = 0; i < n; i++) Frame(); }
		public static void RunSeconds(float seconds) { RunFrames((int)Math.Ceiling(seconds / FrameTime - 1e-4)); }

		// mouse position (the screen point of that world point via Camera.main)
		public static void SetMouseWorld(Vector2 world) { Input.SetMouseScreen(Camera.WorldToScreen(world)); }
		// mouse over go; button down for one frame, then up the next (two frames run)
		public static void Click(GameObject go)
		{
			Collider2D c = go.GetComponent<Collider2D>();
			Vector2 p = go.transform.position;
			if (c != null)
			{
				c.WorldBox(out Vector2 min, out Vector2 max);
				p = (min + max) * 0.5f;
			}
			ClickWorld(p);
		}
		public static void ClickWorld(Vector2 world)
		{
			SetMouseWorld(world);
			Input.PressNext();
			Frame();
			Input.ReleaseNext();
			Frame();
		}
		// a finger down at one world point and lifted at another the next frame: a swipe (two frames run)
		public static void Swipe(Vector2 from, Vector2 to)
		{
			SetMouseWorld(from);
			Input.PressNext();
			Frame();
			SetMouseWorld(to);
			Input.ReleaseNext();
			Frame();
		}
		// GetKeyDown true for one frame (the frame run)
		public static void PressKey(KeyCode key)
		{
			Input.KeyNext(key);
			Frame();
		}

		public static List<string> OpenedUrls { get { return Application.urls; } }
		public static bool QuitCalled { get { return Application.quitCalled; } }
	}
}
