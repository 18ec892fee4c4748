// Tutorial: the tutorial level as a scene of its own (intro cutscene, look and walk lessons,
// checkpoints, cover lesson, companion Zed, end cutscene, skip/restart), and the building-panel
// tutorial at the home door of the city. As a scene file would hold them: src/ classes, their
// inspector references, blank art.
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>
    /// Scene index handed to RegisterScene together with the name "Tutorial" and the builder
    /// BuildTutorial.
    /// </summary>
    public const int Tutorial = 3;

    /// <summary>
    /// Registers the scene builder and factories under path keys; BuildTutorial later loads
    /// "Prefab/TutorialEffect" and "Sounds/ShootM4" by path. Each factory lambda builds a fresh
    /// object every time it runs, so factory results are never shared.
    /// </summary>
    public static void RegisterTutorial()
    {
        EngineHost.RegisterScene("Tutorial", Tutorial, BuildTutorial);
        EngineHost.RegisterArt("Missions/MissionSounds", typeof(AudioClip));
        EngineHost.RegisterPrefab("Prefab/WalkTut", () => TutorialUi("WalkTut", null));
        EngineHost.RegisterPrefab("Prefab/WalkTut2", () => TutorialUi("WalkTut2", null));
        // The targeter factory builds a parentless targeter with its four corner markers and
        // returns its GameObject rather than the controller.
        EngineHost.RegisterPrefab("Prefab/Targeter", () => TutorialTargeter(null).gameObject);
        EngineHost.RegisterPrefab("Prefab/TutorialEffect", () => new GameObject("Effect", typeof(ParticleSystem)));
        // The loading-panel factory is registered only when Resources.Load finds nothing at
        // "UI/LoadingPanel", so an existing asset at that path keeps priority.
        if (Resources.Load("UI/LoadingPanel") == null)
            EngineHost.RegisterPrefab("UI/LoadingPanel", () =>
            {
                // The percent text, load text and slider are children of the panel, so each field
                // of the panel points at one of its own children.
                var panel = TutorialUi("LoadingPanel", null).AddComponent<UIPanelLoading>();
                panel.LoadPercent = TutorialUi("Percent", panel.gameObject).AddComponent<Text>();
                panel.LoadText = TutorialUi("Text", panel.gameObject).AddComponent<Text>();
                panel.LoadSlider = TutorialUi("Slider", panel.gameObject).AddComponent<Slider>();
                return panel.gameObject;
            });
    }

    /// <summary>
    /// Builds the city, then the tutorial on top of it. Order matters where fields cross: the
    /// handler exists before the cutscene and Zed take it, the cutscene exists before the mission
    /// takes it, and the mission exists before the skip and restart buttons bind to its methods.
    /// </summary>
    static void BuildTutorial()
    {
        var city = new CityScene();
        CityPlayer(city);
        GameObject player = city.Player, canvas = city.Canvas;
        Camera cam = city.Camera.GetComponent<Camera>();
        var joystick = canvas.GetComponentInChildren<MobileJoystick>(true);
        var touchPad = canvas.GetComponentInChildren<TouchPad>(true);
        // The hero's AI movement type is set to Run for the tutorial, while the NPCs built below
        // use Walk.
        player.GetComponent<ImprovedAICharacterControl>().TypeMove = MovementType.Run;
        var hud = canvas.GetComponentInChildren<UIGamePanel>(true);
        // A car button is added to the HUD only when it has none, so an existing one is kept.
        if (hud.CarButton == null)
            hud.CarButton = TutorialUi("CarButton", hud.gameObject).AddComponent<Button>();
        var cover = player.AddComponent<CoverCombatMainCharController>();
        // The gun sits 0.4 to the side, 1.5 up and 1.5 ahead of the hero; the cover controller
        // aims from targetPos, 1.5 up at the hero's centre.
        cover.gun = TutorialAt("Gun", player, new Vector3(0.4f, 1.5f, 1.5f)).AddComponent<Gunfire>();
        cover.gun.transform.localRotation = Quaternion.Euler(0f, -90f, 0f); // the barrel along the hero's forward
        cover.targetPos = TutorialAt("TargetPos", player, new Vector3(0f, 1.5f, 0f)).transform;

        city.GameController.IsTutorial = true;
        new GameObject("TimeControl").AddComponent<TimerController>();
        var dialog = TutorialUi("DialogViewer", canvas).AddComponent<DialogViewer>();
        dialog.Panel = TutorialUi("Panel", dialog.gameObject);
        dialog.DialogText = TutorialUi("Text", dialog.Panel).AddComponent<Text>();
        var images = TutorialUi("ImageViewer", canvas).AddComponent<ImageViewer>();
        // The image viewer gets a single place, a new BeforeGamePanel under the canvas.
        images.Places = new[] { TutorialUi("BeforeGamePanel", canvas).GetComponent<RectTransform>() };
        var pool = new GameObject("BulletHitPool").AddComponent<BulletHitPoolController>();
        // The cast throws InvalidCastException if the asset loaded at that path is not a
        // GameObject.
        var effect = (GameObject)Resources.Load("Prefab/TutorialEffect");
        pool.BloodPoolPrefab = effect;
        // The one effect stands in the blood slot and in all six hit slots, so every hit kind
        // spawns the same object.
        pool.HitPrefabs = new[] { effect, effect, effect, effect, effect, effect };

        // Level 1 (the flat) and level 2 (the parking), the door the look lesson looks for.
        var part1 = new GameObject("Part1");
        // Everything built under part2 (the second cover fight, the ambush, the wounded Zed, the
        // thugs) stays inactive until part2 is switched on; the mission holds both parts.
        var part2 = new GameObject("Part2");
        part2.SetActive(false);
        // The door the look lesson targets stands at x = -10, the same x as checkpoint 0.
        var door = TutorialAt("Door", part1, new Vector3(-10f, 1f, 0f));
        // The warp is a root object at (100, 0, 0), just short of part2's content, which sits
        // around x = 100 because part2 itself is at the origin.
        var warp = TutorialAt("Warp", null, new Vector3(100f, 0f, 0f));
        // Zed is tagged "zed" and the two extra NPCs "AI"; cop, mate, the hero and Zed later fill
        // the first cutscene's IACC array in that order.
        var zed = TutorialNpc("Zed", new Vector3(2f, 0f, -2f), "zed");
        var cop = TutorialNpc("Cop", new Vector3(-3f, 0f, 2f), "AI");
        var mate = TutorialNpc("Mate", new Vector3(3f, 0f, 2f), "AI");

        // Cover lesson: two lines of cover points and cops behind them.
        var lesson = TutorialAt("CoverLesson", part1, new Vector3(-20f, 0f, 0f));
        var lessonBox = lesson.AddComponent<BoxCollider>();
        lessonBox.isTrigger = true;
        lessonBox.size = new Vector3(2f, 3f, 2f);
        var tcs = lesson.AddComponent<TutorialCoverSystem>();
        // The three lesson enemies are stored into this array inside the initializers, so the same
        // objects appear in the cover lines, in handler.LessonEnemies and as Zed's target
        // (enemies[0]).
        var enemies = new TutorialEnemyDude[3];
        tcs.combatLines = new[]
        {
            new TutorialCoverSystem.CoverLine
            {
                // First line: two tall points 4 apart at z = -3, with their enemies 9 units
                // further along -z at z = -12; each enemy also gets its own cover point one unit
                // toward the hero.
                linePoints = new[] { TutorialCover(part1, new Vector3(-22f, 0f, -3f), CoverType.TALL_R), TutorialCover(part1, new Vector3(-18f, 0f, -3f), CoverType.TALL_L) },
                lineEnemies = new[] { enemies[0] = TutorialEnemy(part1, tcs, canvas, new Vector3(-22f, 0f, -12f)), enemies[1] = TutorialEnemy(part1, tcs, canvas, new Vector3(-18f, 0f, -12f)) },
            },
            new TutorialCoverSystem.CoverLine
            {
                linePoints = new[] { TutorialCover(part1, new Vector3(-20f, 0f, -8f), CoverType.LOW) },
                lineEnemies = new[] { enemies[2] = TutorialEnemy(part1, tcs, canvas, new Vector3(-20f, 0f, -16f)) },
            },
        };
        // The lesson toggles the move joystick and the look touch pad by their GameObjects, not by
        // their components.
        tcs.joystick = joystick.gameObject;
        tcs.lookTpad = touchPad.gameObject;
        tcs.TPCam = cam;
        // The cover touch pad is also given to the second cover fight, so both fights drive the
        // same control.
        tcs.tpad = TutorialUi("CoverTouchPad", canvas).AddComponent<CoverControlTouchPad>();
        tcs.cameraRig = city.CameraRig;
        // A single targeter under the canvas serves both the lesson and the second fight.
        tcs.targeter = TutorialTargeter(canvas);
        tcs.player = player;
        tcs.MoveToLeftShelvingTutor = TutorialUi("MoveLeftHint", canvas);
        tcs.MoveToLeftShelvingTutor.SetActive(false);
        tcs.ShootButton = TutorialUi("ShootButton", canvas);
        // The shoot button gets an EventTrigger instead of a Button, so its presses reach it
        // through trigger entries.
        tcs.ShootButton.AddComponent<EventTrigger>();
        tcs.ShootButton.AddComponent<AnimationsInCanvas>();
        tcs.ButtonFireText = TutorialUi("Text", tcs.ShootButton).AddComponent<Text>();

        // Level 2's cover fight (story part's CoverSystem) and its hints.
        var cs2 = TutorialAt("CoverFight2", part2, new Vector3(100f, 0f, 20f)).AddComponent<CoverSystem>();
        cs2.player = player;
        cs2.TPCam = cam;
        cs2.tpad = tcs.tpad;
        cs2.targeter = tcs.targeter;
        cs2.ShootButton = TutorialUi("ShootButton2", canvas);
        cs2.ShootButton.AddComponent<EventTrigger>();
        // Builds the ambush cutscene and the second fight's lines and thugs, all under part2.
        TutorialAmbush(part2, cs2, tcs, canvas, player, city.Camera);

        // The lessons' handler (disabled until the cutscene hands over), its hints and Zed's route.
        var handlerGo = TutorialAt("TutorialHandler", null, new Vector3(0f, -50f, 0f));
        handlerGo.AddComponent<BoxCollider>().isTrigger = true;
        var handler = handlerGo.AddComponent<TutorialHandler>();
        handler.enabled = false;
        handler.playerObj = player;
        handler.joy = joystick.gameObject;
        handler.lookTutorialTarget = door;
        handler.freeCam = city.CameraRig;
        handler.PlayerAnimator = player.GetComponent<Animator>();
        // The walk checkpoints run along -x at -4 and -8, and the jump point is at -30, beyond the
        // cover lesson at -20.
        handler.checkPointWalk1 = TutorialAt("Walk1", part1, new Vector3(-4f, 0f, 0f)).transform;
        handler.checkPointWalk2 = TutorialAt("Walk2", part1, new Vector3(-8f, 0f, 0f)).transform;
        handler.checkPointJump = TutorialAt("Jump", part1, new Vector3(-30f, 0f, 0f)).transform;
        handler.MoveTouchpad = joystick;
        handler.playerControl = cover;
        handler.CoverLesson = tcs;
        handler.Part2CoverFight = cs2;
        // The part-two hints start disabled, and both hint objects are switched off by the loop
        // below.
        handler.Part2Hints = TutorialUi("Part2Hints", canvas).AddComponent<Tutor2ndPartGraphicsController>();
        handler.Part2Hints.enabled = false;
        handler.Part2Hints.Hints = new[] { TutorialUi("SwipeHint", handler.Part2Hints.gameObject), TutorialUi("TapAndFireHint", handler.Part2Hints.gameObject) };
        foreach (GameObject hint in handler.Part2Hints.Hints)
            hint.SetActive(false);
        handler.LessonEnemies = enemies;
        handler.LookTut = TutorialUi("LookTut", canvas);
        handler.LookTut.SetActive(false);
        // TutorialUi always adds an Image, so this lookup finds one on the new JumpHint node.
        handler.jumpButton = TutorialUi("JumpHint", canvas).GetComponent<Image>();
        // The lesson and the handler reference each other; this closes the loop after both exist.
        tcs.handler = handler;

        // Zed's tutorial script starts disabled.
        var zedScr = zed.gameObject.AddComponent<TutorialZed>();
        zedScr.enabled = false;
        // Zed moves first to a tall cover point at x = -16, beside the lesson's first line (x =
        // -22 and -18), and then to an exit at x = -28, the same x as checkpoint 6.
        zedScr.waypoints = new[] { TutorialCover(part1, new Vector3(-16f, 0f, -3f), CoverType.TALL_R).gameObject, TutorialAt("ZedExit", part1, new Vector3(-28f, 0f, 0f)) };
        zedScr.tutor = handler;
        zedScr.target = enemies[0].targetPos;
        zedScr.tutorCoverCombat = tcs;
        // Zed's gun uses the same offset as the enemies' guns: 0.4 aside, 1.5 up, 1 ahead.
        zedScr.shootModule = TutorialAt("Gun", zed.gameObject, new Vector3(0.4f, 1.5f, 1f)).AddComponent<Gunfire>();
        zedScr.shotSound = zed.gameObject.AddComponent<AudioSource>();

        // Intro cutscene: the camera that flies off in the blast, sirens, VHS noise, the shoot-out.
        var csCam = TutorialAt("CutSceneCamera", null, new Vector3(0f, 2f, -5f));
        csCam.AddComponent<Camera>();
        var rigCam = csCam.AddComponent<Rigidbody>();
        // The rigidbody is kinematic, so physics does not move the camera until that flag changes.
        rigCam.isKinematic = true;
        var noise = csCam.AddComponent<TV_NOISE>();
        noise.enabled = false;
        var cs1 = new GameObject("CutScene1").AddComponent<TutorialCutscene1>();
        cs1.Cam = csCam.transform;
        cs1.RigCamera = rigCam;
        cs1.TvNoise = noise;
        cs1.TV80 = csCam.AddComponent<CameraFilterPack_TV_80>();
        // The fallback sprite sits one unit in front of the cutscene camera and starts hidden.
        cs1.SpriteForNotSupport = TutorialAt("NotSupport", csCam, Vector3.forward).AddComponent<SpriteRenderer>();
        cs1.SpriteForNotSupport.enabled = false;
        cs1.Boom = TutorialAt("Boom", part1, new Vector3(0f, 0f, 8f));
        cs1.Boom.SetActive(false);
        // Positions is sized 8 on its own, so spots must hold exactly eight entries; a ninth would
        // throw IndexOutOfRangeException in the loop.
        cs1.Positions = new Transform[8];
        var spots = new[] { new Vector3(-3f, 0f, 4f), new Vector3(3f, 0f, 4f), new Vector3(0f, 2f, -4f), new Vector3(0f, 1f, 5f), new Vector3(-1f, 0f, 4f), Vector3.zero, new Vector3(0f, 2f, -6f), new Vector3(0f, 0f, 3f) };
        for (int i = 0; i < spots.Length; i++)
            cs1.Positions[i] = TutorialAt("Position" + i, part1, spots[i]).transform;
        cs1.Signals = new[] { TutorialSignal(part1, new Vector3(-2f, 3f, 8f)), TutorialSignal(part1, new Vector3(2f, 3f, 8f)) };
        // Order matters to the cutscene's indices: cop, mate, hero, Zed.
        cs1.IACC = new[] { cop, mate, player.GetComponent<ImprovedAICharacterControl>(), zed };
        cs1.CopFire = TutorialAt("CopFire", cop.gameObject, Vector3.up).AddComponent<ParticleSystem>();
        cs1.ZedFire = TutorialAt("ZedFire", zed.gameObject, Vector3.up).AddComponent<ParticleSystem>();
        cs1.MiscPS = new[] { TutorialAt("Smoke", part1, new Vector3(0f, 0f, 8f)).AddComponent<ParticleSystem>() };
        cs1.ShootM4 = Resources.Load<AudioClip>("Sounds/ShootM4");
        cs1.Sirena = TutorialAt("Siren", part1, new Vector3(0f, 3f, 8f)).AddComponent<AudioSource>();
        cs1.Sirena.enabled = false;
        // The blast sound's AudioSource is on the Boom object, which is inactive, so it only plays
        // once Boom is switched on.
        cs1.BoomAS = cs1.Boom.AddComponent<AudioSource>();
        cs1.Cracks = TutorialUi("Cracks", canvas);
        cs1.Cracks.SetActive(false);
        cs1.Handler = handler;
        // The HUD is the single object in GameObjectForActiveBetweenParts.
        cs1.GameObjectForActiveBetweenParts = new[] { hud.gameObject };
        cs1.Rec = TutorialUi("Rec", canvas);
        cs1.Blocker = TutorialAt("Blocker", part1, new Vector3(4f, 1f, 0f));
        // The blocker's collider starts disabled, so it does not stop the hero until it is
        // enabled.
        cs1.Blocker.AddComponent<BoxCollider>().enabled = false;

        // The mission: checkpoints (door, the corner, the warp to the parking, the end), the arrow.
        var mission = new GameObject("Mission").AddComponent<TutorialMissionController>();
        mission.MissionInfoObject = new GameObject("CheckPoints");
        // Checkpoint indices are 0, 3, 6 and 7, in walking order along -x and then at the parking;
        // the END point is at (100, 0, -8) but sits under the root CheckPoints object, not part2.
        TutorialCheckPoint(mission.MissionInfoObject, 0, new Vector3(-10f, 0f, 0f), CheckPointType.BEGIN);
        TutorialCheckPoint(mission.MissionInfoObject, 3, new Vector3(-14f, 0f, 0f), CheckPointType.CHECK);
        TutorialCheckPoint(mission.MissionInfoObject, 6, new Vector3(-28f, 0f, 0f), CheckPointType.CHECK);
        TutorialCheckPoint(mission.MissionInfoObject, 7, new Vector3(100f, 0f, -8f), CheckPointType.END);
        mission.PlayerGO = player;
        mission.WarpGO = warp;
        mission.ZedGO = zed.gameObject;
        mission.part1 = part1;
        mission.part2 = part2;
        mission.arrow = TutorialUi("CheckPointArrow", canvas).AddComponent<GUICheckPointFinder>();
        mission.arrow.arrowImage = mission.arrow.GetComponent<Image>();
        mission.arrow.viewCam = cam;
        mission.Cutscene1 = cs1;
        mission.Cutscene3 = new GameObject("CutScene3").AddComponent<TutorialCutscene3>();
        // The analytics object is created here but is not wired to any other object in this
        // builder.
        new GameObject("TutorialAnalytics").AddComponent<TutorialAnalytics>();

        // The skip button is stored on the cutscene and bound to the mission's SkipTutorial; the
        // restart button is bound only to the mission's Restart.
        cs1.SkipButton = TutorialUi("Skip", canvas);
        cs1.SkipButton.AddComponent<Button>().onClick.AddListener(mission.SkipTutorial);
        TutorialUi("Restart", canvas).AddComponent<Button>().onClick.AddListener(mission.Restart);
    }

    // The building-panel tutorial at the home door (the shops' house door; its building panel sits in
    // the shops' house window): the enter panel, joined to its buttons, and the steps that blink one
    // panel button at a time.
    static void CityTutorialPanel(CityScene city)
    {
        // The enter panel lives under the city canvas, with its DataControlManager on the same
        // object.
        var pan = TutorialUi("GoToHousePanel", city.Canvas).AddComponent<GoToHousePanel>();
        pan.DCManager = pan.gameObject.AddComponent<DataControlManager>();
        pan.EnterPanelUI = TutorialUi("EnterPanel", pan.gameObject).AddComponent<EnterToBuildingPanelUI>();
        pan.EnterPanelText = TutorialUi("Text", pan.EnterPanelUI.gameObject).AddComponent<Text>();
        pan.EnterButton = TutorialUi("Enter", pan.EnterPanelUI.gameObject).AddComponent<Button>();
        pan.ExitButton = TutorialUi("Exit", pan.EnterPanelUI.gameObject).AddComponent<Button>();
        // Enter calls EnterToHouse and Exit calls ClosePanel on the same panel instance.
        pan.EnterButton.onClick.AddListener(pan.EnterToHouse);
        pan.ExitButton.onClick.AddListener(pan.ClosePanel);
        var tutor = new GameObject("BuildingTutorial").AddComponent<BuildingTutorial>();
        tutor.HomeDoor = city.HouseDoor;
        // The building panel hangs under the shop window, and the step elements are built as its
        // children.
        tutor.BuildingPanelUI = TutorialUi("BuildingPanel", city.ShopWindow.gameObject);
        // "Other" is a plain button on the panel, separate from the two tutorial steps.
        TutorialUi("Other", tutor.BuildingPanelUI).AddComponent<Button>();
        // Two steps, each highlighting its own element; every element has its own Button and
        // TutorialAnimations with PlayOnEnable off and two sprites for the swipe.
        tutor.StepsForTutorial = new TutorialStep[2];
        for (int i = 0; i < 2; i++)
        {
            var element = TutorialUi("Step" + i, tutor.BuildingPanelUI).AddComponent<TutorialElement>();
            element.SelfButton = element.gameObject.AddComponent<Button>();
            element.AnimatedComponent = element.gameObject.AddComponent<TutorialAnimations>();
            element.AnimatedComponent.PlayOnEnable = false;
            element.AnimatedComponent.ListSpriteSwipeImage = new[] { new Sprite(), new Sprite() };
            tutor.StepsForTutorial[i] = new TutorialStep { HighlightedElement = element };
        }
    }

    /// <summary>
    /// Every node gets a RectTransform and an Image with a new sprite; SetParent with
    /// worldPositionStays false keeps the local layout under the parent.
    /// </summary>
    static GameObject TutorialUi(string name, GameObject parent)
    {
        var go = new GameObject(name, typeof(RectTransform));
        if (parent != null)
            go.transform.SetParent(parent.transform, false);
        go.AddComponent<Image>().sprite = new Sprite();
        return go;
    }

    /// <summary>
    /// The position is set after parenting, so it is local to the parent; with no parent it is a
    /// world position.
    /// </summary>
    static GameObject TutorialAt(string name, GameObject parent, Vector3 position)
    {
        var go = new GameObject(name);
        if (parent != null)
            go.transform.SetParent(parent.transform, false);
        go.transform.localPosition = position;
        return go;
    }

    /// <summary>
    /// The targeter gets four corner markers, children of itself, in the ImageMarkers array.
    /// </summary>
    static TargeterController TutorialTargeter(GameObject canvas)
    {
        var targeter = TutorialUi("Targeter", canvas).AddComponent<TargeterController>();
        targeter.ImageMarkers = new RectTransform[4];
        for (int i = 0; i < 4; i++)
            targeter.ImageMarkers[i] = TutorialUi("Corner" + i, targeter.gameObject).GetComponent<RectTransform>();
        return targeter;
    }

    /// <summary>
    /// Builds a root NPC whose capsule is 1.8 tall, centred at 0.9 so its bottom rests at the
    /// object's origin, with a radius of 0.3; the AI walks and uses the CharAbout as its Character.
    /// </summary>
    static ImprovedAICharacterControl TutorialNpc(string name, Vector3 position, string tag)
    {
        var go = TutorialAt(name, null, position);
        go.tag = tag;
        var about = go.AddComponent<CharAbout>();
        go.AddComponent<Rigidbody>();
        var capsule = go.AddComponent<CapsuleCollider>();
        capsule.center = new Vector3(0f, 0.9f, 0f);
        capsule.height = 1.8f;
        capsule.radius = 0.3f;
        go.AddComponent<Animator>();
        go.AddComponent<ThirdPersonCharacter>();
        var ai = go.AddComponent<ImprovedAICharacterControl>();
        ai.Agent = go.AddComponent<NavMeshAgent>();
        ai.Character = about;
        ai.TypeMove = MovementType.Walk;
        return ai;
    }

    static CoverPoint TutorialCover(GameObject parent, Vector3 position, CoverType type)
    {
        var point = TutorialAt("CoverPoint", parent, position).AddComponent<CoverPoint>();
        point.type = type;
        return point;
    }

    // An enemy of the cover fights: body, health, animator and gun.
    static GameObject TutorialFoe(string name, GameObject parent, Vector3 position)
    {
        // Foes are tagged "Team1" and start at 30 health; they use the same capsule size as the
        // NPCs.
        var go = TutorialAt(name, parent, position);
        go.tag = "Team1";
        var capsule = go.AddComponent<CapsuleCollider>();
        capsule.center = new Vector3(0f, 0.9f, 0f);
        capsule.height = 1.8f;
        capsule.radius = 0.3f;
        go.AddComponent<HealthController>().Health = 30;
        go.AddComponent<Animator>();
        TutorialAt("Gun", go, new Vector3(0.4f, 1.5f, 1f)).AddComponent<Gunfire>();
        return go;
    }

    /// <summary>
    /// Builds a lesson enemy with a tall cover point one unit along +z, toward the hero's lines
    /// (for example, an enemy at z = -12 gets cover at z = -11), and an aim point 1.2 up.
    /// </summary>
    static TutorialEnemyDude TutorialEnemy(GameObject parent, TutorialCoverSystem tcs, GameObject canvas, Vector3 position)
    {
        var go = TutorialFoe("Cop", parent, position);
        var dude = go.AddComponent<TutorialEnemyDude>();
        dude.coverPos = TutorialCover(parent, position + new Vector3(0f, 0f, 1f), CoverType.TALL_R).transform;
        dude.targetPos = TutorialAt("TargetPos", go, new Vector3(0f, 1.2f, 0f)).transform;
        dude.targeterPanel = canvas;
        dude.coverSystem = tcs;
        return dude;
    }

    // Level 2 (story part): the ambush cutscene on the way (Zed shot in the leg by two thugs), then the
    // cover fight it turns on: the hero's cover points in two lines, the thugs (-x, where the camera looks).
    static void TutorialAmbush(GameObject part2, CoverSystem cs2, TutorialCoverSystem tcs, GameObject canvas, GameObject player, GameObject cam)
    {
        // Besides moving and hiding the fight, this gives it a 2 x 3 x 2 trigger box and reuses
        // the lesson's joystick and look pad; the starting cover index is 1.
        cs2.gameObject.SetActive(false);
        cs2.ShootButton.SetActive(false);
        cs2.transform.localPosition = new Vector3(100f, 0f, 12f);
        var box = cs2.gameObject.AddComponent<BoxCollider>();
        box.isTrigger = true;
        box.size = new Vector3(2f, 3f, 2f);
        cs2.joystick = tcs.joystick;
        cs2.lookTpad = tcs.lookTpad;
        cs2.defaultStartingPointIndex = 1;
        var thugs = new CoverEnemy[3];
        cs2.combatLines = new[]
        {
            new CoverSystem.CoverLine
            {
                // The hero's points are at x = 96 and the thugs at x = 86 (and 82 for the low
                // line); each thug's cover sits one unit along +x from the thug.
                linePoints = new[] { TutorialCover(part2, new Vector3(96f, 0f, 16f), CoverType.TALL_L), TutorialCover(part2, new Vector3(96f, 0f, 12f), CoverType.TALL_R) },
                lineEnemies = new[] { thugs[0] = TutorialThug(part2, cs2, canvas, new Vector3(86f, 0f, 16f)), thugs[1] = TutorialThug(part2, cs2, canvas, new Vector3(86f, 0f, 12f)) },
            },
            new CoverSystem.CoverLine
            {
                linePoints = new[] { TutorialCover(part2, new Vector3(92f, 0f, 14f), CoverType.LOW) },
                lineEnemies = new[] { thugs[2] = TutorialThug(part2, cs2, canvas, new Vector3(82f, 0f, 14f)) },
            },
        };

        // The cutscene trigger is at z = 6, between the warp (z = 0) and the moved fight trigger
        // (z = 12), so it is reached first when walking along +z.
        var go = TutorialAt("CutScene2", part2, new Vector3(100f, 0f, 6f));
        var trigger = go.AddComponent<BoxCollider>();
        trigger.isTrigger = true;
        trigger.size = new Vector3(2f, 3f, 2f);
        var cs = go.AddComponent<TutorialCutscene2>();
        var csCam = TutorialAt("CutScene2Camera", part2, new Vector3(100f, 3f, 0f));
        csCam.AddComponent<Camera>();
        csCam.SetActive(false);
        cs.CutSceneCam = csCam;
        cs.TPCam = tcs.cameraRig.gameObject;
        cs.CoverCombat2 = cs2.gameObject;
        var spots = new[] { new Vector3(100f, 0f, 6f), new Vector3(102f, 0f, 8f), new Vector3(90f, 0f, 20f), new Vector3(98f, 0f, 10f), new Vector3(97f, 0f, 12f), new Vector3(100f, 0f, 12f), new Vector3(98f, 0f, 9f), new Vector3(90f, 0f, 4f) };
        // Unlike the first cutscene, this array is sized from spots, so the two always match.
        cs.Positions = new Transform[spots.Length];
        for (int i = 0; i < spots.Length; i++)
            cs.Positions[i] = TutorialAt("Position" + i, part2, spots[i]).transform;
        cs.CamPositions = new Transform[4];
        for (int i = 0; i < 4; i++)
            cs.CamPositions[i] = TutorialAt("CamPosition" + i, part2, new Vector3(104f, 3f, 4f + 3f * i)).transform;
        // The wounded Zed starts at spots[1], (102, 0, 8); parenting with worldPositionStays true
        // keeps that place, and part2 sitting at the origin leaves the local value equal.
        var zed = TutorialNpc("WoundedZed", spots[1], "zed");
        zed.transform.SetParent(part2.transform, true);
        zed.gameObject.AddComponent<HealthController>();
        // The wounded Zed's AI control starts disabled and is given health.
        zed.enabled = false;
        cs.zedLeg = TutorialAt("Leg", zed.gameObject, new Vector3(0f, 0.5f, 0f)).transform;
        // Order matters to the cutscene: hero, wounded Zed, then shooters at spots[2] (90, 0, 20)
        // and spots[7] (90, 0, 4).
        cs.IACC = new[] { player.GetComponent<ImprovedAICharacterControl>(), zed, TutorialShooter(part2, spots[2]), TutorialShooter(part2, spots[7]) };
    }

    static ImprovedAICharacterControl TutorialShooter(GameObject parent, Vector3 position)
    {
        // Cutscene shooters are untagged, unlike the tagged NPCs, and fire through
        // CutScene_EnemySimpleFire with their own gun.
        var ai = TutorialNpc("Thug", position, "Untagged");
        ai.transform.SetParent(parent.transform, true);
        ai.gameObject.AddComponent<CutScene_EnemySimpleFire>().weapon = TutorialAt("Gun", ai.gameObject, new Vector3(0.4f, 1.5f, 1f)).AddComponent<Gunfire>();
        return ai;
    }

    static CoverEnemy TutorialThug(GameObject parent, CoverSystem cs, GameObject canvas, Vector3 position)
    {
        // Builds a fight thug with a tall cover point one unit along +x, toward the hero's lines,
        // and an aim point 1.2 up.
        var go = TutorialFoe("Thug", parent, position);
        var thug = go.AddComponent<CoverEnemy>();
        thug.coverPos = TutorialCover(parent, position + new Vector3(1f, 0f, 0f), CoverType.TALL_R).transform;
        thug.targetPos = TutorialAt("TargetPos", go, new Vector3(0f, 1.2f, 0f)).transform;
        thug.targeterPanel = canvas;
        thug.coverSystem = cs;
        return thug;
    }

    static Signaling TutorialSignal(GameObject parent, Vector3 position)
    {
        // The signal has two lights, one unit to each side, and starts disabled.
        var go = TutorialAt("Signal", parent, position);
        TutorialAt("Light", go, Vector3.left).AddComponent<Light>();
        TutorialAt("Light", go, Vector3.right).AddComponent<Light>();
        var signal = go.AddComponent<Signaling>();
        signal.enabled = false;
        return signal;
    }

    static void TutorialCheckPoint(GameObject parent, int index, Vector3 position, CheckPointType type)
    {
        // Each checkpoint is a 2 x 3 x 2 trigger box named after its index.
        var go = TutorialAt("CheckPoint" + index, parent, position);
        var box = go.AddComponent<BoxCollider>();
        box.isTrigger = true;
        box.size = new Vector3(2f, 3f, 2f);
        var point = go.AddComponent<CheckPoint>();
        point.Index = index;
        point.type = type;
    }
}
