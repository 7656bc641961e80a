/*
 * Handles one crane cargo: hooking it to a pivot body with a configurable joint, releasing it, and
 * reporting whether it sits fully inside a download zone. Trigger enter and exit track the zone
 * under the cargo. Each physics step records the height above ground while hooked and lights the
 * zone when the hooked cargo lies wholly inside it or was last released there. ReleaseCargo relies
 * on the joint and the saved centre of mass that CollectCargo set up. FixedUpdate, the triggers,
 * CollectCargo and ReleaseCargo do nothing until the descriptor reports it is initialized.
 */
using UnityEngine;

public class CargoCraneController : MonoBehaviour
{
    [SerializeField] private float yOffset = -1f;
    [SerializeField] private LayerMask _whatIsGround;
    
    private float _yMeshOffset;
    
    private CraneCargoDescriptor _craneCargoDescriptor;
    public CraneCargoDescriptor CraneCargoDescriptor { get { return _craneCargoDescriptor; } }
    
    private bool _isCargoReleasedCorrectly;

    private Transform _hookTransform;
    private ConfigurableJoint _cargoJoint;
    private Vector3 _centerOfMass;
    private DownloadCargoZoneDescriptor _downloadCargoZoneDescriptor;

    private void Awake()
    {
        _craneCargoDescriptor = GetComponent<CraneCargoDescriptor>();
        _yMeshOffset = _craneCargoDescriptor.CargoCollider.transform.position.y;

        _craneCargoDescriptor.CargoCollider.gameObject.layer = _craneCargoDescriptor.LayerIfHooked;
    }
    
    public void FixedUpdate()
    {
        if (!_craneCargoDescriptor.IsInitialized) return;

        if (_craneCargoDescriptor.IsHooked) _craneCargoDescriptor.Height = CalculateHeight();
        else _craneCargoDescriptor.Height = 0f;

        // After a correct release the zone stays lit once the cargo is unhooked, until the next
        // CollectCargo clears the flag.
        bool visiblyLoaded = (_craneCargoDescriptor.IsHooked && IsCargoCompletelyInsideDownloadZone()) || _isCargoReleasedCorrectly;
        if (_downloadCargoZoneDescriptor != null) _downloadCargoZoneDescriptor.SetHightlightMaterial(visiblyLoaded);
    }

    private void OnTriggerEnter(Collider other)
    {
        if (!_craneCargoDescriptor.IsInitialized) return;

        DownloadCargoZoneDescriptor downloadCargoZoneDescriptor = other.GetComponent<DownloadCargoZoneDescriptor>();
        if (downloadCargoZoneDescriptor != null) _downloadCargoZoneDescriptor = downloadCargoZoneDescriptor;
    }

    private void OnTriggerExit(Collider other)
    {
        if (!_craneCargoDescriptor.IsInitialized) return;

        DownloadCargoZoneDescriptor downloadCargoZoneDescriptor = other.GetComponent<DownloadCargoZoneDescriptor>();
        if (downloadCargoZoneDescriptor != null) {
            // Leaving a zone clears its highlight and the stored zone, so FixedUpdate and the
            // inside check stop using it.
            downloadCargoZoneDescriptor.SetHightlightMaterial(false);
            _downloadCargoZoneDescriptor = null;
        }
    }

    public void CollectCargo(Transform hookTransform, Rigidbody cargoPivotRigidbody)
    {
        if (!_craneCargoDescriptor.IsInitialized) return;

        _isCargoReleasedCorrectly = false;
        _hookTransform = hookTransform;
        CreateConfigurableJoint(cargoPivotRigidbody);
        _craneCargoDescriptor.RopesGO.SetActive(true);
        SetTriggerDefaultMat();
        _craneCargoDescriptor.IsHooked = true;
    }
    
    public void ReleaseCargo()
    {
        if (!_craneCargoDescriptor.IsInitialized) return;

        // This is evaluated before the joint is removed, so the placement judged is the one the
        // cargo had while still hooked.
        _isCargoReleasedCorrectly = IsCargoCompletelyInsideDownloadZone();
        _hookTransform = null;
        DestroyConfigurableJoint();
        _craneCargoDescriptor.RopesGO.SetActive(false);
        SetTriggerDefaultMat();
        _craneCargoDescriptor.IsHooked = false;
    }

    private void CreateConfigurableJoint(Rigidbody cargoPivotRigidbody)
    {
        _cargoJoint = _craneCargoDescriptor.gameObject.AddComponent<ConfigurableJoint>();
        
        // The original centre of mass is saved for DestroyConfigurableJoint. Moving it to the hook
        // point in the cargo's local space makes the load balance under that point.
        _centerOfMass = _craneCargoDescriptor.CargoRigidbody.centerOfMass;
        _craneCargoDescriptor.CargoRigidbody.centerOfMass = _craneCargoDescriptor.CargoRigidbody.transform.InverseTransformPoint(_craneCargoDescriptor.HookTriggerGO.transform.position);

        _cargoJoint.connectedBody = cargoPivotRigidbody;

        // With auto-configuration off and a zero connected anchor, the cargo's anchor is pinned to
        // the pivot body's own origin.
        _cargoJoint.autoConfigureConnectedAnchor = false;
        _cargoJoint.connectedAnchor = Vector3.zero;
        _cargoJoint.axis = Vector3.zero;
        _cargoJoint.anchor = _craneCargoDescriptor.HookTriggerGO.transform.localPosition;

        // Position is locked to the pivot, swinging is allowed within 30 degrees either way on
        // angular X and Z, and angular Y is locked.
        _cargoJoint.xMotion = ConfigurableJointMotion.Locked;
        _cargoJoint.yMotion = ConfigurableJointMotion.Locked;
        _cargoJoint.zMotion = ConfigurableJointMotion.Locked;

        _cargoJoint.angularXMotion = ConfigurableJointMotion.Limited;
        _cargoJoint.angularYMotion = ConfigurableJointMotion.Locked;
        _cargoJoint.angularZMotion = ConfigurableJointMotion.Limited;

        // The solver scales the pivot's inverse mass and inertia by 0.2, so the cargo moves the
        // pivot less than it would move an equal body.
        _cargoJoint.connectedMassScale = 0.2f;
        _cargoJoint.enableCollision = true;

        // Set soft joint limits for angular X axis
        _cargoJoint.lowAngularXLimit = new SoftJointLimit
        {
            limit = -30f,
            bounciness = 0f,
            contactDistance = 1f
        };

        _cargoJoint.highAngularXLimit = new SoftJointLimit
        {
            limit = 30f,
            bounciness = 0f,
            contactDistance = 1f
        };

        // Set soft joint limits for angular Z axis
        _cargoJoint.angularZLimit = new SoftJointLimit
        {
            limit = 30f,
            bounciness = 0f,
            contactDistance = 0f
        };

        // Set rotation drive mode to Slerp
        _cargoJoint.rotationDriveMode = RotationDriveMode.Slerp;
    }


    private void DestroyConfigurableJoint()
    {
        Destroy(_cargoJoint);
        _craneCargoDescriptor.CargoRigidbody.centerOfMass = _centerOfMass;
    }

    public bool IsHooked()
    {
        return _craneCargoDescriptor.IsHooked;
    }

    public bool IsCargoCompletelyInsideDownloadZone()
    {
        if (_downloadCargoZoneDescriptor == null) return false;

        BoxCollider cargoBoxCollider = _craneCargoDescriptor.CargoTrigger.GetComponent<BoxCollider>();
        Vector3[] corners = GetBoxCorners(cargoBoxCollider);

        foreach (Vector3 corner in corners)
        {
            // ClosestPoint returns the query point itself when that point lies inside the
            // collider, so any corner that comes back changed is outside the zone.
            if (_downloadCargoZoneDescriptor.DownloadZoneCollider.ClosestPoint(corner) != corner) return false;
        }
        return true;
    }

    private static Vector3[] GetBoxCorners(BoxCollider box)
    {
        Vector3 center = box.center;
        Vector3 halfSize = box.size * 0.5f;

        Transform boxTransform = box.transform;
        Vector3[] corners = new Vector3[8];
        int index = 0;

        // Each axis takes the signs -1 and +1, giving eight corners. A box of size (2,1,4) centred
        // at the origin yields (-1,-0.5,-2) first, and each corner is then moved into world space.
        for (int x = -1; x <= 1; x += 2)
        {
            for (int y = -1; y <= 1; y += 2)
            {
                for (int z = -1; z <= 1; z += 2)
                {
                    Vector3 cornerLocal = center + Vector3.Scale(new Vector3(x, y, z), halfSize);
                    corners[index++] = boxTransform.TransformPoint(cornerLocal);
                }
            }
        }
        return corners;
    }

    private float CalculateHeight()
    {
        // Casts straight down from the cargo base against ground layers only, with no range limit;
        // a miss returns 0, the same as the unhooked value.
        if (Physics.Raycast(new Ray(_craneCargoDescriptor.Base.position, Vector3.down), out RaycastHit hitinfo, Mathf.Infinity, _whatIsGround))
        {
            return hitinfo.distance;
        }
        else return 0f;
    }
    
    public void SetTriggerContactMat()
    {
        _craneCargoDescriptor.HookTriggerGO.material = _craneCargoDescriptor.HookInTriggerMat;
    }
    
    public void SetTriggerDefaultMat()
    {
        _craneCargoDescriptor.HookTriggerGO.material = _craneCargoDescriptor.TriggerDefaultMat;
    }
}
