/*
 * A checkpoint driving mission. It spawns car 5 at the main checkpoint with a map icon and flip
 * damage, and the arrow points at the car until the player gets in. Entering the car activates the
 * main checkpoint; leaving it points the arrow back at the car. Each checkpoint reached adds the
 * time to the next one. Finish completes the mission, while losing the car, dying or (in Timed
 * mode) running out of time fails it. EndMission removes every subscription, ejects the player,
 * destroys the car and asks for a new course.
 */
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

		VehicleInfo car;
		IconFollower icon;

		void CreateAuto()
		{
			Vector3 position = new Vector3(0,0,0);
			// The zero position is only a spawn value. The car is moved to the main checkpoint
			// further down, and only the 270 degree yaw remains.
			Quaternion rot = new Quaternion();
			rot.eulerAngles = new Vector3(0,270,0);
			car = StaticCarData.CreateCarByIDAtPosition(5, position, rot).GetComponent<VehicleInfo>();
			// Traffic cars get their navigation and traffic AI disabled so they stay put for the
			// player.
			if (car.VehicleType == VehicleInfo.VehicleKind.Traffic)
			{
				TSNavigation nav = car.GO.GetComponent<TSNavigation>();
				TSTrafficAI aiTraff = car.GO.GetComponent<TSTrafficAI>();
				nav.enabled = false;
				aiTraff.enabled = false;
			}
			car.transform.position = CheckpointsCars.I.MainCheckPoint.transform.position;

			var tempIcon = (UnityEngine.Object.Instantiate(PrefabsData.Get("Icon")) as GameObject).transform;
			// The icon is scaled 30 times so it stays visible on the map.
			tempIcon.localScale = Vector3.one * 30;
			this.icon = tempIcon.gameObject.GetComponent<IconFollower>();
			icon.Init(car.transform);
			if (!car.GO.activeSelf)
			{
				car.GO.SetActive(true);
			}
			car.GO.AddComponent<FlippedCarDamage>();
		}

		protected override void AddMission()
		{
			if (info.TypeMissionMod == SOLTAZOTypeMissionMod.Timed)
			{
				SOLTAZOTimeController.I.ActivateTimer(info.CurrentTimer, false);
				SOLTAZOTimeController.I.TimedEvent += ChangeTime;
			}

			CreateAuto();
			CheckPointArrow.Instance.AddTarget(car.TF);
			car.LifeControlVehicle.OnDeath += CarDestroyed;


			CheckpointsCars.I.MainCheckPoint.Enter += AddTime;
			CheckpointsCars.I.Finish += CompleteMission;
			PlayerController.I.CarControl.InVehicle += EnterVehicle;
			PlayerController.I.CarControl.OutVehicle += ExitVehicle;
			CurrentPlayer.Info.LifeControl.OnDeath += PlayerIsDead;

			OnChange();
		}

		void AddTime()
		{
			// The handler removes itself first and re-subscribes only while the course is
			// unfinished. This keeps one subscription per checkpoint and none after the finish.
			CheckpointsCars.I.MainCheckPoint.Enter -= AddTime;
			CheckpointsCars.I.ReachedActiveMainCheckPoint();
			// The seconds are truncated to a whole number, so 12.7 adds 12 seconds.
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

		void ExitVehicle(VehicleInfo sender)
		{
			// The checkpoint is deactivated while the player is on foot, so checkpoints count only
			// while driving the mission car.
			if (sender == car)
			{
				CheckPointArrow.Instance.Remove(CheckpointsCars.I.MainCheckPoint.transform);
				CheckPointArrow.Instance.AddTarget(sender.TF);
				CheckpointsCars.I.DeactivateMainCheckPoint();
			}
		}

		void EnterVehicle(VehicleInfo sender)
		{
			if (sender == car)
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
				// Here running out of time fails the mission, while the chaos mission completes on
				// timeout.
				FailMission();
			}
		}

		protected override void EndMission()
		{
			if (car != null)
			{
				car.LifeControlVehicle.OnDeath -= CarDestroyed;
			}
			CheckPointArrow.Instance.Clear();
			CheckpointsCars.I.MainCheckPoint.Enter -= AddTime;
			CheckpointsCars.I.Finish -= CompleteMission;
			PlayerController.I.CarControl.InVehicle -= EnterVehicle;
			PlayerController.I.CarControl.OutVehicle -= ExitVehicle;
			// The player is taken out of the vehicle before the car object is destroyed below.
			PlayerController.I.CarControl.GetOutOfVehicle();
			CurrentPlayer.Info.LifeControl.OnDeath -= PlayerIsDead;
			if (car != null)
				UnityEngine.Object.Destroy(car.GO);

			// The timer is only touched in Timed mode, mirroring AddMission.
			if (info.TypeMissionMod == SOLTAZOTypeMissionMod.Timed)
			{
				SOLTAZOTimeController.I.DeactivateTimer();
				SOLTAZOTimeController.I.TimedEvent -= ChangeTime;
			}
			CheckpointsCars.I.GetNewCourse();
		}
	}
}
