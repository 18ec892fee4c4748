// The player: walk, AI hand-over, camera, money, health and armour, death and respawn, save.
using UnityEngine;
using Xunit;

public class PlayerTests
{
    // The profile and the game clock are static (set once per run, as in the game): each test
    // starts as a fresh run would, from a known profile.
    static void City(int money = 500, int hp = 100, int armor = 0, string path = null)
    {
        // Same setup as the menus' Load, plus a forced unpause, because the pause state is static
        // and can survive from an earlier test.
        EngineHost.Reset(path);
        PlayerPrefs.SetString("COMPLETE_MISSION1", "1"); // a profile past mission 1
        TimeManager.Pause(false);
        StaticData.PD = new StaticData.PlayerData();
        StaticData.PD.Load();
        // When a saved path is given, the loaded profile keeps its stored money, health and
        // armour, and the defaults apply only to fresh runs.
        if (path == null)
        {
            StaticData.PD.Money = money;
            StaticData.PD.CurrentHealth = hp;
            StaticData.PD.CurrentArmor = armor;
        }
        Scenes.Register();
        EngineHost.LoadScene(Scenes.City);
        EngineHost.Step();
    }

    /// <summary>
    /// Builds a moving touch for finger 0. Position is the stick or pad offset, and dx is the
    /// horizontal drag the touch pad reads.
    /// </summary>
    static Touch Finger(float x, float y, float dx = 0f)
    {
        return new Touch { fingerId = 0, position = new Vector2(x, y), deltaPosition = new Vector2(dx, 0f), phase = TouchPhase.Moved };
    }

    static Transform Hero { get { return CurrentPlayer.Info.TF; } }

    [Fact]
    public void JoystickWalksAndRunsCameraRelative()
    {
        City();
        var stick = GameObject.Find("Joystick");
        EngineHost.PointerDown(stick);
        // A 30 px push sets Forward to Walk; a 200 px push sets it to Run.
        EngineHost.SetTouches(Finger(30f, 0f)); // small push right: walk
        EngineHost.Run(2f);
        Assert.Equal(ThirdPersonCharacter.Walk, CurrentPlayer.Info.Anim.GetFloat("Forward"));
        Assert.True(Hero.position.x > 1f);
        EngineHost.SetTouches(Finger(30f, 200f)); // full push forward: run
        EngineHost.Run(2f);
        Assert.Equal(ThirdPersonCharacter.Run, CurrentPlayer.Info.Anim.GetFloat("Forward"));
        Assert.True(Hero.position.z > 4f);
        // Releasing the stick stops the hero. Within 0.2 s it has stopped, and it then moves less
        // than 0.01 m in the next second.
        EngineHost.PointerUp(stick);
        EngineHost.Run(0.2f);
        Vector3 stop = Hero.position;
        EngineHost.Run(1f);
        Assert.True((Hero.position - stop).magnitude < 0.01f);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void JumpAndCrouchButtonsAlsoAfterAReload()
    {
        City();
        ThirdPersonCharacter old = CurrentPlayer.Info.MoveControl;
        // Plain names find any active object with that name, so this taps pause, settings and
        // reload.
        foreach (string tap in new[] { "PauseButton", "SettingsTab", "Reload" })
            EngineHost.Click(GameObject.Find(tap));
        EngineHost.Run(0.1f);
        ThirdPersonCharacter move = CurrentPlayer.Info.MoveControl;
        // Crouch halves the collider from 1.8 to 0.9. Jump clears the crouch and restores 1.8.
        EngineHost.Click(GameObject.Find("Crouch"));
        Assert.True(move.IsCrouch);
        Assert.False(old.IsCrouch); // no handler of the old hero ran
        Assert.Equal(0.9f, CurrentPlayer.Info.CLD.height, 3);
        EngineHost.Click(GameObject.Find("Jump"));
        Assert.True(move.IsJump);
        Assert.False(move.IsCrouch);
        Assert.Equal(1.8f, CurrentPlayer.Info.CLD.height, 3);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void AiTakesTheHeroAndGivesControlBack()
    {
        City();
        var goal = new GameObject("Goal").transform;
        goal.position = new Vector3(0f, 0f, 8f);
        PlayerController.I.SetAIControl();
        // While the AI steers toward the goal 8 m north, the leftward stick has no effect: x stays
        // within 1 m and z passes 6.
        CurrentPlayer.Info.AI.SetTarget(goal);
        EngineHost.PointerDown(GameObject.Find("Joystick"));
        EngineHost.SetTouches(Finger(-100f, 0f)); // the stick is ignored
        EngineHost.Run(4f);
        Assert.True(Hero.position.z > 6f);
        Assert.True(Mathf.Abs(Hero.position.x) < 1f);
        // Handing control back lets the same held touch move the hero more than 1 m west in one
        // second.
        CurrentPlayer.Active(true);
        Vector3 before = Hero.position;
        EngineHost.Run(1f);
        Assert.True(Hero.position.x < before.x - 1f);
        CurrentPlayer.Active(false); // scenes and cars take the stick away
        // With control taken away, a forward touch leaves the hero's rotation unchanged.
        Quaternion facing = Hero.rotation;
        EngineHost.SetTouches(Finger(0f, 100f));
        EngineHost.Run(1f);
        Assert.Equal(facing, Hero.rotation);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void TouchPadTurnsTheFollowCamera()
    {
        City();
        FreeLookCam cam = FreeLookCam.I;
        Assert.Same(cam.cam, Camera.main);
        Assert.Equal(cam.pivotPos, cam.camTrans.parent.localPosition); // start-up mode applied
        Hero.position = new Vector3(3f, 0f, 4f);
        var pad = GameObject.Find("TouchPad");
        EngineHost.PointerDown(pad);
        // A 3.2 px drag each frame turns the rig to between 35 and 45 degrees within one second,
        // while the rig stays on the hero.
        EngineHost.SetTouches(Finger(600f, 300f, 3.2f)); // 0.02 inch a frame: 0.9 degrees
        EngineHost.Run(1f);
        Assert.InRange(cam.thisTrans.eulerAngles.y, 35f, 45f);
        Assert.Equal(Hero.position, cam.thisTrans.position);
        EngineHost.PointerUp(pad);
        // FixedDirection hides the touch pad and HANDLE shows it again.
        cam.SetMode(CameraState.FixedDirection);
        Assert.False(pad.activeSelf);
        cam.SetMode(CameraState.HANDLE);
        Assert.True(pad.activeSelf);
        // A 0.5 s shake moves the camera off its rest offset of (0, 0, -6) and returns it there by
        // 0.6 s.
        cam.ShakeIt(0.5f);
        EngineHost.Step();
        Assert.NotEqual(new Vector3(0f, 0f, -6f), cam.camTrans.localPosition);
        EngineHost.Run(0.6f);
        Assert.Equal(new Vector3(0f, 0f, -6f), cam.camTrans.localPosition);
        cam.TurnOff();
        Assert.Null(Camera.main);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void CameraFitsTheCarLooksBackWhenReversingAndComesBackToTheHero()
    {
        City();
        FreeLookCam cam = FreeLookCam.I;
        EngineHost.Click(GameObject.Find("CarButton"));
        EngineHost.Step();
        VehicleInfo car = CurrentPlayer.Info.GetCarControl.GetCurrentVehicle();
        Assert.Equal(CameraState.AUTO_CAR, cam.CurrentState);
        // The camera backs off by half the car's length. For example, a car 4 m long puts it at -6
        // - 2 = -8.
        Assert.Equal(-6f - car.DetailsVehicle.VehicleSize.z * 0.5f, cam.camTrans.localPosition.z, 3);
        Assert.Equal(car.TF.position, cam.thisTrans.position);
        var stick = GameObject.Find("Joystick");
        EngineHost.PointerDown(stick);
        EngineHost.SetTouches(Finger(0f, -100f)); // stick back: reverse
        EngineHost.Run(2f);
        // While reversing, the rig faces opposite the car, checked to the nearest degree.
        Assert.Equal(car.TF.eulerAngles.y + 180f, cam.thisTrans.eulerAngles.y, 0);
        EngineHost.PointerUp(stick);
        EngineHost.Click(GameObject.Find("CarButton"));
        EngineHost.Step();
        // Leaving the car returns the camera to HANDLE with its hero offset and pivot.
        Assert.Equal(CameraState.HANDLE, cam.CurrentState);
        Assert.Equal(new Vector3(0f, 0f, -6f), cam.camTrans.localPosition);
        Assert.Equal(cam.pivotPos, cam.camTrans.parent.localPosition);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void MoneyIsWrittenToTheProfileAndAnnounced()
    {
        City(money: 500);
        int shown = -1;
        PlayerController.I.ControlMoney.Change += m => shown = m;
        // Changing money raises Change with the new total and writes that total to the profile.
        PlayerController.I.ControlMoney.Money += 250;
        Assert.Equal(750, shown);
        Assert.Equal(750, StaticData.PD.Money);
    }

    [Fact]
    public void ArmourAbsorbsDamageFirstAndTheHitFlashShows()
    {
        City(hp: 100, armor: 20);
        HealthController life = CurrentPlayer.Info.LifeControl;
        int hp = -1, armor = -1, taken = -1;
        PlayerController.I.ControlHealth.ChangeHealth += (v, m) => hp = v;
        PlayerController.I.ControlHealth.ChangeArmor += (v, m) => armor = v;
        PlayerController.I.ControlHealth.OnTakeDamage += d => taken = d;
        // The 20 armour takes the first 20 of the 30 damage and health loses the other 10, which
        // gives 90 and 0. The event reports the full 30.
        life.TakeDamage(30);
        Assert.Equal(new[] { 90, 0, 30 }, new[] { hp, armor, taken });
        Assert.Equal(90, StaticData.PD.CurrentHealth);
        Assert.Equal(0, StaticData.PD.CurrentArmor);
        var flash = PlayerLifeController.I.VisualDamagePanel;
        EngineHost.Step();
        Assert.True(flash.activeSelf);
        EngineHost.Run(0.3f);
        Assert.False(flash.activeSelf);
        // The setter clamps 500 to 100. The damage call with true skips armour: 90 - 30 = 60, and
        // armour stays at 100.
        life.ARMOR = 500; // bonuses: capped at the maximum
        Assert.Equal(100, StaticData.PD.CurrentArmor);
        life.TakeDamage(30, true);
        Assert.Equal(60, life.HP);
        Assert.Equal(100, life.ARMOR);
        Assert.Empty(EngineHost.Exceptions);
    }

    /// <summary>
    /// The text the dialog shows after the hero dies.
    /// </summary>
    const string Died = "游戏失败,继续?";

    static void Die()
    {
        CurrentPlayer.Info.LifeControl.TakeDamage(1000, true);
    }

    [Fact]
    public void DeathSlowsTimeThenRestartRespawnsForTwoHundred()
    {
        City(money: 500);
        bool dead = false;
        // Checks that the global death event names the hero as the victim.
        HealthController.GlobalOnDeath += info => dead = info.Victim == CurrentPlayer.Info.GO;
        Hero.position = new Vector3(20f, 0f, 20f);
        PoliceController.Instance.AddCrimeStar(60);
        Assert.True(PoliceController.Instance.Stars > 0);
        Die();
        Assert.True(dead);
        EngineHost.Step();
        Assert.Equal(0.5f, Time.timeScale);
        var dlg = Object.FindObjectOfType<UserDialogMessage.UIUserDialogMessage>();
        // Time runs at half speed here: 2.9 s is 1.45 s of game time, short of 1.5, while 3.1 s is
        // 1.55 s, and then the popup is up and time is back at full speed.
        EngineHost.Run(2.9f); // 1.5 s of game time at half speed
        Assert.NotEqual(Died, dlg.MainText.text);
        EngineHost.Run(0.2f);
        Assert.True(dlg.Panel.activeSelf);
        Assert.Equal(Died, dlg.MainText.text);
        Assert.Equal(1f, Time.timeScale);
        // Cancel buys the respawn: 500 - 200 = 300. The hero returns to the respawn place with 100
        // HP and no stars, and the black screen has faded out 1.1 s later.
        EngineHost.Click(dlg.CancelButton.gameObject);
        EngineHost.Run(1.1f);
        Assert.Equal(300, PlayerController.I.ControlMoney.Money);
        Assert.True((GameObject.Find("PlayerRespawnPlace").transform.position - Hero.position).magnitude < 0.1f);
        Assert.Equal(100, CurrentPlayer.Info.LifeControl.HP);
        Assert.True(CurrentPlayer.Info.LifeControl.isLived);
        Assert.Equal(0, PoliceController.Instance.Stars);
        EngineHost.Run(1.1f);
        Assert.False(Object.FindObjectOfType<BlackScreen>().Image.enabled);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void RestartWithoutMoneyIsRefused()
    {
        // With 150, which is less than the 200 a respawn costs, cancel changes nothing: the popup
        // stays, and money and HP stay as they were.
        City(money: 150);
        Die();
        EngineHost.Run(3.2f);
        var dlg = Object.FindObjectOfType<UserDialogMessage.UIUserDialogMessage>();
        EngineHost.Click(dlg.CancelButton.gameObject);
        EngineHost.Run(1.2f);
        Assert.True(dlg.Panel.activeSelf);
        Assert.Equal(150, PlayerController.I.ControlMoney.Money);
        Assert.Equal(0, CurrentPlayer.Info.LifeControl.HP);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void MissionRespawnOverridesThePopupAndADeadProfileStartsAlive()
    {
        // A saved health of 0 still starts the hero at 100.
        City(hp: 0);
        Assert.Equal(100, CurrentPlayer.Info.LifeControl.HP);
        bool custom = false;
        // A manual respawn action runs in place of the popup, so the death text never appears.
        PlayerLifeController.I.SetManualRespawnActions(() => custom = true);
        Die();
        EngineHost.Run(3.2f);
        Assert.True(custom);
        Assert.NotEqual(Died, Object.FindObjectOfType<UserDialogMessage.UIUserDialogMessage>().MainText.text);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void AutosaveQuitAndMenuSavesSurviveARestart()
    {
        // A unique folder per run keeps the saves from other runs out of this test.
        string path = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "partb-" + System.Guid.NewGuid().ToString("N"));
        City(path: path);
        PlayerController.I.ControlMoney.Money = 1234;
        CurrentPlayer.Info.LifeControl.TakeDamage(40, true);
        // Autosave runs every 10 s, so at 9.5 s the money is not yet saved and at 10.1 s it is.
        // The reload then restores 1234, and health 100 - 40 = 60.
        EngineHost.Run(9.5f);
        Assert.NotEqual("1234", PlayerPrefs.GetString("PD.Money", ""));
        EngineHost.Run(0.6f); // every 10 s
        Assert.Equal("1234", PlayerPrefs.GetString("PD.Money", ""));
        City(path: path);
        Assert.Equal(1234, PlayerController.I.ControlMoney.Money);
        Assert.Equal(60, CurrentPlayer.Info.LifeControl.HP);
        PlayerController.I.ControlMoney.Money = 55;
        // Quitting saves too, and so does OnMenu, which also switches to the main menu.
        EngineHost.Quit();
        City(path: path);
        Assert.Equal(55, PlayerController.I.ControlMoney.Money);
        PlayerController.I.ControlMoney.Money = 77;
        GameMenu.Instance.OnMenu();
        EngineHost.Step();
        Assert.Equal(Scenes.MainMenu, EngineHost.ActiveSceneIndex);
        City(path: path);
        Assert.Equal(77, PlayerController.I.ControlMoney.Money);
    }
}
