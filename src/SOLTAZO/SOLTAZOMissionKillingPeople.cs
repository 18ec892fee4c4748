/*
 * Counts deaths that pass a kill predicate, completing the mission when the count reaches
 * TargetCount and failing it when the player dies or, in timed mode, the timer reaches zero.
 * AddMission subscribes to the global death event, the player's death and the shared timer, and
 * EndMission removes exactly those subscriptions, so the two must stay paired.
 */
using System;

namespace SOLTAZO
{
    public class SOLTAZOMissionKillingPeople : SOLTAZOMissionTemplate
    {
        private Predicate<InfoAboutDeathUnit> ConditionsForKill;
        
        public SOLTAZOMissionKillingPeople(SOLTAZOMissionInfo _info, Predicate<InfoAboutDeathUnit> Conditions) :base()
        {
            info = _info;
            ConditionsForKill = Conditions;
        }

        void KillSecured(InfoAboutDeathUnit infoDeath)
        {
            // The predicate comes from GetConditionsPeopleKilling and is called for every death
            // reported by HealthController.GlobalOnDeath.
            if (ConditionsForKill(infoDeath))
            {
                info.CurrentCount++;
                // OnChange runs before the completion check so listeners see the final count.
                OnChange();
                if (info.CurrentCount >= info.TargetCount)
                {
                    CompleteMission();
                }
            }
        }

        protected override void AddMission()
        {
            if (info.TypeMissionMod == SOLTAZOTypeMissionMod.Timed)
            {
                SOLTAZOTimeController.I.ActivateTimer(info.CurrentTimer, false);
                SOLTAZOTimeController.I.TimedEvent += ChangeTime;
            }

            HealthController.GlobalOnDeath += KillSecured;
            CurrentPlayer.Info.LifeControl.OnDeath += PlayerIsDead;
            OnChange();
        }

        void ChangeTime(TimeSpan newTimer)
        {
            info.CurrentTimer = newTimer;
            OnChange();
            // Fails once the remaining time is zero or below.
            if (info.CurrentTimer.TotalSeconds <= 0)
            {
                FailMission();
            }
        }

        protected override void EndMission()
        {
            HealthController.GlobalOnDeath -= KillSecured;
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
}
