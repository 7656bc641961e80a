using System;
using UnityEngine;
using VehicleDynamics.ComponentBasedModel;

namespace VehicleDynamics
{
    [Serializable]
    public class RetarderSettings
    {
        public float maxTorque;
        public float peakTorque;
    }

    /// <summary>
    /// The retarder's torques, in N m; a retarder without settings has none to scale.
    /// </summary>
    public class RetarderComponent : BaseVehicleComponent, IRetarder
    {
        [SerializeField] private RetarderSettings settings;

        public bool HasSettings { get { return settings != null; } }
        public float MaxTorque { get { return settings.maxTorque; } set { settings.maxTorque = value; } }
        public float PeakTorque { get { return settings.peakTorque; } set { settings.peakTorque = value; } }
    }
}
