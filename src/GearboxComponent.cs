using VehicleDynamics.ComponentBasedModel;

namespace VehicleDynamics
{
    /// <summary>
    /// The automatic gearbox; the operator's input selects the gear.
    /// </summary>
    public class GearboxComponent : BaseVehicleComponent, IGearbox
    {
        public GearboxAutomaticGear automaticGear = GearboxAutomaticGear.P;

        public GearboxAutomaticGear GetAutomaticMode()
        {
            return automaticGear;
        }
    }
}
