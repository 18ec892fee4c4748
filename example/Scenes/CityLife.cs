// City life: a small road loop with traffic lanes and cars (one of them a police car),
// sidewalk lanes with pedestrians kept up around the player, the police controller with its patrol
// points and cop prefab, the wanted stars on the HUD, gang start points with the bandit prefab, and a
// distance culler.
// As a scene file would hold them: src/ classes, inspector references, blank art.
using System.Collections.Generic;
using OptimizeOnDistance;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    // The road loop: corners of the rectangle the traffic lanes run around (counter-clockwise).
    static readonly Vector3[] RoadLoop = { new Vector3(-40f, 0f, 40f), new Vector3(40f, 0f, 40f), new Vector3(40f, 0f, 100f), new Vector3(-40f, 0f, 100f) };

    /// <summary>
    /// Builds the city's traffic, pedestrians, police, gangs and lamp culling into the given
    /// CityScene, and stores the controllers on it. It reads city.Canvas for the wanted stars, so
    /// the HUD canvas must already be on the scene before this runs (CityPlayer sets it).
    /// </summary>
    static partial void CityLife(CityScene city)
    {
        // Traffic: four lanes around the loop, each with one connector (the corner) to the next.
        var traffic = new GameObject("Traffic").AddComponent<TSTrafficSpawner>();
        // There is one lane per side of the loop. Lane i runs from corner i toward corner i+1, and
        // its single connector turns into lane i+1.
        var lanes = new TSLaneInfo[4];
        for (int i = 0; i < 4; i++)
        {
            // Each lane stops 4 m short of both corners, which leaves the corners to the
            // connectors. For i = 0: a = (-40,0,40), b = (40,0,40) and dir = (1,0,0), so the lane
            // runs from x = -36 to x = 36. That is 72 m, which LanePoints splits into 37 points.
            Vector3 a = RoadLoop[i], b = RoadLoop[(i + 1) % 4], dir = (b - a).normalized;
            lanes[i] = new TSLaneInfo { maxSpeed = 30f, points = LanePoints(a + dir * 4f, b - dir * 4f) };
            // This is the point 4 m past the corner along the next side, which is exactly where
            // lane i+1 starts. For i = 0 it is (40,0,44), and lane 1 begins at (40,0,40) +
            // (0,0,1)*4, the same point.
            Vector3 next = b + (RoadLoop[(i + 2) % 4] - b).normalized * 4f;
            // The connector runs from 2 m before the corner, through the corner, to that point.
            // For i = 0 the corners are (38,0,40), (40,0,40) and (40,0,44), which LanePoints turns
            // into four points.
            lanes[i].connectors = new[] { new TSLaneConnector { points = LanePoints(b - dir * 2f, b, next) } };
        }
        // The lanes are assigned after the loop, so the spawner gets all four lanes with their
        // connectors already filled in.
        traffic.lanes = lanes;
        city.Traffic = traffic;
        // The cars stand on the lanes and face along them. Yaw 90 turns forward to +x, the
        // direction of lane 0 at z = 40. The police car at x = 40 with yaw 0 faces +z, along lane
        // 1.
        TrafficCar("TrafficCar1", traffic.transform, new Vector3(-30f, 0f, 40f), 90f, false);
        TrafficCar("TrafficCar2", traffic.transform, new Vector3(-10f, 0f, 40f), 90f, false);
        TrafficCar("PoliceCar", traffic.transform, new Vector3(40f, 0f, 70f), 0f, true);

        // Sidewalks: two lanes along the street, each end leading to the other lane.
        var walk = new GameObject("Sidewalks").AddComponent<SidewalkLanes>();
        // Each lane has 9 points, indices 0 to 8. Lane 0 runs toward +x at z = 8, and lane 1 runs
        // toward -x at z = -8.
        walk.lanes = new[] { WalkLane(0, new Vector3(-20f, 0f, 8f), new Vector3(20f, 0f, 8f)), WalkLane(1, new Vector3(20f, 0f, -8f), new Vector3(-20f, 0f, -8f)) };
        // Leaving lane 0 at its end, (20,0,8), leads to lane 1 point 0, (20,0,-8), on the same x.
        // Lane 1's links below mirror this pair.
        walk.lanes[0].lanesFromEnd = new[] { new LaneController.LaneToLane { NumTargetLane = 1, NumTargetPoint = 0 } };
        // Leaving lane 0 at its start, (-20,0,8), leads to lane 1's last point 8, (-20,0,-8).
        walk.lanes[0].lanesFromStart = new[] { new LaneController.LaneToLane { NumTargetLane = 1, NumTargetPoint = 8 } };
        walk.lanes[1].lanesFromEnd = new[] { new LaneController.LaneToLane { NumTargetLane = 0, NumTargetPoint = 0 } };
        walk.lanes[1].lanesFromStart = new[] { new LaneController.LaneToLane { NumTargetLane = 0, NumTargetPoint = 8 } };
        // Two patrol points are placed under the Sidewalks object, at the first point of lane 0
        // and the first point of lane 1.
        walk.points = new List<Transform>();
        foreach (var p in new[] { new Vector3(-20f, 0f, 8f), new Vector3(20f, 0f, -8f) })
        {
            var point = new GameObject("PatrolPoint").transform;
            point.SetParent(walk.transform, false);
            point.position = p;
            walk.points.Add(point);
        }
        new GameObject("WorldMeta").AddComponent<WalkerSpawner>();
        // Three pedestrians stand on lane 0, at x = -15, 0 and 15.
        for (int i = 0; i < 3; i++)
        {
            var walker = LifeActor("Pedestrian" + i, new Vector3(-15f + 15f * i, 0f, 8f), "AI");
            // GetComponentInChildren finds the particle system on the Blood child that LifeActor
            // adds, the only ParticleSystem an actor has.
            walker.AddComponent<PedestrianNPC>().Blood = walker.GetComponentInChildren<ParticleSystem>();
        }

        // Police: the controller with its cop prefab, the stars on the HUD.
        EngineHost.RegisterPrefab("Life/Cop", () => NpcPrefab("Cop", "AI", typeof(CopNPC)));
        var police = new GameObject("PoliceController").AddComponent<PoliceController>();
        // The cop prefab was registered under this path just above. That registration has to come
        // first for this load to find it.
        police.PolicePrefabs = new[] { Resources.Load<GameObject>("Life/Cop") };
        // A UI object needs a RectTransform. It is parented to the HUD canvas without keeping its
        // world position.
        var starsGo = new GameObject("CopStars", typeof(RectTransform));
        starsGo.transform.SetParent(city.Canvas.transform, false);
        var stars = starsGo.AddComponent<CopStarsPan>();
        // Both sprites are blank art, so only their names tell the on and off stars apart.
        stars.StarOn = new Sprite { name = "StarOn" };
        stars.StarOff = new Sprite { name = "StarOff" };
        // There are five star images, each on its own child under CopStars.
        stars.StarsImages = new Image[5];
        for (int i = 0; i < 5; i++)
        {
            var star = new GameObject("Star" + i, typeof(RectTransform));
            star.transform.SetParent(starsGo.transform, false);
            stars.StarsImages[i] = star.AddComponent<Image>();
        }
        city.Police = police;
        city.Stars = stars;

        // Gangs: the bandit prefab (walkers start at its place) and the band start points.
        EngineHost.RegisterPrefab("Life/Bandit", () =>
        {
            // The factory runs every time the prefab is built, so each bandit gets its own icon
            // child and a fresh, empty Friends list.
            var bandit = NpcPrefab("Bandit", "AI", typeof(BanditNPC));
            // This moves the bandit from the origin, where NpcPrefab builds it, to (-20,0,-8), the
            // last point of sidewalk lane 1.
            bandit.transform.position = new Vector3(-20f, 0f, -8f);
            var icon = new GameObject("AgressiveIcon");
            icon.transform.SetParent(bandit.transform, false);
            bandit.GetComponent<BanditNPC>().BanditAgressiveIcon = icon;
            bandit.GetComponent<BanditNPC>().Friends = new List<BanditNPC>();
            return bandit;
        });
        var gangs = new GameObject("BanditController").AddComponent<BanditController>();
        // The bandit prefab is loaded after its registration above, which is the same order the
        // cop prefab needs.
        gangs.BanditPrefabs = new[] { Resources.Load<GameObject>("Life/Bandit") };
        var gangPoint = new GameObject("BandPoint0").transform;
        // This is the only band start point. It lies outside the road loop, which spans z from 40
        // to 100.
        gangPoint.position = new Vector3(0f, 0f, -100f);
        gangs.BanditStartPoints = new[] { gangPoint };
        city.Gangs = gangs;

        // Street lamps drawn only near the player.
        var lamps = new GameObject("StreetLamps").AddComponent<DisableRenderOnDistance>();
        // There are three lamps along z, at 5, 105 and 205 m.
        var objs = new RenderData[3];
        for (int i = 0; i < 3; i++)
        {
            var lamp = new GameObject("Lamp" + i).AddComponent<MeshRenderer>();
            lamp.transform.position = new Vector3(0f, 0f, 5f + 100f * i);
            // SqrDistance holds the squared radius: 80 * 80 = 6400 for an 80 m range. The position
            // is copied once, when the lamp is placed.
            objs[i] = new RenderData { Renderer = lamp, isRenderer = 1, StaticPosition = lamp.transform.position, SqrDistance = 80f * 80f };
        }
        // objs is a non-public instance field, so it is set through reflection. If no field of
        // that name exists, GetField returns null and SetValue throws.
        typeof(DisableRenderOnDistance).GetField("objs", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(lamps, objs);
    }

    // Lane points every 2 m through the given corners (the asset's baked lane data).
    static TSPoints[] LanePoints(params Vector3[] corners)
    {
        var points = new List<TSPoints>();
        for (int c = 0; c + 1 < corners.Length; c++)
        {
            // Each segment is split into steps of about 2 m, with at least one step. The 72 m lane
            // side gives n = 36, and a 2 m corner piece gives n = 1.
            int n = Mathf.Max(1, Mathf.RoundToInt(Vector3.Distance(corners[c], corners[c + 1]) / 2f));
            // Segments after the first start at k = 1, because their first point is the previous
            // segment's last. So the connector (38,40), (40,40), (40,44) yields 2 + 2 = 4 points,
            // not 5.
            for (int k = c == 0 ? 0 : 1; k <= n; k++)
                points.Add(new TSPoints { point = Vector3.Lerp(corners[c], corners[c + 1], (float)k / n) });
        }
        // Each point stores the distance to the next one. The last point has no next point and
        // keeps its default.
        for (int k = 0; k + 1 < points.Count; k++)
            points[k].distanceToNextPoint = Vector3.Distance(points[k].point, points[k + 1].point);
        return points.ToArray();
    }

    /// <summary>
    /// Builds a sidewalk lane of 9 evenly spaced points from one end to the other. The lane links
    /// in CityLife refer to these indices, 0 to 8.
    /// </summary>
    static LaneController WalkLane(int id, Vector3 from, Vector3 to)
    {
        var lane = new LaneController { ID = id, CountPoints = 9, points = new Vector3[9] };
        // t = k/8 runs 0, 0.125, ..., 1, so a 40 m lane gets a point every 5 m, with both ends
        // included.
        for (int k = 0; k < 9; k++)
            lane.points[k] = Vector3.Lerp(from, to, k / 8f);
        return lane;
    }

    // A traffic car as the car prefabs hold it (blank model).
    static GameObject TrafficCar(string name, Transform parent, Vector3 pos, float yaw, bool police)
    {
        var car = new GameObject(name);
        car.tag = "TrafficCar";
        car.transform.SetParent(parent, false);
        car.transform.position = pos;
        // The rotation is yaw only, so the car stays level.
        car.transform.rotation = Quaternion.Euler(0f, yaw, 0f);
        car.AddComponent<Rigidbody>().mass = 1200f;
        var box = car.AddComponent<BoxCollider>();
        // The box is 2 x 1.5 x 4 m and raised by half its height, so its bottom rests at the car's
        // origin.
        box.size = new Vector3(2f, 1.5f, 4f);
        box.center = new Vector3(0f, 0.75f, 0f);
        car.AddComponent<AboutCar>();
        var details = car.AddComponent<CarDetails>();
        details.ID = police ? 18 : 2; // car_info: Police2, Green Sun (paint and wreck)
        // The body returned by VehicleBody supplies both the MeshRenderer for CarDetails and the
        // MeshFilter for deformation.
        var body = VehicleBody(car);
        details.ModelRenderer = body.GetComponent<MeshRenderer>();
        details.Doors = new Transform[4];
        for (int i = 0; i < 4; i++)
            details.Doors[i] = LifeChild(car, "Door" + i, new Vector3(i % 2 == 0 ? -1.2f : 1.2f, 0f, i < 2 ? 0.5f : -0.5f)).transform;
        details.Police = police;
        // The Engine child, near the front of the car, is passed for the member of CarLifeControl
        // named VisualEngineEffect.
        SetVehicleField(car.AddComponent<CarLifeControl>(), "VisualEngineEffect", LifeChild(car, "Engine", new Vector3(0f, 0.8f, 1.8f)).transform);
        var controller = car.AddComponent<SimpleCarController>();
        controller.FrontLeft.WCTransform = LifeChild(car, "WheelFL", new Vector3(-0.9f, 0.4f, 1.4f)).transform;
        controller.deformableMeshFilters = new[] { body.GetComponent<MeshFilter>() };
        car.AddComponent<TSNavigation>();
        var ai = car.AddComponent<TSTrafficAI>();
        // The sensor is a 0.5 m box on its own child at the car's origin, separate from the body
        // collider.
        ai.playerSensor = LifeChild(car, "PlayerSensor", Vector3.zero).AddComponent<BoxCollider>();
        ai.playerSensor.size = Vector3.one * 0.5f;
        return car;
    }

    /// <summary>
    /// Creates a named child at a local offset. SetParent with false keeps the new object's local
    /// values, so the offset is relative to the parent.
    /// </summary>
    static GameObject LifeChild(GameObject parent, string name, Vector3 localPos)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent.transform, false);
        go.transform.localPosition = localPos;
        return go;
    }

    // A walking actor: body, physics, animator, AI navigation, health, fists; he drops money when killed.
    static GameObject LifeActor(string name, Vector3 pos, string tag)
    {
        var go = new GameObject(name);
        go.tag = tag;
        go.transform.position = pos;
        go.AddComponent<Rigidbody>();
        // The capsule is 1.8 m tall with a radius of 0.3 and is centred at 0.9 m, so its base sits
        // on the actor's origin.
        var capsule = go.AddComponent<CapsuleCollider>();
        capsule.center = new Vector3(0f, 0.9f, 0f);
        capsule.height = 1.8f;
        capsule.radius = 0.3f;
        go.AddComponent<Animator>();
        var about = go.AddComponent<CharAbout>();
        go.AddComponent<ThirdPersonCharacter>();
        // Every walking actor starts with 100 health.
        go.AddComponent<HealthController>().Health = 100;
        go.AddComponent<Damager>();
        go.AddComponent<Character>();
        go.AddComponent<DollarsOwn>();
        // The AI control gets the NavMeshAgent and the CharAbout added to this same object.
        var ai = go.AddComponent<ImprovedAICharacterControl>();
        ai.Agent = go.AddComponent<NavMeshAgent>();
        ai.Character = about;
        LifeChild(go, "Blood", Vector3.zero).AddComponent<ParticleSystem>();
        LifeChild(go, "Body", Vector3.zero).AddComponent<SkinnedMeshRenderer>();
        // The two fists mirror each other across x, at +0.15 and -0.15.
        WeaponFist("FistR", go, 0.15f, 0.8f);
        WeaponFist("FistL", go, -0.15f, 0.4f);
        return go;
    }

    // Cop and bandit prefabs: an actor with a pistol in hand.
    static GameObject NpcPrefab(string name, string tag, System.Type npc)
    {
        // The actor is built at the origin. Callers that need another place move it afterwards, as
        // the bandit factory does.
        var go = LifeActor(name, Vector3.zero, tag);
        var gun = LifeChild(go, "Pistol", new Vector3(0.3f, 1.2f, 0.3f)).AddComponent<PropertiesWeapon>();
        gun.Type = WeaponsKinds.DefaultPistol;
        gun.ViewEffect = LifeChild(gun.gameObject, "Flash", Vector3.zero);
        gun.Data = go.AddComponent<WeaponsData>();
        gun.Data.AS = go.AddComponent<AudioSource>();
        // npc must be a WalkerController type, or this cast throws.
        var walker = (WalkerController)go.AddComponent(npc);
        go.GetComponent<ImprovedAICharacterControl>().TypeMove = MovementType.Walk;
        // Only CopNPC and BanditNPC are handled. Any other WalkerController type fails the
        // BanditNPC cast in the else branch.
        if (walker is CopNPC cop)
            cop.Gun = gun;
        else
            ((BanditNPC)walker).Gun = gun;
        return go;
    }
}

public partial class CityScene
{
    /// <summary>
    /// CityLife fills these fields, so other scene code can reach the city's controllers through
    /// the CityScene.
    /// </summary>
    public TSTrafficSpawner Traffic;
    public PoliceController Police;
    public CopStarsPan Stars;
    public BanditController Gangs;
}
