// Stand-in for the Unity engine (UnityEngine.Time): the frame clock the World advances; deltaTime is scaled by timeScale.
namespace UnityEngine
{
	public static class Time
	{
		static float scale = 1f;
		static float frameDelta;
		static bool inFixed;

		public static float deltaTime { get { return inFixed ? fixedDeltaTime : frameDelta; } }
		public static float time { get; private set; }
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static float timeSinceLevelLoad { get; internal set; }
		public static float timeScale { get { return scale; } set { scale = value < 0f ? 0f : value; } }
		internal static float fixedTime { get; private set; }
		internal static int frameCount { get; private set; }
		internal static float frameTime = 1f / 30f;	// host: real seconds per frame

		internal static void Reset()
		{
			scale = 1f; frameDelta = 0f; inFixed = false; time = 0f; fixedTime = 0f; fixedDeltaTime = 0.02f;
			timeSinceLevelLoad = 0f; frameCount = 0; frameTime = 1f / 30f;
		}

		internal static void BeginFrame()
		{
			frameCount++;
			// Every frame moves the clock by the fixed frameTime times timeScale, not by measured
			// real time as in Unity.
			frameDelta = frameTime * scale;
			time += frameDelta;
			timeSinceLevelLoad += frameDelta;
		}

		internal static void BeginFixed() { fixedTime += fixedDeltaTime; inFixed = true; }
		internal static void EndFixed() { inFixed = false; }
	}
}
