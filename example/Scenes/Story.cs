// Part G (story): the story controller with its mission-result panels, the phone, the dialogue viewer,
// the timers, the one-mission-at-a-time controller, and the story missions' prefabs as Resources holds
// them (Missions/MissionPrefabs/...). As a scene file would hold them: src/ classes, references, blank art.
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    public const string GMissions = "Missions/MissionPrefabs/";

    static partial void CityStory(CityScene city)
    {
        // The dialogue clips (Missions/MissionSounds/...) are blank placeholders.
        EngineHost.RegisterArt("Missions/MissionSounds", typeof(AudioClip));
        EngineHost.RegisterPrefab(GMissions + "Mission2/Mission2Main", GMission2);
        EngineHost.RegisterPrefab(GMissions + "Tutorial/MissionTutorialMain", () => new GameObject("MissionTutorialMain", typeof(QuestTutorMainN)));
        EngineHost.RegisterPrefab(GMissions + "Tutorial/MissionTutorialPart1", GMission1Part1);
        EngineHost.RegisterPrefab(GMissions + "Tutorial/MissionTutorialPart2", GMission1Part2);
        EngineHost.RegisterPrefab(GMissions + "Tutorial/MissionTutorialPart3", GMission1Part3);

        new GameObject("Timers").AddComponent<TimCtrlN>();
        if (Object.FindObjectOfType<WMetaCtrlN>() == null) // the city's spawn settings (mission 1 turns spawning back on)
            new GameObject("WorldMeta").AddComponent<WMetaCtrlN>();
        new GameObject("Conditions").AddComponent<CondContrlScr>();
        city.MainQuest = new GameObject("MainQuest").AddComponent<CtrlMainQuest>();
        GameObject canvas = city.Canvas;

        var viewer = GUi("DialogViewer", canvas).AddComponent<DialogViewer>();
        viewer.Panel = GUi("Panel", viewer.gameObject);
        viewer.DialogText = GUiText("Subtitles", viewer.Panel);

        new GameObject("CellarPhone").AddComponent<CellarPhCtrlN>();
        var phoneGo = GUi("CellarPhoneUI", canvas);
        phoneGo.AddComponent<AudioSource>();
        var phone = phoneGo.AddComponent<CellarPhoneUI>();
        phone.MobilePhonePanel = GUiImage("MobilePhonePanel", phoneGo);
        phone.CallerNameText = GUiText("CallerName", phone.MobilePhonePanel);
        phone.Buttons = GUi("Buttons", phone.MobilePhonePanel).AddComponent<UIPointerDownUpElements>();
        phone.Buttons.Elements = new[] { GUiImage("Answer", phone.Buttons.gameObject).GetComponent<Image>(), GUiImage("Reject", phone.Buttons.gameObject).GetComponent<Image>() };

        var ui = GUi("MissionUI", canvas).AddComponent<CtrlQuestUIn>();
        ui.Completed = GUi("Completed", ui.gameObject).AddComponent<UIMissionCompletedInfo>();
        ui.Completed.RewardCoinsText = GUiText("Coins", ui.Completed.gameObject);
        ui.Completed.RewardAmmoText = GUiText("Ammo", ui.Completed.gameObject);
        ui.Completed.RewardCoinsImage = GUiImage("CoinsIcon", ui.Completed.gameObject).GetComponent<Image>();
        ui.Completed.RewardAmmoImage = GUiImage("AmmoIcon", ui.Completed.gameObject).GetComponent<Image>();
        ui.Failed = GUi("Failed", ui.gameObject).AddComponent<UIMissionFailedInfo>();
        ui.Failed.FailedText = GUiText("Text", ui.Failed.gameObject);
        ui.Canceled = GUi("Canceled", ui.gameObject).AddComponent<UIMissionCanceledInfo>();

        var story = new GameObject("QuestKosiliCtrl").AddComponent<QuestKosiliCtrl>();
        story.MissionUI = ui;
        story.Mission1 = GMissions + "Tutorial/MissionTutorialMain";
        story.Mission2 = GMissions + "Mission2/Mission2Main";
        city.Story = story;
    }

    // Mission 2: the start zone, part 1 (Zed, the car zone, the cutscene zone), parts 2 and 3.
    static GameObject GMission2()
    {
        var root = new GameObject("Mission2Main");
        var main = root.AddComponent<Quest2MainLineN>();
        main.TZBeginMission = GZone("TZBeginMission", root, new Vector3(30f, 0f, 0f));
        var part1 = GChild("Mission2Part1", root).AddComponent<Quest2part1>();
        part1.TZCar = GZone("TZCar", part1.gameObject, new Vector3(80f, 0f, 0f));
        part1.TZCutscene = GZone("TZCutscene", part1.gameObject, new Vector3(90f, 0f, 0f));
        part1.Z = GActor("Z", part1.gameObject, new Vector3(35f, 0f, 5f));
        main.Part1 = part1;
        main.Part2 = GChild("Mission2Part2", root).AddComponent<Quest2part2>();
        main.Part3 = GChild("Mission2Part3", root).AddComponent<Quest2part3>();
        return root;
    }

    // Mission 1, part 1: the mission car to get into.
    static GameObject GMission1Part1()
    {
        var root = new GameObject("MissionTutorialPart1");
        var part = root.AddComponent<QuestTutorP1>();
        GameObject car = DCar(0, "MissionCar", new Vector3(-20f, 0f, 0f));
        car.transform.SetParent(root.transform, true);
        car.GetComponent<TScarsAITraff>().enabled = false;
        car.GetComponent<TsNavN>().enabled = false;
        part.PlayerCar = car.GetComponent<AboutCar>();
        return root;
    }

    // Mission 1, part 2: Zed walks off, the drive to the port checkpoint; the port crane and its container.
    static GameObject GMission1Part2()
    {
        var root = new GameObject("MissionTutorialPart2");
        var part = root.AddComponent<QuestTutorP2>();
        part.Z = GActor("Z", root, new Vector3(-16f, 0f, 4f));
        part.PosZ = GAt("PosZ", root, new Vector3(-16f, 0f, 12f));
        part.CarStartPos = GAt("CarStartPos", root, new Vector3(-20f, 0f, 0f));
        part.PlayerStartPos = GAt("PlayerStartPos", root, new Vector3(-17f, 0f, 0f));
        part.Checkpoint = GZone("Checkpoint", root, new Vector3(100f, 0f, 90f));
        part.Checkpoint.gameObject.SetActive(false);

        // Crane: root -> shoulder (turns) -> elbow -> ankle (arm's end) -> rope, magnet (moves down/up).
        var crane = GAt("PortCrane", root, new Vector3(100f, 0f, 100f)).gameObject;
        crane.AddComponent<Rigidbody>().isKinematic = true;
        Transform shoulder = GAt("Shoulder", crane, new Vector3(100f, 20f, 100f));
        Transform elbow = GAt("Elbow", shoulder.gameObject, new Vector3(100f, 20f, 100f));
        Transform ankle = GAt("Ankle", elbow.gameObject, new Vector3(100f, 20f, 115f));
        Transform magnet = GAt("Magnet", ankle.gameObject, new Vector3(100f, 20f, 115f));
        var magnetBox = magnet.gameObject.AddComponent<BoxCollider>();
        magnetBox.isTrigger = true;
        magnetBox.size = new Vector3(2f, 1f, 2f);
        var pick = crane.AddComponent<PickingCrane>();
        pick.downPos = -18f;
        pick.upPos = 0f;
        GSet(pick, "vertSpeed", 6f);
        GSet(pick, "shoulder", shoulder);
        GSet(pick, "elbow", elbow);
        GSet(pick, "ankle", ankle);
        GSet(pick, "rope", GAt("Rope", ankle.gameObject, new Vector3(100f, 20f, 115f)));
        GSet(pick, "magnet", magnet);
        GSet(pick, "mCol", magnetBox);
        GSet(pick, "mMesh", new Mesh());
        crane.SetActive(false);
        part.Crane = crane;

        var container = GAt("Container", root, new Vector3(100f, 1.5f, 115f)).gameObject;
        container.tag = "Box";
        container.AddComponent<Rigidbody>().isKinematic = true;
        container.AddComponent<BoxCollider>().size = new Vector3(2.5f, 3f, 6f);
        part.Container = container;
        part.ContainerDoors = new[] { GAt("DoorL", root, new Vector3(99f, 1.5f, 112f)), GAt("DoorR", root, new Vector3(101f, 1.5f, 112f)) };
        return root;
    }

    // Mission 1, part 3: the crane's camera and where it and the player stand.
    static GameObject GMission1Part3()
    {
        var root = new GameObject("MissionTutorialPart3");
        var part = root.AddComponent<QuestTutorP3>();
        var cam = GAt("CraneCam", root, Vector3.zero).gameObject;
        cam.AddComponent<Camera>();
        cam.SetActive(false);
        part.CraneCam = cam.transform;
        part.CameraPosCrane = GAt("CameraPosCrane", root, new Vector3(80f, 25f, 100f));
        part.PlayerPosCrane = GAt("PlayerPosCrane", root, new Vector3(98f, 0f, 98f));
        return root;
    }

    // A mission actor (Zed, Tommy): a character as the player is, driven by its AI.
    static CharAbout GActor(string name, GameObject parent, Vector3 position)
    {
        var go = GChild(name, parent);
        go.transform.position = position;
        var about = go.AddComponent<CharAbout>();
        go.AddComponent<Rigidbody>();
        var capsule = go.AddComponent<CapsuleCollider>();
        capsule.center = new Vector3(0f, 0.9f, 0f);
        capsule.height = 1.8f;
        capsule.radius = 0.3f;
        go.AddComponent<Animator>();
        go.AddComponent<ThirdPersonCharacter>();
        go.AddComponent<HealScr>();
        go.AddComponent<Character>();
        go.AddComponent<CharCarControl>();
        go.AddComponent<CharIKControl>();
        var ai = go.AddComponent<ImprovedAICharacterControl>();
        ai.Agent = go.AddComponent<NavMeshAgent>();
        ai.Character = about;
        ai.TypeMove = MovementType.Run;
        return about;
    }

    // A mission zone: a trigger box the player (or the car he drives) enters.
    static TriggerZone GZone(string name, GameObject parent, Vector3 position)
    {
        var go = GChild(name, parent);
        go.transform.position = position;
        var box = go.AddComponent<BoxCollider>();
        box.isTrigger = true;
        box.size = new Vector3(6f, 4f, 6f);
        return go.AddComponent<TriggerZone>();
    }

    static Transform GAt(string name, GameObject parent, Vector3 position)
    {
        var go = GChild(name, parent);
        go.transform.position = position;
        return go.transform;
    }

    static void GSet(object target, string field, object value)
    {
        target.GetType().GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(target, value);
    }

    static GameObject GChild(string name, GameObject parent)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent.transform, false);
        return go;
    }

    static GameObject GUi(string name, GameObject parent)
    {
        var go = new GameObject(name, typeof(RectTransform));
        go.transform.SetParent(parent.transform, false);
        return go;
    }

    static GameObject GUiImage(string name, GameObject parent)
    {
        var go = GUi(name, parent);
        go.AddComponent<Image>().sprite = new Sprite();
        return go;
    }

    static Text GUiText(string name, GameObject parent)
    {
        return GUi(name, parent).AddComponent<Text>();
    }
}

public partial class CityScene
{
    public QuestKosiliCtrl Story;
    public CtrlMainQuest MainQuest;
}
