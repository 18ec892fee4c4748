using System;

// управление машиной игрока: посадка и высадка через CharAbout, события для остальных систем
public class CrUsMoveScrN
{
    private CharAbout character;
    private VechInfN currentVehicle;
    private string vehicleTag;

    public event Action<VechInfN> InVeh;
    public event Action<VechInfN> OutVeh;
    public event Action<bool> ActivityVehicle;

    public void Init(CharAbout character)
    {
        this.character = character;
        character.GetCarControl.InVehicle += OnInVehicle;
        character.GetCarControl.OutVehicle += OnOutVehicle;
    }

    public void GetOutOfVehicle()
    {
        if (currentVehicle != null)
            character.GetCarControl.GetOutOfVehicle();
    }

    public void ForceSeatInVehicle(AboutCar car)
    {
        GetOutOfVehicle();
        character.GetCarControl.SeatInVehicle(car);
    }

    public bool IsPlayerCar(VechInfN vehicle)
    {
        return vehicle != null && vehicle == currentVehicle;
    }

    void OnInVehicle(VechInfN vehicle)
    {
        currentVehicle = vehicle;
        vehicleTag = vehicle.GO.tag;
        vehicle.GO.tag = "Player";
        AboutCar car = vehicle as AboutCar;
        if (car != null)
        {
            // машиной правит игрок, а не трафик
            car.AI.enabled = false;
            car.Navigation.enabled = false;
            car.Controller.AIController = false;
            car.Controller.canControl = true;
        }
        if (InVeh != null)
            InVeh(vehicle);
        if (ActivityVehicle != null)
            ActivityVehicle(true);
    }

    void OnOutVehicle(VechInfN vehicle)
    {
        currentVehicle = null;
        vehicle.GO.tag = vehicleTag;
        AboutCar car = vehicle as AboutCar;
        if (car != null)
        {
            car.Controller.canControl = false;
            car.Controller.ResetInput();
        }
        if (OutVeh != null)
            OutVeh(vehicle);
        if (ActivityVehicle != null)
            ActivityVehicle(false);
    }
}
