using UnityEngine;

public class AboutCar : VechInfN
{
    TScarsAITraff ai;
    CarCtrlStyleTGA controller;
    CrLScrN lifeControl;
    CarDetails details;
    TsNavN navigation;

    public TScarsAITraff AI { get { if (ai == null) ai = GetComponent<TScarsAITraff>(); return ai; } }
    public CarCtrlStyleTGA Controller { get { if (controller == null) controller = GetComponent<CarCtrlStyleTGA>(); return controller; } }
    public CrLScrN LifeControl { get { if (lifeControl == null) lifeControl = GetComponent<CrLScrN>(); return lifeControl; } }
    public CarDetails Details { get { if (details == null) details = GetComponent<CarDetails>(); return details; } }
    public TsNavN Navigation { get { if (navigation == null) navigation = GetComponent<TsNavN>(); return navigation; } }

    public override VechDetN DetailsVehicle { get { return Details; } }
    public override VehicleLife LifeControlVehicle { get { return LifeControl; } }
}
