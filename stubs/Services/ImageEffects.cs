// Stand-in for Unity's standard image effects (UnityStandardAssets.ImageEffects): camera components that only keep their enabled state.
namespace UnityStandardAssets.ImageEffects
{
	public class ContrastEnhance : UnityEngine.MonoBehaviour
	{
	}

	public class NoiseAndGrain : UnityEngine.MonoBehaviour
	{
	}
}
