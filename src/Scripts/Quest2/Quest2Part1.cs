/*
 * Runs the mission step in which the player must collect the character Z in a car and drive to a
 * zone. TaskStart resets state and starts a coroutine that every two seconds seats Z in the
 * player's car if it is close enough. Once Z is aboard, handlers follow the player leaving or
 * re-entering that car, and reaching TZCar unloads Z and sends it walking to TZCutscene. Entering
 * TZCutscene reports completion to the manager, while destruction of Z's car fails the mission.
 * SetToDefault removes every subscription and hides UI, so it runs before each start, restart and
 * release.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.AI;
using System;
using Object = UnityEngine.Object;

public class Quest2part1 : MonoBehaviour, ITask<Quest2MainLine> 
{
	public TriggerZone TZCar;
	public TriggerZone TZCutscene;
	public CharAbout   Z;

	private Quest2MainLine ctrlMngr;
	private VehicleInfo	curCarForZ;
	private Coroutine   ZedSeatCor;
	private int 	 	stateTask;
	private VehicleInfo     zedCar;
	/// <summary>
	/// Each holds one line because the dialog viewer takes an array of messages.
	/// </summary>
	private string[]     msg = new string[1];
	private string[]     msgZ = new string[1];

	public void TaskRelease()
	{
		SetToDefault();
		if(Z != null)
		Destroy(Z.GO);
		Destroy(this.gameObject);
	}

	public void TaskBreak()
	{
		
	}

	public int GetState()
	{
		return stateTask;
	}

	public void TaskStart(Quest2MainLine task)
	{
		ctrlMngr = task;
		InitMission();
		StartMission();
	}

	private void SetToDefault()
	{
		CurrentPlayer.Info.GetCarControl.InVehicle -= OnEnterCarWhen_Z_InCar;
		CurrentPlayer.Info.GetCarControl.OutVehicle -= OnExitCarWhen_Z_InCar;
		DialogViewer.I.Hide();
		CheckPointArrow.Instance.Clear();
		// The object is deactivated on completion, so it must be active again before coroutines
		// can start.
		if(!this.gameObject.activeSelf) this.gameObject.SetActive(true);
		TZCar.Active(false);
		TZCar.Enter -= OnEnterTZCar;
		TZCutscene.Active(false);
		TZCutscene.Enter -= OnEnterTZCutscene;
		if(ZedSeatCor != null) StopCoroutine(ZedSeatCor);
		if(Z != null)
		{
			Z.GetCarControl.GetOutOfVehicle();
			Z.GO.SetActive(false);
			Z.TF.SetParent(ctrlMngr.transform);
			Z.GetCarControl.InVehicle -= On_Z_EnterToCar;
		}
		if(zedCar != null)
		{
			zedCar.LifeControlVehicle.OnDeath -= OnDeathZ;
		}
	}
	
	private void InitMission()
	{
		SetToDefault();
		// The prompt language follows StaticData.RUL.
		msg[0] = !StaticData.RUL ? "返回汽车" : "Вернись в тачку";
		msgZ[0] = !StaticData.RUL ? "带上泽德" : "Подбери Зэда";
		ctrlMngr.Global.Z = Z;
		Z.LifeControl.Immortal = true;
	}

	public void RestartMission()
	{
		SetToDefault();
		CurrentPlayer.CurrentObjectPlayerControl.position = ctrlMngr.TZBeginMission.TF.position;
		StartMission();
	}

	private void StartMission()
	{
		Z.GO.SetActive(true);
		Z.GetCarControl.InVehicle += On_Z_EnterToCar;
		ZedSeatCor = StartCoroutine(ContinueSeatInCar());
	}

	private System.Collections.IEnumerator ContinueSeatInCar()
	{
		CheckPointArrow.Instance.AddTarget(Z.TF);
		while (true)
		{
			// The prompt is shown only if no dialog is open, with a very long duration so it stays
			// up.
			if(!DialogViewer.I.IsDialogShow) DialogViewer.I.ManualShow(msgZ, false, 100000000); 
			yield return new WaitForSeconds(2);
			curCarForZ = CurrentPlayer.Info.GetCarControl.GetCurrentVehicle();
			var isPossibleMakeSeatCar = curCarForZ != null;
			// Squared distance is compared with a squared threshold, avoiding a square root.
			if(isPossibleMakeSeatCar)
			if((Z.TF.position - curCarForZ.TF.position).sqrMagnitude < Z.GetCarControl.SquareDistanceToBrake)
			{
				Z.GetCarControl.SeatInVehicle(curCarForZ);
			}
			if(!isPossibleMakeSeatCar)
			{
				// If the player is on foot, Z's pending boarding is cancelled.
				Z.GetCarControl.StopSeatInVehicle();
			}
		}
	}

	private void On_Z_EnterToCar(VehicleInfo veh)
	{
		CurrentPlayer.Info.GetCarControl.InVehicle += OnEnterCarWhen_Z_InCar;
		CurrentPlayer.Info.GetCarControl.OutVehicle += OnExitCarWhen_Z_InCar;
		DialogViewer.I.Hide();
		CheckPointArrow.Instance.Remove(Z.TF);
		// Garage entry stays blocked while Z rides; OnEnterTZCar lifts it.
		veh.DetailsVehicle.BlockEnterToGarage = true;
		Z.GetCarControl.InVehicle -= On_Z_EnterToCar;
		TZCar.Active(true);
		TZCar.Enter += OnEnterTZCar;
		// Stops the seating coroutine now that Z is aboard.
		StopAllCoroutines();
		// Removing first keeps the death handler from being subscribed twice to the same car.
		veh.LifeControlVehicle.OnDeath -= OnDeathZ;
		veh.LifeControlVehicle.OnDeath += OnDeathZ;
		zedCar = veh;
		CheckPointArrow.Instance.AddTarget(TZCar.TF);
	}

	private void OnEnterCarWhen_Z_InCar(VehicleInfo veh)
	{
		// Reacts only when the player re-enters the car Z is sitting in.
		if(Z.GetCarControl.GetCurrentVehicle() == veh)
		{
			DialogViewer.I.Hide();
			CheckPointArrow.Instance.Remove(curCarForZ.TF);
			CheckPointArrow.Instance.AddTarget(TZCar.TF);
			TZCar.Active(true);
		}
	}

	private void OnExitCarWhen_Z_InCar(VehicleInfo veh)
	{
		DialogViewer.I.ManualShow(msg, false, 100000000);
		CheckPointArrow.Instance.Remove(TZCar.TF);
		CheckPointArrow.Instance.AddTarget(curCarForZ.TF);
		TZCar.Active(false);
	}

	private void OnDeathZ(GameObject sender)
	{
		if(zedCar != null)
		{
			zedCar.LifeControlVehicle.OnDeath -= OnDeathZ;
		}
		CheckPointArrow.Instance.Clear();
		StoryQuestController.I.MissionUI.Failed.Set(!StaticData.RUL ? "Z 死亡" : "Зэд погиб");

		// The first callback also shows an ad before failing; the second just fails.
		UserDialogMessage.ControllerUserDialogMessage.I.OnMissionFail(() => {
			FailMission();
			AdGenerator.I.ShowAnyAD(true, 1);}, FailMission);
	}

	private void OnEnterTZCar()
	{
		// Dropping the death handler first means the car's destruction after this point no longer
		// fails the mission.
		Z.GetCarControl.GetCurrentVehicle().LifeControlVehicle.OnDeath -= OnDeathZ;
		CurrentPlayer.Info.GetCarControl.InVehicle -= OnEnterCarWhen_Z_InCar;
		CurrentPlayer.Info.GetCarControl.OutVehicle -= OnExitCarWhen_Z_InCar;
		CheckPointArrow.Instance.Remove(TZCar.TF);
		var veh = CurrentPlayer.Info.GetCarControl.GetCurrentVehicle();
		veh.DetailsVehicle.BlockEnterToGarage = false;
		// Stops the car dead so Z can get out at the zone.
		veh.RB.velocity = Vector3.zero;
		Z.GetCarControl.GetOutOfVehicle();
		Z.AI.SetTarget(TZCutscene.TF.position);
		TZCar.Enter -= OnEnterTZCar;
		TZCutscene.Enter += OnEnterTZCutscene;
		TZCar.Active(false);
		TZCutscene.Active(true);
		CheckPointArrow.Instance.AddTarget(TZCutscene.TF);
	}

	private void OnEnterTZCutscene()
	{
		CheckPointArrow.Instance.Remove(TZCutscene.TF);
		TZCutscene.Enter -= OnEnterTZCutscene;
		TZCutscene.Active(false);
		this.gameObject.SetActive(false);
		UserAnalytics.PushMessageSent("CHECKPOINTS:{ Mission_2_Part_1 - Complete } ");
		ctrlMngr.TaskComplete(0);
	}

	private void FailMission()
	{
		// If the player died too, they are respawned and reset before the manager is told of the
		// failure.
		if(!CurrentPlayer.Info.LifeControl.isLived)
		{
			PlayerLifeController.I.OnRespawnPlayer();
			CurrentPlayer.Info.Character.SetDefault(true);
		}
		CheckPointArrow.Instance.Clear();
		ctrlMngr.MissionFail();
	}
}
