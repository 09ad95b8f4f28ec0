// Stand-in for the Unity engine (UnityEngine.UI Text, Image, Button; UnityEngine.Canvas): UI components keep their text, colour and sprite; nothing is drawn.
namespace UnityEngine.UI
{
	public class Graphic : MonoBehaviour
	{
		Color currentColor = Color.white;

		public Color color { get { return currentColor; } set { currentColor = value; } }

		// UI objects carry a RectTransform, as in Unity.
		public RectTransform rectTransform
		{
			get
			{
				RectTransform rt = transform as RectTransform;
				return rt != null ? rt : gameObject.AddComponent<RectTransform>();
			}
		}
	}

	public class Text : Graphic
	{
		string currentText = "";

		public string text { get { return currentText; } set { currentText = value ?? ""; } }
	}

	public class Image : Graphic
	{
		Sprite currentSprite;

		public Sprite sprite { get { return currentSprite; } set { currentSprite = value; } }
	}

	public class Button : MonoBehaviour
	{
	}
}

namespace UnityEngine
{
	public sealed class Canvas : Behaviour
	{
		Camera camera;

		public Camera worldCamera { get { return camera; } set { camera = value; } }
	}
}
