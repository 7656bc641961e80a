using UnityEngine;
using VehiclePhysics;

namespace VehicleDynamics.ComponentBasedModel
{
    /// <summary>
    /// The vehicle's dynamics: injects, starts and updates every component under the vehicle.
    /// </summary>
    public class VehicleContainer : MonoBehaviour, IContainer
    {
        private BaseVehicleComponent[] components = new BaseVehicleComponent[0];

        public VehicleBase VehicleBase { get { return GetComponent<VehicleBase>(); } }

        private void Start()
        {
            components = GetComponentsInChildren<BaseVehicleComponent>();
            // Every component gets its dependencies before any of them is initialized.
            foreach (BaseVehicleComponent component in components) component.InjectDependencies(this);
            foreach (BaseVehicleComponent component in components) component.Init();
        }

        private void Update()
        {
            foreach (BaseVehicleComponent component in components) component.OnUpdate();
        }

        public T GetVehicleComponent<T>()
        {
            return GetComponentInChildren<T>();
        }

        // The interior parts are found the same way as any other part of the vehicle.
        public T GetInteriorComponent<T>()
        {
            return GetVehicleComponent<T>();
        }
    }
}
