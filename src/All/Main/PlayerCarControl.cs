/*
 * Links the character to the car it drives: the HUD car button either leaves the current car or
 * seats the character in the nearest AboutCar within reach. Entering and leaving run through
 * CharAbout.GetCarControl, whose InVehicle and OutVehicle events drive OnInVehicle and
 * OnOutVehicle. Those handlers alone set and clear currentVehicle; they swap the car's tag, point
 * CurrentPlayer and the camera at the car and hand its controller to the player, then forward the
 * change through this class's own events. While seated, ManualControl turns joystick input into
 * throttle, steering and reverse.
 */
using System;
using UnityEngine;

// управление машиной игрока: посадка и высадка через CharAbout, события для остальных систем
public class PlayerCarControl
{
    private CharAbout character;
    private VehicleInfo currentVehicle;
    private string vehicleTag;
    private InputCar input = new InputCar();
    private const float ReachCar = 5f; // до машины, в которую садимся кнопкой

    public event Action<VehicleInfo> InVehicle;
    public event Action<VehicleInfo> OutVehicle;
    public event Action<bool> ActivityVehicle;

    public void Init(CharAbout character)
    {
        // Init must run once, after the character and UIGamePanel.I exist; without it the button
        // and the enter and exit callbacks are not wired.
        this.character = character;
        character.GetCarControl.InVehicle += OnInVehicle;
        character.GetCarControl.OutVehicle += OnOutVehicle;
        UIGamePanel.I.CarButton.onClick.AddListener(OnClickCar);
    }

    // кнопка машины: выйти из машины или сесть в ближайшую
    void OnClickCar()
    {
        if (currentVehicle != null)
        {
            GetOutOfVehicle();
            return;
        }
        AboutCar nearest = null;
        float best = float.MaxValue;
        // Distances are compared squared. A collider with no AboutCar above it gets dist = best
        // and never wins, so nearest stays null when no car is within the 5-unit sphere.
        foreach (Collider c in Physics.OverlapSphere(character.TF.position, ReachCar))
        {
            AboutCar car = c.GetComponentInParent<AboutCar>();
            float dist = car != null ? (car.TF.position - character.TF.position).sqrMagnitude : best;
            if (dist < best)
            {
                best = dist;
                nearest = car;
            }
        }
        if (nearest != null)
            character.GetCarControl.SeatInVehicle(nearest);
    }

    // джойстик правит машиной игрока: вперёд газ, назад задний ход
    public void ManualControl(Vector2 motion)
    {
        AboutCar car = currentVehicle as AboutCar;
        if (car == null)
            return;
        // Throttle is the stick's size and reverse its sign: y = -0.6 gives throttle 0.6 with
        // reverseGear true, and x is clamped to [-1,1] for steering.
        input.throttle = Mathf.Clamp01(Mathf.Abs(motion.y));
        input.steer = Mathf.Clamp(motion.x, -1f, 1f);
        car.Controller.reverseGear = motion.y < 0f;
        car.Controller.SetInputParam(input);
    }

    public void GetOutOfVehicle()
    {
        if (currentVehicle != null)
            character.GetCarControl.GetOutOfVehicle();
    }

    public void ForceSeatInVehicle(AboutCar car)
    {
        // Leaves any current car first, so there is only ever one seated car.
        GetOutOfVehicle();
        character.GetCarControl.SeatInVehicle(car);
    }

    public bool IsPlayerCar(VehicleInfo vehicle)
    {
        return vehicle != null && vehicle == currentVehicle;
    }

    void OnInVehicle(VehicleInfo vehicle)
    {
        currentVehicle = vehicle;
        // The car's own tag is kept and restored on exit, e.g. "Car" becomes "Player" and then
        // "Car" again.
        vehicleTag = vehicle.GO.tag;
        vehicle.GO.tag = "Player";
        CurrentPlayer.CurrentObjectPlayerControl = vehicle.TF;
        FreeLookCam.I.SetMode(CameraState.AUTO_CAR);
        AboutCar car = vehicle as AboutCar;
        if (car != null)
        {
            // машиной правит игрок, а не трафик
            car.AI.enabled = false;
            car.Navigation.enabled = false;
            car.Controller.AIController = false;
            car.Controller.canControl = true;
        }
        if (InVehicle != null)
            InVehicle(vehicle);
        if (ActivityVehicle != null)
            ActivityVehicle(true);
    }

    void OnOutVehicle(VehicleInfo vehicle)
    {
        currentVehicle = null;
        vehicle.GO.tag = vehicleTag;
        CurrentPlayer.CurrentObjectPlayerControl = null;
        // The camera is switched back only if it is still in car mode, so a mode set elsewhere
        // meanwhile is kept.
        if (FreeLookCam.I.CurrentState == CameraState.AUTO_CAR)
            FreeLookCam.I.SetMode(CameraState.HANDLE);
        AboutCar car = vehicle as AboutCar;
        if (car != null)
        {
            car.Controller.canControl = false;
            // The controller loses player control and its input is reset, so the car is not left
            // holding the last stick values.
            car.Controller.ResetInput();
        }
        if (OutVehicle != null)
            OutVehicle(vehicle);
        if (ActivityVehicle != null)
            ActivityVehicle(false);
    }
}
