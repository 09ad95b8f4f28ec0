// Stand-in for the Unity engine (UnityEngine.Random): one seedable generator; the host resets it with InitState.
namespace UnityEngine
{
	public static class Random
	{
		static System.Random rng = new System.Random(0);

		public static void InitState(int seed) { rng = new System.Random(seed); }

		// Max exclusive; max <= min gives min, as Unity.
		public static int Range(int min, int max) { return max <= min ? min : rng.Next(min, max); }

		// Both ends inclusive.
		public static float Range(float min, float max) { return min + (max - min) * Next01(); }

		public static Vector2 insideUnitCircle
		{
			get
			{
				float angle = (float)(rng.NextDouble() * 2.0 * System.Math.PI);
				float radius = (float)System.Math.Sqrt(rng.NextDouble());
				return new Vector2((float)System.Math.Cos(angle) * radius, (float)System.Math.Sin(angle) * radius);
			}
		}

		public static Vector3 insideUnitSphere
		{
			get
			{
				Vector3 v;
				do
					v = new Vector3((float)(rng.NextDouble() * 2.0 - 1.0), (float)(rng.NextDouble() * 2.0 - 1.0), (float)(rng.NextDouble() * 2.0 - 1.0));
				while (v.x * v.x + v.y * v.y + v.z * v.z > 1f);
				return v;
			}
		}

		// A value in [0, 1], 1 included.
		static float Next01() { return (float)(rng.Next(0, 16777217) / 16777216.0); }
	}
}
