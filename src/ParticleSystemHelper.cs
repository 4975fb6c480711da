using UnityEngine;

/// <summary>
/// Put on a loaded building object: Init gathers the particle systems of the building's effects
/// (inactive ones too), kept for the object's life.
/// </summary>
public class ParticleSystemHelper : MonoBehaviour
{
    public ParticleSystem[] Particles { get; private set; }

    public void Init()
    {
        Particles = GetComponentsInChildren<ParticleSystem>(true);
    }
}
