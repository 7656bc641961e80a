using UnityEngine;

namespace SimuZen.SimulatorModes
{
    public interface ISimulatorModes
    {
        bool IsInstructorMode();
    }

    /// <summary>
    /// The mode the simulator runs in, set by the scene.
    /// </summary>
    public class SimulatorModes : MonoBehaviour, ISimulatorModes
    {
        public bool instructorMode;

        public bool IsInstructorMode()
        {
            return instructorMode;
        }
    }
}
