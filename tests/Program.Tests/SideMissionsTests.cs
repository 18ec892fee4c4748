/*
 * Tests drive each side-mission giver in the city from offer to win or loss. City loads a fresh
 * profile and the scene. Walk moves a transform far out and then onto a spot so trigger zones
 * register an entry. Accept goes through a giver, reads the reward labels (the second one into the
 * static ammo field) and clicks accept. The HUD helpers read Canvas texts by path and parse "n /
 * target" counts and mm:ss timers. Each test plays one mission through and then checks money, HUD
 * panels, timescale and the giver's cooldown in StaticData.PD.
 */
using System;
using SOLTAZO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Side missions. QuestGiver_0..5 give: kill, run over, steal a car, survival, courier, rampage.
public class SideMissionsTests
{
    static void City()
    {
        EngineHost.Reset();
        PlayerPrefs.SetString("COMPLETE_MISSION1", "1"); // a profile past mission 1
        // Unlike the shop tests, the fresh profile is not loaded from prefs here.
        StaticData.PD = new StaticData.PlayerData();
        Scenes.Register();
        StartTests.Boot();
        EngineHost.LoadScene(Scenes.City);
        EngineHost.Step();
        EngineHost.Run(17f, 0.25f); // the ad nodes load (the giver shows one)
    }

    static GameObject Player { get { return PlayerController.I.PlayerTarget.gameObject; } }
    /// <summary>
    /// GameObject.Find skips inactive objects. A null here therefore means the panel is hidden,
    /// which is what the Null asserts on Offer and the panels rely on.
    /// </summary>
    static GameObject Ui(string path) { return GameObject.Find("Canvas/" + path); }
    static string Text(string path) { return Ui(path).GetComponent<Text>().text; }
    static string Hud(string text) { return Text("SOLTAZOMissionUI/Panel/" + text); }
    /// <summary>
    /// The "00:" prefix makes "01:30" parse as 0 h 1 min 30 s, which is 90 seconds.
    /// </summary>
    static int Seconds(string mmss) { return (int)TimeSpan.Parse("00:" + mmss).TotalSeconds; }
    static bool Completed { get { return StoryQuestController.I.MissionUI.Completed.gameObject.activeSelf; } }
    static bool Failed { get { return StoryQuestController.I.MissionUI.Failed.gameObject.activeSelf; } }
    static GameObject Offer { get { return Ui("SOLTAZOQuestGiverUI/Panel"); } }

    // Moves the player (or the car he drives) away, then into the place: trigger zones see it come in.
    static void Walk(Transform who, Vector3 to)
    {
        // The far point and one frame out of the zone come first, so the move onto the target
        // counts as arriving.
        who.position = new Vector3(500f, 0f, 500f);
        EngineHost.Step();
        who.position = to;
        EngineHost.Step();
    }

    static void EnterGiver(int i)
    {
        Walk(Player.transform, GameObject.Find("QuestGiver_" + i).transform.position);
    }

    /// <summary>
    /// Accept stores 0 here when the offer has no second reward label. The courier test compares
    /// against this value after it wins.
    /// </summary>
    static int ammo; // the offer's second reward (ammo_m16), when it has one

    static int Accept(int i)
    {
        EnterGiver(i);
        // The first character of the label is dropped before parsing; the rest must be a bare
        // integer.
        int reward = int.Parse(Text("SOLTAZOQuestGiverUI/Panel/Available/Reward0").Substring(1));
        var second = Ui("SOLTAZOQuestGiverUI/Panel/Available/Reward1");
        ammo = second == null ? 0 : int.Parse(second.GetComponent<Text>().text.Substring(1));
        EngineHost.Click(Ui("SOLTAZOQuestGiverUI/Panel/Available/Accept"));
        EngineHost.Step();
        return reward;
    }

    /// <summary>
    /// For "3 / 10", Split gives " 10", and int.Parse accepts the leading space, giving 10.
    /// </summary>
    static int Target { get { return int.Parse(Hud("Count").Split('/')[1]); } }

    static HealthController Victim(int hp)
    {
        // A bare object with only a HealthController. Both of its health fields are set to hp, so
        // damage can be credited without any enemy AI.
        var victim = new GameObject("Victim", typeof(HealthController)).GetComponent<HealthController>();
        victim.Health = hp;
        victim.HP = hp;
        return victim;
    }

    static void Kill(int n, GameObject killer)
    {
        for (int i = 0; i < n; i++)
            Victim(100).TakeDamage(100, true, killer);
    }

    // The mission's car (the icon follows it): the player walks up and taps the car button.
    static Transform EnterMissionCar()
    {
        // The IconFollower's target is the mission car. The player is put 2 units beside it on x,
        // and the assertion then confirms the car button seated him in that car.
        var car = UnityEngine.Object.FindObjectOfType<IconFollower>().followTarget;
        Walk(Player.transform, car.position + new Vector3(2f, 0f, 0f));
        EngineHost.Click(GameObject.Find("CarButton"));
        EngineHost.Step();
        Assert.True(PlayerController.I.CarControl.IsPlayerCar(car.GetComponent<AboutCar>()));
        return car;
    }

    [Fact]
    public void GiverOffersAKillMissionWhoseRewardReachesTheMoney()
    {
        City();
        EnterGiver(0);
        // The offer pauses the game; accepting sets timeScale back to 1.
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal("大狂欢", Text("SOLTAZOQuestGiverUI/Panel/Available/Name"));
        Assert.Equal("接受", Text("SOLTAZOQuestGiverUI/Panel/Available/Accept/Text"));
        Assert.Equal("取消", Text("SOLTAZOQuestGiverUI/Panel/Cancel/Text"));
        int reward = Accept(0);
        Assert.Equal(1f, Time.timeScale);
        Assert.Null(Offer);
        // The givers hide while a mission runs; QuestGiver_5's view is checked here.
        Assert.Null(GameObject.Find("QuestGiver_5/View")); // the givers hide while a mission runs
        int target = Target, money = PlayerController.I.ControlMoney.Money;
        Walk(Player.transform, Vector3.zero);
        Kill(target - 1, Player);
        // The HUD count shows progress as "n / target", one short of the goal here.
        Assert.Equal((target - 1) + " / " + target, Hud("Count"));
        Kill(1, Player);
        // One frame lets the reward reach the money and the completed panel appear.
        EngineHost.Step();
        Assert.Equal(money + reward, PlayerController.I.ControlMoney.Money);
        Assert.True(Completed);
        Assert.Equal(reward.ToString(), StoryQuestController.I.MissionUI.Completed.RewardCoinsText.text);
        Assert.Null(Ui("SOLTAZOMissionUI/Panel"));
        // A win starts the giver's cooldown by storing a non-zero value in its timer slot.
        Assert.NotEqual(0L, StaticData.PD.QuestGiverTimers[0]);
        // After 5.1 s the completed panel has hidden again.
        EngineHost.Run(5.1f);
        Assert.False(Completed);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void RunningOverTheCitysWalkersWinsTheRunOverMission()
    {
        City();
        int reward = Accept(1), target = Target;
        // The run-over mission's HUD shows its own line in AddInfo.
        Assert.Equal("马路杀手", Hud("AddInfo"));
        Transform car = GameObject.Find("Alfa Town").transform;
        Walk(Player.transform, car.position + new Vector3(2f, 0f, 0f));
        EngineHost.Click(GameObject.Find("CarButton"));
        EngineHost.PointerDown(GameObject.Find("Joystick")); // full speed ahead
        EngineHost.SetTouches(new Touch { fingerId = 0, position = new Vector2(0f, 200f), phase = TouchPhase.Moved });
        EngineHost.Run(5f);
        // Each pass puts the car 4 units behind a living, enabled walker and runs 0.3 s with the
        // joystick held, for at most 60 passes.
        for (int i = 0; i < 60 && !Completed; i++) // at the next walker on the sidewalks: the dead come back
        {
            var walker = Array.Find(UnityEngine.Object.FindObjectsOfType<PedestrianNPC>(), w => w.enabled && w.GetComponent<HealthController>().isLived);
            car.position = walker.transform.position - car.forward * 4f;
            EngineHost.Run(0.3f);
        }
        Assert.True(Completed);
        Assert.InRange(target, 20, 50);
        Assert.Equal(reward.ToString(), StoryQuestController.I.MissionUI.Completed.RewardCoinsText.text);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void RampageCountsTheDamageThePlayerDeals()
    {
        City();
        int reward = Accept(5), money = PlayerController.I.ControlMoney.Money;
        var victim = Victim(5000);
        // Damage credited to a different object adds nothing to the count.
        victim.TakeDamage(500, true, new GameObject("Bandit"));
        Assert.StartsWith("0 / ", Hud("Count"));
        victim.TakeDamage(300, true, Player);
        Assert.StartsWith("300 / ", Hud("Count"));
        // 300 plus 1400 gives 1700 of the player's damage, which completes the mission.
        victim.TakeDamage(1400, true, Player);
        Assert.True(Completed);
        Assert.Equal(money + reward, PlayerController.I.ControlMoney.Money);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void StolenCarDrivenToTheDropOffWins()
    {
        City();
        int reward = Accept(2), money = PlayerController.I.ControlMoney.Money;
        var arrows = Ui("CheckPointArrows").transform;
        // One arrow is shown while the game runs; pausing hides it and closing the pause panel
        // shows it again.
        Assert.Equal(1, arrows.childCount); // the arrow points at the car, hidden while paused
        EngineHost.Click(GameObject.Find("PauseButton"));
        Assert.False(arrows.GetChild(0).gameObject.activeSelf);
        EngineHost.Click(Ui("PausePanel/Tabs/Close"));
        Assert.True(arrows.GetChild(0).gameObject.activeSelf);
        // The drop-off is only found after the player is in the stolen car.
        Assert.Null(GameObject.Find("WaypointsCars/DropOff"));
        var car = EnterMissionCar();
        var dropOff = GameObject.Find("WaypointsCars/DropOff");
        Assert.NotNull(dropOff);
        Walk(car, dropOff.transform.position);
        Assert.True(Completed);
        Assert.Equal(money + reward, PlayerController.I.ControlMoney.Money);
        EngineHost.Step();
        // Unity's == treats a destroyed object as null, so this shows the delivered car was
        // removed.
        Assert.True(car == null);
        Assert.Null(UnityEngine.Object.FindObjectOfType<IconFollower>());
        Assert.Equal(0, arrows.childCount);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void CourierRunsTheCourseAgainstTheClock()
    {
        City();
        Accept(4);
        int start = Seconds(Hud("Timer"));
        EngineHost.Run(2f);
        Assert.Equal(start - 2, Seconds(Hud("Timer")));
        // Running the whole remaining time at 0.25 s steps ends the countdown. The loss sets no
        // cooldown, so giver 4 offers the mission again at once.
        EngineHost.Run(start, 0.25f); // the countdown ends: lost, and the giver offers it again
        Assert.True(Failed);
        int reward = Accept(4);
        // The rifle's total ammo is noted so the ammo reward can be checked on it after the win.
        int money = PlayerController.I.ControlMoney.Money, rifle = PlayerController.I.ControlWeapon.GetWeaponByKind(WeaponsKinds.RifleM16).OverAllAmmo;
        var car = EnterMissionCar(); // the car waits at the start: the first checkpoint is reached at once
        var point = CheckpointsCars.I.MainCheckPoint.transform;
        // Three more checkpoints each raise the timer; the fourth walk, after the loop, finishes
        // the course.
        for (int i = 1; i < 4; i++)
        {
            int before = Seconds(Hud("Timer"));
            Walk(car, point.position);
            EngineHost.Run(1f);
            Assert.True(Seconds(Hud("Timer")) > before); // each checkpoint adds time
        }
        Walk(car, point.position);
        Assert.True(Completed);
        Assert.Equal(ammo.ToString(), StoryQuestController.I.MissionUI.Completed.RewardAmmoText.text);
        Assert.Equal(money + reward, PlayerController.I.ControlMoney.Money);
        Assert.Equal(rifle + ammo, PlayerController.I.ControlWeapon.GetWeaponByKind(WeaponsKinds.RifleM16).OverAllAmmo);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void SurvivalIsWonByLastingTheTimeAtTheGivenStars()
    {
        City();
        int reward = Accept(3), money = PlayerController.I.ControlMoney.Money;
        // In survival, the HUD count's target is the star level the police are set to.
        int stars = Target, time = Seconds(Hud("Timer"));
        Assert.Equal(stars, PoliceController.Instance.Stars);
        Walk(Player.transform, new Vector3(5f, 0f, 0f)); // into the parked car and far from the police
        EngineHost.Click(GameObject.Find("CarButton"));
        // The player's car is moved 400 units away from the police before the clock runs.
        Walk(GameObject.Find("Alfa Town").transform, new Vector3(0f, 0f, -400f));
        // With 5 s still left the mission is not won, and the stars have stayed at their level; 6
        // more seconds pass the end and win it.
        EngineHost.Run(time - 5f, 0.5f);
        Assert.Equal(stars, PoliceController.Instance.Stars); // the stars do not wear off
        Assert.False(Completed);
        EngineHost.Run(6f, 0.5f);
        Assert.True(Completed);
        Assert.Equal(money + reward, PlayerController.I.ControlMoney.Money);
        // Exceptions are only counted as failures when they come from mission code, matched by
        // "SOLTAZO" in the stack trace.
        Assert.DoesNotContain(EngineHost.Exceptions, e => e.StackTrace.Contains("SOLTAZO")); // traffic crashes are not the missions'
    }

    [Theory]
    [InlineData(0, "death")]
    [InlineData(3, "death")]
    [InlineData(2, "car")]
    public void MissionsAreLost(int giver, string how)
    {
        City();
        Accept(giver);
        int money = PlayerController.I.ControlMoney.Money;
        // Givers 0 and 3 are lost through the player's death from 1000 damage; giver 2 is lost by
        // wrecking the stolen car.
        if (how == "death")
            CurrentPlayer.Info.LifeControl.TakeDamage(1000, true);
        else
            UnityEngine.Object.FindObjectOfType<IconFollower>().followTarget.GetComponent<CarLifeControl>().SetDamage(100000f);
        Assert.True(Failed);
        Assert.False(StoryQuestController.I.haveMission);
        Assert.Equal(money, PlayerController.I.ControlMoney.Money);
        // The timer slot stays 0, and the giver's view is back so the mission can be taken again.
        Assert.Equal(0L, StaticData.PD.QuestGiverTimers[giver]); // no cooldown after a loss
        Assert.NotNull(GameObject.Find("QuestGiver_" + giver + "/View"));
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void TasksPanelShowsTheMissionAndRestartsOrSkipsIt()
    {
        City();
        EngineHost.Click(GameObject.Find("PauseButton"));
        EngineHost.Click(GameObject.Find("TasksTab"));
        EngineHost.Step();
        // Before any mission, the tasks tab shows only its not-available text.
        Assert.Equal("任务准备中", GameObject.Find("NotAvailableMission").GetComponent<Text>().text);
        Assert.Null(GameObject.Find("MissionTaskPanel"));
        EngineHost.Click(Ui("PausePanel/Tabs/Close"));
        Accept(0);
        Kill(1, Player);
        EngineHost.Click(GameObject.Find("PauseButton"));
        EngineHost.Click(GameObject.Find("TasksTab"));
        Assert.Equal("大狂欢", Text("PausePanel/TasksPanel/MissionTaskPanel/Name"));
        Assert.Equal("任务", Text("PausePanel/TasksPanel/MissionTaskPanel/Giver"));
        // Integer division: after one kill with a target of 10, the panel shows "10%".
        Assert.Equal((100 / Target) + "%", Text("PausePanel/TasksPanel/MissionTaskPanel/PercentProgress"));
        // Restart resets the count to 0 and keeps the mission running. Skip ends the mission
        // without the failed panel and brings the giver back.
        EngineHost.Click(Ui("PausePanel/TasksPanel/MissionTaskPanel/Restart"));
        Assert.StartsWith("0 / ", Hud("Count"));
        Assert.True(StoryQuestController.I.haveMission);
        Assert.Null(GameObject.Find("QuestGiver_0/View"));
        EngineHost.Click(Ui("PausePanel/TasksPanel/MissionTaskPanel/Skip"));
        Assert.NotNull(Ui("PausePanel/TasksPanel/NotAvailableMission"));
        Assert.False(StoryQuestController.I.haveMission);
        Assert.Null(Ui("SOLTAZOMissionUI/Panel"));
        Assert.False(Failed);
        Assert.NotNull(GameObject.Find("QuestGiver_0/View"));
        Assert.Empty(EngineHost.Exceptions);
    }

    static void WinRampage()
    {
        Accept(5);
        Walk(Player.transform, Vector3.zero);
        // A fresh rampage completes on 1400 of the player's damage dealt in one hit.
        Victim(5000).TakeDamage(1400, true, Player);
        Assert.True(Completed);
    }

    [Fact]
    public void GiverCanBeDeclinedAndMakesThePlayerWaitAfterAWin()
    {
        City();
        EnterGiver(5);
        // Declining closes the offer, unpauses the game and starts nothing.
        EngineHost.Click(Ui("SOLTAZOQuestGiverUI/Panel/Cancel"));
        Assert.Equal(1f, Time.timeScale);
        Assert.Null(Offer);
        Assert.False(StoryQuestController.I.haveMission);
        WinRampage();

        // After a win the giver shows its wait. The wait keeps counting down even while timeScale
        // is 0.
        EnterGiver(5); // paused: the wait counts down in real time
        Assert.Equal(0f, Time.timeScale);
        Assert.Null(Ui("SOLTAZOQuestGiverUI/Panel/Available"));
        int wait = Seconds(Text("SOLTAZOQuestGiverUI/Panel/NotAvailable/TimerWait"));
        Assert.InRange(wait, 50, 60);
        EngineHost.Run(3.5f);
        // 3.5 s later the shown wait has dropped by 2 to 4 seconds.
        Assert.InRange(Seconds(Text("SOLTAZOQuestGiverUI/Panel/NotAvailable/TimerWait")), wait - 4, wait - 2);
        // Once the wait runs out, the offer replaces it while the player is still in the zone.
        EngineHost.Run(wait, 0.25f); // the wait ends: the offer replaces it
        Assert.NotNull(Ui("SOLTAZOQuestGiverUI/Panel/Available"));
        WinRampage();
        // Winning again does not reopen the giver's panel; its wait view only shows on entering
        // the zone.
        Assert.Null(Offer); // the wait view shows only when the giver is entered
        Assert.Equal(1f, Time.timeScale);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void GiverCooldownIsKeptInTheSavedProfile()
    {
        City();
        // The current UTC ticks make giver 1 look freshly won. The scene is reloaded and the giver
        // reads that time from the profile, so it shows its wait.
        StaticData.PD.QuestGiverTimers[1] = DateTime.UtcNow.Ticks;
        EngineHost.LoadScene(Scenes.City);
        EngineHost.Run(17f, 0.25f);
        EnterGiver(1);
        Assert.NotNull(Ui("SOLTAZOQuestGiverUI/Panel/NotAvailable"));
        Assert.Null(Ui("SOLTAZOQuestGiverUI/Panel/Available"));
        Assert.Empty(EngineHost.Exceptions);
    }

    // A listener of the countdown's end hears it when the time is out, not when the countdown starts.
    [Fact]
    public void CountdownEndsWhenItsTimeIsOut()
    {
        City();
        int ended = 0;
        SOLTAZOTimeController.I.TimerEnd += () => ended++;
        // Right after ActivateTimer, TimerEnd has not fired; it fires once the 2 s have run out.
        SOLTAZOTimeController.I.ActivateTimer(TimeSpan.FromSeconds(2), false);
        Assert.Equal(0, ended);
        EngineHost.Run(2.5f);
        Assert.Equal(1, ended);
    }
}
