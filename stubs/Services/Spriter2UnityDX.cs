// Stand-in for the Spriter2UnityDX plug-in (EntityRenderer): keeps the colour and sorting order it is given; nothing is drawn.
namespace Spriter2UnityDX
{
	public class EntityRenderer : UnityEngine.MonoBehaviour
	{
		UnityEngine.Color color = UnityEngine.Color.white;
		int sortingOrder;

		public UnityEngine.Color Color { get { return color; } set { color = value; } }
		public int SortingOrder { get { return sortingOrder; } set { sortingOrder = value; } }
	}
}
