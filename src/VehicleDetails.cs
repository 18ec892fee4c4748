using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base for vehicle parts. Subclasses decide entrances and how passengers exit.
/// </summary>
public abstract class VehicleDetails : MonoBehaviour
{
    public VehicleInfo thisVehicleInfo;
    public List<GameObject> Passengers;
    public Material ModelMaterial;
    public Vector3 VehicleSize;
    public bool BlockEnterToGarage, BlockAsTarget;

    public abstract void SetColor(Color color);
    public abstract bool TryGetEntrance(Transform targ, out Transform outEnter);
    public abstract Transform GetEntrance(Transform targ);
    public abstract bool ExitPassenger(GameObject passenger, bool force = false);

    // убирает пассажира из машины и ставит его в точку выхода
    public bool RemovePassenger(GameObject passenger, Vector3 exitPos)
    {
        // Returns false and leaves the passenger untouched when it is not in the list.
        if (!Passengers.Remove(passenger))
            return false;
        Transform t = passenger.transform;
        // Unparented first so exitPos is applied as a world position.
        t.SetParent(null);
        t.position = exitPos;
        return true;
    }
}
