using System;
using UnityEngine;

namespace SOLTAZO
{
	public class SOLTAZOMissionCheckPoints : SOLTAZOMissionTemplate
	{
		public SOLTAZOMissionCheckPoints(SOLTAZOMissionInfo _info)
		{
			info = _info;
		}

		VehicleInfo curVeh;
		IconFollower iconTF;

		void CreateAuto()
		{
			Vector3 position = new Vector3(0,0,0);
			Quaternion rot = new Quaternion();
			rot.eulerAngles = new Vector3(0,270,0);
			curVeh = StaticCarData.CreateCarByIDAtPosition(5, position, rot).GetComponent<VehicleInfo>();
			if (curVeh.VehicleType == VehicleInfo.VehicleKind.Traffic)
			{
				TSNavigation nav = curVeh.GO.GetComponent<TSNavigation>();
				TSTrafficAI aiTraff = curVeh.GO.GetComponent<TSTrafficAI>();
				nav.enabled = false;
				aiTraff.enabled = false;
			}
			curVeh.transform.position = CheckpointsCars.I.MainCheckPoint.transform.position;

			var tempIcon = (UnityEngine.Object.Instantiate(PrefabsData.Get("Icon")) as GameObject).transform;
			tempIcon.localScale = Vector3.one * 30;
			this.iconTF = tempIcon.gameObject.GetComponent<IconFollower>();
			iconTF.InitScr(curVeh.transform);
			if (!curVeh.GO.activeSelf)
			{
				curVeh.GO.SetActive(true);
			}
			curVeh.GO.AddComponent<FlippedCarDamage>();
		}

		protected override void AddMission()
		{
			if (info.TypeMissionMod == SOLTAZOTypeMissionMod.Timed)
			{
				SOLTAZOTimeController.I.ActivateTimer(info.CurrentTimer, false);
				SOLTAZOTimeController.I.TimedEvent += ChangeTime;
			}

			CreateAuto();
			CheckPointArrow.Instance.AddTarget(curVeh.TF);
			curVeh.LifeControlVehicle.OnDeath += CarDestroyed;


			CheckpointsCars.I.MainCheckPoint.Enter += AddTime;
			CheckpointsCars.I.Finish += CompleteMission;
			PlCtrl.I.CarControl.InVehicle += EnterVeh;
			PlCtrl.I.CarControl.OutVehicle += ExitVeh;
			CurrentPlayer.Info.LifeControl.OnDeath += PlayerIsDead;

			OnChange();
		}

		void AddTime()
		{
			CheckpointsCars.I.MainCheckPoint.Enter -= AddTime;
			CheckpointsCars.I.ReachedActiveMainCheckPoint();
			SOLTAZOTimeController.I.AddTimeToTimer(new TimeSpan(0,0,(int)CheckpointsCars.I.GetTimeToNextCheckPoint()));
			if (!CheckpointsCars.I.IsFinish())
			{
				CheckpointsCars.I.MainCheckPoint.Enter += AddTime;
			}
		}

		void PlayerIsDead(GameObject sender)
		{
			FailMission();
		}

		void ExitVeh(VehicleInfo sender)
		{
			if (sender == curVeh)
			{
				CheckPointArrow.Instance.Remove(CheckpointsCars.I.MainCheckPoint.transform);
				CheckPointArrow.Instance.AddTarget(sender.TF);
				CheckpointsCars.I.DeactivateMainCheckPoint();
			}
		}

		void EnterVeh(VehicleInfo sender)
		{
			if (sender == curVeh)
			{
				CheckPointArrow.Instance.Remove(sender.TF);
				CheckpointsCars.I.ActivateMainCheckPoint();
			}
		}
		
		void CarDestroyed(GameObject sender)
		{
			FailMission();
		}

		void ChangeTime(TimeSpan newTimer)
		{
			info.CurrentTimer = newTimer;
			OnChange();
			if (info.CurrentTimer.TotalSeconds <= 0)
			{
				FailMission();
			}
		}

		protected override void EndMission()
		{
			if (curVeh != null)
			{
				curVeh.LifeControlVehicle.OnDeath -= CarDestroyed;
			}
			CheckPointArrow.Instance.Clear();
			CheckpointsCars.I.MainCheckPoint.Enter -= AddTime;
			CheckpointsCars.I.Finish -= CompleteMission;
			PlCtrl.I.CarControl.InVehicle -= EnterVeh;
			PlCtrl.I.CarControl.OutVehicle -= ExitVeh;
			PlCtrl.I.CarControl.GetOutOfVehicle();
			CurrentPlayer.Info.LifeControl.OnDeath -= PlayerIsDead;
			if (curVeh != null)
				UnityEngine.Object.Destroy(curVeh.GO);

			if (info.TypeMissionMod == SOLTAZOTypeMissionMod.Timed)
			{
				SOLTAZOTimeController.I.DeactivateTimer();
				SOLTAZOTimeController.I.TimedEvent -= ChangeTime;
			}
			CheckpointsCars.I.GetNewCourse();
		}
	}
}
