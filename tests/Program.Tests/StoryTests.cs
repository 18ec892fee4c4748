/*
 * Drives the game's story through the engine host as a player would. Each test resets the host and
 * loads the city from a known profile, then advances simulated time and sends clicks, taps,
 * touches and key presses. It asserts on scene objects, labels, money and saved prefs. City,
 * AnswerZed and ZedInCar build on each other, so the mission 2 tests start past mission 1, with
 * Zed's call answered and Zed seated beside the player. Until and Teleport advance time in 0.1 s
 * slices so trigger zones and timers get frames to react, and most tests end by asserting the host
 * caught no exceptions.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class StoryTests
{
    // The city; mission1Done: a profile past mission 1, else a new one (its city starts mission 1); money: the profile's.
    static void City(bool mission1Done = true, int money = 0)
    {
        // The host is reset before anything is written, and the mission 1 flag is set before the
        // profile loads and before the city scene loads, so the city sees the profile state the
        // test asked for.
        EngineHost.Reset();
        Scenes.Register();
        if (mission1Done)
            PlayerPrefs.SetString("COMPLETE_MISSION1", "1");
        // A fresh PlayerData is loaded and its money then overwritten, so tests count rewards from
        // a known starting amount instead of whatever was saved.
        StaticData.PD = new StaticData.PlayerData();
        StaticData.PD.Load();
        StaticData.PD.Money = money;
        // Boot runs before the city scene loads; the single Step afterwards lets the scene's
        // objects run a first frame before tests look them up.
        StartTests.Boot();
        EngineHost.LoadScene(Scenes.City);
        EngineHost.Step();
    }

    /// <summary>
    /// Polls done between 0.1 s steps and stops at the first true or once about seconds / 0.1 steps
    /// have run; the final call decides the result, so a condition that turns true on the last step
    /// still passes.
    /// </summary>
    static bool Until(System.Func<bool> done, float seconds)
    {
        for (float t = 0f; t < seconds && !done(); t += 0.1f)
            EngineHost.Step(0.1f);
        return done();
    }

    /// <summary>
    /// One frame after the click lets the handler's effects show before the next assertion.
    /// </summary>
    static void Tap(GameObject go) { EngineHost.Click(go); EngineHost.Step(); }

    /// <summary>
    /// GameObject.Find returns null for an unknown name, so a missing label fails here with a
    /// NullReferenceException rather than a clean assertion.
    /// </summary>
    static Text Label(string name) { return GameObject.Find(name).GetComponent<Text>(); }
    /// <summary>
    /// Looked up on every access, so it always returns whichever phone UI exists at that moment.
    /// </summary>
    static CellarPhoneUI Phone { get { return Object.FindObjectOfType<CellarPhoneUI>(); } }

    // Zed's call rings 5 s after the city starts; answering plays his lines, then mission 2 starts.
    static Quest2MainLine AnswerZed()
    {
        City();
        // 5.5 s clears the 5 s ring delay with margin. Button 0 answers and button 1 rejects, as
        // the reject test uses. The next 5 s covers Zed's lines before the mission object appears.
        EngineHost.Run(5.5f, 0.1f);
        EngineHost.Click(Phone.Buttons.Elements[0].gameObject);
        EngineHost.Run(5f, 0.1f);
        // Null if mission 2 did not start in time; callers then fail on first use.
        return Object.FindObjectOfType<Quest2MainLine>();
    }

    // On foot the start zone asks for a car; in the parked car it starts part 1: Zed walks up and gets in.
    static AboutCar ZedInCar(Quest2MainLine mission)
    {
        Transform player = CurrentPlayer.Info.TF;
        Teleport(player, mission.TZBeginMission.TF.position);
        // Entering the start zone on foot only shows this subtitle and does not start the part.
        // The player is then moved to the origin so the zone can be entered again.
        Assert.Equal("需要一辆车", Label("Subtitles").text);
        Teleport(player, Vector3.zero);
        var car = GameObject.Find("Alfa Town").GetComponent<AboutCar>();
        // The player is seated directly instead of walking to the car, and it is the car that is
        // moved into the zone, which starts part 1.
        PlayerController.I.CarControl.ForceSeatInVehicle(car);
        Teleport(car.TF, mission.TZBeginMission.TF.position);
        // Zed is active as soon as part 1 starts; 6 s gives him time to walk up and board the same
        // car the player is in.
        Assert.True(mission.Part1.Z.GO.activeSelf);
        EngineHost.Run(6f, 0.1f);
        Assert.Same(car, mission.Part1.Z.GetCarControl.GetCurrentVehicle());
        return car;
    }

    /// <summary>
    /// The 0.2 s of frames after the move let trigger zones notice the new position before the
    /// caller asserts.
    /// </summary>
    static void Teleport(Transform t, Vector3 pos) { t.position = pos; EngineHost.Run(0.2f, 0.1f); }

    [Fact]
    public void StoryProgressQueuesZedsCallWhichRings()
    {
        City();
        GameObject panel = Phone.MobilePhonePanel;
        // Hidden at 4.5 s and shown at 5.5 s, which brackets the 5 s ring delay.
        EngineHost.Run(4.5f, 0.1f);
        Assert.False(panel.activeSelf);
        EngineHost.Run(1f, 0.1f);
        Assert.True(panel.activeSelf);
        Assert.Equal("Zed", Label("CallerName").text); // not taken for a "Z" label by the per-frame translation
        Tap(GameObject.Find("Canvas/PauseButton"));
        Tap(GameObject.Find("Canvas/PausePanel/Tabs/SettingsTab")); // nor by the pause menu's
        Assert.Equal("Zed", Label("CallerName").text);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void AnsweringZedPlaysHisLinesThenStartsMission2()
    {
        City();
        ConditionsController.Instance.Action(new Caller("Mike")); // a second call waits behind Zed's
        EngineHost.Run(5.5f, 0.1f);
        // Answering closes the panel at once, and the first line of dialogue (1, 0) is already the
        // subtitle, while the mission object does not exist yet.
        EngineHost.Click(Phone.Buttons.Elements[0].gameObject);
        Assert.False(Phone.MobilePhonePanel.activeSelf);
        Assert.Equal(QuestDialogs.GetDialog(1, 0)[0].text, Label("Subtitles").text);
        Assert.Null(Object.FindObjectOfType<Quest2MainLine>());
        EngineHost.Run(5f, 0.1f);
        Quest2MainLine mission = Object.FindObjectOfType<Quest2MainLine>();
        Assert.NotNull(mission);
        Assert.True(mission.TZBeginMission.gameObject.activeSelf);
        Assert.True(StoryQuestController.I.haveMission);
        EngineHost.Run(30f, 0.1f); // the next caller rings after the pause between calls
        Assert.True(Phone.MobilePhonePanel.activeSelf);
        Assert.Equal("Mike", Label("CallerName").text);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void RejectedCallRingsAgainAfter30sAndBusyPlayerCannotAnswer()
    {
        City();
        EngineHost.Run(1f, 0.1f);
        AudioSource ring = Phone.GetComponent<AudioSource>();
        // Elapsed time here is 1 s of frames plus the single Step from City, still before the
        // ring.
        Assert.False(Phone.MobilePhonePanel.activeSelf || ring.isPlaying); // no call yet: silent
        EngineHost.Run(4.5f, 0.1f);
        Assert.True(Phone.MobilePhonePanel.activeSelf && ring.isPlaying); // sound on: the call rings
        // Button 1 rejects: the panel closes and the ring stops together.
        EngineHost.Click(Phone.Buttons.Elements[1].gameObject);
        Assert.False(Phone.MobilePhonePanel.activeSelf);
        Assert.False(ring.isPlaying);
        // The sound toggle is switched off through the pause menu, and the menu is closed before
        // time is run for the retry.
        Tap(GameObject.Find("Canvas/PauseButton"));
        Tap(GameObject.Find("Canvas/PausePanel/Tabs/SettingsTab"));
        Tap(GameObject.Find("Canvas/PausePanel/Tabs/SettingsPanel/SoundOn")); // sound off
        Tap(GameObject.Find("Canvas/PausePanel/Tabs/Close"));
        // About 29 s after the reject the call has not returned, and about 30.5 s after it has,
        // which brackets the 30 s retry.
        EngineHost.Run(29f, 0.1f);
        Assert.False(Phone.MobilePhonePanel.activeSelf);
        EngineHost.Run(1.5f, 0.1f);
        Assert.True(Phone.MobilePhonePanel.activeSelf);
        Assert.False(ring.isPlaying); // silent
        StoryQuestController.I.haveMission = true; // a side mission runs: answer is a reject
        EngineHost.Click(Phone.Buttons.Elements[0].gameObject);
        Assert.False(Phone.MobilePhonePanel.activeSelf);
        // 6 s covers the time an answered call takes to start the mission, yet no mission 2 object
        // appears, because with haveMission set the answer acts as a reject.
        EngineHost.Run(6f, 0.1f);
        Assert.Null(Object.FindObjectOfType<Quest2MainLine>());
        Assert.Empty(EngineHost.Exceptions);
    }

    // A tap on the screen where the enemy's body is, then the attack button held till he falls.
    static bool TapAndShoot(HallwayEnemy enemy)
    {
        // The aim point is 0.9 units above the enemy's pivot, so it lands on the body rather than
        // the feet. A Began touch and an Ended touch on consecutive frames make a tap, and
        // SetTouches with no arguments clears touches so nothing lingers.
        Vector2 at = Camera.main.WorldToScreenPoint(enemy.transform.position + Vector3.up * 0.9f);
        EngineHost.SetTouches(new Touch { position = at, phase = TouchPhase.Began });
        EngineHost.Step();
        EngineHost.SetTouches(new Touch { position = at, phase = TouchPhase.Ended });
        EngineHost.Step();
        EngineHost.SetTouches();
        // The attack button is held until the enemy dies or 15 s pass. It is released either way,
        // so the next enemy starts with the button up.
        GameObject attack = UIGamePanel.I.AttackButton.Button.Elements[0].gameObject;
        EngineHost.PointerDown(attack);
        bool dead = Until(enemy.IsDead, 15f);
        EngineHost.PointerUp(attack);
        return dead;
    }

    [Fact]
    public void Mission2RunsThroughTommyTheHallwayAndBothCutscenesToItsReward()
    {
        Quest2MainLine mission = AnswerZed();
        AboutCar car = ZedInCar(mission);
        CharAbout zed = mission.Part1.Z, tommy = mission.Part2.Tommy;
        // Money is read after setup, so the final check isolates the 50000 reward.
        int money = PlayerController.I.ControlMoney.Money;
        // Driving into TZCar makes Zed get out; driving into TZCutscene then starts part 2's
        // cutscene.
        Teleport(car.TF, mission.Part1.TZCar.TF.position);
        Assert.Null(zed.GetCarControl.GetCurrentVehicle());
        Teleport(car.TF, mission.Part1.TZCutscene.TF.position);

        // Part 2: Jake gets out; Tommy's car drives in, he walks up and talks; he walks off.
        Assert.Null(CurrentPlayer.Info.GetCarControl.GetCurrentVehicle());
        // While the cutscene runs, the game HUD and the free-look camera are both off.
        Assert.False(UIGamePanel.I.gameObject.activeSelf || FreeLookCam.I.enabled);
        // Up to 30 s for the drive-in and Tommy's approach, until the first line of dialogue (1,
        // 5) shows.
        Assert.True(Until(() => DialogViewer.I.DialogText.text == QuestDialogs.GetDialog(1, 5)[0].text, 30f));
        Assert.True(tommy.GO.activeSelf);
        Assert.True(Vector3.Distance(mission.Part2.CutScene.tommyCarTo.position, mission.Part2.CutScene.tommyCar.position) < 3f); // the car drove in

        // Part 3: the hallway; a swipe runs the hero to the next cover; each enemy tapped and shot.
        HallwayCoverSystem hallway = HallwayCoverSystem.Instance;
        HallwayMission quest = hallway.CurrentMission;
        Assert.True(Until(() => hallway.InCombat, 30f));
        // The hero first runs to the mission's start point; the weapon choice and the swipe are
        // only sent once he is there.
        Assert.True(Until(() => Vector3.Distance(CurrentPlayer.Info.TF.position, quest.StartPoint.transform.position) < 0.1f, 10f));
        Tap(ChooseWeaponController.Instance.UIPanelInGame.ButtonsChooseWeapon.Elements[(int)ChooseWeaponButtonsInGameUI.Right].gameObject);
        GameObject pad = TouchPad.I.gameObject;
        EngineHost.PointerDown(pad);
        // A 30 px rightward delta on finger 0 while the pad is held is the swipe. It makes the
        // start point's right node current at once, and then the hero and the camera must each
        // reach it.
        EngineHost.SetTouches(new Touch { fingerId = 0, deltaPosition = new Vector2(30f, 0f) });
        EngineHost.Step();
        EngineHost.SetTouches();
        EngineHost.PointerUp(pad);
        Assert.Same(quest.StartPoint.RightNode, quest.CurrentCoverPoint);
        Assert.True(Until(() => Vector3.Distance(CurrentPlayer.Info.TF.position, quest.CurrentCoverPoint.transform.position) < 0.1f, 10f));
        Assert.True(Until(() => Vector3.Distance(Camera.main.transform.position, quest.CurrentCoverPoint.CameraPointTransform.position) < 0.1f, 5f));
        // Enemies are shot line by line in list order; the fight is over only once every one is
        // dead.
        foreach (NewCoverLine line in quest.Lines)
            foreach (HallwayEnemy enemy in line.EnemiesInLine)
                Assert.True(TapAndShoot(enemy));
        Assert.False(hallway.InCombat);

        // Tommy's end: held at gunpoint, shot; then the reward.
        Assert.True(Until(() => DialogViewer.I.DialogText.text == QuestDialogs.GetDialog(1, 6)[0].text, 5f));
        // The Scared flag turning off marks Tommy's end; the mission 2 key is saved later, within
        // up to 60 s.
        Assert.True(Until(() => !tommy.Anim.GetBool("Scared"), 40f));
        Assert.True(Until(() => PlayerPrefs.HasKey("COMPLETE_MISSION2"), 60f));
        // The reward adds 50000 to the money read at the start, and the Coins label reads the same
        // figure.
        Assert.Equal(money + 50000, PlayerController.I.ControlMoney.Money);
        Assert.Equal("50000", Label("Coins").text);
        Assert.True(UIGamePanel.I.gameObject.activeSelf && FreeLookCam.I.enabled && !FlyingCamImproved.I.enabled);
        // The null check lets the controller be gone after the mission as well.
        Assert.False(StoryQuestController.I != null && StoryQuestController.I.haveMission);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void ZedDyingWithTheCarFailsMission2()
    {
        Quest2MainLine mission = AnswerZed();
        AboutCar car = ZedInCar(mission);
        // The damage destroys the car in a single step, which throws Zed clear and fails the
        // mission.
        car.LifeControl.SetDamage(1000f);
        EngineHost.Step();
        Assert.Null(mission.Part1.Z.GetCarControl.GetCurrentVehicle()); // immortal, he is out of the wreck
        // The failure panel is checked through its Text label's parent.
        Assert.True(Label("Text").transform.parent.gameObject.activeSelf);
        Assert.Equal("Z 死亡", Object.FindObjectOfType<UIMissionFailedInfo>().FailedText.text);
        Assert.False(PlayerPrefs.HasKey("COMPLETE_MISSION2"));

        // Cancel on the failure dialog restarts the mission.
        EngineHost.Click(Object.FindObjectOfType<UserDialogMessage.UIUserDialogMessage>().CancelButton.gameObject);
        EngineHost.Run(2f, 0.1f); // part 1 again: Jake takes another car and picks Zed up
        CharAbout zed = mission.Part1.Z;
        AboutCar other = GameObject.Find("TrafficCar1").GetComponent<AboutCar>();
        // The player stands 2 m from a traffic car and uses the car button. The car is then
        // brought 3 m from Zed, so he walks over and boards it.
        Teleport(CurrentPlayer.Info.TF, other.TF.position + new Vector3(2f, 0f, 0f));
        Tap(GameObject.Find("CarButton"));
        EngineHost.Run(2f, 0.1f);
        Teleport(other.TF, zed.TF.position + new Vector3(3f, 0f, 0f));
        EngineHost.Run(6f, 0.1f);
        Assert.Same(other, zed.GetCarControl.GetCurrentVehicle());
        // Reaching TZCar again drops Zed and activates the cutscene zone, so the retried part
        // carries on as the first run did.
        Teleport(other.TF, mission.Part1.TZCar.TF.position);
        Assert.Null(zed.GetCarControl.GetCurrentVehicle());
        Assert.True(mission.Part1.TZCutscene.gameObject.activeSelf);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void VoicedDialogueShowsSubtitlesThenCallsBack()
    {
        City();
        int called = 0;
        // Dialogue (1, 2) shows its first line at once and its second after about 4.2 s. By about
        // 8.2 s the panel is closed and the callback has run exactly once.
        QuestDialogs.PlayDialog(1, 2, () => called++);
        GameObject panel = Object.FindObjectOfType<DialogViewer>().Panel;
        Assert.Equal(QuestDialogs.GetDialog(1, 2)[0].text, Label("Subtitles").text);
        EngineHost.Run(4.2f, 0.1f);
        Assert.Equal(QuestDialogs.GetDialog(1, 2)[1].text, Label("Subtitles").text);
        EngineHost.Run(4f, 0.1f);
        Assert.False(panel.activeSelf);
        Assert.Equal(1, called);
        QuestDialogs.PlayDialogAudio(null, () => called++); // no clips: the callback still comes
        QuestDialogs.PlayDialog(9, 0, () => called++);      // no such dialogue: nothing
        // Only PlayDialogAudio's callback adds one, which brings the count to 2.
        Assert.Equal(2, called);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void ScreenFadesCallBackWhenBlackOrClear()
    {
        City();
        BlackScreen fade = BlackScreen.Instance;
        string log = "";
        // Show over 1 s: at 0.5 s the alpha sits between 0.3 and 0.7. At 1.2 s the callback has
        // run and the image stays enabled while black.
        fade.Show(1f, () => log += "shown ");
        EngineHost.Run(0.5f, 0.1f);
        Assert.True(fade.Image.enabled && fade.Image.color.a > 0.3f && fade.Image.color.a < 0.7f);
        EngineHost.Run(0.7f, 0.1f);
        Assert.Equal("shown ", log);
        Assert.True(fade.Image.enabled);
        // The Hide starts first. The Show issued during it neither interrupts it nor ever calls
        // back, so only "hidden " is appended and the image ends disabled.
        fade.Hide(0.5f, () => log += "hidden ");
        fade.Show(1f, () => log += "ignored "); // a fade runs: a new one without force waits for nothing
        EngineHost.Run(0.7f, 0.1f);
        Assert.Equal("shown hidden ", log);
        Assert.False(fade.Image.enabled);
        // ShowAndHide calls back once, after both halves, and both fit within 1.2 s, leaving the
        // image disabled.
        fade.ShowAndHide(1f, () => log += "both");
        EngineHost.Run(1.2f, 0.1f);
        Assert.Equal("shown hidden both", log);
        Assert.False(fade.Image.enabled);
    }

    /// <summary>
    /// Stub mission that records what the controller does to it. Active stores the given state and
    /// BreakMission sets Broken. StartMission and End invoke the events directly, so they throw a
    /// NullReferenceException unless something has subscribed, which the test arranges by
    /// registering first.
    /// </summary>
    class Mission : IControllerMission
    {
        public event System.Action MissionEnd, MissionStart;
        public bool Active_ = true, Broken;
        public void Active(bool state) { Active_ = state; }
        public void BreakMission() { Broken = true; }
        public bool StartMission() { MissionStart(); return true; }
        public void End() { MissionEnd(); }
    }

    [Fact]
    public void OneStoryMissionAtATime()
    {
        City(money: 500);
        CurrentPlayer.Info.LifeControl.TakeDamage(100000, true); // no mission runs: the death breaks nothing
        EngineHost.Step();
        Assert.Empty(EngineHost.Exceptions);
        Mission a = new Mission(), b = new Mission();
        // With both registered, starting a deactivates both, and ending a reactivates both.
        CtrlMainQuest.I.Register(a);
        CtrlMainQuest.I.Register(b);
        a.StartMission();
        Assert.False(a.Active_ || b.Active_);
        a.End();
        Assert.True(a.Active_ && b.Active_);
        // Once b is unregistered, starting a leaves b active.
        CtrlMainQuest.I.UnRegister(b);
        a.StartMission();
        Assert.True(b.Active_);
        EngineHost.Run(3.2f, 0.1f); // restart, then a death while a runs breaks it
        EngineHost.Click(Object.FindObjectOfType<UserDialogMessage.UIUserDialogMessage>().CancelButton.gameObject);
        EngineHost.Run(1.2f, 0.1f);
        // The player is alive again after the restart, so the next death happens while a runs.
        Assert.True(CurrentPlayer.Info.LifeControl.isLived);
        CurrentPlayer.Info.LifeControl.TakeDamage(100000, true);
        // Only a, the running mission, is broken; b is untouched.
        Assert.True(a.Broken && !b.Broken);
    }

    [Fact]
    public void MissionResultPanelHidesAfter5sAndKeepsOtherTimers()
    {
        City();
        int fired = 0;
        // This 8 s timer checks that the panel's own 5 s hide leaves other timers alone: it fires
        // once, about 8.2 s in.
        TimerController.Instance.AddTimer(8f, () => fired++);
        UIMissionCompletedInfo done = StoryQuestController.I.MissionUI.Completed;
        // The mission UI is deactivated first, so it is Set that shows the panel.
        StoryQuestController.I.MissionUI.Deactive();
        // With 0 as the second argument, the ammo reward text stays disabled.
        done.Set(100, 0);
        Assert.True(done.gameObject.activeSelf);
        Assert.False(done.RewardAmmoText.enabled);
        EngineHost.Run(5.2f, 0.1f);
        Assert.False(done.gameObject.activeSelf);
        EngineHost.Run(3f, 0.1f);
        Assert.Equal(1, fired);
    }

    /// <summary>
    /// After the hold, the key is released and one more 0.1 s step lets the release register.
    /// </summary>
    static void Hold(KeyCode key, float seconds)
    {
        EngineHost.SetKey(key, true);
        EngineHost.Run(seconds, 0.1f);
        EngineHost.SetKey(key, false);
        EngineHost.Step(0.1f);
    }

    // A new profile: the city starts mission 1: into the car, Zed's lines, the drive to the port, the
    // crane (the arrow keys turn and lower it, Space lets the container go), the reward, Zed's call.
    [Fact]
    public void Mission1StartsInANewCityEndsAtTheCraneThenZedCalls()
    {
        // A new profile: haveMission is already true half a second in.
        City(false);
        EngineHost.Run(0.5f, 0.1f);
        Assert.True(StoryQuestController.I.haveMission);
        int money = PlayerController.I.ControlMoney.Money;
        CurrentPlayer.Info.LifeControl.TakeDamage(1000, true); // killed on the way: the part starts again
        // 7 s covers the restart after death.
        EngineHost.Run(7f, 0.1f);
        Assert.True(CurrentPlayer.Info.LifeControl.isLived);
        Vector3 from = CurrentPlayer.Info.TF.position;
        // The joystick is pushed to (0, 200) for 1 s, and the hero must cover more than 1 unit.
        EngineHost.PointerDown(GameObject.Find("Joystick"));
        EngineHost.SetTouches(new Touch { fingerId = 0, position = new Vector2(0f, 200f), phase = TouchPhase.Moved });
        EngineHost.Run(1f, 0.1f);
        EngineHost.PointerUp(GameObject.Find("Joystick"));
        Assert.True(Vector3.Distance(from, CurrentPlayer.Info.TF.position) > 1f); // he walks
        AboutCar car = Object.FindObjectOfType<QuestTutorP1>().PlayerCar;
        // Standing 2 m from the car, the car button seats him. 2 s later, dialogue (0, 10) is up
        // and the camera is in FixedDirection.
        Teleport(CurrentPlayer.Info.TF, car.TF.position + new Vector3(2f, 0f, 0f));
        Tap(GameObject.Find("CarButton"));
        EngineHost.Run(2f, 0.1f);
        QuestTutorP2 part2 = Object.FindObjectOfType<QuestTutorP2>();
        Assert.Equal(QuestDialogs.GetDialog(0, 10)[0].text, Label("Subtitles").text);
        Assert.Equal(CameraState.FixedDirection, FreeLookCam.I.CurrentState); // turned to Zed
        EngineHost.Run(6f, 0.1f);
        Assert.False(part2.Z.GO.activeSelf);
        // After Zed's lines, the player is put back beside the car and uses the car button again,
        // which shows the checkpoint; driving onto it starts the crane part.
        Teleport(CurrentPlayer.Info.TF, car.TF.position + new Vector3(2f, 0f, 0f));
        Tap(GameObject.Find("CarButton"));
        Assert.True(part2.Checkpoint.gameObject.activeSelf);
        Teleport(car.TF, part2.Checkpoint.TF.position);

        PickingCrane crane = part2.Crane.GetComponent<PickingCrane>();
        Assert.True(Until(() => crane.gameObject.activeSelf, 3f));
        // Half a second of right arrow turns the arm 50–70 degrees, and the same on left brings it
        // back within 1 degree. DeltaAngle is used so that a reading of 359.5 counts as 0.5.
        Hold(KeyCode.RightArrow, 0.5f);
        Assert.InRange(crane.GetArrowDeviation(), 50f, 70f);
        Hold(KeyCode.LeftArrow, 0.5f);
        Assert.InRange(Mathf.Abs(Mathf.DeltaAngle(0f, crane.GetArrowDeviation())), 0f, 1f);
        Hold(KeyCode.DownArrow, 1f); // the magnet goes down onto the container and takes it
        // A FixedJoint appearing under the crane means the magnet has taken the container.
        Assert.True(Until(() => crane.GetComponentInChildren<FixedJoint>() != null, 5f));
        Transform box = part2.Container.transform;
        Assert.True(Until(() => box.position.y > 4f, 5f)); // lifted
        // Space releases the container; its height 1 s later must match to two decimals.
        Hold(KeyCode.Space, 0.1f);
        float y = box.position.y;
        EngineHost.Run(1f, 0.1f);
        Assert.Equal(y, box.position.y, 2); // let go: the magnet goes on without it
        // The mission ends within 30 s, pays 20000 over the money read earlier, shows 20000 as the
        // coin reward, and saves "1" as the mission 1 flag.
        Assert.True(Until(() => !StoryQuestController.I.haveMission, 30f));
        Assert.Equal(money + 20000, PlayerController.I.ControlMoney.Money);
        Assert.Equal("20000", StoryQuestController.I.MissionUI.Completed.RewardCoinsText.text);
        Assert.Equal("1", PlayerPrefs.GetString("COMPLETE_MISSION1"));
        Assert.True(Until(() => Phone.MobilePhonePanel.activeSelf, 6f)); // Zed calls for mission 2
        Assert.True(Until(() => Mathf.Abs(Mathf.DeltaAngle(0f, crane.GetArrowDeviation())) < 0.5f, 10f)); // turned back
        Hold(KeyCode.DownArrow, 1f); // the arm at its start, the magnet down: a reset raises it and hands control back
        crane.Reset();
        EngineHost.Run(3f, 0.1f);
        // 3 s after Reset the magnet is at upPos to two decimals, and the right arrow turns the
        // arm again, so the player has control once more.
        Assert.Equal(crane.upPos, crane.GetMagnetHeight(), 2);
        Hold(KeyCode.RightArrow, 0.5f);
        Assert.InRange(crane.GetArrowDeviation(), 50f, 70f);
        Assert.Empty(EngineHost.Exceptions);
    }
}
