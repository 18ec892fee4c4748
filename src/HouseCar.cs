/*
 * Represents a car parked in a garage slot as a selectable house model. Init fills the name and
 * type from the car table, and then ID is overwritten with the slot, so GetObject and Select
 * address GarageController by slot. IsUsed is always false, so the status is Unavailable only when
 * Available is 0.
 */
using UnityEngine;

public class HouseCar : CarModel, IHouseModel
{
    public HouseCar(CarsKinds type, int slotID)
    {
        //Constructor:
        Type = type;
        Init();

        ID = slotID;
        Visible = Available = 1;
    }


    //Methods:
    public override GameObject GetObject() { return GarageController.I.CreateModelVehicleFromGarage(ID); }

    public bool CanSelect(bool state) { return GetStatus() == StatusModelHouse.CanUse ? state : false; }

    public bool Select(bool state)
    {
        if (CanSelect(state))
        {
            GarageController.I.UnpackCar(ID);
            return true;
        }

        return false;
    }

    public StatusModelHouse GetStatus()
    {
        return Available == 0 ? StatusModelHouse.Unavailable : IsUsed() ? StatusModelHouse.Used : StatusModelHouse.CanUse;
    }

    public bool IsUsed() { return false; }


    //Properties:
    Model IHouseModel.GetModel => GetModel;
}
