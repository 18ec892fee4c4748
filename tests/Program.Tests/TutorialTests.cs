/*
 * Plays the tutorial scene through simulated touch and asserts on dialogue text, hint images,
 * tutorial flags, checkpoints and the saved Tutorial pref. The touch input covers a left drag on
 * the camera pad, joystick steering toward world points, taps and a swipe on the cover pad, and a
 * held fire button. Helpers stack: Load starts the scene, ToWalkLesson waits for the look hint and
 * looks at the door, and ToCoverLesson walks a fixed x path into the fight. ClearCoverLesson then
 * shoots the three cops in the order the lesson wants. Until counts each default Step as 0.02 s
 * toward its limit, and Until(() => false, n) serves as a plain wait.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

// The tutorial level (scene 3) played through with the device's input, and the
// building-panel tutorial at the home door of the city.
public class TutorialTests
{
    /// <summary>
    /// Expected dialog texts for the look and walk lessons; Dialog is compared against them to tell
    /// which lesson is showing.
    /// </summary>
    const string LookHint = "环顾四周寻找那扇门", WalkHint = "移动到出口";

    /// <summary>
    /// The tutorial scene is registered on top of the shared scene list before it is loaded, then
    /// one frame runs.
    /// </summary>
    static void Load()
    {
        EngineHost.Reset();
        Scenes.Register();
        Scenes.RegisterTutorial();
        EngineHost.LoadScene(Scenes.Tutorial);
        EngineHost.Step();
    }

    static bool Until(Func<bool> done, float seconds)
    {
        for (float t = 0f; t < seconds && !done(); t += 0.02f)
            EngineHost.Step();
        return done();
    }

    /// <summary>
    /// Empty while the dialog panel is hidden, so text left over from a closed panel is never
    /// matched.
    /// </summary>
    static string Dialog => DialogViewer.I.Panel.activeSelf ? DialogViewer.I.DialogText.text : "";
    /// <summary>
    /// The shown hint's instance name, such as WalkTut(Clone), or empty when no image is up.
    /// </summary>
    static string Hint => ImageViewer.I.GetImage != null ? ImageViewer.I.GetImage.name : "";
    static Vector3 Hero => CurrentPlayer.Info.TF.position;

    // The finger drags the camera pad to the left: the camera turns toward the door.
    static void LookForTheDoor()
    {
        // Twenty frames each drag finger 0 left by a tenth of an inch, 0.1 * Screen.dpi pixels,
        // for two inches in all. At 160 dpi that is 16 px a frame and 320 px in total.
        var pad = Object.FindObjectOfType<TouchPad>().gameObject;
        EngineHost.PointerDown(pad);
        for (int i = 0; i < 20; i++)
        {
            EngineHost.SetTouches(new Touch { fingerId = 0, deltaPosition = new Vector2(-0.1f * Screen.dpi, 0f) });
            EngineHost.Step();
        }
        EngineHost.SetTouches();
        EngineHost.PointerUp(pad);
    }

    // The thumb on the joystick steers the hero to the point, as the camera looks.
    static bool WalkTo(float x, float z = 0f, Func<bool> stop = null)
    {
        // The target lies on the ground plane, and only the horizontal offset to it is ever used.
        var point = new Vector3(x, 0f, z);
        var stick = MobileJoystick.I.gameObject;
        Vector2 start = stick.transform.position;
        EngineHost.PointerDown(stick);
        bool reached = Until(() =>
        {
            // Each poll, the flattened offset is projected onto the camera's flattened right and
            // forward axes, turning it into a stick direction. The touch is held 100 px from the
            // stick's centre that way. A point straight ahead of the camera gives dir (0, 1), so
            // the touch sits 100 px above the stick.
            Vector3 to = point - Hero;
            to.y = 0f;
            // Stops within 0.5 units, or when stop returns true; && binds tighter than ||, so stop
            // is called only when one was given.
            if (to.magnitude < 0.5f || stop != null && stop()) return true;
            Quaternion cam = FreeLookCam.I.camTrans.rotation;
            Vector3 f = cam * Vector3.forward, r = cam * Vector3.right;
            f.y = r.y = 0f;
            var dir = new Vector2(Vector3.Dot(to, r.normalized), Vector3.Dot(to, f.normalized)).normalized;
            EngineHost.SetTouches(new Touch { fingerId = 0, position = start + dir * 100f });
            return false;
        }, 30f);
        // Touches are cleared and the stick released whether or not the point was reached within
        // 30 s.
        EngineHost.SetTouches();
        EngineHost.PointerUp(stick);
        return reached;
    }

    static void ToWalkLesson()
    {
        Load();
        Until(() => Dialog == LookHint, 15f);
        LookForTheDoor();
        Until(() => MobileJoystick.I.gameObject.activeInHierarchy, 20f);
    }

    static TutorialEnemyDude[] ToCoverLesson()
    {
        ToWalkLesson();
        // The same fixed route the checkpoints test walks. After 3 s for the fight to set up, the
        // enemies are flattened in line order.
        foreach (float x in new[] { -4f, -8.2f, -10f, -14f, -20f })
            WalkTo(x);
        Until(() => false, 3f);
        return TutorialCoverSystem.I.combatLines.SelectMany(l => l.lineEnemies).ToArray();
    }

    static GameObject Pad => GameObject.Find("CoverTouchPad");

    // A tap on the cover touch pad where the cop stands on screen.
    static void TapOn(TutorialEnemyDude cop)
    {
        // The cop's target point is projected to screen coordinates, and the pad is pressed and
        // released there on separate frames.
        Vector2 at = Camera.main.WorldToScreenPoint(cop.targetPos.position);
        EngineHost.PointerDown(Pad, at);
        EngineHost.Step();
        EngineHost.PointerUp(Pad, at);
        EngineHost.Step();
    }

    static void SwipeLeft()
    {
        // Starts at screen centre and moves left by 30% of the screen height, held for 0.2 s; on a
        // 1080-high screen that is 324 px. The 3 s wait lets the hero run to the next cover.
        var at = new Vector2(Screen.width / 2f, Screen.height / 2f);
        EngineHost.PointerDown(Pad, at);
        at.x -= Screen.height * 0.3f;
        EngineHost.SetTouches(new Touch { fingerId = 0, position = at });
        EngineHost.Run(0.2f);
        EngineHost.SetTouches();
        EngineHost.PointerUp(Pad, at);
        Until(() => false, 3f);
    }

    // Hold the fire button until the cop falls.
    static bool Shoot(TutorialEnemyDude cop)
    {
        // Waits up to 15 s for the cop to fall, releases the button either way, then waits 3 s so
        // the lesson can advance.
        var fire = GameObject.Find("ShootButton");
        EngineHost.PointerDown(fire);
        bool dead = Until(cop.IsDead, 15f);
        EngineHost.PointerUp(fire);
        Until(() => false, 3f);
        return dead;
    }

    static void ClearCoverLesson(TutorialEnemyDude[] cops)
    {
        // The cover lesson's order: the second cop first, a swipe left, the first cop, then the
        // second line's cop; results go unchecked here.
        TapOn(cops[1]);
        Shoot(cops[1]);
        SwipeLeft();
        TapOn(cops[0]);
        Shoot(cops[0]);
        TapOn(cops[2]);
        Shoot(cops[2]);
    }

    [Fact]
    public void IntroCutsceneBlastSirensShootOutThenControl()
    {
        Load();
        var seen = new HashSet<string>();
        // seen.Add runs on every poll and collects each distinct dialog text. The hint comparison
        // runs only the first time a text is seen, which is when the hint first appears.
        Until(() => seen.Add(Dialog) && Dialog == LookHint, 15f);
        var intro = Object.FindObjectOfType<TutorialCutscene1>();
        Assert.True(intro.Boom.activeSelf);
        Assert.Equal(256f, TV_NOISE.ChangeValue);
        Assert.True(intro.Sirena.enabled && intro.Signals.All(s => s.enabled) && intro.Cracks.activeSelf);
        Assert.Contains(QuestDialogs.GetDialog(0, 0)[0].text, seen);
        Assert.False(MobileJoystick.I.gameObject.activeInHierarchy);

        LookForTheDoor();
        Until(() => seen.Add(Dialog) && MobileJoystick.I.gameObject.activeInHierarchy, 20f);
        Assert.True(intro.IACC[1].Character.RB.isKinematic && intro.IACC[0].Character.RB.isKinematic); // both fell
        Assert.Contains(QuestDialogs.GetDialog(0, 3)[0].text, seen);
        // After the intro, its object, its camera and the TV noise are all off, and the walk hint
        // is up.
        Assert.False(intro.gameObject.activeSelf || intro.Cam.gameObject.activeSelf || intro.TvNoise.enabled);
        Assert.Equal(WalkHint, Dialog);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void LookLessonWaitsForTheDoorThenWalkLessonHintsTheWay()
    {
        Load();
        Until(() => Dialog == LookHint, 15f);
        // Two idle seconds without a drag leave the look lesson open, so only looking completes
        // it.
        EngineHost.Run(2f);
        Assert.False(TutorialHandler.I.looktutorialComplete);
        Assert.True(TutorialHandler.I.LookTut.activeSelf);
        LookForTheDoor();
        Assert.True(TutorialHandler.I.looktutorialComplete);
        Assert.False(TutorialHandler.I.LookTut.activeSelf);

        Until(() => MobileJoystick.I.gameObject.activeInHierarchy, 20f);
        Assert.Equal("WalkTut(Clone)", Hint);
        // Reaching x -4 completes walk part 1. Walking back to -1 still shows the first walk hint,
        // and -5 switches to WalkTut2.
        Assert.True(WalkTo(-4f));
        Assert.True(TutorialHandler.I.walkTutorialP1Complete);
        WalkTo(-1f);
        Assert.Equal("WalkTut(Clone)", Hint); // going back
        WalkTo(-5f);
        Assert.Equal("WalkTut2(Clone)", Hint);
        // At -8.2 walk part 2 completes, the hint and the dialog both clear, and the camera
        // returns to HANDLE.
        WalkTo(-8.2f);
        Assert.True(TutorialHandler.I.walkTutorialP2Complete);
        Assert.Equal("", Hint + Dialog);
        Assert.Equal(CameraState.HANDLE, FreeLookCam.I.CurrentState);
        Assert.Empty(EngineHost.Exceptions);
    }

    // A hint shown over another takes its place; an image handed over is the one its time removes.
    [Fact]
    public void HintShownOverAnotherReplacesItAndAHandedImageTimesOut()
    {
        ToWalkLesson();
        GameObject walk = ImageViewer.I.GetImage;
        // Showing WalkTut2 with time -1 replaces the walk hint, and its object is destroyed;
        // Unity's == null reports destroyed objects as null.
        ImageViewer.I.ShowImage("WalkTut2", new Vector2(0, -70), -1);
        EngineHost.Step();
        Assert.True(walk == null);
        Assert.Equal("WalkTut2(Clone)", Hint);
        // A caller-made instance given 0.5 s is destroyed by the viewer within 1 s, leaving no
        // hint.
        var handed = Object.Instantiate(PrefabsData.Get("WalkTut")).GetComponent<RectTransform>();
        ImageViewer.I.ShowImage(handed, Vector2.zero, 0.5f, Vector3.one);
        EngineHost.Run(1f);
        Assert.True(handed == null);
        Assert.Equal("", Hint);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void CoverLessonClearsEveryLineThenGivesControlBack()
    {
        var cops = ToCoverLesson();
        var tcs = TutorialCoverSystem.I;
        Assert.True(tcs.IsInCombat());
        Assert.False(MobileJoystick.I.gameObject.activeInHierarchy);

        TapOn(cops[0]); // the lesson wants the second cop first
        Assert.False(TutorialHandler.I.targeting);
        TapOn(cops[1]);
        // Targeting turns on only for the cop the lesson wants.
        Assert.True(TutorialHandler.I.targeting);
        Assert.True(Shoot(cops[1]));
        Assert.True(tcs.MoveToLeftShelvingTutor.activeSelf); // one cop of the line left: move over
        Vector3 cover = Hero;
        SwipeLeft();
        Assert.False(tcs.MoveToLeftShelvingTutor.activeSelf);
        // The swipe takes the hero to the first line's second cover point. Clearing that line
        // moves him to the second line's first point.
        Assert.True(Vector3.Distance(Hero, tcs.combatLines[0].linePoints[1].transform.position) < 1f);
        TapOn(cops[0]);
        Assert.True(Shoot(cops[0]));
        Assert.True(Vector3.Distance(Hero, tcs.combatLines[1].linePoints[0].transform.position) < 1f);
        TapOn(cops[2]);
        Assert.True(Shoot(cops[2])); // the second line's death is heard too

        // After the last cop, the cover system is off, the joystick is back, and walking to -24
        // shows movement works again.
        Assert.False(tcs.IsInCombat() || tcs.enabled);
        Assert.True(TutorialHandler.I.combatTutorialEnd);
        Assert.True(MobileJoystick.I.gameObject.activeInHierarchy);
        Assert.True(WalkTo(-24f));
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void CompanionZedRunsToCoverAndFires()
    {
        ToCoverLesson();
        var zed = GameObject.Find("Zed").GetComponent<TutorialZed>();
        // Zed holds his first waypoint in right-side cover with his shoot module active, and
        // starts firing within 10 s.
        Assert.True(Vector3.Distance(zed.transform.position, zed.waypoints[0].transform.position) < 1f);
        var anim = zed.GetComponent<Animator>();
        Assert.True(anim.GetBool("CoverR"));
        Assert.True(zed.shootModule.gameObject.activeSelf);
        Assert.True(Until(() => anim.GetBool("fire"), 10f));
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void CheckpointsLeadToTheEndThatSavesAndLoadsTheCity()
    {
        ToWalkLesson();
        WalkTo(-4f);
        WalkTo(-8.2f);
        var mission = TutorialMissionController.Instance;
        // Checkpoint indices follow the route: 0 after -8.2, 3 after -10 and 6 after the fight.
        // The arrow always tracks the active checkpoint.
        Assert.Equal(0, mission.activeCheckPoint.Index);
        Assert.Equal(mission.activeCheckPoint.transform, mission.arrow.trackPoint);
        WalkTo(-10f);
        Assert.Equal(3, mission.activeCheckPoint.Index);
        WalkTo(-14f);
        Assert.Equal(QuestDialogs.GetDialog(0, 4)[0].text, Dialog);
        Assert.Equal(CameraState.FixedDirection, FreeLookCam.I.CurrentState);
        WalkTo(-20f);
        Until(() => false, 3f);
        ClearCoverLesson(TutorialCoverSystem.I.combatLines.SelectMany(l => l.lineEnemies).ToArray());
        Assert.Equal(6, mission.activeCheckPoint.Index);
        Assert.Equal(mission.activeCheckPoint.transform, mission.arrow.trackPoint);

        // The walk stops as soon as part2 turns on. The hero is then at WarpGO, part1 and Zed are
        // gone, and the Tutorial key is not yet saved.
        WalkTo(-28f, 0f, () => mission.part2.activeSelf);
        Assert.True(Vector3.Distance(Hero, mission.WarpGO.transform.position) < 1f);
        Assert.True(mission.part2.activeSelf && !mission.part1.activeSelf && !mission.ZedGO.activeSelf);
        Assert.False(PlayerPrefs.HasKey("Tutorial"));
        // Walks toward (100, -8) until the active checkpoint completes, which starts the end
        // cutscene.
        WalkTo(100f, -8f, () => mission.activeCheckPoint.isCompleted);
        Assert.Empty(EngineHost.Exceptions);
        var lines = new List<string>(); // the end cutscene's closing lines, in turn
        // Records each new non-empty dialog until the city scene is active, within 25 s. The lines
        // must be exactly dialogues (0, 7), (0, 8) and both lines of (0, 9), in that order.
        Assert.True(Until(() =>
        {
            if (Dialog != "" && !lines.Contains(Dialog))
                lines.Add(Dialog);
            return EngineHost.ActiveSceneIndex == Scenes.City;
        }, 25f));
        Assert.Equal(new[] { QuestDialogs.GetDialog(0, 7)[0].text, QuestDialogs.GetDialog(0, 8)[0].text, QuestDialogs.GetDialog(0, 9)[0].text, QuestDialogs.GetDialog(0, 9)[1].text }, lines);
        Assert.Equal(1, PlayerPrefs.GetInt("Tutorial"));
        // One frame lets the city create its mission 1 controller.
        EngineHost.Step();
        Assert.NotNull(Object.FindObjectOfType<QuestTutorMain>()); // the city goes on with mission 1
    }

    [Fact]
    public void SkipEndsTheLevelAndRestartLoadsTheCityUnfinished()
    {
        Load();
        // Skip reaches the city within 2 s and saves Tutorial as 1. The static check passes if
        // either the tutorial-change flag is set or the car colour is opaque.
        EngineHost.Click(GameObject.Find("Skip"));
        Assert.True(Until(() => EngineHost.ActiveSceneIndex == Scenes.City, 2f));
        Assert.Equal(1, PlayerPrefs.GetInt("Tutorial"));
        Assert.True(StaticData.ChangeTutorialOnGame || StaticData.TutorialCarColor.a == 1f);

        Load();
        // Restart also loads the city, but leaves the Tutorial key unsaved.
        EngineHost.Click(GameObject.Find("Restart"));
        Assert.True(Until(() => EngineHost.ActiveSceneIndex == Scenes.City, 2f));
        Assert.False(PlayerPrefs.HasKey("Tutorial"));
    }

    [Fact]
    public void AnalyticsTimeTheLevelAndHearTheSkip()
    {
        Load();
        // After 3 s the mission timer reads within 0.1 s of 3. The handler is attached before the
        // click, so Skip raises it.
        EngineHost.Run(3f);
        Assert.InRange(TestTimeThisMission.GetdDeltaTime(), 2.9f, 3.1f);
        bool skipped = false;
        TutorialMissionController.Instance.eSkipLevel += () => skipped = true;
        EngineHost.Click(GameObject.Find("Skip"));
        Assert.True(skipped);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void BuildingPanelTutorialBlinksOneButtonAndLocksTheOthers()
    {
        EngineHost.Reset();
        Scenes.Register();
        // No tutorial scene is registered here: the city loads directly and the hero walks to the
        // home door with the same joystick helper.
        EngineHost.LoadScene(Scenes.City);
        EngineHost.Step();
        var tutor = Object.FindObjectOfType<BuildingTutorial>();
        var panel = GoToHousePanel.Instance;
        Vector3 door = tutor.HomeDoor.transform.position;
        WalkTo(door.x, door.z);
        Assert.True(panel.EnterPanelUI.gameObject.activeSelf);
        Assert.Equal("你是否想进入藏身屋?", panel.EnterPanelText.text);

        EngineHost.Click(panel.ExitButton.gameObject); // cancel: nothing starts
        Assert.False(panel.EnterPanelUI.gameObject.activeSelf);
        // Cancelling locks nothing.
        Assert.True(tutor.LockedObjects == null || tutor.LockedObjects.Count == 0);

        WalkTo(door.x + 5f, door.z);
        WalkTo(door.x, door.z);
        WalkTo(door.x + 5f, door.z); // in again without cancelling: still one tutorial
        WalkTo(door.x, door.z);
        // Accepting the dialog opens the house and shows the building panel.
        EngineHost.Click(Object.FindObjectOfType<UserDialogMessage.UIUserDialogMessage>().AcceptButton.gameObject); // the house opens
        Assert.True(tutor.BuildingPanelUI.activeSelf);
        EngineHost.Click(panel.EnterButton.gameObject);
        var first = tutor.StepsForTutorial[0].HighlightedElement;
        var second = tutor.StepsForTutorial[1].HighlightedElement;
        // Only the first step's button is enabled; the second stays locked.
        Assert.True(first.SelfButton.enabled);
        Assert.False(second.SelfButton.enabled);
        var sprites = new HashSet<Sprite>();
        // Collects the first button's sprites until one repeats after at least two were seen, for
        // up to 2 s; exactly two means it alternates between two frames.
        Until(() => !sprites.Add(first.AnimatedComponent.Target.sprite) && sprites.Count > 1, 2f);
        Assert.Equal(2, sprites.Count); // the first button blinks

        // Clicking the first button passes the unlock on to the second.
        EngineHost.Click(first.gameObject);
        Assert.True(second.SelfButton.enabled);
        Assert.False(first.SelfButton.enabled);
        EngineHost.Click(second.gameObject);
        Assert.True(tutor.LockedObjects.All(b => b.enabled)); // done: all unlocked
        // Out and back to the door once the tutorial is done: the enter panel no longer opens.
        WalkTo(door.x + 5f, door.z);
        WalkTo(door.x, door.z);
        Assert.False(panel.EnterPanelUI.gameObject.activeSelf); // the door no longer offers it
    }
}
