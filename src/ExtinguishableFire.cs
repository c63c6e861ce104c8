using UnityEngine;

/// <summary>
/// A fire that particles can put out: Extinguish stops the ParticleSystems on this object and its
/// children. A second call changes nothing.
/// </summary>
public class ExtinguishableFire : MonoBehaviour
{
    public void Extinguish()
    {
        foreach (ParticleSystem system in GetComponentsInChildren<ParticleSystem>())
        {
            system.Stop();
        }
    }
}
