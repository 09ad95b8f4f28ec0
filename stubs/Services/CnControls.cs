// Stand-in for the CnControls joystick (SimpleJoystick): the axes hold what the host's Drag sets, with the touch held while dragging; the game reads and clears them.
namespace CnControls
{
	public class VirtualAxis
	{
		public float Value { get; set; }
	}

	public class SimpleJoystick : UnityEngine.MonoBehaviour
	{
		public VirtualAxis HorizintalAxis { get; private set; } = new VirtualAxis();
		public VirtualAxis VerticalAxis { get; private set; } = new VirtualAxis();

		// Host: the stick held at this offset (each axis -1..1); Drag(Vector2.zero) lets go.
		public void Drag(UnityEngine.Vector2 offset)
		{
			HorizintalAxis.Value = System.Math.Clamp(offset.x, -1f, 1f);
			VerticalAxis.Value = System.Math.Clamp(offset.y, -1f, 1f);
			// The finger on the stick is a held touch: down when the drag starts, up when it lets go.
			if (offset.x != 0f || offset.y != 0f)
			{
				if (!UnityEngine.Input.GetMouseButton(0))
					UnityEngine.Input.PressNext();
			}
			else
				UnityEngine.Input.ReleaseNext();
		}
	}
}
