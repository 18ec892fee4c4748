/*
 * Moves a character into and out of a VehicleInfo. Seating parents the body to the vehicle,
 * freezes its physics and registers it as a passenger, and leaving undoes those steps. An NPC with
 * AI first walks to the entrance and takes its seat when the AI reports arrival, and targetVehicle
 * marks that pending approach. The current player's CurrentPlayer.Active is toggled around the
 * ride, and InVehicle or OutVehicle fires after each change.
 */
using System;
using UnityEngine;

// Посадка персонажа в машину и высадка из неё.
[RequireComponent(typeof(CharAbout))]
public class CharCarControl : MonoBehaviour
{
    // Квадрат расстояния до машины, на котором персонаж садится в неё (машине пора тормозить)
    public float SquareDistanceToBrake = 100f;

    public event Action<VehicleInfo> InVehicle, OutVehicle;

    CharAbout character;
    VehicleInfo currentVehicle, targetVehicle;

    void Awake()
    {
        character = GetComponent<CharAbout>();
    }

    public VehicleInfo GetCurrentVehicle()
    {
        return currentVehicle;
    }

    // Игрок садится сразу, NPC сначала идёт к двери
    public void SeatInVehicle(VehicleInfo veh)
    {
        // Ignores a null vehicle, an occupied seat, or a repeat request for the vehicle already
        // being approached.
        if (veh == null || currentVehicle != null || targetVehicle == veh)
            return;
        Transform door;
        if (!veh.DetailsVehicle.TryGetEntrance(character.TF, out door))
            return;
        // Cancels any approach to another vehicle before starting this one.
        StopSeatInVehicle();
        if (character.AI == null || CurrentPlayer.Info == character)
        {
            Seat(veh);
            return;
        }
        targetVehicle = veh;
        character.AI.WasReachedTarget += OnReachedDoor;
        character.AI.Active(true);
        character.AI.SetTarget(door);
    }

    public void StopSeatInVehicle()
    {
        if (targetVehicle == null)
            return;
        targetVehicle = null;
        character.AI.WasReachedTarget -= OnReachedDoor;
        character.AI.Stop();
    }

    void OnReachedDoor()
    {
        // Saved before StopSeatInVehicle clears it. The entrance is checked again because it may
        // no longer be available on arrival.
        VehicleInfo veh = targetVehicle;
        StopSeatInVehicle();
        Transform door;
        if (veh != null && veh.DetailsVehicle.TryGetEntrance(character.TF, out door))
            Seat(veh);
    }

    void Seat(VehicleInfo veh)
    {
        currentVehicle = veh;
        veh.DetailsVehicle.Passengers.Add(character.GO);
        if (character.AI != null)
            character.AI.Active(false);
        // Velocity is cleared before the body turns kinematic, and the collider stays off while
        // the character rides at the vehicle's origin.
        character.RB.velocity = Vector3.zero;
        character.RB.isKinematic = true;
        character.CLD.enabled = false;
        character.TF.SetParent(veh.TF);
        character.TF.localPosition = Vector3.zero;
        character.TF.localRotation = Quaternion.identity;
        if (CurrentPlayer.Info == character && CurrentPlayer.Active != null)
            CurrentPlayer.Active(false); // в машине телом игрока не управляем
        if (InVehicle != null)
            InVehicle(veh);
    }

    public void GetOutOfVehicle()
    {
        StopSeatInVehicle();
        if (currentVehicle == null)
            return;
        VehicleInfo veh = currentVehicle;
        currentVehicle = null;
        character.TF.SetParent(null);
        // Keeps only the vehicle's yaw, so the character stands upright even when the car is
        // tilted.
        character.TF.rotation = Quaternion.Euler(0f, veh.TF.eulerAngles.y, 0f);
        veh.DetailsVehicle.ExitPassenger(character.GO, true);
        character.RB.isKinematic = false;
        character.CLD.enabled = true;
        if (CurrentPlayer.Info == character && CurrentPlayer.Active != null)
            CurrentPlayer.Active(true);
        if (OutVehicle != null)
            OutVehicle(veh);
    }
}
