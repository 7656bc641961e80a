using UnityEngine;

/// <summary>
/// The parts of a crane load and its hook state, read and written by CargoCraneController.
/// </summary>
public class CraneCargoDescriptor : MonoBehaviour
{
    public Collider CargoCollider;
    public int LayerIfHooked;
    public GameObject RopesGO;
    public Renderer HookTriggerGO;
    public Rigidbody CargoRigidbody;
    public GameObject CargoTrigger;
    public Transform Base;
    public Material HookInTriggerMat;
    public Material TriggerDefaultMat;

    public bool IsInitialized { get; private set; }
    public bool IsHooked { get; set; }
    public float Height { get; set; }

    private void Start()
    {
        IsInitialized = true;
    }
}
