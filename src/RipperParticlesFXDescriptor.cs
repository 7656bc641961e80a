using UnityEngine;

/// <summary>
/// The ripper's particle systems and the settings that move the stones emitter with its height.
/// </summary>
public class RipperParticlesFXDescriptor : MonoBehaviour
{
    public ParticleSystem stones;
    public ParticleSystem stonesSmoke;
    public ParticleSystem ambiental;

    public Transform referenceObject;

    public float minRelativeHeight;
    public float maxRelativeHeight;
    public float minShapePositionY;
    public float maxShapePositionY;
}
