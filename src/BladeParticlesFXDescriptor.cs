using UnityEngine;

/// <summary>
/// The blade's particle systems, its reference points and the settings that shape the stones emitter.
/// </summary>
public class BladeParticlesFXDescriptor : MonoBehaviour
{
    public ParticleSystem stones;
    public ParticleSystem stonesSmoke;
    public ParticleSystem ambiental;

    public Transform groundLevelReference;
    public Transform leftCornerTransform;
    public Transform rightCornerTransform;

    // Blade height over the ground that maps onto the emitter height.
    public float minRelativeHeight;
    public float maxRelativeHeight;
    public float minShapeY;
    public float maxShapeY;

    // Tilted blade: below minTilt the blade counts as level.
    public float minTilt;
    public float minScaleX;
    public float scaleReductionFactor;
    public float minOffsetX;
    public float maxOffsetX;
    public float offsetFactor;
    public float tiltHeightFactor;
}
