// Stand-in for the Unity engine (Input, Touch, TouchPhase, KeyCode): the mouse, taps and keys the host sets; ...Down/...Up hold for one frame; mouse messages go to the collider under the mouse.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum KeyCode { None = 0, Escape = 27 }
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public Vector2 position { get; internal set; }
		public TouchPhase phase { get; internal set; }
	}

	public static class Input
	{
		static Vector3 mouse;
		static bool mouseSet, held, down, up, downNext, upNext;
		static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>(), keysNext = new HashSet<KeyCode>();
		static Touch[] touchList = new Touch[0];
		static GameObject hover;

		public static bool GetMouseButton(int button) { return button == 0 && held; }
		public static bool GetMouseButtonDown(int button) { return button == 0 && down; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && up; }
		public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }
		public static int touchCount { get { return touchList.Length; } }
		public static Touch[] touches { get { return touchList.ToArray(); } }

		// host side
		internal static void Reset()
		{
			mouse = new Vector3(0f, 0f, 0f);
			mouseSet = held = down = up = downNext = upNext = false;
			keysDown.Clear(); keysNext.Clear();
			touchList = new Touch[0];
			hover = null;
		}
		internal static void SetMouseScreen(Vector3 screen) { mouse = screen; mouseSet = true; }
		internal static void PressNext() { downNext = true; }
		internal static void ReleaseNext() { upNext = true; }
		internal static void KeyNext(KeyCode key) { keysNext.Add(key); }

		internal static void BeginFrame()
		{
			down = downNext; up = upNext && held;
			if (down) held = true;
			if (up) held = false;
			downNext = upNext = false;
			keysDown.UnionWith(keysNext);
			keysNext.Clear();
			// on a phone a tap is a touch as well as a mouse click
			if (down || up)
				touchList = new[] { new Touch { position = mouse, phase = down ? TouchPhase.Began : TouchPhase.Ended } };
		}

		internal static void EndFrame()
		{
			down = up = false;
			keysDown.Clear();
			touchList = new Touch[0];
		}

		// OnMouseEnter/Over/Exit on the topmost collider under the mouse
		internal static void SendMouseMessages()
		{
			if (!mouseSet)
				return;
			GameObject hit = Physics2D.TopmostAt(Camera.ScreenToWorld(mouse));
			if (hover != hit)
			{
				if (!Object.IsNull(hover))
					World.Send(hover, "OnMouseExit", null, false);
				hover = hit;
				if (hit != null)
					World.Send(hit, "OnMouseEnter", null, false);
			}
			if (hit != null)
				World.Send(hit, "OnMouseOver", null, false);
		}
	}
}
