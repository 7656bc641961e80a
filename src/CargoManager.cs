using System;
using UnityEngine;
using VehicleDynamics;

/// <summary>
/// The load a vehicle carries, against the most it can carry.
/// </summary>
public class CargoManager : MonoBehaviour, ICargo
{
    // The most the vehicle carries, in kg; 0 for a vehicle that carries none.
    [SerializeField] private float payload;

    private float load;

    public float Payload { get { return payload; } }

    public event Action OnLoadChanged;

    public void SetLoad(float kg)
    {
        load = kg;
        OnLoadChanged?.Invoke();
    }

    public float FillLevel()
    {
        return load / payload;
    }
}
