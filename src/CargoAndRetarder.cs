/*
 * Scales the main vehicle's retarder torque and every user vehicle's tire friction by the cargo
 * fill level. This happens once when the vehicle service reports the vehicle ready and again on
 * each load change. Nothing is set up in instructor mode or when the payload is zero.
 */
using UnityEngine;
using VehicleDynamics;
using Zenject;
using VehiclePhysics;
using SimuZen.Vehicles;
using SimuZen.SimulatorModes;

public class CargoAndRetarder : MonoBehaviour
{
    ICargo cargo;
    IRetarder retarder;

    float maxTorque;
    float peakTorque;

    [SerializeField]
    public float friction = 0.65f;

    IVehicleService vs;
    ISimulatorModes simMode;

    bool initialized = false;

    [Inject]
    void Inject(IVehicleService vehicleService, ISimulatorModes simulatorModes)
    {
        vs = vehicleService;
        simMode = simulatorModes;
        vehicleService.SubscribeVehicleReady(OnVehicleReady);
    }

    void OnVehicleReady()
    {
        if (simMode.IsInstructorMode()) return;

        cargo = gameObject.GetComponent<CargoManager>();

        if (cargo.Payload == 0) return;

        retarder = vs.MainVehicle.Dynamics.GetInteriorComponent<IRetarder>();

        // Uses the ICargo of the first vehicle that has one in place of the component found above; with none, that component stays.
        foreach (IUserVehicle v in vs)
        {
            ICargo vehicleCargo = v.Dynamics.GetInteriorComponent<ICargo>();

            if (vehicleCargo != null) { cargo = vehicleCargo; break; }
        }

        retarder = vs.MainVehicle.Dynamics.GetInteriorComponent<IRetarder>();

        // Base torques are captured once here, so each update scales from these values rather than
        // from already scaled ones.
        if (retarder != null && retarder.HasSettings)
        {
            maxTorque = retarder.MaxTorque;
            peakTorque = retarder.PeakTorque;
        }

        cargo.OnLoadChanged += OnLoadChanged;
        UpdateRetarder();

        initialized = true;
    }

    void OnLoadChanged() { UpdateRetarder(); }

    void UpdateRetarder()
    {
        if (cargo != null && retarder != null && retarder.HasSettings)
        {
            float fill = cargo.FillLevel();
            // The factor rises linearly from 0.8 when empty to 1.0 when full; at half fill it is
            // 0.9.
            float factor = 0.8f + fill * 20 / 100;
            retarder.MaxTorque = maxTorque * factor;
            retarder.PeakTorque = peakTorque * factor;
        }

        foreach (IUserVehicle v in vs)
        {
            // Lerp clamps the fill to 0..1: empty gives a multiplier of 1 and full gives friction,
            // so half fill with 0.65 gives 0.825.
            float newFriction = Mathf.Lerp(1, friction, cargo.FillLevel());
            VPTireFrictionMultiplier.SetFrictionMultiplierInAllWheels(v.Dynamics.VehicleBase, newFriction);
        }
    }

    void OnDestroy()
    {
        // This flag is set only after subscribing, so the early returns in OnVehicleReady never
        // lead to removing a handler that was never added.
        if (initialized)
        {
            cargo.OnLoadChanged -= OnLoadChanged;
        }
    }
}
