using SimuZen.SimulatorModes;
using SimuZen.Vehicles;
using UnityEngine;
using Zenject;

/// <summary>
/// Binds the scene's vehicle service and simulator modes for injection.
/// </summary>
public class SceneInstaller : MonoInstaller
{
    [SerializeField] private VehicleService vehicleService;
    [SerializeField] private SimulatorModes simulatorModes;

    public override void InstallBindings()
    {
        Container.BindInstance<IVehicleService>(vehicleService);
        Container.BindInstance<ISimulatorModes>(simulatorModes);
    }
}
