/*
 * Uses the same play-and-stop rule as the blade effect, but keys it on a terrain contact tagged
 * "Ripper": particles run only while that contact holds, the automatic gearbox is in D and speed
 * is above 0.1 km/h. Init caches the stones shape module and its starting position, and OnUpdate
 * waits for Init. While the particles play, only the emitter's vertical position changes,
 * following the ripper's height above a reference object.
 */
using UnityEngine;
using VehicleDynamics;
using VehicleDynamics.ComponentBasedModel;
using VehicleDynamics.Sensor;

public class RipperParticlesFXComponent : BaseVehicleComponent
{
    [SerializeField] private AGXCollisionWithTerrain collisionWithTerrain;
    [SerializeField] private SensorControllerComponent sensorControllerComponent;
    [SerializeField] private RipperParticlesFXDescriptor descriptor;
    /// <summary>
    /// This field is serialized but overwritten on every playing update, so it shows the last
    /// measured height rather than a configured value.
    /// </summary>
    [SerializeField] private float relativeHeight;

    private bool IsPlayingParticles;

    ParticleSystem.ShapeModule stonesShape;
    Vector3 stonesShapePosition;
    Transform descriptorTransform;

    private float forwardPositionZ;

    IGearbox gearBox;

    bool init;

    public override void InjectDependencies(IContainer container)
    { 
        gearBox = container.GetVehicleComponent<IGearbox>();
    }

    public override void Init()
    {
        stonesShape = descriptor.stones.shape;
        stonesShapePosition = stonesShape.position;
        descriptorTransform = descriptor.transform;
        forwardPositionZ = stonesShapePosition.z;
        init = true;
    }

    public override void OnUpdate()
    {
        if (!init) return;
        bool hasBucketCollider = collisionWithTerrain.ListHasTag("Ripper") && collisionWithTerrain.inContact;
        bool gearBoxOnDrive = gearBox.GetAutomaticMode() == GearboxAutomaticGear.D;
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

        // Checking isEmitting first keeps a running emitter from restarting, since PlayParticles
        // runs every update while playing.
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

    private void AdjustStonesParticlesShape()
    {
        relativeHeight = descriptorTransform.position.y - descriptor.referenceObject.position.y;
        // InverseLerp clamps: with heights 0 and 1 and the ripper 2 above the reference, the
        // factor is 1 and the shape sits at maxShapePositionY.
        var heightFactor = Mathf.InverseLerp(descriptor.minRelativeHeight, descriptor.maxRelativeHeight, relativeHeight);
        float yReferenceValue = Mathf.Lerp(descriptor.minShapePositionY, descriptor.maxShapePositionY, heightFactor);
        // X and Z stay at the values cached in Init, and only the height moves.
        stonesShape.position = new Vector3(stonesShapePosition.x, yReferenceValue, stonesShapePosition.z);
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
}
