/*
 * Tests of the city scene, each run through the same steps. Each test rebuilds the City scene with
 * City(), advances simulated time with EngineHost.Run (seconds) or EngineHost.Step (one frame),
 * and then checks positions, AI states, HUD stars and health. Private AI fields are read by
 * reflection through Action and Mode. Most tests end by asserting that EngineHost.Exceptions is
 * empty, so an exception thrown in any update fails the test even when every other check passes.
 */
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// City life: traffic, police and stars, pedestrians, gangs, AI movement, death, culling.
public class CityLifeTests
{
    /// <summary>
    /// The player's transform, looked up on each use, so moving it through this property moves the
    /// hero the scene knows.
    /// </summary>
    static Transform Player { get { return CurrentPlayer.Info.TF; } }

    /// <summary>
    /// The order of these steps matters. Reset clears whatever the previous test left in the
    /// engine. The profile key is written before Load so the loaded player data sees it. Scenes are
    /// registered and booted before the City scene is loaded, and one Step runs a first frame
    /// before any test looks at the scene.
    /// </summary>
    static void City()
    {
        EngineHost.Reset();
        PlayerPrefs.SetString("COMPLETE_MISSION1", "1"); // a profile past mission 1
        // A fresh PlayerData per test, so money or progress changed by one test does not leak into
        // the next.
        StaticData.PD = new StaticData.PlayerData();
        StaticData.PD.Load();
        Scenes.Register();
        StartTests.Boot();
        EngineHost.LoadScene(Scenes.City);
        EngineHost.Step();
    }

    static GameObject Find(string name) { return GameObject.Find(name); }

    // The HUD stars as the player sees them: * lit, . dark.
    static string Stars()
    {
        // Each image whose sprite is named "StarOn" gives '*', any other gives '.'. With five
        // images and two lit, the result is "**...".
        return string.Concat(Object.FindObjectOfType<CopStarsPan>().StarsImages.Select(i => i.sprite.name == "StarOn" ? "*" : "."));
    }

    static string Action(PedestrianNPC npc)
    {
        // actionType is private, so it is read by reflection. If the field is renamed, GetField
        // gives null and the call after it throws.
        return typeof(PedestrianNPC).GetField("actionType", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(npc).ToString();
    }

    static string Mode(Transform car)
    {
        // Reads the car's private behaviorSelector the same way; the tests compare its text with
        // "Chaser" or "None".
        return typeof(TSTrafficAI).GetField("behaviorSelector", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(car.GetComponent<TSTrafficAI>()).ToString();
    }

    static float Dist(Component a, Transform b) { return Vector3.Distance(a.transform.position, b.position); }

    [Fact]
    public void TrafficCarsDriveTheLaneReserveAheadAndQueueBehindAStoppedCar()
    {
        // After 3 s car1 has moved past x = -22 and kept its lane at z = 40 to one decimal. Every
        // point it has reserved ahead carries its own navigation ID.
        City();
        GameObject car1 = Find("TrafficCar1"), car2 = Find("TrafficCar2");
        EngineHost.Run(3f);
        Assert.True(car1.transform.position.x > -22f);
        Assert.Equal(40f, car1.transform.position.z, 1);
        var nav = car1.GetComponent<TSNavigation>();
        Assert.NotEmpty(nav.reservedPoints);
        Assert.All(nav.reservedPoints, r => Assert.Equal(nav.myID, r.point.reservationID));

        // With car2 stopped in front, car1 is expected to come to rest 4 to 20 m behind it along x
        // rather than drive into it.
        car2.GetComponent<SimpleCarController>().canControl = false;
        EngineHost.Run(10f);
        Assert.Equal(0f, car1.GetComponent<SimpleCarController>().speed, 1);
        float gap = car2.transform.position.x - car1.transform.position.x;
        Assert.InRange(gap, 4f, 20f);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void TrafficCarLongUpsideDownTakes200Damage()
    {
        City();
        var car = Find("TrafficCar1");
        Quaternion upright = car.transform.rotation;
        // Two 6 s tilts, each followed by 1 s upright, must leave Life at 100, so the upside-down
        // time starts again once the car is righted.
        for (int i = 0; i < 2; i++) // short tilts, righted each time, add up to nothing
        {
            car.transform.rotation = Quaternion.Euler(0f, 0f, 180f);
            EngineHost.Run(6f);
            car.transform.rotation = upright;
            EngineHost.Run(1f);
        }
        Assert.Equal(100f, car.GetComponent<CarLifeControl>().Life);
        // One unbroken tilt leaves the car alive at 9 s and gone with Life 0 at 11 s, so the limit
        // lies between those two times.
        car.transform.rotation = Quaternion.Euler(0f, 0f, 180f);
        EngineHost.Run(9f);
        Assert.True(car.activeSelf);
        Assert.Equal(100f, car.GetComponent<CarLifeControl>().Life);
        EngineHost.Run(2f);
        Assert.False(car.activeSelf);
        Assert.Equal(0f, car.GetComponent<CarLifeControl>().Life);
    }

    [Fact]
    public void CrimeGivesStarsCopsAndThePoliceCarComeAndCalmEndsTheChase()
    {
        City();
        var police = Find("PoliceCar").transform;
        // Distance is taken before the crime. After 8 s the police car must be within half of it.
        float carFrom = Dist(police, Player);
        Assert.Equal(".....", Stars());
        // A crime worth 10 lights one star. StarRatingLevelsDecayAndDeath shows that 9 lights
        // none.
        PoliceController.Instance.AddCrimeStar(10);
        Assert.Equal("*....", Stars());
        EngineHost.Run(8f);
        var cops = PoliceController.Instance.livedPolicemans;
        Assert.All(cops, c => Assert.Contains(c.behaviorType, new[] { PolicemanState.RunToTarget, PolicemanState.Attack }));
        Assert.True(Dist(police, Player) < carFrom / 2f);
        Assert.Equal("Chaser", Mode(police));
        Assert.True(CurrentPlayer.Info.LifeControl.HP < 100);

        // Clearing the stars darkens the HUD within 1 s. Over the next 3 s no cop attacks, the
        // player's HP stays the same and the police car leaves chase mode.
        PoliceController.Instance.SetStarsToZero();
        EngineHost.Run(1f);
        Assert.Equal(".....", Stars());
        int hp = CurrentPlayer.Info.LifeControl.HP;
        EngineHost.Run(3f);
        Assert.All(cops, c => Assert.NotEqual(PolicemanState.Attack, c.behaviorType));
        Assert.Equal(hp, CurrentPlayer.Info.LifeControl.HP);
        Assert.Equal("None", Mode(police));
        Assert.Empty(EngineHost.Exceptions);
    }

    // At one star with the hero driving, the cops punch at his car: a fist that finds no one hurts no one.
    [Fact]
    public void CopsPunchingAtTheHerosCarThrowNothing()
    {
        City();
        // Tapping the car button puts the hero in a car, checked by a non-null
        // CurrentObjectPlayerControl. The test then only requires 10 s of pursuit without an
        // exception.
        EngineHost.Click(Find("CarButton"));
        Assert.NotNull(CurrentPlayer.CurrentObjectPlayerControl);
        PoliceController.Instance.AddCrimeStar(10);
        EngineHost.Run(10f);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void StarRatingLevelsDecayAndDeath()
    {
        City();
        var police = PoliceController.Instance;
        // Crime points add up across calls: 9 gives no star, 9 + 41 gives two, and a large amount
        // caps at five. Setting Stars directly also updates the HUD.
        police.AddCrimeStar(9);
        Assert.Equal(".....", Stars());
        police.AddCrimeStar(41);
        Assert.Equal("**...", Stars());
        police.AddCrimeStar(1000);
        Assert.Equal("*****", Stars());
        police.Stars = 2;
        Assert.Equal("**...", Stars());

        // Calm, no police car on the street and no cop within 25 m: the HUD loses a star after 30 s.
        Find("PoliceCar").SetActive(false);
        // The player is sent far from every cop, and the police car is off, so the conditions for
        // decay hold.
        Player.position = new Vector3(0f, 0f, -400f);
        // At 29 s both stars remain; by 32 s one has gone, which puts the decay time between them.
        EngineHost.Run(29f);
        Assert.Equal("**...", Stars());
        EngineHost.Run(3f);
        Assert.Equal("*....", Stars());
        police.AddCrimeStar(1); // a minor crime after the decay stays at the star left
        Assert.Equal("*....", Stars());

        // The player's death clears the stars in the HUD and in the controller within 3 s.
        CurrentPlayer.Info.LifeControl.TakeDamage(1000, true);
        EngineHost.Run(3f);
        Assert.Equal(".....", Stars());
        Assert.Equal(0, police.Stars);
    }

    [Fact]
    public void CopsPatrolRunToShotsAndArePooledOnDeathForPursuit()
    {
        City();
        EngineHost.Run(1f);
        var cops = PoliceController.Instance.livedPolicemans.ToList();
        // After 1 s every policeman slot is filled, and each cop is patrolling or moving.
        Assert.Equal(PoliceController.Instance.MaxPolicemansNumber, cops.Count);
        Vector3 before = cops[0].transform.position;
        EngineHost.Run(1f);
        Assert.NotEqual(before, cops[0].transform.position);
        Assert.All(cops, c => Assert.Contains(c.behaviorType, new[] { PolicemanState.Patrol, PolicemanState.Moving }));

        var shooter = new GameObject("Shooter").transform;
        shooter.position = new Vector3(0f, 0f, 20f);
        // A shot 20 m from the origin sends every cop to it at once, before any time passes.
        ShootingNotifier.Instance.CheckPedestriansAfterShooting(shooter);
        Assert.All(cops, c => Assert.Equal(PolicemanState.RunToTarget, c.behaviorType));
        EngineHost.Run(14f); // at the shot they look around, then patrol on
        Assert.All(cops, c => Assert.Contains(c.behaviorType, new[] { PolicemanState.Search, PolicemanState.Moving }));

        var dead = cops[0];
        // A killed cop goes into the pool and out of the living list at once. His GameObject is
        // turned off within 4.5 s.
        dead.myHealther.TakeDamage(1000, true);
        Assert.Contains(dead, PoliceController.Instance.pull);
        Assert.DoesNotContain(dead, PoliceController.Instance.livedPolicemans);
        EngineHost.Run(4.5f);
        Assert.False(dead.gameObject.activeSelf);

        // With a star and a free slot the pooled cop comes back for the pursuit at a patrol point.
        CurrentPlayer.Info.LifeControl.Immortal = true;
        Find("PoliceCar").SetActive(false);
        PoliceController.Instance.AddCrimeStar(10);
        EngineHost.Run(14f);
        Assert.True(dead.gameObject.activeSelf);
        Assert.Contains(dead, PoliceController.Instance.livedPolicemans);
        Player.position = new Vector3(-60f, 0f, 0f); // he runs after the player who ran off
        EngineHost.Run(15f);
        // After the player jumps to x = -60, the returned cop must close to 12 m within 15 s.
        Assert.InRange(Dist(dead, Player), 0f, 12f);
        Assert.Empty(EngineHost.Exceptions);
    }

    // Made on call, a policeman is the pooled cop, back at the patrol point near the player; with no point near, none.
    [Fact]
    public void MadePolicemanIsThePooledCopAtThePointNearThePlayer()
    {
        City();
        EngineHost.Run(1f);
        var police = PoliceController.Instance;
        var dead = police.livedPolicemans[0];
        // The cop is killed and given 4.5 s to be pooled and turned off before MakePoliceman is
        // asked for him.
        dead.myHealther.TakeDamage(1000, true);
        EngineHost.Run(4.5f);
        Player.position = new Vector3(-30f, 0f, 8f);
        // With the player at (-30, 0, 8), the same GameObject comes back and is placed on the
        // first sidewalk point.
        Assert.Same(dead.gameObject, police.MakePoliceman());
        Assert.Equal(SidewalkLanes.I.points[0].position, dead.transform.position);

        Player.position = new Vector3(0f, 0f, 5000f);
        // With the player 5000 m away no patrol point is near enough, and no cop is made.
        Assert.Null(police.MakePoliceman());
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void RouteCarFollowsItsPathAndRaisesFinished()
    {
        City();
        var ai = Find("TrafficCar1").GetComponent<TSTrafficAI>();
        bool finished = false;
        ai.OnFinishedPath += () => finished = true;
        // A two-point path: first to (-10, 0, 40), then to (0, 0, 30) with a speed limit of 20.
        // Count matches the array length.
        ai.SetPath(new WayPointsPathData { Count = 2, Path = new[] { new WayPointsData { Position = new Vector3(-10f, 0f, 40f) }, new WayPointsData { Position = new Vector3(0f, 0f, 30f), MaxSpeed = 20f } } });
        ai.SetMode(TSTrafficAI.AIMode.FollowPath);
        EngineHost.Run(15f);
        Assert.True(finished);
        // Within 15 s the car must raise OnFinishedPath and stop within stopDistance of the last
        // point.
        Assert.InRange(Vector3.Distance(ai.transform.position, new Vector3(0f, 0f, 30f)), 0f, ai.stopDistance);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void PedestriansWalkTheSidewalksFleeShotsAndFightBackOrRun()
    {
        City();
        var peds = Object.FindObjectsOfType<PedestrianNPC>();
        Vector3 from = peds[1].transform.position;
        EngineHost.Run(2f);
        // peds[1] must cover more than 2 m in 2 s, and every pedestrian must be walking.
        Assert.True(Vector3.Distance(from, peds[1].transform.position) > 2f);
        Assert.All(peds, p => Assert.Equal("Moving", Action(p)));

        // A shot at the player makes every pedestrian either run or freeze in fear, with no time
        // passing.
        ShootingNotifier.Instance.CheckPedestriansAfterShooting(Player);
        Assert.All(peds, p => Assert.Contains(Action(p), new[] { "Runaway", "Fear" }));

        // Punched: half fight back (fists out), the others run.
        EngineHost.Run(16f);
        var ped = peds[0];
        var seen = new System.Collections.Generic.SortedSet<string>();
        // Each pass turns the pedestrian off and on again, puts him 1 m in front of the player and
        // punches him, then records what he does 0.6 s later. The loop stops after 12 tries, or
        // once both outcomes have been seen and the last one is Fighting, so ped is left as a
        // fighter.
        for (int i = 0; i < 12 && !(seen.Count == 2 && Action(ped) == "Fighting"); i++)
        {
            ped.gameObject.SetActive(false);
            ped.gameObject.SetActive(true);
            ped.transform.position = Player.position + Vector3.forward;
            ped.CheckStateAfterPunch(Player);
            EngineHost.Run(0.6f);
            seen.Add(Action(ped));
        }
        Assert.Equal(new[] { "Fighting", "Runaway" }, seen);
        var fighter = ped;
        Assert.True(fighter.GetComponent<Animator>().GetBool("KickHand"));
        // At 10 HP the fighter is expected to give up and run within 0.6 s.
        fighter.GetComponent<HealthController>().HP = 10;
        EngineHost.Run(0.6f);
        Assert.Equal("Runaway", Action(fighter));
        Assert.Empty(EngineHost.Exceptions);
    }

    // With no one alive to copy, the killed walkers do not come back as living copies on the dead layer.
    [Fact]
    public void WalkersAllKilledDoNotComeBackOnTheDeadLayer()
    {
        City();
        foreach (var ped in Object.FindObjectsOfType<PedestrianNPC>())
            ped.GetComponent<HealthController>().TakeDamage(1000, true);
        EngineHost.Run(4f);
        // After 4 s no pedestrian may be on layer 13, whether killed or newly made.
        Assert.DoesNotContain(Object.FindObjectsOfType<PedestrianNPC>(), w => w.gameObject.layer == 13);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void NoiseReachesNearbyPedestriansAndCopsHearDeaths()
    {
        City();
        EngineHost.Run(1f);
        var peds = Object.FindObjectsOfType<PedestrianNPC>();
        var far = new GameObject("FarShot").transform;
        far.position = new Vector3(0f, 0f, 5000f);
        // A shot 5000 m away must leave every pedestrian walking. Only nearby noise counts.
        ShootingNotifier.Instance.CheckPedestriansAfterShooting(far);
        Assert.All(peds, p => Assert.Equal("Moving", Action(p)));

        var victim = peds[0];
        // A death is heard like a shot: the other pedestrians flee or freeze, and every living cop
        // runs to it.
        victim.GetComponent<HealthController>().TakeDamage(1000, true);
        Assert.All(peds.Skip(1), p => Assert.Contains(Action(p), new[] { "Runaway", "Fear" }));
        Assert.All(PoliceController.Instance.livedPolicemans, c => Assert.Equal(PolicemanState.RunToTarget, c.behaviorType));
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void BanditWalkersAndAHiddenGangShownAndHiddenByDistance()
    {
        City();
        // At start there are four bandits, all walkers. After 3 s a gang of 2 to 5 non-walkers
        // exists but is hidden.
        Assert.Equal(4, BanditController.Instance.livedBandits.Count);
        Assert.All(BanditController.Instance.livedBandits, b => Assert.True(b.isWalker));
        EngineHost.Run(3f);
        var gang = BanditController.Instance.livedBandits.Where(b => !b.isWalker).ToList();
        Assert.InRange(gang.Count, 2, 5);
        Assert.All(gang, b => Assert.False(b.gameObject.activeSelf));

        // At z = -60 the player is close enough for the gang to be shown within 2.5 s. At z = 20
        // it is hidden again.
        Player.position = new Vector3(0f, 0f, -60f);
        EngineHost.Run(2.5f);
        Assert.All(gang, b => Assert.True(b.gameObject.activeSelf));
        Player.position = new Vector3(0f, 0f, 20f);
        EngineHost.Run(2.5f);
        Assert.All(gang, b => Assert.False(b.gameObject.activeSelf));
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void GangTalksAttacksThePlayerAndAHurtBanditRuns()
    {
        City();
        EngineHost.Run(3f);
        var gang = BanditController.Instance.livedBandits.Where(b => !b.isWalker).ToList();
        Player.position = new Vector3(0f, 0f, -60f);
        EngineHost.Run(2.5f);
        // Once shown, exactly one gang member is talking.
        Assert.Single(gang, b => b.isTalking);

        Player.position = new Vector3(0f, 0f, -90f);
        // Each bandit's distance to the player at z = -90 is recorded before the attack, so
        // approach can be checked afterwards.
        var far = gang.ToDictionary(b => b, b => Vector3.Distance(b.transform.position, Player.position));
        gang[0].AttackBand(Player);
        EngineHost.Run(2f);
        var hurt = gang.First(b => b.FightMode); // one that a friend's call did not send off
        Assert.True(Vector3.Distance(hurt.transform.position, Player.position) < far[hurt]);
        // Up to 50 steps of 0.1 s, that is 5 s, for him to reach the player and switch to Attack.
        for (int i = 0; i < 50 && hurt.behaviorType != BanditState.Attack; i++)
            EngineHost.Run(0.1f);
        Assert.Equal(BanditState.Attack, hurt.behaviorType); // he reached the player

        // At 1 HP the bandit must switch to Runaway within 1.1 s.
        hurt.GetComponent<HealthController>().HP = 1;
        EngineHost.Run(1.1f);
        Assert.Equal(BanditState.Runaway, hurt.behaviorType);
        Assert.Empty(EngineHost.Exceptions);
    }

    // A gunman who backs off from the player and comes back keeps one round of shots going, not two.
    [Fact]
    public void BanditGunmanBackingOffStopsHisShooting()
    {
        City();
        EngineHost.Run(1f);
        var gunman = BanditController.Instance.livedBandits.First(b => b.isWalker && b.HaveGun);
        int shots = 0;
        // Only shots whose shooter is the gunman's GameObject are counted.
        ShootingNotifier.Instance.Shoots += g => { if (g == gunman.gameObject) shots++; };
        CurrentPlayer.Info.LifeControl.Immortal = true;
        Player.position = gunman.transform.position + new Vector3(10f, 0f, 0f);
        gunman.AttackBand(Player, false);
        // Up to 10 s of 0.1 s steps until the first shot, with the player 10 m away along x.
        for (int i = 0; i < 100 && shots == 0; i++)
            EngineHost.Run(0.1f);
        // At 2 m the gunman must start backing away within 3 s. Back at 10 m he must return to
        // Attack.
        Player.position = gunman.transform.position + new Vector3(2f, 0f, 0f); // too close: he backs off
        for (int i = 0; i < 30 && gunman.behaviorType != BanditState.MovingAway; i++)
            EngineHost.Run(0.1f);
        Player.position = gunman.transform.position + new Vector3(10f, 0f, 0f);
        for (int i = 0; i < 30 && gunman.behaviorType != BanditState.Attack; i++)
            EngineHost.Run(0.1f);
        shots = 0;
        // Shots are counted again over 10 s. The player is put back 10 m from the gunman after
        // each 0.5 s, so the distance stays fixed. Between 1 and 4 shots in that time means one
        // round of fire, not two running together.
        for (int i = 0; i < 20; i++)
        {
            EngineHost.Run(0.5f);
            Player.position = gunman.transform.position + new Vector3(10f, 0f, 0f);
        }
        Assert.Equal(BanditState.Attack, gunman.behaviorType);
        Assert.InRange(shots, 1, 4);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void AiWalksToATargetRaisesReachedAndStopsWhenDeactivated()
    {
        City();
        var ped = Object.FindObjectsOfType<PedestrianNPC>()[0];
        // The pedestrian's own script is turned off so that only the AI controller moves him.
        ped.enabled = false;
        var ai = ped.AI;
        int reached = 0, deactive = 0;
        ai.WasReachedTarget += () => reached++;
        ai.WasDeactive += () => deactive++;
        var target = ped.transform.position + new Vector3(6f, 0f, 0f);
        // A target 6 m along x must be reached within 4 s, within 0.6 m, with WasReachedTarget
        // raised exactly once.
        ai.SetTarget(target);
        EngineHost.Run(4f);
        Assert.Equal(1, reached);
        Assert.InRange(Vector3.Distance(target, ped.transform.position), 0f, 0.6f);

        // A look across north (0/360 degrees) ends; a target that moves a little each frame is kept after.
        ai.SetTarget(ped.transform.position + new Vector3(-1f, 0f, 8f)); // he ends up facing a little west of north
        EngineHost.Run(5f);
        int looked = 0;
        ai.IsLookTargetAsSignal += () => looked++;
        Player.position = ped.transform.position + new Vector3(0f, 0f, 10f);
        // The player is put 10 m due north. The look must end and raise IsLookTargetAsSignal once
        // within 1 s, even though the heading crosses 0/360 degrees.
        ai.LookAtTarget(Player); // due north
        EngineHost.Run(1f);
        Assert.Equal(1, looked);
        ai.HackToOptimize = 1f; // the path is worked out again once the target is 1 m from the last destination
        ai.AITypeTarget = ImprovedAICharacterControl.TypeAITarget.Dynamic;
        ai.SetTarget(Player);
        // Over 240 frames the player drifts 4.8 m along x, 0.02 m per frame. The dynamic target
        // must keep the pedestrian within 3 m of him.
        for (int i = 0; i < 240; i++)
        {
            Player.position += new Vector3(0.02f, 0f, 0f);
            EngineHost.Step();
        }
        Assert.InRange(Dist(ped, Player), 0f, 3f);

        ai.SetTarget(ped.transform.position + new Vector3(0f, 0f, 10f));
        EngineHost.Run(1f);
        // Deactivating mid-walk must raise WasDeactive once, leave the controller in NoActive, and
        // leave the character idle.
        ai.Active(false);
        EngineHost.Run(1f);
        Assert.Equal(1, deactive);
        Assert.Equal(ImprovedAICharacterControl.AIStateControl.NoActive, ai.State);
        Assert.Equal(MovementType.Idle, ped.GetComponent<ThirdPersonCharacter>().Info.TypeMove);
    }

    [Fact]
    public void DeadActorFallsOnTheDeadLayerAndResetGivesFullHealth()
    {
        City();
        var cop = PoliceController.Instance;
        EngineHost.Run(0.5f);
        var actor = cop.livedPolicemans[0];
        int layer = actor.gameObject.layer;
        // Death moves the actor to layer 13, makes his body kinematic and turns off his capsule
        // collider.
        actor.myHealther.TakeDamage(1000, true);
        Assert.Equal(13, actor.gameObject.layer);
        Assert.True(actor.GetComponent<Rigidbody>().isKinematic);
        Assert.False(actor.GetComponent<CapsuleCollider>().enabled);

        // SetDefault(true) must undo all three changes and restore HP to the full Health value.
        actor.GetComponent<Character>().SetDefault(true);
        Assert.Equal(layer, actor.gameObject.layer);
        Assert.Equal(actor.myHealther.Health, actor.myHealther.HP);
        Assert.True(actor.myHealther.isLived);
        Assert.False(actor.GetComponent<Rigidbody>().isKinematic);
    }

    [Fact]
    public void FarRenderersAreCulled()
    {
        City();
        // One more frame runs the culling. At the start only Lamp0 is drawn; with the player at z
        // = 190 only Lamp2 is drawn.
        EngineHost.Step();
        var lamps = Enumerable.Range(0, 3).Select(i => Find("Lamp" + i).GetComponent<MeshRenderer>()).ToArray();
        Assert.Equal(new[] { true, false, false }, lamps.Select(l => l.enabled));
        Player.position = new Vector3(0f, 0f, 190f);
        EngineHost.Step();
        Assert.Equal(new[] { false, false, true }, lamps.Select(l => l.enabled));
        Assert.Empty(EngineHost.Exceptions);
    }
}
