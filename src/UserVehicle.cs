using System;
using System.Collections.Generic;
using UnityEngine;
using VehicleDynamics.ComponentBasedModel;

namespace SimuZen.Vehicles
{
    public interface IUserVehicle
    {
        VehicleContainer Dynamics { get; }
    }

    public interface IVehicleService : IEnumerable<IUserVehicle>
    {
        IUserVehicle MainVehicle { get; }
        void SubscribeVehicleReady(Action onVehicleReady);
    }

    /// <summary>
    /// A vehicle the user drives, with its dynamics on the same object.
    /// </summary>
    public class UserVehicle : MonoBehaviour, IUserVehicle
    {
        public VehicleContainer Dynamics { get { return GetComponent<VehicleContainer>(); } }
    }
}
