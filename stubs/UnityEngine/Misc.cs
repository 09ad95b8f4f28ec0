// Stand-in for the Unity engine (JsonUtility, Handheld, RectTransformUtility): JSON through System.Text.Json, vibration counted, screen points through the camera.
using System.Text.Json;

namespace UnityEngine
{
	// Public fields, as Unity serialises them.
	public static class JsonUtility
	{
		static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };

		public static string ToJson(object obj) { return obj == null ? "" : JsonSerializer.Serialize(obj, obj.GetType(), options); }
		public static T FromJson<T>(string json) { return JsonSerializer.Deserialize<T>(json, options); }
	}

	public static class Handheld
	{
		// How many times the game asked to vibrate; the host reads and resets it.
		internal static int vibrateCount;

		public static void Vibrate() { vibrateCount++; }
	}

	public static class RectTransformUtility
	{
		public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint)
		{
			if (cam == null)
				return new Vector2(worldPoint.x, worldPoint.y);
			return cam.WorldToScreenPoint(worldPoint);
		}
	}
}
