/*
 * Plays the blade's stone, smoke and ambient particles while three conditions hold: the terrain
 * collision list has a "Bucket" tag and is in contact, the automatic gearbox is in D, and speed is
 * above 0.1 km/h. The particles stop as soon as any of these fails. Init caches the stones shape
 * module and its starting position and width, InjectDependencies supplies the gearbox, and
 * OnUpdate does nothing until Init has run. While the particles play, the emitter shape follows
 * the blade's height and tilt each update.
 */
using UnityEngine;
using VehicleDynamics;
using VehicleDynamics.ComponentBasedModel;
using VehicleDynamics.Sensor;

public class BladeParticlesFXComponent : BaseVehicleComponent
{
    [SerializeField] private AGXCollisionWithTerrain collisionWithTerrain;
    [SerializeField] private SensorControllerComponent sensorControllerComponent;
    [SerializeField] private BladeParticlesFXDescriptor descriptor;

    private bool IsPlayingParticles;

    private float maxScaleX;
    private float forwardScaleY;
    private float forwardPositionZ;

    /* Optimization cached data */
    ParticleSystem.ShapeModule stonesShape;
    Vector3 stonesShapePosition;
    Transform descriptorTransform;

    IGearbox gearBox;

    bool init;

    public override void Init()
    {
        // The shape module is a handle onto the particle system, so writes through this cached
        // copy in AdjustStonesParticlesShape change the live emitter.
        stonesShape = descriptor.stones.shape;
        // The starting position and X scale are the level-blade baseline, and the tilted case
        // narrows and shifts away from them.
        stonesShapePosition = stonesShape.position;
        maxScaleX = stonesShape.scale.x;
        descriptorTransform = descriptor.transform;
        forwardPositionZ = stonesShape.position.z;
        forwardScaleY = stonesShape.scale.y;
        init = true;
    }

    public override void InjectDependencies(IContainer container)
    {
        gearBox = container.GetVehicleComponent<IGearbox>();
    }

    public override void OnUpdate()
    {
        if (!init) return;

        bool hasBucketCollider = collisionWithTerrain.ListHasTag("Bucket") && collisionWithTerrain.inContact;
        bool gearBoxOnDrive = gearBox.GetAutomaticMode() == VehicleDynamics.GearboxAutomaticGear.D;
        IsPlayingParticles = hasBucketCollider && gearBoxOnDrive && sensorControllerComponent.SpeedInKmPerHour > 0.1f;

        if (IsPlayingParticles)
        {
            PlayParticles();
        }
        else
        {
            StopParticles();
        }
    }

    private void PlayParticles()
    {
        AdjustStonesParticlesShape();

        // Play runs only when the emitter is not already emitting, so calling this every update
        // keeps emission going without restarting it; an unassigned or destroyed emitter is
        // skipped.
        if (descriptor.stones && !descriptor.stones.isEmitting)
        {
            descriptor.stones.Play();
        }

        if (descriptor.stonesSmoke && !descriptor.stonesSmoke.isEmitting)
        {
            descriptor.stonesSmoke.Play();
        }

        if (descriptor.ambiental && !descriptor.ambiental.isEmitting)
        {
            descriptor.ambiental.Play();
        }
    }

    private void StopParticles()
    {
        if (descriptor.stones && descriptor.stones.isEmitting)
        {
            descriptor.stones.Stop();
        }

        if (descriptor.stonesSmoke && descriptor.stonesSmoke.isEmitting)
        {
            descriptor.stonesSmoke.Stop();
        }

        if (descriptor.ambiental && descriptor.ambiental.isEmitting)
        {
            descriptor.ambiental.Stop();
        }
    }

    private void AdjustStonesParticlesShape()
    {
        float relativeHeight = descriptorTransform.position.y - descriptor.groundLevelReference.position.y;
        // InverseLerp clamps to 0..1: with heights 0 and 2 and the blade 0.5 above ground, the
        // factor is 0.25, so the shape sits a quarter of the way from minShapeY to maxShapeY.
        float heightFactor = Mathf.InverseLerp(descriptor.minRelativeHeight, descriptor.maxRelativeHeight, relativeHeight);
        float yReferenceValue = Mathf.Lerp(descriptor.minShapeY, descriptor.maxShapeY, heightFactor);

        bool leftIsBelow = descriptor.leftCornerTransform.position.y < descriptor.groundLevelReference.position.y;
        bool rightIsBelow = descriptor.rightCornerTransform.position.y < descriptor.groundLevelReference.position.y;

        // This is the Y component of the blade's right axis in world space: zero when level and
        // positive when the right end is higher. Its sign chooses the side of the X offset.
        float tilt = descriptorTransform.right.y;
        float absTilt = Mathf.Abs(tilt);

        float currentScaleX = 0f;
        float currentOffsetX = 0f;

        // Both corners buried, or a tilt under minTilt, gives full width and the original X
        // offset; otherwise the emitter narrows and shifts by an offset signed by the tilt.
        if ((leftIsBelow && rightIsBelow) || absTilt < descriptor.minTilt)
        {
            currentScaleX = maxScaleX;
            currentOffsetX = stonesShapePosition.x;
        }
        else
        {
            float sign = Mathf.Sign(tilt);

            float leftDif = descriptor.groundLevelReference.position.y - descriptor.leftCornerTransform.position.y;
            float rightDif = descriptor.groundLevelReference.position.y - descriptor.rightCornerTransform.position.y;
            // This is the deeper of the two corners, where a positive value means below the ground
            // reference. The Lerp factors clamp, so a depth of 0.3 with a reduction factor of 2
            // gives 0.6 of the way from minScaleX to half the full width.
            float maxDif = (rightDif > leftDif) ? rightDif : leftDif;

            currentScaleX = Mathf.Lerp(descriptor.minScaleX, (maxScaleX / 2f), maxDif * descriptor.scaleReductionFactor);
            currentOffsetX = Mathf.Lerp((descriptor.maxOffsetX * sign), (descriptor.minOffsetX * sign), maxDif * descriptor.offsetFactor);

            float tiltHeightFactor = absTilt * descriptor.tiltHeightFactor;
            yReferenceValue += tiltHeightFactor;
        }

        stonesShape.position = new Vector3(currentOffsetX, yReferenceValue, stonesShapePosition.z);
        stonesShape.scale = new Vector3(currentScaleX, stonesShape.scale.y, stonesShape.scale.z);
    }
}
