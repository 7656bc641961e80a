using UnityEngine;
using VehicleDynamics.ComponentBasedModel;

namespace VehicleDynamics.Sensor
{
    /// <summary>
    /// Reads the vehicle's motion from its Rigidbody.
    /// </summary>
    public class SensorControllerComponent : BaseVehicleComponent
    {
        public float SpeedInKmPerHour { get { return GetComponentInParent<Rigidbody>().velocity.magnitude * 3.6f; } }
    }
}
