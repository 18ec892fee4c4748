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

		}

		void ChangeTime(TimeSpan newTimer)
		{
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

		}

		void PlayerIsDead(GameObject sender)
		{
			FailMission();
		}
	}
}
