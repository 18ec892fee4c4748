// Vehicles: the car prefabs the catalogue loads (game car, wreck, menu model, effects), a
// parked car near the player, the car button on the HUD, the home garage with its trigger zones and
// door, the car-shop delivery zone, a Pay'n'Spray, the wreck pool and the skid-mark mesh.
// As a scene file would hold them: src/ classes, inspector references, blank art.
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>
    /// Catalogue prefabs are registered before any scene object is built; the parked car itself is
    /// built directly by VehicleCar, not through a registered prefab.
    /// </summary>
    static partial void CityVehicles(CityScene city)
    {
        RegisterCarPrefabs();

        city.ParkedCar = VehicleCar(0, "Alfa Town", new Vector3(3f, 0f, 0f));
        // Traffic AI and navigation are switched off here, the same state
        // PlayerCarControl.OnInVehicle puts a car in when the player takes it.
        city.ParkedCar.GetComponent<TSTrafficAI>().enabled = false;
        city.ParkedCar.GetComponent<TSNavigation>().enabled = false;

        // The car button is made only when a canvas exists; GetComponentInChildren with true also
        // finds an inactive UIGamePanel. PlayerCarControl.Init hooks CarButton.onClick, so this
        // button is what enters and leaves cars.
        if (city.Canvas != null)
        {
            var hud = city.Canvas.GetComponentInChildren<UIGamePanel>(true);
            var button = new GameObject("CarButton", typeof(RectTransform), typeof(Image));
            button.transform.SetParent(hud.transform, false);
            button.GetComponent<Image>().sprite = new Sprite();
            hud.CarButton = button.AddComponent<Button>();
        }

        new GameObject("DestroyedVehicles").AddComponent<DestroyedVehiclePool>();
        new GameObject("SkidMarks", typeof(MeshFilter), typeof(MeshRenderer)).AddComponent<Skidmarks>();
        new GameObject("HintMessage").AddComponent<ControllerHintMessage>();

        // Home garage, ahead of the parked car: outer zone opens the door, inner zone stores the car.
        var garage = new GameObject("Garage");
        // Garage at (3,0,25): the door at local (0,1.5,-4) sits at world (3,1.5,21), between the
        // parked car and the garage.
        garage.transform.position = new Vector3(3f, 0f, 25f);
        var door = VehicleChild("GarageDoor", garage, new Vector3(0f, 1.5f, -4f)).AddComponent<GarageDoor>();
        // GarageDoor's fields are filled by reflection, so the names must match its declared
        // fields exactly; DoorClosed shares the door's place and DoorOpened is 3 units higher.
        SetVehicleField(door, "doorObj", door.transform);
        SetVehicleField(door, "doorClosed", VehicleChild("DoorClosed", garage, new Vector3(0f, 1.5f, -4f)).transform);
        SetVehicleField(door, "doorOpened", VehicleChild("DoorOpened", garage, new Vector3(0f, 4.5f, -4f)).transform);
        var gar = garage.AddComponent<GarageController>();
        SetVehicleField(gar, "carDoor", door);
        gar.GaragePosition = garage.transform;
        gar.PlayerPosition = VehicleChild("PlayerPosition", garage, new Vector3(4f, 0f, 0f)).transform;
        // The outer zone at local z -6 (world z 19) is a 6x3x3 box just in front of the door; the
        // inner 4x3x5 box is centred on the garage itself.
        gar.GarageTZ = VehicleZone("GarageTZ", garage, new Vector3(0f, 1f, -6f), new Vector3(6f, 3f, 3f));
        gar.InnerGarageTZ = VehicleZone("InnerGarageTZ", garage, Vector3.zero, new Vector3(4f, 3f, 5f));
        city.Garage = gar;

        // Car shop: the zone (ID 1, beside the shop's door) where a bought car is delivered.
        var store = new GameObject("InteractiveCarsStore").AddComponent<InteractiveCarsStore>();
        var at = new Vector3(80f, 0f, -52f);
        // Trigger position and spawn position are the same point (80,0,-52); the box is centred
        // one unit up with half size (3,1,3), so it is 6x2x6, turned 90 degrees about y.
        store.InteractiveZones = new[] { new InteractiveCreateZone { ID = 1, PositionTriggerZone = at, Position = at,
            Center = at + Vector3.up, HalfSize = new Vector3(3f, 1f, 3f), Rotation = new Vector3(0f, 90f, 0f) } };
        city.CarsStore = store;

        // Pay'n'Spray: a trigger zone the player's car stops in.
        var spray = VehicleZone("PayAndSpray", null, new Vector3(-40f, 1f, 0f), new Vector3(5f, 3f, 7f));
        city.PaySpray = spray.gameObject.AddComponent<PayAndSpray>();
    }

    // Every car of the catalogue: game car, wreck and menu model, by the paths CarStaticData builds.
    static void RegisterCarPrefabs()
    {
        // Kinds run from 0 to LAST-1, and kinds with no catalogue info get no prefabs.
        for (int kind = 0; kind < (int)CarsKinds.LAST; kind++)
        {
            CarStatsInfo info = StaticDataObjects.Cars.GetInfo(kind);
            if (info == null)
                continue;
            // The loop variable is copied into k and name so that each factory captures its own
            // iteration's values rather than the one shared counter, which would read LAST by call
            // time.
            int k = kind;
            string name = info.Name;
            EngineHost.RegisterPrefab("Cars/Game/" + name, () => VehicleCar(k, name, Vector3.zero));
            // VehicleBody returns the Body child, so .transform.parent.gameObject hands back the
            // root (W_ with a Rigidbody, or M_ with RandomVehicleColor on its Body).
            EngineHost.RegisterPrefab("Cars/Wrecked/W_" + name, () => VehicleBody(new GameObject("W_" + name, typeof(Rigidbody))).transform.parent.gameObject);
            EngineHost.RegisterPrefab("Cars/Models/M_" + name, () => VehicleBody(new GameObject("M_" + name)).AddComponent<RandomVehicleColor>().transform.parent.gameObject);
        }
        foreach (string path in new[] { "Cars/VisualEffects/WheelSlipAsphalt", "Cars/VisualEffects/CarEngineFire",
            "Cars/VisualEffects/CarEngineSmoke", "Game/VisualEffects/Explosion", "Game/VisualEffects/Sparks" })
            EngineHost.RegisterPrefab(path, () => new GameObject(path.Substring(path.LastIndexOf('/') + 1), typeof(ParticleSystem)));
    }

    // One car: catalogue kind (CarsKinds) for the garage and shop, car_info ID (kind + 1) for paint and wreck.
    static GameObject VehicleCar(int kind, string name, Vector3 pos)
    {
        var car = new GameObject(name);
        // The "Car" tag is swapped for "Player" by PlayerCarControl while driven and restored on
        // exit.
        car.tag = "Car";
        car.transform.position = pos;
        var about = car.AddComponent<AboutCar>();
        about.ID = new IdentifierClass { ID = kind, Name = name, Type = (int)CategoryVehicle.CAR };
        car.AddComponent<Rigidbody>().mass = 1000f;
        var box = car.AddComponent<BoxCollider>();
        // A centre at half the 1.5 height puts the collider's bottom at the car's origin.
        box.center = new Vector3(0f, 0.75f, 0f);
        box.size = new Vector3(2f, 1.5f, 4.5f);
        var body = VehicleBody(car);
        var control = car.AddComponent<SimpleCarController>();
        // Only the front-left wheel transform is assigned here, at (-0.8,0.3,1.4).
        control.FrontLeft.WCTransform = VehicleChild("WheelFL", car, new Vector3(-0.8f, 0.3f, 1.4f)).transform;
        control.deformableMeshFilters = new[] { body.GetComponent<MeshFilter>() };
        SetVehicleField(car.AddComponent<CarLifeControl>(), "VisualEngineEffect", VehicleChild("Engine", car, new Vector3(0f, 0.8f, 1.8f)).transform);
        var details = car.AddComponent<CarDetails>();
        details.ID = kind + 1;
        details.ModelRenderer = body.GetComponent<MeshRenderer>();
        details.RootDoors = VehicleChild("Doors", car, Vector3.zero).transform;
        details.Doors = new Transform[4];
        for (int i = 0; i < 4; i++)
            details.Doors[i] = VehicleChild("Door" + i, details.RootDoors.gameObject, new Vector3(i % 2 == 0 ? -1f : 1f, 0.5f, i < 2 ? 0.5f : -0.8f)).transform;
        // Navigation and traffic AI are added last; AboutCar finds them lazily with GetComponent,
        // so their order does not matter to it.
        car.AddComponent<TSNavigation>();
        car.AddComponent<TSTrafficAI>();
        return car;
    }

    static GameObject VehicleBody(GameObject parent)
    {
        var body = VehicleChild("Body", parent, Vector3.zero);
        body.AddComponent<MeshFilter>();
        body.AddComponent<MeshRenderer>();
        return body;
    }

    /// <summary>
    /// SetParent with false keeps the new object's local values, so localPos is relative to the
    /// parent, or to the world when the parent is null.
    /// </summary>
    static GameObject VehicleChild(string name, GameObject parent, Vector3 localPos)
    {
        var go = new GameObject(name);
        if (parent != null)
            go.transform.SetParent(parent.transform, false);
        go.transform.localPosition = localPos;
        return go;
    }

    static TriggerZone VehicleZone(string name, GameObject parent, Vector3 localPos, Vector3 size)
    {
        var go = VehicleChild(name, parent, localPos);
        var box = go.AddComponent<BoxCollider>();
        box.isTrigger = true;
        box.size = size;
        // The BoxCollider stays centred on the object; size is the full extent, not a half size.
        return go.AddComponent<TriggerZone>();
    }

    static void SetVehicleField(object target, string field, object value)
    {
        // GetField with these flags finds public or non-public instance fields declared on the
        // runtime type. If the name is not found it returns null, and SetValue then throws
        // NullReferenceException.
        target.GetType().GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public).SetValue(target, value);
    }
}

public partial class CityScene
{
    /// <summary>
    /// Filled by CityVehicles with what the rest of the scene code reaches through CityScene.
    /// </summary>
    public GameObject ParkedCar;
    public GarageController Garage;
    public InteractiveCarsStore CarsStore;
    public PayAndSpray PaySpray;
}
