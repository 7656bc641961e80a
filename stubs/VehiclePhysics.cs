// Stand-in for the vehicle physics library (not served): the vehicle, its behaviours, the tyre
// friction multiplier and the wheel device input, with only the members the scripts use. The
// wheel device itself is not driven.
using UnityEngine;

namespace VehiclePhysics;

public class VehicleBase : MonoBehaviour
{
    /// <summary>The tyre friction multiplier of each wheel.</summary>
    public float[] wheelFrictionMultipliers = { 1f, 1f, 1f, 1f };
}

/// <summary>A behaviour under a VehicleBase; OnEnableVehicle runs when it is enabled there.</summary>
public class VehicleBehaviour : MonoBehaviour
{
    public VehicleBase vehicle { get; private set; }

    void OnEnable()
    {
        vehicle = GetComponentInParent<VehicleBase>();
        if (vehicle) OnEnableVehicle();
    }

    public virtual void OnEnableVehicle() { }
}

public static class VPTireFrictionMultiplier
{
    public static void SetFrictionMultiplierInAllWheels(VehicleBase vehicle, float multiplier)
    {
        for (int i = 0; i < vehicle.wheelFrictionMultipliers.Length; i++) vehicle.wheelFrictionMultipliers[i] = multiplier;
    }
}

/// <summary>The wheel device's input settings.</summary>
public class JALTALOR_VPWheelDeviceInput : MonoBehaviour
{
    public float configuredWheelRange, logicalTireWidth, forceIntensity;
    public float weightIntensity, nonLinearBias, reverseMultiplier;
    public float frictionIntensity, damperEffect, frictionEffect, frictionMaxSpeed;
    public bool enableRumble;
    public float rumbleIdleIntensity, rumbleMinIntensity, rumbleMaxIntensity, rumbleMinFrequency, rumbleMaxFrequency, rumbleMaxVehicleSpeed;
    public float rumbleSuspensionGain, rumbleSuspensionCutSpeed, rumbleSuspensionMaxSpeed;
    public bool stallRumbleEffect;
    public float stallMaxIntensity, stallIntensityRpmRatio, stallFrequencyRpmRatio;
    public bool enableTestEffects;
    public bool enableForce;
    public int force;
    public bool enableSpring;
    public int springSlopeSummand, springSlopeFactor, springSaturationSummand, springSaturationFactor;
    public bool enableDamper;
    public int damperCoefficientSummand, damperCoefficientFactor;
    public bool enableFriction;
    public int frictionCoefficientSummand, frictionCoefficientFactor;
    public bool enableInertia;
    public int inertiaCoefficientSummand, inertiaCoefficientFactor;
    public bool enableSine;
    public int sineMagnitudeSummand, sineMagnitudeFactor;
    public float sineFrequencySummand, sineFrequencyFactor;
}
