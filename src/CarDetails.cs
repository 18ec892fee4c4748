/*
 * Describes a car: its seats and doors, its colour, its police chase state, and how passengers get
 * in and out. Awake measures the car and subscribes to the car's death event, so that every
 * passenger is killed or ejected when the car is destroyed. GetEntrance picks the door a character
 * should walk to. ExitPassenger finds a side where a short raycast is not blocked and removes the
 * passenger at a point beside that door. Update raises OnChangeChasePlayer while a police car sees
 * at least one wanted star.
 */
using System;
using System.Runtime.CompilerServices;
using System.Collections.Generic;
using UnityEngine;


public sealed class CarDetails : VehicleDetails
{
    /// <summary>
    /// Key used to look up this model's colours in StaticCarData, and by CarLifeControl to choose
    /// the wreck model.
    /// </summary>
    public int ID;
    /// <summary>
    /// Upper bound for the non-player door search in GetEntrance, so Doors must hold at least this
    /// many entries.
    /// </summary>
    public int Seats = 4;
    public MeshRenderer ModelRenderer;
    public Transform RootDoors;
    public Transform[] Doors;
    /// <summary>
    /// Drives the per-frame chase check in Update; it is separate from policeCar, which only the
    /// isCopCar property reads and writes.
    /// </summary>
    public bool Police;
    bool policeCar;
    public int carType, carSkin;
    /// <summary>
    /// InitColor lets Start skip the random colour when SetColor or ChangeRandomColor already ran
    /// before it.
    /// </summary>
    bool InitColor, chasing;

    static string[] message;

    public event Action<bool> OnChangeChasePlayer;

    public bool isCopCar
    {
        get { return policeCar; }
        // Clearing the flag also ends any running chase, so listeners always hear false when a car
        // stops being a cop car.
        set
        {
            policeCar = value;
            if (!policeCar)
                StopChase();
        }
    }

    /// <summary>
    /// Moves the car to the world origin with zero rotation, merges all child collider bounds, then
    /// puts the transform back, so the size is measured along the car's own axes.
    /// </summary>
    Bounds CarSize(Transform carT)
    {
        Quaternion rot = carT.rotation;
        Vector3 pos = carT.position;
        carT.rotation = TransEx.RotZero;
        carT.position = TransEx.V3Zero;
        Bounds bounds = new Bounds(TransEx.V3Zero, TransEx.V3Zero);
        Collider[] cl = carT.GetComponentsInChildren<Collider>();
        // Bounds starts as a zero-size box at the origin, so the result always contains the car's
        // pivot point.
        for (int i = cl.Length - 1; i >= 0; i--)
        {
            bounds.Encapsulate(cl[i].bounds);
        }
        carT.rotation = rot;
        carT.position = pos;
        return bounds;
    }

    public void ChangeRandomColor()
    {
        Color color;
        if (StaticCarData.GetRandomColorCarByID(ID, out color))
            ModelRenderer.material.color = color;
        InitColor = true;
    }
    /// <summary>
    /// The colour is applied only when StaticCarData says this ID can be recoloured, but InitColor
    /// is set either way so Start won't override it.
    /// </summary>
    public override void SetColor(Color color)
    {
        if (StaticCarData.IsColorByID(ID))
            ModelRenderer.material.color = color;

        InitColor = true;
    }

    void Awake()
    {
        if (message == null || message.Length == 0)
        {
            message = new string[] { StaticData.RUL ? "Дверь заблокирована" : "门是锁着的" };
        }
        thisVehicleInfo = GetComponent<AboutCar>();
        Passengers = new List<GameObject>();
        ModelMaterial = ModelRenderer.material;
        // GetExit uses VehicleSize.x to place exiting passengers half the car's width plus 0.5
        // beyond its centre.
        VehicleSize = CarSize(thisVehicleInfo.TF).size;
        thisVehicleInfo.LifeControlVehicle.OnDeath += IfDeath;
    }

    void KillAllPassengers()
    {
        int i = 0;
        // Each pass removes Passengers[0], either through death or through exiting. The counter i
        // makes each successive fallback exit try the next door.
        while (Passengers.Count > 0)
        {
            GameObject o = Passengers[0];
            CharAbout charAbout = o.GetComponent<CharAbout>();
            if (charAbout == null)
            {
                ExitPassenger(o, i++);
                continue;
            }

            if (!charAbout.LifeControl.Immortal && !charAbout.LifeControl.isInvulnerable)
            {
                charAbout.LifeControl.TakeDamage(1000, false);
            }
            else if (charAbout.GetCarControl != null)
                charAbout.GetCarControl.GetOutOfVehicle();
            else
                ExitPassenger(o, i++);
        }
    }
    void IfDeath(GameObject sender)
    {
        KillAllPassengers();
    }

    void Update()
    {
        // While the condition holds, StartPlayerChase runs every frame, so
        // OnChangeChasePlayer(true) is raised every frame, not just once.
        if (Police && PoliceController.Instance.Stars >= 1)
        {
            StartPlayerChase();
        }
        else if (Police && chasing)
            StopChase();
    }
    void Start()
    {
        if (!InitColor)
            ChangeRandomColor();
    }

    void OnDisable()
    {
        if (Police)
            StopChase();
    }

    void OnEnable()
    {
        if (policeCar)
        {
            isCopCar = true;
            return;
        }
    }

    public override bool TryGetEntrance(Transform targ, out Transform outEnter)
    {
        outEnter = GetEntrance(targ);
        return outEnter != null;
    }

    public override Transform GetEntrance(Transform targ)
    {
        Vector3 tpos = targ.position;
        bool isPlayer = CurrentPlayer.Info.TF == targ;
        // The player only chooses between Doors[0] and Doors[1], by comparing squared distances.
        // For example, squared distances of 4 and 9 give Doors[0].
        if (isPlayer)
        {
            float dist1 = float.MaxValue, dist2 = float.MaxValue;
            Vector3 ltpos = Doors[0].position;
            dist1 = (tpos.x - ltpos.x) * (tpos.x - ltpos.x) + (tpos.y - ltpos.y) * (tpos.y - ltpos.y) +
                    (tpos.z - ltpos.z) * (tpos.z - ltpos.z);
            ltpos = Doors[1].position;
            dist2 = (tpos.x - ltpos.x) * (tpos.x - ltpos.x) + (tpos.y - ltpos.y) * (tpos.y - ltpos.y) +
                    (tpos.z - ltpos.z) * (tpos.z - ltpos.z);
            return dist1 < dist2 ? Doors[0] : Doors[1];
        }

        int occupied = Passengers.Count;
        if (occupied < Seats)
        {
            float dist = Single.MaxValue;
            int nearestDoor = Seats;
            // The search starts at the index equal to the passenger count. With Seats 4 and two
            // passengers, only Doors[2] and Doors[3] are compared.
            for (int i = occupied; i < Seats; i++)
            {
                Vector3 otherD = Doors[i].position;
                float doorDist = (tpos.x - otherD.x) * (tpos.x - otherD.x) + (tpos.y - otherD.y) * (tpos.y - otherD.y) +
                    (tpos.z - otherD.z) * (tpos.z - otherD.z);
                if (dist > doorDist)
                {
                    dist = doorDist;
                    nearestDoor = i;
                }
            }

            return Doors[nearestDoor];
        }

        // When every seat is taken, null is returned, and TryGetEntrance then reports false.
        return null;
    }

    public void StartPlayerChase()
    {
        chasing = true;
        if (OnChangeChasePlayer != null)
            OnChangeChasePlayer(true);
    }

    public void StopChase()
    {
        chasing = false;
        if (OnChangeChasePlayer != null)
            OnChangeChasePlayer(false);
    }

    public void KickAllPassengers()
    {
        int i = 0;
        while (Passengers.Count > 0)
        {
            GameObject o = Passengers[0];
            CharAbout charAbout = o.GetComponent<CharAbout>();
            if (charAbout == null)
            {
                ExitPassenger(o, i++);
                continue;
            }

            if (charAbout.GetCarControl != null)
            {
                charAbout.GetCarControl.GetOutOfVehicle();
            }
            else
                ExitPassenger(o, i++);
        }
    }

    public override bool ExitPassenger(GameObject passenger, bool force = false)
    {
        return ExitPassenger(passenger, 0, force);
    }

    /// <summary>
    /// An out-of-range door index is clamped to the last door before GetExit, which clamps again
    /// and may switch to another door.
    /// </summary>
    bool ExitPassenger(GameObject passenger, int door = 0, bool force = false)
    {
        if (door > Doors.Length - 1)
            door = Doors.Length - 1;

        Vector3 outP;
        bool res = GetExit(ref door, out outP, force);
        if (res)
            res = RemovePassenger(passenger, outP);
        return res;
    }

    bool GetExit(ref int door, out Vector3 pos, bool force)
    {
        RaycastHit hit;
        // Offset from the car's centre to the exit point: half the car's width plus 0.5, along the
        // car's right axis.
        Vector3 dirLeavePass = thisVehicleInfo.TF.right * (VehicleSize.x * 0.5f + 0.5f);

        if (door > Doors.Length - 1)
            door = Doors.Length - 1;

        Vector3 Origin = Doors[door].position;
        float defaultX = thisVehicleInfo.TF.position.x;
        Origin.x = defaultX;
        // Pow(-1, door + 3) is -1 for even doors and +1 for odd ones, so even doors exit to the
        // car's left and odd doors to its right.
        bool ok = !Physics.Raycast(Origin, dirLeavePass * Mathf.Pow(-1, door + 3), out hit, 1, -5,
                      QueryTriggerInteraction.Ignore);
        // If the chosen side is blocked, the other doors are tried from last to first, and the
        // first one with no hit becomes the exit door.
        if (!ok)
        {
            for (int i = Doors.Length - 1; i >= 0; i--)
            {
                if (i == door)
                    continue;
                Origin = Doors[i].position;
                Origin.x = defaultX;
                ok = !Physics.Raycast(Origin, dirLeavePass * Mathf.Pow(-1, i + 3), out hit, 1, -5,
                    QueryTriggerInteraction.Ignore);
                if (ok)
                {
                    door = i;
                    break;
                }
            }
        }

        // The exit point uses the final Origin and door, even if every raycast was blocked.
        pos = Origin + dirLeavePass * Mathf.Pow(-1, door + 3);
        return true;
    }
}
