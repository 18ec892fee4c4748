/*
 * Hands out the car's sibling components (traffic AI, controller, life control, details,
 * navigation) through properties that call GetComponent on first use and cache the result. A
 * destroyed component compares equal to null in Unity, so the lookup runs again. The two overrides
 * give VehicleInfo callers this car's CarDetails and CarLifeControl.
 */
using UnityEngine;

public class AboutCar : VehicleInfo
{
    TSTrafficAI ai;
    SimpleCarController controller;
    CarLifeControl lifeControl;
    CarDetails details;
    TSNavigation navigation;

    public TSTrafficAI AI { get { if (ai == null) ai = GetComponent<TSTrafficAI>(); return ai; } }
    public SimpleCarController Controller { get { if (controller == null) controller = GetComponent<SimpleCarController>(); return controller; } }
    public CarLifeControl LifeControl { get { if (lifeControl == null) lifeControl = GetComponent<CarLifeControl>(); return lifeControl; } }
    public CarDetails Details { get { if (details == null) details = GetComponent<CarDetails>(); return details; } }
    public TSNavigation Navigation { get { if (navigation == null) navigation = GetComponent<TSNavigation>(); return navigation; } }

    public override VehicleDetails DetailsVehicle { get { return Details; } }
    public override VehicleLife LifeControlVehicle { get { return LifeControl; } }
}
