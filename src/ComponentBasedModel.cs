namespace VehicleDynamics.ComponentBasedModel
{
    /// <summary>
    /// Hands the vehicle's components to each other.
    /// </summary>
    public interface IContainer
    {
        T GetVehicleComponent<T>();
    }

    /// <summary>
    /// A part of the vehicle's dynamics, started and updated by its VehicleContainer.
    /// </summary>
    public class BaseVehicleComponent : UnityEngine.MonoBehaviour
    {
        public virtual void InjectDependencies(IContainer container) { }

        public virtual void Init() { }

        public virtual void OnUpdate() { }
    }
}
