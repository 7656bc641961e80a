using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace SimuZen.Vehicles
{
    /// <summary>
    /// The scene's user vehicles, the first being the main one; tells its subscribers once they are ready.
    /// </summary>
    public class VehicleService : MonoBehaviour, IVehicleService
    {
        public List<UserVehicle> vehicles = new List<UserVehicle>();

        private bool ready;
        private event Action vehicleReady;

        public IUserVehicle MainVehicle { get { return vehicles[0]; } }

        private void Start()
        {
            ready = true;
            vehicleReady?.Invoke();
        }

        // A subscriber that comes after the vehicles are ready is called at once.
        public void SubscribeVehicleReady(Action onVehicleReady)
        {
            if (ready) onVehicleReady();
            else vehicleReady += onVehicleReady;
        }

        public IEnumerator<IUserVehicle> GetEnumerator() { return vehicles.GetEnumerator(); }

        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }
}
