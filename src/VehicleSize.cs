using UnityEngine;
using VehiclePhysics;

namespace VehicleDynamics
{
    /// <summary>
    /// The bounds, in vehicle space, of the vehicle's box colliders on one layer.
    /// </summary>
    public class VehicleSize
    {
        private readonly Transform vehicleTransform;

        public Vector3 LocalCenter { get; private set; }
        public Vector3 Size { get; private set; }

        public VehicleSize(VehicleBase vehicle, string layer)
        {
            vehicleTransform = vehicle.transform;
            int layerIndex = LayerMask.NameToLayer(layer);
            Vector3 min = Vector3.one * Mathf.Infinity;
            Vector3 max = Vector3.one * -Mathf.Infinity;

            foreach (BoxCollider box in vehicle.GetComponentsInChildren<BoxCollider>())
            {
                if (box.gameObject.layer != layerIndex) continue;

                // The 8 corners of the box, from its own space into the vehicle's.
                for (int i = 0; i < 8; i++)
                {
                    Vector3 corner = box.center + Vector3.Scale(new Vector3((i & 1) - 0.5f, (i >> 1 & 1) - 0.5f, (i >> 2) - 0.5f), box.size);
                    Vector3 local = vehicleTransform.InverseTransformPoint(box.transform.TransformPoint(corner));
                    min = Vector3.Min(min, local);
                    max = Vector3.Max(max, local);
                }
            }

            LocalCenter = (min + max) / 2f;
            Size = max - min;
        }

        public Vector3 GetFrontPosition()
        {
            return vehicleTransform.TransformPoint(LocalCenter + new Vector3(0f, 0f, Size.z / 2f));
        }

        public Vector3 GetBackPosition()
        {
            return vehicleTransform.TransformPoint(LocalCenter - new Vector3(0f, 0f, Size.z / 2f));
        }
    }
}
