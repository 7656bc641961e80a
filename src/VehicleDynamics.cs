using System;

namespace VehicleDynamics
{
    public enum GearboxAutomaticGear { P, R, N, D }

    public interface IGearbox
    {
        GearboxAutomaticGear GetAutomaticMode();
    }

    public interface ICargo
    {
        float Payload { get; }
        float FillLevel();
        event Action OnLoadChanged;
    }

    public interface IRetarder
    {
        bool HasSettings { get; }
        float MaxTorque { get; set; }
        float PeakTorque { get; set; }
    }
}
