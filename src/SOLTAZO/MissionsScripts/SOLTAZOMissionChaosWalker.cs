/*
 * A survival mission: the police level is set to TargetCount with its star timer frozen, and a
 * scaled countdown starts. The mission completes when the countdown reaches zero and fails if the
 * player dies. EndMission stops the timer, removes both subscriptions and unfreezes the stars.
 */
using System;
using UnityEngine;

namespace SOLTAZO
{
    public class SOLTAZOMissionChaosWalker : SOLTAZOMissionTemplate
	{
		public SOLTAZOMissionChaosWalker(SOLTAZOMissionInfo _info)
		{
			info = _info;
		}

		protected override void AddMission()
		{
			SOLTAZOTimeController.I.ActivateTimer(info.CurrentTimer, false);
			SOLTAZOTimeController.I.TimedEvent += ChangeTime;
			CurrentPlayer.Info.LifeControl.OnDeath += PlayerIsDead;
			PoliceController.Instance.Stars = info.TargetCount;
			PoliceController.Instance.freezeStarTimer = true;
			OnChange();
		}

		void ChangeTime(TimeSpan newTimer)
		{
			// The time is stored in info before OnChange so observers see the new value.
			info.CurrentTimer = newTimer;
			OnChange();
			if (info.CurrentTimer.TotalSeconds <= 0)
			{
				Debug.Log ("AA");
				CompleteMission();
			}
		}

		protected override void EndMission()
		{
			SOLTAZOTimeController.I.DeactivateTimer();
			SOLTAZOTimeController.I.TimedEvent -= ChangeTime;
			CurrentPlayer.Info.LifeControl.OnDeath -= PlayerIsDead;
			PoliceController.Instance.freezeStarTimer = false;
		}

		void PlayerIsDead(GameObject sender)
		{
			FailMission();
		}
	}
}
