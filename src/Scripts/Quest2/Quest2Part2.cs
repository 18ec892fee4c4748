/*
 * TaskStart puts Tommy and his car into the mission's shared data, takes the player out of any
 * vehicle and plays the cutscene; the cutscene's end reports id 1 to the main line.
 */
using UnityEngine;

// part 2 of mission 2: Tommy drives up in his car and talks with Jake (CutSceneM2_2)
public class Quest2part2 : MonoBehaviour
{
	public CharAbout    Tommy;
	public AboutCar     CarTommy;
	public CutSceneM2_2 CutScene;

	private Quest2MainLine ctrlMngr;

	public void TaskStart(Quest2MainLine task)
	{
		ctrlMngr = task;
		ctrlMngr.Global.Tommy = Tommy;
		ctrlMngr.Global.CarTommy = CarTommy;
		PlayerController.I.CarControl.GetOutOfVehicle();
		StartMission();
	}

	private void SetToDefault()
	{
		// Unhooking here lets a restart subscribe again without OnEndCutScene running twice.
		CutScene.EndCutScene -= OnEndCutScene;
		Tommy.GO.SetActive(false);
	}

	private void StartMission()
	{
		CutScene.EndCutScene += OnEndCutScene;
		CutScene.MainStart(Tommy, CurrentPlayer.Info, CarTommy);
	}

	private void OnEndCutScene()
	{
		// It is unhooked first so that a repeated end event cannot complete the part twice.
		CutScene.EndCutScene -= OnEndCutScene;
		UserAnalytics.PushMessageSent("CHECKPOINTS:{ Mission_2_Part_2 - Complete } ");
		ctrlMngr.TaskComplete(1);
	}

	public void RestartMission()
	{
		SetToDefault();
		StartMission();
	}

	public void TaskRelease()
	{
		SetToDefault();
		Destroy(this.gameObject);
	}
}
