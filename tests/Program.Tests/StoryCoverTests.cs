using System;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

// The ambush cutscene and the cover fight of the tutorial's level 2, and the hallway
// hero's shooting state (mission 2's cutscenes and hallway fight: StoryTests).
public class StoryCoverTests
{
    /// <summary>
    /// This steps 0.05 s at a time until done or until time runs out. It returns the last check, so
    /// callers may assert it or only wait.
    /// </summary>
    static bool Until(Func<bool> done, float seconds)
    {
        for (float t = 0f; t < seconds && !done(); t += 0.05f)
            EngineHost.Step(0.05f);
        return done();
    }

    static Vector3 Hero => CurrentPlayer.Info.TF.position;

    // The tutorial's level 2, as checkpoint 6 leaves it: the hero at the warp; then he walks into the ambush.
    static TutorialCutscene2 ToAmbush()
    {
        EngineHost.Reset();
        Scenes.Register();
        EngineHost.LoadScene(Scenes.Tutorial);
        Assert.True(Until(() => TutorialHandler.I.enabled, 40f)); // the intro hands over
        EngineHost.Step(); // the lessons' handler starts (it listens to the cover fight)
        TutorialHandler.I.enabled = false; // level 1's lessons are behind (they watch only level 1)
        var mission = TutorialMissionController.Instance;
        mission.part1.SetActive(false);
        mission.part2.SetActive(true);
        CurrentPlayer.Info.TF.position = mission.WarpGO.transform.position;
        EngineHost.Step();
        var cs = Object.FindObjectOfType<TutorialCutscene2>();
        // Standing on the cutscene's own position triggers it.
        CurrentPlayer.Info.TF.position = cs.transform.position;
        EngineHost.Run(0.2f);
        return cs;
    }

    [Fact]
    public void AmbushShootsZedInTheLegThenTurnsOnTheCoverFight()
    {
        TutorialCutscene2 cs = ToAmbush();
        Assert.True(cs.CutSceneCam.activeSelf && !cs.TPCam.activeSelf);
        string shot = QuestDialogs.GetDialog(0, 5)[0].text; // Zed runs out, the thugs fire
        Assert.True(Until(() => DialogViewer.I.DialogText.text == shot, 10f));
        EngineHost.Run(0.3f);
        Assert.True(cs.IACC[2].GetComponent<Animator>().GetBool("fire"));
        Until(() => cs.CoverCombat2.activeSelf, 30f);
        Assert.True(cs.CoverCombat2.activeSelf);
        var zed = cs.IACC[1];
        Assert.True(zed.GetComponent<Animator>().GetBool("Sit"));
        // Vector3 equality is exact here, so Zed must be set onto the point, not walked near it.
        Assert.Equal(cs.Positions[6].position, zed.transform.position);
        Assert.False(cs.gameObject.activeSelf || cs.CutSceneCam.activeSelf);
        Assert.True(cs.TPCam.activeSelf);
        Assert.Equal(CameraState.FixedDirection, FreeLookCam.I.CurrentState);
        Assert.Empty(EngineHost.Exceptions);
    }

    static GameObject Pad => GameObject.Find("CoverTouchPad");

    // A tap on the cover touch pad where the thug stands on screen, then the fire button held till he falls.
    static bool TapAndShoot(CoverEnemy thug)
    {
        // This aims at the thug's targetPos, not at his root.
        Vector2 at = Camera.main.WorldToScreenPoint(thug.targetPos.position);
        EngineHost.PointerDown(Pad, at);
        EngineHost.Step();
        EngineHost.PointerUp(Pad, at);
        EngineHost.Step();
        var fire = GameObject.Find("ShootButton2");
        EngineHost.PointerDown(fire);
        bool dead = Until(thug.IsDead, 15f);
        EngineHost.PointerUp(fire);
        // This only waits 3 s, so the hero settles before the next tap.
        Until(() => false, 3f);
        return dead;
    }

    [Fact]
    public void CoverFightRunsHeroToCoverThenGivesControlBackWhenLinesAreClear()
    {
        TutorialCutscene2 cs = ToAmbush();
        Until(() => cs.CoverCombat2.activeSelf, 40f);
        CoverSystem fight = cs.CoverCombat2.GetComponent<CoverSystem>();
        Assert.True(Until(fight.IsInCombat, 5f));
        Tutor2ndPartGraphicsController hints = TutorialHandler.I.Part2Hints;
        Assert.True(hints.Hints.Length > 0 && hints.Hints.All(h => h.activeSelf)); // the lesson's hints show
        Assert.False(MobileJoystick.I.gameObject.activeInHierarchy);
        Assert.True(Until(() => Vector3.Distance(Hero, fight.combatLines[0].linePoints[1].transform.position) < 1f, 10f));
        Assert.Equal(1, fight.GetCoverIndex()); // the starting point it runs to
        Until(() => false, 1f);
        CoverEnemy[] thugs = fight.combatLines.SelectMany(l => l.lineEnemies).ToArray();
        Assert.True(Until(() => thugs[0].GetComponent<Animator>().GetBool("fire"), 6f)); // they pop out
        Assert.True(TapAndShoot(thugs[1]));
        Assert.True(TapAndShoot(thugs[0]));
        Assert.True(Until(() => Vector3.Distance(Hero, fight.combatLines[1].linePoints[0].transform.position) < 1f, 10f));
        Assert.True(TapAndShoot(thugs[2]));
        Assert.False(fight.IsInCombat() || fight.enabled);
        Assert.DoesNotContain(hints.Hints, h => h.activeSelf);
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
    public void HallwayHeroStopsShootingToReload()
    {
        City();
        var hero = CurrentPlayer.Info.GetComponent<HallwayMainCharController>();
        EngineHost.Step();
        hero.StartShooting();
        Assert.True(CurrentPlayer.Info.Anim.GetBool(AnimatorHashes.b_Fire));
        hero.StartReload(); // reloading ends the shooting
        Assert.False(CurrentPlayer.Info.Anim.GetBool(AnimatorHashes.b_Fire));
    }
}
