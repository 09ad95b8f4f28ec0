// Stand-in for the Unity engine (Renderer, SpriteRenderer, ParticleSystemRenderer, Sprite): renderers keep what they are given; nothing is drawn.
namespace UnityEngine
{
	public class Renderer : Component
	{
		bool isEnabled = true;
		int order;

		public bool enabled { get { return isEnabled; } set { isEnabled = value; } }
		public int sortingOrder { get { return order; } set { order = value; } }
	}

	public sealed class SpriteRenderer : Renderer
	{
		Sprite currentSprite;
		Color currentColor = Color.white;
		bool isFlipX;
		bool isFlipY;

		public Sprite sprite { get { return currentSprite; } set { currentSprite = value; } }
		public Color color { get { return currentColor; } set { currentColor = value; } }
		public bool flipX { get { return isFlipX; } set { isFlipX = value; } }
		public bool flipY { get { return isFlipY; } set { isFlipY = value; } }
	}

	public sealed class ParticleSystemRenderer : Renderer
	{
	}

	// An image asset; a stand-in can make one by name.
	public sealed class Sprite : Object
	{
		public Sprite(string name) { this.name = name; }
	}
}

// A script names this namespace; nothing in it is used.
namespace UnityEngine.Rendering
{
	internal static class NamespacePlaceholder
	{
	}
}
