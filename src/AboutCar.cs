using UnityEngine;

public class AboutCar : VehicleInfo
{
    TScarsAITraff ai;
    CarCtrlStyleTGA controller;
    CarLifeControl lifeControl;
    CarDetails details;
    TsNavN navigation;

    public TScarsAITraff AI { get { if (ai == null) ai = GetComponent<TScarsAITraff>(); return ai; } }
    public CarCtrlStyleTGA Controller { get { if (controller == null) controller = GetComponent<CarCtrlStyleTGA>(); return controller; } }
    public CarLifeControl LifeControl { get { if (lifeControl == null) lifeControl = GetComponent<CarLifeControl>(); return lifeControl; } }
    public CarDetails Details { get { if (details == null) details = GetComponent<CarDetails>(); return details; } }
    public TsNavN Navigation { get { if (navigation == null) navigation = GetComponent<TsNavN>(); return navigation; } }

    public override VehicleDetails DetailsVehicle { get { return Details; } }
    public override VehicleLife LifeControlVehicle { get { return LifeControl; } }
}
