// Story: the story controller with its mission-result panels, the phone, the dialogue viewer,
// the timers, the one-mission-at-a-time controller, and the story missions' prefabs as Resources holds
// them (Missions/MissionPrefabs/...). As a scene file would hold them: src/ classes, references, blank art.
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>
    /// Prefix for the story prefab paths; the registrations and the StoryQuestController paths
    /// below build on it.
    /// </summary>
    public const string MissionPrefabs = "Missions/MissionPrefabs/";

    /// <summary>
    /// Builds the story objects. It needs city.Canvas, and its helpers also read city.Player and
    /// city.CameraRig, which are used without null checks.
    /// </summary>
    static partial void CityStory(CityScene city)
    {
        // The dialogue clips (Missions/MissionSounds/...) are blank placeholders.
        EngineHost.RegisterArt("Missions/MissionSounds", typeof(AudioClip));
        // The two paths handed to the story controller further down must match these registered
        // paths exactly, including the prefix.
        EngineHost.RegisterPrefab(MissionPrefabs + "Mission2/Mission2Main", StoryMission2);
        // The tutorial's main prefab is just one object with QuestTutorMain; parts 1 to 3 are
        // built by their own factories.
        EngineHost.RegisterPrefab(MissionPrefabs + "Tutorial/MissionTutorialMain", () => new GameObject("MissionTutorialMain", typeof(QuestTutorMain)));
        EngineHost.RegisterPrefab(MissionPrefabs + "Tutorial/MissionTutorialPart1", StoryMission1Part1);
        EngineHost.RegisterPrefab(MissionPrefabs + "Tutorial/MissionTutorialPart2", StoryMission1Part2);
        EngineHost.RegisterPrefab(MissionPrefabs + "Tutorial/MissionTutorialPart3", StoryMission1Part3);

        new GameObject("Timers").AddComponent<TimerController>();
        new GameObject("Conditions").AddComponent<ConditionsController>();
        city.MainQuest = new GameObject("MainQuest").AddComponent<CtrlMainQuest>();
        GameObject canvas = city.Canvas;

        var viewer = StoryUi("DialogViewer", canvas).AddComponent<DialogViewer>();
        viewer.Panel = StoryUi("Panel", viewer.gameObject);
        // The subtitles text is a child of Panel.
        viewer.DialogText = StoryUiText("Subtitles", viewer.Panel);

        new GameObject("CellarPhone").AddComponent<CellarPhoneController>();
        var phoneGo = StoryUi("CellarPhoneUI", canvas);
        var ring = phoneGo.AddComponent<AudioSource>();
        // Resources.Load returns null when nothing is found at that path, which leaves the ring
        // with no clip.
        ring.clip = Resources.Load<AudioClip>("Sounds/PhoneRing");
        // With playOnAwake off, the ring only sounds when something plays it.
        ring.playOnAwake = false;
        var phone = phoneGo.AddComponent<CellarPhoneUI>();
        phone.MobilePhonePanel = StoryUiImage("MobilePhonePanel", phoneGo);
        phone.CallerNameText = StoryUiText("CallerName", phone.MobilePhonePanel);
        phone.Buttons = StoryUi("Buttons", phone.MobilePhonePanel).AddComponent<UIPointerDownUpElements>();
        // Elements order is Answer first, then Reject.
        phone.Buttons.Elements = new[] { StoryUiImage("Answer", phone.Buttons.gameObject).GetComponent<Image>(), StoryUiImage("Reject", phone.Buttons.gameObject).GetComponent<Image>() };

        // One QuestResultUI with three children: completed, failed and canceled.
        var ui = StoryUi("MissionUI", canvas).AddComponent<QuestResultUI>();
        ui.Completed = StoryUi("Completed", ui.gameObject).AddComponent<UIMissionCompletedInfo>();
        ui.Completed.RewardCoinsText = StoryUiText("Coins", ui.Completed.gameObject);
        ui.Completed.RewardAmmoText = StoryUiText("Ammo", ui.Completed.gameObject);
        ui.Completed.RewardCoinsImage = StoryUiImage("CoinsIcon", ui.Completed.gameObject).GetComponent<Image>();
        ui.Completed.RewardAmmoImage = StoryUiImage("AmmoIcon", ui.Completed.gameObject).GetComponent<Image>();
        ui.Failed = StoryUi("Failed", ui.gameObject).AddComponent<UIMissionFailedInfo>();
        ui.Failed.FailedText = StoryUiText("Text", ui.Failed.gameObject);
        ui.Canceled = StoryUi("Canceled", ui.gameObject).AddComponent<UIMissionCanceledInfo>();

        var story = new GameObject("StoryQuestController").AddComponent<StoryQuestController>();
        story.MissionUI = ui;
        // Mission1 names the tutorial's main prefab, not one of its parts.
        story.Mission1 = MissionPrefabs + "Tutorial/MissionTutorialMain";
        story.Mission2 = MissionPrefabs + "Mission2/Mission2Main";
        city.Story = story;
        // Both steps run after the story controller is set on city.Story.
        StoryFlyingCam(city);
        StoryHallway(city);
    }

    // The cutscene camera: it flies the player's camera rig (rig -> pivot -> camera) while a cutscene
    // or the hallway fight has it, off otherwise.
    static void StoryFlyingCam(CityScene city)
    {
        // FlyingCamImproved goes on the player's camera rig and starts disabled.
        city.CameraRig.gameObject.AddComponent<FlyingCamImproved>().enabled = false;
    }

    static CamMovement[] StoryCamMoves(GameObject parent, int count, Vector3 from)
    {
        // Points are 2 units apart along x from `from`. With count 3 and from (105, 3, -5), they
        // fall at x = 105, 107 and 109.
        var moves = new CamMovement[count];
        for (int i = 0; i < count; i++)
            moves[i] = new CamMovement { EndPoint = StoryAt("CamPoint" + i, parent, from + new Vector3(2f * i, 0f, 0f)) };
        return moves;
    }

    // A runner's steps; warp: the first puts him in place at once.
    static CutsceneCharMovememnts StorySteps(GameObject parent, bool warp, params Vector3[] points)
    {
        // Only step 0 can warp, and only when warp is true; every later step has warp false.
        var steps = new CutsceneCharMovememnts.Step[points.Length];
        for (int i = 0; i < points.Length; i++)
            steps[i] = new CutsceneCharMovememnts.Step { point = StoryAt("Step" + i, parent, points[i]), warp = warp && i == 0 };
        return new CutsceneCharMovememnts { steps = steps };
    }

    // Mission 2's hallway: cover points joined left/right with camera points, two lines of enemies.
    static void StoryHallway(CityScene city)
    {
        // StoryUi needs a non-null parent, so each marker is made under a new Markers object and
        // then detached to the scene root with SetParent(null, false).
        EngineHost.RegisterPrefab("Prefab/TargetMarkerNew", () =>
        {
            var marker = StoryUi("TargetMarkerNew", new GameObject("Markers"));
            marker.transform.SetParent(null, false);
            var targ = marker.AddComponent<HallwayTargetMarker>();
            // Four corner images, each one stored by its RectTransform.
            targ.ImageMarkers = new RectTransform[4];
            for (int i = 0; i < 4; i++)
                targ.ImageMarkers[i] = StoryUiImage("Corner" + i, marker).GetComponent<RectTransform>();
            return marker;
        });
        // The controller is added to the player here and then looked up again to set
        // sys.playerHallwayControl.
        city.Player.AddComponent<HallwayMainCharController>();
        var root = new GameObject("Hallway");
        var sys = root.AddComponent<HallwayCoverSystem>();
        sys.playerHallwayControl = city.Player.GetComponent<HallwayMainCharController>();
        sys.DefaultController = new RuntimeAnimatorController();
        sys.HallwayController = new RuntimeAnimatorController();
        var quest = StoryChild("HallwayQuest", root).AddComponent<HallwayMission>();
        // a stands at (300, 0, 300), b is 4 units along +x at 304, and c is at (302, 0, 292), 8
        // units nearer the enemies along -z.
        CoverPoint a = StoryCoverPoint(root, new Vector3(300f, 0f, 300f), CoverType.TALL_R), b = StoryCoverPoint(root, new Vector3(304f, 0f, 300f), CoverType.TALL_L), c = StoryCoverPoint(root, new Vector3(302f, 0f, 292f), CoverType.LOW);
        // a and b link both ways, but b to c is set one way only; c.LeftNode is left unset.
        a.RightNode = b;
        b.LeftNode = a;
        b.RightNode = c;
        c.IsFree = false; // an enemy's point, free when he dies
        quest.StartPoint = a;
        // The first line holds a and b, with enemies on c and on a new TALL_L point at (298, 0,
        // 290). The second line holds c, the first line's enemy cover, with one enemy at (302, 0,
        // 280).
        quest.Lines = new[]
        {
            new NewCoverLine { LinePoints = new[] { a, b }, EnemiesInLine = new[] { StoryHallwayEnemy(root, city, c), StoryHallwayEnemy(root, city, StoryCoverPoint(root, new Vector3(298f, 0f, 290f), CoverType.TALL_L)) } },
            new NewCoverLine { LinePoints = new[] { c }, EnemiesInLine = new[] { StoryHallwayEnemy(root, city, StoryCoverPoint(root, new Vector3(302f, 0f, 280f), CoverType.TALL_R)) } },
        };
        sys.CurrentMission = quest;
    }

    static CoverPoint StoryCoverPoint(GameObject parent, Vector3 position, CoverType type)
    {
        // The camera point sits 2 units up and 4 units along +z from the cover. For a at (300, 0,
        // 300) that gives (300, 2, 304).
        var point = StoryAt("CoverPoint", parent, position).gameObject.AddComponent<CoverPoint>();
        point.type = type;
        point.CameraPointTransform = StoryAt("CameraPoint", point.gameObject, position + new Vector3(0f, 2f, 4f));
        // A 180° turn about y points the camera toward -z, the direction the enemy points lie from
        // the player's covers.
        point.CameraPointTransform.rotation = Quaternion.Euler(0f, 180f, 0f); // down the hallway (the rig's pivot tilts it 15°)
        return point;
    }

    static HallwayEnemy StoryHallwayEnemy(GameObject parent, CityScene city, CoverPoint cover)
    {
        // The enemy is placed at its cover's world position and tagged "AI".
        var go = StoryChild("HallwayEnemy", parent);
        go.transform.position = cover.transform.position;
        go.tag = "AI";
        StoryChild("Body", go).AddComponent<SkinnedMeshRenderer>();
        var capsule = go.AddComponent<CapsuleCollider>();
        // The capsule is 1.8 tall with its centre at 0.9, so it spans from the feet at y 0 up to
        // 1.8.
        capsule.center = new Vector3(0f, 0.9f, 0f);
        capsule.height = 1.8f;
        capsule.radius = 0.3f;
        go.AddComponent<HealthController>().Health = 100;
        go.AddComponent<Animator>();
        go.AddComponent<EnemyHallwayAnimator>();
        // The gun sits 0.4 along x and 1.5 up from the cover, and its own transform is the shoot
        // point.
        var gun = StoryAt("Gun", go, cover.transform.position + new Vector3(0.4f, 1.5f, 0f)).gameObject.AddComponent<HallwayGunFire>();
        gun.shootPoint = gun.transform;
        var enemy = go.AddComponent<HallwayEnemy>();
        enemy.weapon = gun;
        enemy.coverPoint = cover;
        // The aim target is 1.2 above the cover, as a child of the enemy.
        enemy.targetPos = StoryAt("TargetPos", go, cover.transform.position + new Vector3(0f, 1.2f, 0f)).gameObject;
        // Every enemy gets the city canvas as its targeter panel.
        enemy.targeterPanel = city.Canvas;
        return enemy;
    }

    // Mission 2: the start zone, part 1 (Zed, the car zone, the cutscene zone), parts 2 and 3.
    static GameObject StoryMission2()
    {
        // Runs each time the Mission2Main prefab is requested, building a fresh copy every time.
        var root = new GameObject("Mission2Main");
        var main = root.AddComponent<Quest2MainLine>();
        // The start zone at x = 30 lies on the same east-running line as the part zones at 80 and
        // 90.
        main.TZBeginMission = StoryZone("TZBeginMission", root, new Vector3(30f, 0f, 0f));
        var part1 = StoryChild("Mission2Part1", root).AddComponent<Quest2part1>();
        part1.TZCar = StoryZone("TZCar", part1.gameObject, new Vector3(80f, 0f, 0f));
        part1.TZCutscene = StoryZone("TZCutscene", part1.gameObject, new Vector3(90f, 0f, 0f));
        part1.Z = StoryActor("Z", part1.gameObject, new Vector3(35f, 0f, 5f));
        var data = part1.Z.gameObject.AddComponent<WeaponsData>(); // the pistol he aims at Tommy at the end
        data.AS = part1.Z.gameObject.AddComponent<AudioSource>();
        part1.Z.gameObject.AddComponent<WeaponController>().data = data;
        data.CurrentWeapons.Add(WeaponGun("Glock", WeaponsKinds.DefaultPistol, data));
        main.Part1 = part1;
        // Parts 2 and 3 hang under the same root as part 1.
        main.Part2 = StoryMission2Part2(root);
        main.Part3 = StoryMission2Part3(root);
        return root;
    }

    // Part 2: Tommy and his car; the cutscene past the meeting zone: his car drives in, he walks up,
    // the player walks to meet him; the dialogue; he walks off.
    static Quest2part2 StoryMission2Part2(GameObject root)
    {
        var part = StoryChild("Mission2Part2", root).AddComponent<Quest2part2>();
        // Tommy starts inactive, with a Head point 1.7 above his feet.
        part.Tommy = StoryActor("Tommy", part.gameObject, new Vector3(110f, 0f, 0f));
        StoryAt("Head", part.Tommy.gameObject, new Vector3(110f, 1.7f, 0f));
        part.Tommy.gameObject.SetActive(false);
        var car = VehicleCar(0, "TommyCar", new Vector3(120f, 0f, 10f));
        // worldPositionStays true keeps the car at its spawn point (120, 0, 10) while moving it
        // under this part.
        car.transform.SetParent(part.transform, true);
        car.GetComponent<TSTrafficAI>().enabled = false;
        car.GetComponent<TSNavigation>().enabled = false;
        // The part keeps the car's AboutCar, not the GameObject.
        part.CarTommy = car.GetComponent<AboutCar>();

        var m2 = StoryChild("CutSceneM2_2", part.gameObject).AddComponent<CutSceneM2_2>();
        // The prop car starts at CarFrom (140, 0, 5) and has CarTo 25 units west at x = 115.
        m2.tommyCar = StoryAt("TommyCarProp", m2.gameObject, new Vector3(140f, 0f, 5f));
        StoryChild("Body", m2.tommyCar.gameObject).AddComponent<MeshRenderer>();
        m2.tommyCarFrom = StoryAt("CarFrom", m2.gameObject, new Vector3(140f, 0f, 5f));
        m2.tommyCarTo = StoryAt("CarTo", m2.gameObject, new Vector3(115f, 0f, 5f));
        m2.camMoves = StoryCamMoves(m2.gameObject, 3, new Vector3(105f, 3f, -5f));
        // Two runners: the first walks three steps ending at (120, 0, 5), the second has a single
        // step at (100, 0, 0).
        m2.movements = new[] { StorySteps(m2.gameObject, false, new Vector3(108f, 0f, 3f), new Vector3(104f, 0f, 1f), new Vector3(120f, 0f, 5f)), StorySteps(m2.gameObject, false, new Vector3(100f, 0f, 0f)) };
        m2.stepLength = new[] { 1, 1, 1, 1, 1 };
        // The cutscene object starts inactive.
        m2.gameObject.SetActive(false);
        part.CutScene = m2;
        return part;
    }

    // Part 3 (after the city's hallway fight): Zed and the player hold Tommy at gunpoint; shots; Tommy
    // falls; they walk off.
    static Quest2part3 StoryMission2Part3(GameObject root)
    {
        var part = StoryChild("Mission2Part3", root).AddComponent<Quest2part3>();
        var m3 = StoryChild("CutSceneM2_3", part.gameObject).AddComponent<CutSceneM2_3>();
        // The shadows and the blood both start inactive; their references go into non-public
        // fields through SetStoryField.
        var shadows = StoryAt("Shadows", m3.gameObject, new Vector3(100f, 0f, 0f));
        shadows.gameObject.SetActive(false);
        var blood = StoryChild("BloodTommy", m3.gameObject);
        blood.SetActive(false);
        SetStoryField(m3, "csAnim", new RuntimeAnimatorController());
        SetStoryField(m3, "shadows", shadows);
        SetStoryField(m3, "shJ", StoryAt("ShadowJake", shadows.gameObject, new Vector3(100f, 0f, 0f)));
        SetStoryField(m3, "BloodTommy", blood);
        m3.camMoves = StoryCamMoves(m3.gameObject, 2, new Vector3(95f, 3f, -5f));
        // The first runner steps once to (110, 0, 0). The other two warp to their first step, then
        // walk to x = 90 on parallel lines at z = 2 and z = -2.
        m3.movements = new[] { StorySteps(m3.gameObject, false, new Vector3(110f, 0f, 0f)), StorySteps(m3.gameObject, true, new Vector3(106f, 0f, 2f), new Vector3(90f, 0f, 2f)), StorySteps(m3.gameObject, true, new Vector3(106f, 0f, -2f), new Vector3(90f, 0f, -2f)) };
        m3.stepLength = new[] { 1, 1, 1, 1, 1, 1, 2 };
        m3.gameObject.SetActive(false);
        part.CutScene = m3;
        return part;
    }

    // Mission 1, part 1: the mission car to get into.
    static GameObject StoryMission1Part1()
    {
        var root = new GameObject("MissionTutorialPart1");
        var part = root.AddComponent<QuestTutorP1>();
        // The mission car spawns at (-20, 0, 0), the same point part 2 uses as CarStartPos.
        GameObject car = VehicleCar(0, "MissionCar", new Vector3(-20f, 0f, 0f));
        // worldPositionStays true keeps the car's spawn point while moving it under the part root.
        car.transform.SetParent(root.transform, true);
        car.GetComponent<TSTrafficAI>().enabled = false;
        car.GetComponent<TSNavigation>().enabled = false;
        part.PlayerCar = car.GetComponent<AboutCar>();
        return root;
    }

    // Mission 1, part 2: Zed walks off, the drive to the port checkpoint; the port crane and its container.
    static GameObject StoryMission1Part2()
    {
        var root = new GameObject("MissionTutorialPart2");
        var part = root.AddComponent<QuestTutorP2>();
        part.Z = StoryActor("Z", root, new Vector3(-16f, 0f, 4f));
        // PosZ is 8 units along z from where Z starts.
        part.PosZ = StoryAt("PosZ", root, new Vector3(-16f, 0f, 12f));
        part.CarStartPos = StoryAt("CarStartPos", root, new Vector3(-20f, 0f, 0f));
        part.PlayerStartPos = StoryAt("PlayerStartPos", root, new Vector3(-17f, 0f, 0f));
        part.Checkpoint = StoryZone("Checkpoint", root, new Vector3(100f, 0f, 90f));
        // The port checkpoint starts inactive, 10 units along z short of the crane.
        part.Checkpoint.gameObject.SetActive(false);

        // Crane: root -> shoulder (turns) -> elbow -> ankle (arm's end) -> rope, magnet (moves down/up).
        var crane = StoryAt("PortCrane", root, new Vector3(100f, 0f, 100f)).gameObject;
        // A kinematic Rigidbody lets the crane carry colliders without being moved by physics.
        crane.AddComponent<Rigidbody>().isKinematic = true;
        Transform shoulder = StoryAt("Shoulder", crane, new Vector3(100f, 20f, 100f));
        Transform elbow = StoryAt("Elbow", shoulder.gameObject, new Vector3(100f, 20f, 100f));
        // The shoulder and elbow share one point 20 units up; the ankle is 15 units along +z from
        // them, and the rope and magnet start there.
        Transform ankle = StoryAt("Ankle", elbow.gameObject, new Vector3(100f, 20f, 115f));
        Transform magnet = StoryAt("Magnet", ankle.gameObject, new Vector3(100f, 20f, 115f));
        var magnetBox = magnet.gameObject.AddComponent<BoxCollider>();
        magnetBox.isTrigger = true;
        magnetBox.size = new Vector3(2f, 1f, 2f);
        var pick = crane.AddComponent<PickingCrane>();
        // downPos is -18 and upPos is 0, with vertSpeed 6 set through reflection.
        pick.downPos = -18f;
        pick.upPos = 0f;
        SetStoryField(pick, "vertSpeed", 6f);
        SetStoryField(pick, "shoulder", shoulder);
        SetStoryField(pick, "elbow", elbow);
        SetStoryField(pick, "ankle", ankle);
        SetStoryField(pick, "rope", StoryAt("Rope", ankle.gameObject, new Vector3(100f, 20f, 115f)));
        SetStoryField(pick, "magnet", magnet);
        SetStoryField(pick, "mCol", magnetBox);
        SetStoryField(pick, "mMesh", new Mesh());
        // The crane starts inactive.
        crane.SetActive(false);
        part.Crane = crane;

        // The container centre is at y 1.5 and its box is 3 tall, so it rests on y 0 directly
        // below the magnet's starting x and z.
        var container = StoryAt("Container", root, new Vector3(100f, 1.5f, 115f)).gameObject;
        container.tag = "Box";
        container.AddComponent<Rigidbody>().isKinematic = true;
        container.AddComponent<BoxCollider>().size = new Vector3(2.5f, 3f, 6f);
        part.Container = container;
        // The doors sit at z = 112, half of the container's 6-unit length in front of its centre
        // at 115, which is its front face.
        part.ContainerDoors = new[] { StoryAt("DoorL", root, new Vector3(99f, 1.5f, 112f)), StoryAt("DoorR", root, new Vector3(101f, 1.5f, 112f)) };
        return root;
    }

    // Mission 1, part 3: the crane's camera and where it and the player stand.
    static GameObject StoryMission1Part3()
    {
        var root = new GameObject("MissionTutorialPart3");
        var part = root.AddComponent<QuestTutorP3>();
        var cam = StoryAt("CraneCam", root, Vector3.zero).gameObject;
        cam.AddComponent<Camera>();
        // The crane camera starts inactive at the origin; CameraPosCrane holds where it is meant
        // to stand.
        cam.SetActive(false);
        part.CraneCam = cam.transform;
        part.CameraPosCrane = StoryAt("CameraPosCrane", root, new Vector3(80f, 25f, 100f));
        // The player's crane position is 2 units off the crane base on both x and z.
        part.PlayerPosCrane = StoryAt("PlayerPosCrane", root, new Vector3(98f, 0f, 98f));
        return root;
    }

    // A mission actor (Zed, Tommy): a character as the player is, driven by its AI.
    static CharAbout StoryActor(string name, GameObject parent, Vector3 position)
    {
        var go = StoryChild(name, parent);
        go.transform.position = position;
        var about = go.AddComponent<CharAbout>();
        go.AddComponent<Rigidbody>();
        var capsule = go.AddComponent<CapsuleCollider>();
        // The collider is the same size as the hallway enemy's: 1.8 tall, centre 0.9, radius 0.3.
        capsule.center = new Vector3(0f, 0.9f, 0f);
        capsule.height = 1.8f;
        capsule.radius = 0.3f;
        go.AddComponent<Animator>();
        go.AddComponent<ThirdPersonCharacter>();
        go.AddComponent<HealthController>().Health = 100;
        go.AddComponent<Character>();
        go.AddComponent<CharCarControl>();
        go.AddComponent<CharIKControl>();
        var ai = go.AddComponent<ImprovedAICharacterControl>();
        // The AI moves the actor through the NavMeshAgent added here, at run speed.
        ai.Agent = go.AddComponent<NavMeshAgent>();
        ai.Character = about;
        ai.TypeMove = MovementType.Run;
        return about;
    }

    // A mission zone: a trigger box the player (or the car he drives) enters.
    static TriggerZone StoryZone(string name, GameObject parent, Vector3 position)
    {
        var go = StoryChild(name, parent);
        go.transform.position = position;
        var box = go.AddComponent<BoxCollider>();
        box.isTrigger = true;
        // Story zones are 6 × 4 × 6 triggers; the returned TriggerZone is on the same object.
        box.size = new Vector3(6f, 4f, 6f);
        return go.AddComponent<TriggerZone>();
    }

    static Transform StoryAt(string name, GameObject parent, Vector3 position)
    {
        var go = StoryChild(name, parent);
        // Sets the world position after parenting, so the given position is where the point ends
        // up.
        go.transform.position = position;
        return go.transform;
    }

    static void SetStoryField(object target, string field, object value)
    {
        // Only non-public instance fields are searched. A public field, or a name that matches
        // nothing, makes GetField return null and this line throw.
        target.GetType().GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(target, value);
    }

    static GameObject StoryChild(string name, GameObject parent)
    {
        var go = new GameObject(name);
        // parent must not be null, because its transform is read here.
        go.transform.SetParent(parent.transform, false);
        return go;
    }

    static GameObject StoryUi(string name, GameObject parent)
    {
        // Works like StoryChild, but adds a RectTransform for UI objects.
        var go = new GameObject(name, typeof(RectTransform));
        go.transform.SetParent(parent.transform, false);
        return go;
    }

    static GameObject StoryUiImage(string name, GameObject parent)
    {
        var go = StoryUi(name, parent);
        go.AddComponent<Image>().sprite = new Sprite();
        return go;
    }

    static Text StoryUiText(string name, GameObject parent)
    {
        return StoryUi(name, parent).AddComponent<Text>();
    }
}

public partial class CityScene
{
    /// <summary>
    /// Set by CityStory to the StoryQuestController that holds the two mission prefab paths.
    /// </summary>
    public StoryQuestController Story;
    public CtrlMainQuest MainQuest;
}
