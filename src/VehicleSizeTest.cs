/*
 * Draws editor gizmos for a VehicleSize built on vehicle enable with the chosen layer: world-space
 * spheres at its front and back, then a cube of its size in the vehicle's local frame.
 */
using UnityEngine;
using VehicleDynamics;
using VehiclePhysics;

public class VehicleSizeTest : VehicleBehaviour
{
    private VehicleSize vehicleSize;

    public string layer = "Default";
    public Color color = Color.blue;

    public override void OnEnableVehicle()
    {
        vehicleSize = new VehicleSize(vehicle, layer);
    }

    public void OnDrawGizmos()
    {
        if (vehicleSize == null) return;

        Gizmos.color = color;
        Gizmos.DrawSphere(vehicleSize.GetFrontPosition(), 0.2f);
        Gizmos.DrawSphere(vehicleSize.GetBackPosition(), 0.2f);
        Gizmos.matrix = vehicle.transform.localToWorldMatrix;
        Gizmos.DrawCube(vehicleSize.LocalCenter, vehicleSize.Size);
        // The matrix is reset so later gizmos draw in world space.
        Gizmos.matrix = Matrix4x4.identity;
    }
}
