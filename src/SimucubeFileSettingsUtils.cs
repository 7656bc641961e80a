/*
 * Loads wheel force-feedback settings from a JSON file and copies each one onto a
 * JALTALOR_VPWheelDeviceInput. The nested settings class defines the JSON shape, and JsonUtility
 * fills its public fields by key name. LoadFromJSON then assigns each field to the device input
 * with no checking or clamping.
 */
using System;
using UnityEngine;
using VehiclePhysics;

public static class SimucubeFileSettingsUtils
{
    [Serializable]
    public class SimucubeFileSettings
    {
        /// <summary>
        /// Wheel range, tire width and overall force strength go to the device fields of the same
        /// names.
        /// </summary>
        public float configuredWheelRange;
        public float logicalTireWidth;
        public float forceIntensity;

        public float weightIntensity;
        public float nonLinearBias;
        public float reverseMultiplier;

        public float frictionIntensity;
        public float damperEffect;
        public float frictionEffect;
        public float frictionMaxSpeed;

        /// <summary>
        /// Rumble settings come first as a switch, intensity and frequency bounds and a vehicle
        /// speed cap, followed by suspension rumble gain and speeds.
        /// </summary>
        public bool enableRumble;
        public float rumbleIdleIntensity;
        public float rumbleMinIntensity;
        public float rumbleMaxIntensity;
        public float rumbleMinFrequency;
        public float rumbleMaxFrequency;
        public float rumbleMaxVehicleSpeed;

        public float rumbleSuspensionGain;
        public float rumbleSuspensionCutSpeed;
        public float rumbleSuspensionMaxSpeed;

        /// <summary>
        /// Stall rumble has an on switch, a peak intensity and two RPM ratios.
        /// </summary>
        public bool stallRumbleEffect;
        public float stallMaxIntensity;
        public float stallIntensityRpmRatio;
        public float stallFrequencyRpmRatio;

        /// <summary>
        /// This is the master switch for the test effects below. Each test then has its own enable
        /// flag and a pair of integer summand and factor values, except the sine frequency pair,
        /// which is float.
        /// </summary>
        public bool enableTestEffects;

        public bool enableForce; // For Force test
        public int force;

        public bool enableSpring; // For Spring test
        public int springSlopeSummand;
        public int springSlopeFactor;
        public int springSaturationSummand;
        public int springSaturationFactor;

        public bool enableDamper; // For Damper test
        public int damperCoefficientSummand;
        public int damperCoefficientFactor;

        public bool enableFriction; // For Friction test
        public int frictionCoefficientSummand;
        public int frictionCoefficientFactor;

        public bool enableInertia; // For Inertia test
        public int inertiaCoefficientSummand;
        public int inertiaCoefficientFactor;

        public bool enableSine; // For Sine test
        public int sineMagnitudeSummand;
        public int sineMagnitudeFactor;
        public float sineFrequencySummand;
        public float sineFrequencyFactor;
    }

    /// <summary>
    /// Reads the settings from a JSON file and applies them to the wheel device input.
    /// </summary>
    public static void LoadFromJSON(string fileName, JALTALOR_VPWheelDeviceInput vpWheelDeviceInput)
    {
        WriteTempFileUtils.CreateDirectory(WriteTempFileUtils.ExtractDirectory(fileName));
        // The read throws if the file does not exist, and nothing here catches the exception, so
        // it reaches the caller.
        string tempString = System.IO.File.ReadAllText(fileName);
        // Malformed JSON makes FromJson throw, and keys with no matching field are ignored.
        SimucubeFileSettings loadedData = JsonUtility.FromJson<SimucubeFileSettings>(tempString);
        // From here each loaded value overwrites the device input field of the same name, in the
        // same groups as the settings class. A setting added on one side must be added to the
        // other side and to this list.
        vpWheelDeviceInput.configuredWheelRange = loadedData.configuredWheelRange;
        vpWheelDeviceInput.logicalTireWidth = loadedData.logicalTireWidth;
        vpWheelDeviceInput.forceIntensity = loadedData.forceIntensity;

        vpWheelDeviceInput.weightIntensity = loadedData.weightIntensity;
        vpWheelDeviceInput.nonLinearBias = loadedData.nonLinearBias;
        vpWheelDeviceInput.reverseMultiplier = loadedData.reverseMultiplier;

        vpWheelDeviceInput.frictionIntensity = loadedData.frictionIntensity;
        vpWheelDeviceInput.damperEffect = loadedData.damperEffect;
        vpWheelDeviceInput.frictionEffect = loadedData.frictionEffect;
        vpWheelDeviceInput.frictionMaxSpeed = loadedData.frictionMaxSpeed;

        vpWheelDeviceInput.enableRumble = loadedData.enableRumble;
        vpWheelDeviceInput.rumbleIdleIntensity = loadedData.rumbleIdleIntensity;
        vpWheelDeviceInput.rumbleMinIntensity = loadedData.rumbleMinIntensity;
        vpWheelDeviceInput.rumbleMaxIntensity = loadedData.rumbleMaxIntensity;
        vpWheelDeviceInput.rumbleMinFrequency = loadedData.rumbleMinFrequency;
        vpWheelDeviceInput.rumbleMaxFrequency = loadedData.rumbleMaxFrequency;
        vpWheelDeviceInput.rumbleMaxVehicleSpeed = loadedData.rumbleMaxVehicleSpeed;

        vpWheelDeviceInput.rumbleSuspensionGain = loadedData.rumbleSuspensionGain;
        vpWheelDeviceInput.rumbleSuspensionCutSpeed = loadedData.rumbleSuspensionCutSpeed;
        vpWheelDeviceInput.rumbleSuspensionMaxSpeed = loadedData.rumbleSuspensionMaxSpeed;

        vpWheelDeviceInput.stallRumbleEffect = loadedData.stallRumbleEffect;
        vpWheelDeviceInput.stallMaxIntensity = loadedData.stallMaxIntensity;
        vpWheelDeviceInput.stallIntensityRpmRatio = loadedData.stallIntensityRpmRatio;
        vpWheelDeviceInput.stallFrequencyRpmRatio = loadedData.stallFrequencyRpmRatio;

        // Test effect flags and coefficients are copied as stored, keeping int values int and the
        // sine frequency pair float.
        vpWheelDeviceInput.enableTestEffects = loadedData.enableTestEffects;

        vpWheelDeviceInput.enableForce = loadedData.enableForce;
        vpWheelDeviceInput.force = loadedData.force;

        vpWheelDeviceInput.enableSpring = loadedData.enableSpring;
        vpWheelDeviceInput.springSlopeSummand = loadedData.springSlopeSummand;
        vpWheelDeviceInput.springSlopeFactor = loadedData.springSlopeFactor;
        vpWheelDeviceInput.springSaturationSummand = loadedData.springSaturationSummand;
        vpWheelDeviceInput.springSaturationFactor = loadedData.springSaturationFactor;

        vpWheelDeviceInput.enableDamper = loadedData.enableDamper;
        vpWheelDeviceInput.damperCoefficientSummand = loadedData.damperCoefficientSummand;
        vpWheelDeviceInput.damperCoefficientFactor = loadedData.damperCoefficientFactor;

        vpWheelDeviceInput.enableFriction = loadedData.enableFriction;
        vpWheelDeviceInput.frictionCoefficientSummand = loadedData.frictionCoefficientSummand;
        vpWheelDeviceInput.frictionCoefficientFactor = loadedData.frictionCoefficientFactor;

        vpWheelDeviceInput.enableInertia = loadedData.enableInertia;
        vpWheelDeviceInput.inertiaCoefficientSummand = loadedData.inertiaCoefficientSummand;
        vpWheelDeviceInput.inertiaCoefficientFactor = loadedData.inertiaCoefficientFactor;

        vpWheelDeviceInput.enableSine = loadedData.enableSine;
        vpWheelDeviceInput.sineMagnitudeSummand = loadedData.sineMagnitudeSummand;
        vpWheelDeviceInput.sineMagnitudeFactor = loadedData.sineMagnitudeFactor;
        vpWheelDeviceInput.sineFrequencySummand = loadedData.sineFrequencySummand;
        vpWheelDeviceInput.sineFrequencyFactor = loadedData.sineFrequencyFactor;
    }
}
