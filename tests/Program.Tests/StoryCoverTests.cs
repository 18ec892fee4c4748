using System;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

// Part G, the rest: the ambush cutscene and the cover fight of the tutorial's level 2, the mission-2
// cutscenes and the hallway cover fight (public calls, no caller in src).
public class StoryCoverTests
{
    static bool Until(Func<bool> done, float seconds)
    {
        for (float t = 0f; t < seconds && !done(); t += 0.05f)
            EngineHost.Step(0.05f);
        return done();
    }

    static Vector3 Hero => PlScrN.Info.TF.position;

    // The tutorial's level 2, as checkpoint 6 leaves it: the hero at the warp; then he walks into the ambush.
    static CtSc_2 ToAmbush()
    {
        EngineHost.Reset();
        Scenes.Register();
        EngineHost.LoadScene(Scenes.Tutorial);
        Assert.True(Until(() => TutHandlerScr.I.enabled, 40f)); // the intro hands over
        TutHandlerScr.I.enabled = false; // level 1's lessons are behind (they watch only level 1)
        var mission = TutorialMissionController.Instance;
        mission.part1.SetActive(false);
        mission.part2.SetActive(true);
        PlScrN.Info.TF.position = mission.WarpGO.transform.position;
        EngineHost.Step();
        var cs = Object.FindObjectOfType<CtSc_2>();
        PlScrN.Info.TF.position = cs.transform.position;
        EngineHost.Run(0.2f);
        return cs;
    }

    [Fact]
    public void AmbushShootsZedInTheLegThenTurnsOnTheCoverFight()
    {
        CtSc_2 cs = ToAmbush();
        Assert.True(cs.CutSceneCam.activeSelf && !cs.TPCam.activeSelf);
        string shot = QuestMsgN.GetDialog(0, 5)[0].text; // Zed runs out, the thugs fire
        Assert.True(Until(() => DialogViewer.I.DialogText.text == shot, 10f));
        EngineHost.Run(0.3f);
        Assert.True(cs.IACC[2].GetComponent<Animator>().GetBool("fire"));
        Until(() => cs.CoverCombat2.activeSelf, 30f);
        Assert.True(cs.CoverCombat2.activeSelf);
        var zed = cs.IACC[1];
        Assert.True(zed.GetComponent<Animator>().GetBool("Sit"));
        Assert.Equal(cs.Positions[6].position, zed.transform.position);
        Assert.False(cs.gameObject.activeSelf || cs.CutSceneCam.activeSelf);
        Assert.True(cs.TPCam.activeSelf);
        Assert.Equal(CameraState.FixedDirection, FreeLookCam.I.CurrentState);
        Assert.Empty(EngineHost.Exceptions);
    }

    static GameObject Pad => GameObject.Find("CoverTouchPad");

    // A tap on the cover touch pad where the thug stands on screen, then the fire button held till he falls.
    static bool TapAndShoot(EnStrangerScr thug)
    {
        Vector2 at = Camera.main.WorldToScreenPoint(thug.targetPos.position);
        EngineHost.PointerDown(Pad, at);
        EngineHost.Step();
        EngineHost.PointerUp(Pad, at);
        EngineHost.Step();
        var fire = GameObject.Find("ShootButton2");
        EngineHost.PointerDown(fire);
        bool dead = Until(thug.IsDead, 15f);
        EngineHost.PointerUp(fire);
        Until(() => false, 3f);
        return dead;
    }

    [Fact]
    public void CoverFightRunsHeroToCoverThenGivesControlBackWhenLinesAreClear()
    {
        CtSc_2 cs = ToAmbush();
        Until(() => cs.CoverCombat2.activeSelf, 40f);
        CoverSysScr fight = cs.CoverCombat2.GetComponent<CoverSysScr>();
        Assert.True(Until(fight.IsInCombat, 5f));
        Assert.False(MobileJoystick.I.gameObject.activeInHierarchy);
        Assert.True(Until(() => Vector3.Distance(Hero, fight.combatLines[0].linePoints[1].transform.position) < 1f, 10f));
        Assert.Equal(1, fight.GetCoverIndex()); // the starting point it runs to (was 0)
        Until(() => false, 1f);
        EnStrangerScr[] thugs = fight.combatLines.SelectMany(l => l.lineEnemies).ToArray();
        Assert.True(Until(() => thugs[0].GetComponent<Animator>().GetBool("fire"), 6f)); // they pop out
        Assert.True(TapAndShoot(thugs[1]));
        Assert.True(TapAndShoot(thugs[0]));
        Assert.True(Until(() => Vector3.Distance(Hero, fight.combatLines[1].linePoints[0].transform.position) < 1f, 10f));
        Assert.True(TapAndShoot(thugs[2]));
        Assert.False(fight.IsInCombat() || fight.enabled);
        Assert.True(MobileJoystick.I.gameObject.activeInHierarchy);
        Assert.Empty(EngineHost.Exceptions);
    }

    static void City()
    {
        EngineHost.Reset();
        Scenes.Register();
        EngineHost.LoadScene(Scenes.City);
        EngineHost.Step();
    }

    [Fact]
    public void TommyArrivesTalksAndLeavesThenControlReturns()
    {
        City();
        var cs = GameObject.Find("Mission2Cutscenes").GetComponentInChildren<CutSceneM2_2>(true);
        CharAbout tommy = GameObject.Find("Mission2Cutscenes").transform.Find("Tommy").GetComponent<CharAbout>();
        int ended = 0;
        cs.EndCutScene += () => ended++;
        cs.MainStart(tommy, PlScrN.Info, GameObject.Find("TommyCar").GetComponent<AboutCar>());
        Assert.False(UIGamePanel.I.gameObject.activeSelf || FreeLookCam.I.enabled);
        Assert.True(FlyingCamImproved.I.enabled);
        Assert.True(Until(() => DialogViewer.I.Panel.activeSelf, 30f));
        Assert.Equal(QuestMsgN.GetDialog(1, 5)[0].text, DialogViewer.I.DialogText.text);
        Assert.True(tommy.GO.activeSelf);
        Assert.True(Vector3.Distance(cs.pTCar2.position, cs.tCarObj.position) < 2f); // the car drove in
        Assert.True(Until(() => ended == 1, 60f));
        Assert.True(UIGamePanel.I.gameObject.activeSelf && FreeLookCam.I.enabled && !FlyingCamImproved.I.enabled);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void TommyIsShotThenCopsAndTrafficComeBack()
    {
        City();
        Transform root = GameObject.Find("Mission2Cutscenes").transform;
        var cs = root.GetComponentInChildren<CutSceneM2_3>(true);
        CharAbout tommy = root.Find("Tommy").GetComponent<CharAbout>(), zed = root.Find("Zed").GetComponent<CharAbout>();
        tommy.gameObject.SetActive(true); // as the first cutscene and the mission leave them
        zed.gameObject.SetActive(true);
        WMetaCtrlN.I.IsSpawningOnDistance = false;
        int ended = 0;
        cs.EndCutScene += () => ended++;
        cs.MainStart(tommy, zed, PlScrN.Info);
        Assert.True(tommy.GO.activeSelf && zed.GO.activeSelf);
        Assert.True(tommy.Anim.GetBool("Scared"));
        Assert.True(Until(() => DialogViewer.I.DialogText.text == QuestMsgN.GetDialog(1, 6)[0].text, 5f));
        Assert.True(Until(() => tommy.Anim.GetBool("Scared") == false, 40f)); // the shots
        Assert.True(Until(() => ended == 1, 60f));
        Assert.False(tommy.GO.activeSelf || zed.GO.activeSelf);
        Assert.True(WMetaCtrlN.I.IsSpawningOnDistance);
        Assert.True(UIGamePanel.I.gameObject.activeSelf && FreeLookCam.I.enabled);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void HallwayFightSwipesBetweenCoversAndEnemiesPopOut()
    {
        City();
        CoverSysReworkedN sys = CoverSysReworkedN.Instance;
        HWquest quest = sys.CurrentMission;
        sys.ActivateMobsAndLines();
        Assert.True(sys.InCombat && FlyingCamImproved.I.enabled && !FreeLookCam.I.enabled);
        Assert.True(Until(() => Vector3.Distance(Hero, quest.StartPoint.transform.position) < 0.1f, 10f));
        HWenemy[] line0 = quest.Lines[0].EnemiesInLine;
        Assert.True(Until(() => line0[0].GetComponent<Animator>().GetBool(AnimatorHashes.b_Fire), 6f)); // pops out to shoot (his shots come from an animation event: none here)
        line0[0].SetMarker(); // the marker over an enemy (was: no panel, no prefab)
        Assert.Same(line0[0].targetPos, GameObject.Find("Canvas").GetComponentInChildren<TargReworkN>().target);
        line0[0].StopHighLight();
        GameObject pad = TouchPad.I.gameObject;
        EngineHost.PointerDown(pad);
        EngineHost.SetTouches(new Touch { fingerId = 0, deltaPosition = new Vector2(30f, 0f) });
        EngineHost.Step();
        EngineHost.SetTouches();
        EngineHost.PointerUp(pad);
        Assert.Same(quest.StartPoint.RightNode, quest.CurrentCoverPoint);
        Assert.True(Until(() => Vector3.Distance(Hero, quest.CurrentCoverPoint.transform.position) < 0.1f, 10f));
        Assert.True(Until(() => Vector3.Distance(FlyingCamImproved.I.transform.position, quest.CurrentCoverPoint.CameraPointTransform.position) < 0.1f, 5f));
        foreach (HWenemy e in line0)
            e.selfHealther.TakeDamage(1000, false, e.transform.position);
        EngineHost.Step();
        Assert.True(quest.Lines[0].isFreeLine && quest.StartPoint.RightNode.RightNode.IsFree);
        HWenemy last = quest.Lines[1].EnemiesInLine[0];
        last.selfHealther.TakeDamage(1000, false, last.transform.position);
        EngineHost.Step();
        Assert.False(sys.InCombat || last.gameObject.activeSelf);
        Assert.True(FreeLookCam.I.enabled);
        Assert.Empty(EngineHost.Exceptions);
    }

    [Fact]
    public void HallwayHeroStopsShootingToReload()
    {
        City();
        var hero = PlScrN.Info.GetComponent<HWMainCharCtrl>();
        EngineHost.Step();
        hero.StartShooting();
        Assert.True(PlScrN.Info.Anim.GetBool(AnimatorHashes.b_Fire));
        hero.StartReload(); // was: never shooting, so the fire went on
        Assert.False(PlScrN.Info.Anim.GetBool(AnimatorHashes.b_Fire));
    }
}
