// Vehicles: get in and out, drive, damage and explosion, wrecks, the catalogue, the home
// garage, delivery of a bought car, Pay'n'Spray, skid marks, the escort and keep-distance cars.
using System.Linq;
using UnityEngine;
using UserDialogMessage;
using Xunit;

/// <summary>
/// Each test boots a fresh city through City, drives it with EngineHost clicks, touches and steps,
/// and ends by asserting that no exception was logged during the run.
/// </summary>
public class VehiclesTests
{
    /// <summary>
    /// Resets the engine and the player profile, then loads the city. The mission flag and the
    /// optional HouseVehicles string are written to PlayerPrefs before the scene loads, so the boot
    /// can read them. A null garage leaves that key unset. The final Step runs the scene's first
    /// frame before a test looks anything up.
    /// </summary>
    static void City(string garage = null)
    {
        EngineHost.Reset();
        PlayerPrefs.SetString("COMPLETE_MISSION1", "1"); // a profile past mission 1
        StaticData.PD = new StaticData.PlayerData();
        StaticData.PD.Load();
        if (garage != null)
            PlayerPrefs.SetString("HouseVehicles", garage);
        Scenes.Register();
        StartTests.Boot();
        EngineHost.LoadScene(Scenes.City);
        EngineHost.Step();
    }

    /// <summary>
    /// Searches the scene again on each access. Tests that must keep the same car across its
    /// destruction or a move hold it in a local variable instead.
    /// </summary>
    static AboutCar Parked { get { return GameObject.Find("Alfa Town").GetComponent<AboutCar>(); } }
    /// <summary>
    /// Null while the hero is on foot, which the assertions after leaving a car rely on.
    /// </summary>
    static VehicleInfo Current { get { return CurrentPlayer.Info.GetCarControl.GetCurrentVehicle(); } }
    static UIUserDialogMessage Dialog { get { return ControllerUserDialogMessage.I.UIUserDialogMessagePanel; } }
    // "Repaint Car", as the map's translator (MapsControl) shows it in the city
    static bool RepaintAsked { get { return Dialog.Panel.activeSelf && (Dialog.MainText.text == "Repaint Car" || Dialog.MainText.text == "修复载具"); } }
    /// <summary>
    /// One button does both: it seats the hero in a car within reach, or lets him out of the
    /// current one.
    /// </summary>
    static void CarButton() { EngineHost.Click(GameObject.Find("CarButton")); }

    /// <summary>
    /// Presses the on-screen joystick and moves one touch to (0, y). A positive y drives forward
    /// and a negative y drives backward, as the driving test shows.
    /// </summary>
    static void Stick(float y)
    {
        EngineHost.PointerDown(GameObject.Find("Joystick"));
        EngineHost.SetTouches(new Touch { fingerId = 0, position = new Vector2(0f, y), phase = TouchPhase.Moved });
    }

    // Drives the player's car forward until the dialog asks the question, for at most 6 s.
    static void DriveUntil(string question)
    {
        Stick(200f);
        // The condition is checked before each step, so the loop ends as soon as the dialog shows
        // the question. If the question never shows, the loop stops after 300 steps.
        for (int i = 0; i < 300 && !(Dialog.Panel.activeSelf && Dialog.MainText.text == question); i++)
            EngineHost.Step();
        // The stick is released whether or not the question appeared.
        EngineHost.PointerUp(GameObject.Find("Joystick"));
    }

    static GameObject Spawned(string name)
    {
        // Returns the first object with exactly that name, or null. Prefab copies carry the
        // "(Clone)" suffix that Instantiate adds.
        return Object.FindObjectsOfType<Transform>().Select(t => t.gameObject).FirstOrDefault(g => g.name == name);
    }

    [Fact]
    public void CarButtonSeatsThePlayerAndLetsHimOutBesideTheCar()
    {
        City();
        AboutCar car = Parked;
        // The first press seats the hero: the car becomes the current vehicle and the controlled
        // object, and the hero's transform becomes its child. The second press undoes each of
        // these.
        CarButton();
        Assert.Same(car, Current);
        Assert.Same(car.TF, CurrentPlayer.CurrentObjectPlayerControl);
        Assert.Same(car.TF, CurrentPlayer.Info.TF.parent);
        Assert.Contains(CurrentPlayer.Info.GO, car.Details.Passengers);
        CarButton();
        Assert.Null(Current);
        Assert.Empty(car.Details.Passengers);
        Assert.Null(CurrentPlayer.Info.TF.parent);
        Assert.Equal(1.5f, CurrentPlayer.Info.TF.position.x, 3); // left door, beside the car
        Assert.Same(CurrentPlayer.Info.TF, CurrentPlayer.CurrentObjectPlayerControl);

        CarButton();
        // Emptying the car from the car's side must clear the player's current vehicle, just as
        // the button does.
        car.Details.KickAllPassengers(); // everyone out
        Assert.Null(Current);
        CurrentPlayer.Info.TF.position = new Vector3(-20f, 0f, -20f); // no car in reach: nothing happens
        CarButton();
        Assert.Null(Current);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void JoystickDrivesThePlayersCarForwardAndBack()
    {
        City();
        AboutCar car = Parked;
        Stick(200f);
        EngineHost.Run(1f);
        Assert.Equal(0f, car.TF.position.z); // on foot the stick walks the hero, not the car
        CarButton();
        EngineHost.Run(1f);
        // After one second at full stick the car has gone more than 2 m along z at a controller
        // speed above 20.
        Assert.True(car.TF.position.z > 2f && car.Controller.speed > 20f);
        Assert.Equal(car.TF.position, CurrentPlayer.Info.TF.position); // the hero rides along
        // Holding the stick back must brake through zero into reverse. The dot product with the
        // car's forward axis is negative only while the body moves backward.
        Stick(-200f);
        EngineHost.Run(1.5f);
        Assert.True(car.Controller.reverseGear && Vector3.Dot(car.RB.velocity, car.TF.forward) < 0f);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void RunningIntoAParkedCarKnocksNobodyDown()
    {
        City();
        // The hero starts at the offset (-5.2, 3) from the car.
        CurrentPlayer.Info.TF.position = Parked.TF.position + new Vector3(-5.2f, 0f, 3f);
        EngineHost.PointerDown(GameObject.Find("Joystick"));
        // The stick point (173.2, -100) is the unit direction (0.866, -0.5) scaled by 200, the
        // exact reverse of that offset. The hero's path therefore runs straight through the car's
        // centre.
        EngineHost.SetTouches(new Touch { fingerId = 0, position = new Vector2(173.2f, -100f), phase = TouchPhase.Moved });
        EngineHost.Run(1.5f);
        Assert.True(CurrentPlayer.Info.TF.position.x > Parked.TF.position.x); // ran through where the car stands
        Assert.False(CurrentPlayer.Info.MoveControl.IsFallBack);
        Assert.Equal(100, CurrentPlayer.Info.LifeControl.HP);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void DamageSmokesThenBurnsThenExplodesIntoAWreck()
    {
        City();
        AboutCar car = Parked;
        Transform engine = car.TF.Find("Engine");
        GameObject dead = null;
        car.LifeControl.OnDeath += go => dead = go;
        // From 100 life, 25 damage leaves 75, which brings the smoke effect as the Engine's first
        // child.
        car.LifeControl.SetDamage(25f);
        Assert.Equal("CarEngineSmoke(Clone)", engine.GetChild(0).name);
        car.LifeControl.SetDamage(30f); // 45 HP: fire, -5 HP a second
        EngineHost.Step();
        Assert.Equal("CarEngineFire(Clone)", engine.GetChild(engine.childCount - 1).name);
        EngineHost.Run(3.05f);
        // Three seconds of burning at 5 a second: 45 − 3 × 5 = 30.
        Assert.Equal(30f, car.LifeControl.Life);
        // The hero gets in before the last blow, so the test can check what the explosion does to
        // passengers.
        CarButton();
        // 100 damage on 30 life fires OnDeath with the car's GameObject. The car is deactivated
        // rather than destroyed, so car.TF still gives the position that the wreck must match.
        car.LifeControl.SetDamage(100f);
        Assert.Same(car.GO, dead);
        Assert.False(car.GO.activeSelf);
        Assert.NotNull(Spawned("Explosion(Clone)"));
        GameObject wreck = Spawned("W_Alfa Town(Clone)");
        Assert.True(wreck.activeSelf);
        Assert.Equal(car.TF.position, wreck.transform.position);
        Assert.Empty(car.Details.Passengers); // the driver died with the car
        Assert.True(CurrentPlayer.Info.LifeControl.HP <= 0);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void HittingAWallCostsAtMost15AndSparks()
    {
        City();
        AboutCar car = Parked;
        // An object created with a BoxCollider gets a unit cube, here standing in the car's path
        // along +z.
        new GameObject("Wall", typeof(BoxCollider)).transform.position = new Vector3(3f, 0.75f, 6f);
        // The test sets the body's velocity directly instead of driving. The crash must take
        // exactly 15 from 100.
        car.RB.velocity = new Vector3(0f, 0f, 30f);
        EngineHost.Run(0.3f);
        Assert.Equal(85f, car.LifeControl.Life);
        Assert.NotNull(Spawned("Sparks(Clone)"));
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void WrecksHideAfter30sOrFarAwayAndGoAfter60s()
    {
        City();
        Parked.LifeControl.SetDamage(200f);
        GameObject wreck = Spawned("W_Alfa Town(Clone)");
        // In quarter-second steps: the wreck still shows at 29 s, is hidden by 31 s and destroyed
        // by 61 s.
        EngineHost.Run(29f, 0.25f);
        Assert.True(wreck.activeSelf);
        EngineHost.Run(2f, 0.25f);
        Assert.False(wreck.activeSelf);
        EngineHost.Run(30f, 0.25f);
        // Unity's == reports a destroyed object as null even though the C# reference is not, which
        // is why this check does not use Assert.Null.
        Assert.True(wreck == null);

        // Catalogue id 1 gives the same wreck name as the parked car, so the second wreck is found
        // the same way.
        var car = StaticCarData.CreateCarByIDAtPosition(1, new Vector3(3f, 0f, 10f), Quaternion.identity);
        car.GetComponent<CarLifeControl>().SetDamage(200f);
        wreck = Spawned("W_Alfa Town(Clone)");
        CurrentPlayer.Info.TF.position = new Vector3(3f, 0f, 70f); // 60 m away
        // One step is enough for the distance check to hide a fresh wreck.
        EngineHost.Step();
        Assert.False(wreck.activeSelf);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void CatalogueSpawnsCarsByIdWithTheirPaint()
    {
        City();
        // Id 5 creates Big Jim, and the car's ID component maps back to CarsKinds.BigJim.
        GameObject car = StaticCarData.CreateCarByIDAtPosition(5, new Vector3(10f, 0f, 0f), Quaternion.identity);
        Assert.Equal("Big Jim(Clone)", car.name);
        Assert.Equal(CarsKinds.BigJim, (CarsKinds)car.GetComponent<AboutCar>().ID.ID);
        Color paint;
        Assert.True(StaticCarData.GetRandomColorCarByID(5, out paint));
        Assert.Contains((Color32)paint, StaticCarData.Cars[5].Colors);
        Assert.False(StaticCarData.GetRandomColorCarByID(10, out paint)); // no such car: white
        Assert.Equal(Color.white, paint);
        Assert.Equal(16, StaticCarData.CountCars);

        // The game-car factory takes the paint as an argument and turns off the AI and the lane
        // navigation.
        AboutCar game = StaticDataObjects.Cars.CreateGameCarByIDAtPosition((int)CarsKinds.Dominator, Vector3.zero, Quaternion.identity, Color.red);
        Assert.Equal("Dominator(Clone)", game.name);
        Assert.False(game.AI.enabled || game.Navigation.enabled);
        Assert.Equal(Color.red, game.Details.ModelRenderer.material.color);
        EngineHost.Step();
        Assert.Equal(Color.red, game.Details.ModelRenderer.material.color); // no random paint over it
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void HomeGarageOpensStoresTheCarAndGivesItBack()
    {
        City();
        AboutCar car = Parked;
        Color paint = car.Details.ModelRenderer.material.color;
        Transform door = GameObject.Find("GarageDoor").transform;
        CarButton();
        // The hero drives in until the dialog asks the garage's entry question. The door must rise
        // on the way.
        DriveUntil("你是否想进入藏身屋?");
        Assert.True(door.position.y > 1.5f); // the door went up as the car came in
        // Accepting stores the car: the car is destroyed, and the hero stands on foot at the
        // PlayerPosition marker.
        EngineHost.Click(Dialog.AcceptButton.gameObject);
        EngineHost.Step();
        Assert.True(car == null);
        Assert.Null(Current);
        Assert.Equal(GameObject.Find("PlayerPosition").transform.position, CurrentPlayer.Info.TF.position);
        StaticData.SavePlayerData();
        // The paint was read before the car went. Converting it to Color32 gives the byte channels
        // in the saved record: fields are split by | and colour channels by _, with alpha 255.
        Color32 c = paint;
        Assert.Equal("CAR|Alfa Town|0|" + c.r + "_" + c.g + "_" + c.b + "_255", PlayerPrefs.GetString("HouseVehicles"));

        // Slot 0 holds the stored car. The menu model carries an M_ prefix, while UnpackCar
        // rebuilds the real car with its paint and seats the hero at the inner garage zone.
        GameObject model = GarageController.I.CreateModelVehicleFromGarage(0);
        Assert.Equal("M_Alfa Town(Clone)", model.name); // the menu model for the house
        GarageController.I.UnpackCar(0);
        AboutCar back = (AboutCar)Current;
        Assert.Equal("Alfa Town(Clone)", back.name);
        Assert.Equal(paint, back.Details.ModelRenderer.material.color);
        Assert.Equal(GarageController.I.InnerGarageTZ.TF.position, back.TF.position);
        // Half a second of running checks that the unpacked car runs without exceptions.
        EngineHost.Run(0.5f);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void FullGarageKeepsTheDoorShutAndSavedCarsReachTheHouse()
    {
        // Three saved records fill the garage. After loading, the house lists three vehicle types
        // across its categories.
        City("CAR|Solo|6|0_0_255_255;CAR|Blues|13|0_0_255_255;CAR|Dominator|7|0_0_255_255");
        EngineHost.Step();
        Assert.Equal(3, ControllerHouse.I.Cars.GetCategories().Sum(cat => cat.Types.Length));
        Transform door = GameObject.Find("GarageDoor").transform;
        CarButton();
        Stick(200f);
        EngineHost.Run(2.5f);
        // After 2.5 s of driving at it the door is still at its closed height of 1.5. The dialog
        // viewer shows the text the test expects in place of the entry question.
        Assert.Equal(1.5f, door.position.y);
        Assert.Equal("车库已满", DialogViewer.I.DialogText.text);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void BoughtCarIsDeliveredIntoAClearedZone()
    {
        City();
        InteractiveCarsStore store = ControllerShopCars.I.InteractiveCarsStore;
        InteractiveCreateZone zone = store.InteractiveZones[0];
        AboutCar parked = Parked;
        // Both the parked car and the hero stand in the delivery zone, so the test sees what the
        // delivery does to each of them.
        parked.TF.position = zone.Position;
        CurrentPlayer.Info.TF.position = zone.Position + Vector3.right;
        GameObject car = store.CreateCarInZone(1, CarsKinds.Solo);
        EngineHost.Step();
        Assert.True(parked == null); // the parked car made room
        Assert.Equal(3f, CurrentPlayer.Info.TF.position.y); // people lifted 3 m
        Assert.Equal("Solo(Clone)", car.name);
        Assert.Equal(zone.Position, car.transform.position);
        Assert.Equal(90f, car.transform.eulerAngles.y, 2);

        // Asking for zone 7 returns null, and no EmptyCar object is left in the scene.
        Assert.Null(store.CreateCarInZone(7, CarsKinds.Solo)); // no such zone: no car
        Assert.Null(GameObject.Find("EmptyCar"));
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void PayAndSprayRepairsAndRepaintsAStoppedCar()
    {
        City();
        EngineHost.Run(8f, 0.1f); // the SDK has loaded its interstitials
        AboutCar car = Parked;
        CarButton();
        // Damage, a 30° roll and forward speed set up what the repair must undo. The car is moved
        // onto the PayAndSpray marker only after one step.
        car.LifeControl.SetDamage(60f);
        car.TF.rotation = Quaternion.Euler(0f, 0f, 30f);
        car.RB.velocity = new Vector3(0f, 0f, 5f);
        EngineHost.Step();
        car.TF.position = GameObject.Find("PayAndSpray").transform.position;
        EngineHost.Run(0.5f);
        Assert.False(RepaintAsked); // still rolling
        // Zeroing both the body's velocity and the controller's speed counts as stopped. The
        // dialog asks within 1.1 s.
        car.RB.velocity = Vector3.zero;
        car.Controller.speed = 0f;
        EngineHost.Run(1.1f);
        Assert.True(RepaintAsked);
        // Catalogue id 18 with its AI off and the police flag set starts chasing once the wanted
        // level is 2 stars.
        var police = StaticCarData.CreateCarByIDAtPosition(18, new Vector3(-20f, 0f, 0f), Quaternion.identity).GetComponent<AboutCar>();
        police.AI.enabled = false;
        police.Details.Police = true;
        bool chase = false;
        police.Details.OnChangeChasePlayer += on => chase = on;
        PoliceController.Instance.Stars = 2;
        EngineHost.Step();
        Assert.True(chase);
        EngineHost.Click(Dialog.CancelButton.gameObject); // "free repair"
        EngineHost.Step();
        // The free repair clears the stars and ends the chase through OnChangeChasePlayer. It also
        // restores full life and an upright rotation, and starts the black-screen fade.
        Assert.Equal(0, PoliceController.Instance.Stars);
        Assert.False(chase); // the police give up
        Assert.Equal(100f, car.LifeControl.Life);
        Assert.Equal(Quaternion.identity, car.TF.rotation);
        Assert.True(BlackScreen.Instance.Image.enabled); // the fade
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void SkidMarksJoinIntoATrackMesh()
    {
        City();
        Skidmarks marks = Object.FindObjectOfType<Skidmarks>();
        Assert.Equal(-1, marks.AddSkidMark(Vector3.zero, Vector3.up, -0.5f, -1)); // no grip lost: no mark
        // A positive intensity starts a new mark and returns its index, since the last index is
        // -1. The second call links to that index, so the two points form one strip of 4 vertices.
        int first = marks.AddSkidMark(Vector3.zero, Vector3.up, 0.5f, -1);
        marks.AddSkidMark(new Vector3(0f, 0f, 1f), Vector3.up, 3f, first);
        EngineHost.Step();
        Mesh mesh = marks.GetComponent<MeshFilter>().mesh;
        Assert.Equal(4, mesh.vertices.Length);
        // The alpha of each vertex pair follows the intensity: 0.5 for the first pair, and 3 is
        // held to 1 for the second.
        Assert.Equal(new[] { 0.5f, 0.5f, 1f, 1f }, mesh.colors.Select(col => col.a));
        Assert.Empty(EngineHost.Exceptions);
    }

    // A traffic car that gives chase leaves the lanes: its reserved points freed for the traffic, its lane
    // navigation off, tagged as an obstacle the traffic stops for.
    [Fact]
    public void PoliceCarGivingChaseFreesItsLanePoints()
    {
        City();
        GameObject police = GameObject.Find("PoliceCar");
        TSNavigation nav = police.GetComponent<TSNavigation>();
        // Two seconds of traffic let the police car reserve lane points before the chase.
        EngineHost.Run(2f);
        Assert.NotEmpty(nav.reservedPoints);
        // Adding crime starts the chase.
        PoliceController.Instance.AddCrimeStar(10);
        EngineHost.Run(1f);
        Assert.False(nav.enabled);
        Assert.Empty(nav.reservedPoints);
        // Besides the emptied list, no lane point may still carry the car's reservation ID.
        Assert.DoesNotContain(nav.lanes.SelectMany(l => l.points), p => p.reservationID == nav.myID);
        Assert.Equal("Wreck", police.tag);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void EscortKeepsUpWithThePlayerOrExplodesFarBehind()
    {
        City();
        CarButton();
        var escort = StaticCarData.CreateCarByIDAtPosition(2, new Vector3(3f, 0f, -10f), Quaternion.identity).GetComponent<AboutCar>();
        escort.AI.enabled = false;
        // With the hero in the parked car at z 0, the escort 10 m behind is near enough to get the
        // 80 cap.
        escort.gameObject.AddComponent<KeepUpWithPlayer>();
        EngineHost.Step();
        Assert.Equal(80f, escort.AI.maximumSpeed); // near the player: capped at 80
        // 250 m behind counts as lost, and one step is enough to blow the escort up.
        escort.TF.position = new Vector3(3f, 0f, -250f);
        EngineHost.Step();
        Assert.False(escort.GO.activeSelf); // lost: blown up

        var follower = StaticCarData.CreateCarByIDAtPosition(2, new Vector3(3f, 0f, -30f), Quaternion.identity).GetComponent<AboutCar>();
        follower.AI.enabled = false;
        // The follower keeps 20 m behind the parked car, which the hero drives, and ends past 100
        // m. At 30 m its top speed is set to 60.
        var keep = follower.gameObject.AddComponent<KeepDistance>();
        keep.playerInfo = Parked;
        keep.desiredDistance = 20f;
        keep.terminationDist = 100f;
        int ended = 0;
        keep.OnTermination += () => ended++;
        EngineHost.Step();
        Assert.Equal(60f, follower.AI.maximumSpeed);
        // At 150 m, beyond the 100 m termination distance, OnTermination fires once within 0.1 s.
        follower.TF.position = new Vector3(3f, 0f, -150f);
        EngineHost.Run(0.1f);
        Assert.Equal(1, ended);
        Assert.Empty(EngineHost.Exceptions);
    }
}
