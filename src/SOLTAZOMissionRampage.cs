/*
 * Adds up damage dealt to characters through HealthController.GlobalTakeDamage and to cars through
 * CarLifeControl.GlobalCarTakeDamage until it reaches TargetCount. It fails on player death or,
 * when timed, on an expired timer, and EndMission removes every subscription that AddMission
 * makes.
 */
using System;
using SOLTAZO;

public class SOLTAZOMissionRampage : SOLTAZOMissionTemplate
{
    private Predicate<InfoAboutDeathUnit> ConditionsForKill;

    public SOLTAZOMissionRampage(SOLTAZOMissionInfo _info) : base()
    {
        info = _info;
    }

    void KillSecured(float dmg)
    {
        // Damage is truncated to an int on each hit, so 12.7 adds 12, and no filter is applied to
        // the hits.
        info.CurrentCount += (int)dmg;
        OnChange();
        if (info.CurrentCount >= info.TargetCount)
        {
            CompleteMission();
        }
    }

    protected override void AddMission()
    {
        if (info.TypeMissionMod == SOLTAZOTypeMissionMod.Timed)
        {
            SOLTAZOTimeController.I.ActivateTimer(info.CurrentTimer, false);
            SOLTAZOTimeController.I.TimedEvent += ChangeTime;
        }

        HealthController.GlobalTakeDamage += KillSecured;
        CarLifeControl.GlobalCarTakeDamage += KillSecured;
        CurrentPlayer.Info.LifeControl.OnDeath += PlayerIsDead;
        OnChange();
    }

    void ChangeTime(TimeSpan newTimer)
    {
        info.CurrentTimer = newTimer;
        OnChange();
        // Fails once the timer is at zero or below.
        if (info.CurrentTimer.TotalSeconds <= 0)
        {
            FailMission();
        }
    }

    protected override void EndMission()
    {
        HealthController.GlobalTakeDamage -= KillSecured;
        CarLifeControl.GlobalCarTakeDamage -= KillSecured;
        CurrentPlayer.Info.LifeControl.OnDeath -= PlayerIsDead;

        if (info.TypeMissionMod == SOLTAZOTypeMissionMod.Timed)
        {
            SOLTAZOTimeController.I.DeactivateTimer();
            SOLTAZOTimeController.I.TimedEvent -= ChangeTime;
        }
    }

    void PlayerIsDead(UnityEngine.GameObject sender)
    {
        FailMission();
    }
}
