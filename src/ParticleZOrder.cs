using UnityEngine;

/// <summary>
/// sets the sorting order of the particle system renderer
/// </summary>
public class ParticleZOrder : MonoBehaviour
{
    public int zOrder;

    private void Start()
    {
        // This throws if the object has no ParticleSystemRenderer; the order is set once, at
        // Start.
        GetComponent<ParticleSystemRenderer>().sortingOrder = zOrder;
    }
}
