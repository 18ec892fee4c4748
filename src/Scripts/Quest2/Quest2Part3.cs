/*
 * TaskStart caches the hallway cover system and its current fight, then StartMission stills the
 * city and activates the mobs. When combat ends, the cutscene plays with Tommy, Z from the shared
 * data and the player, and its end reports id 2, which completes the mission.
 */
using UnityEngine;

// part 3 of mission 2: the hallway cover fight (HallwayCoverSystem), then Tommy's end (CutSceneM2_3)
public class Quest2part3 : MonoBehaviour
{
	public CutSceneM2_3 CutScene;

	private Quest2MainLine    ctrlMngr;
	private HallwayCoverSystem  hallway;
	private HallwayMission            fight;

	public void TaskStart(Quest2MainLine task)
	{
		ctrlMngr = task;
		hallway = HallwayCoverSystem.Instance;
		// The fight is cached once, so every restart puts this same mission back into the hallway
		// before the mobs are activated.
		fight = hallway.CurrentMission;
		StartMission();
	}

	private void SetToDefault()
	{
		hallway.OnCombatEnd -= OnCombatEnd;
		CutScene.EndCutScene -= OnEndCutScene;
		// A restart during the fight clears the live mobs before StartMission activates them
		// again.
		if(hallway.InCombat) hallway.DisableMobs();
	}

	private void StartMission()
	{
		// the city holds still through the fight and Tommy's end (CutSceneM2_3 brings it back)
		PoliceController.Instance.CanAddStars = false;
		TSTrafficSpawner.I.ActiveAllCars(false, false);
		WalkerSpawner.I.IsSpawningOnDistance = false;
		hallway.CurrentMission = fight;
		hallway.OnCombatEnd += OnCombatEnd;
		hallway.ActivateMobsAndLines();
	}

	private void OnCombatEnd()
	{
		hallway.OnCombatEnd -= OnCombatEnd;
		CutScene.EndCutScene += OnEndCutScene;
		CutScene.MainStart(ctrlMngr.Global.Tommy, ctrlMngr.Global.Z, CurrentPlayer.Info);
	}

	private void OnEndCutScene()
	{
		CutScene.EndCutScene -= OnEndCutScene;
		UserAnalytics.PushMessageSent("CHECKPOINTS:{ Mission_2_Part_3 - Complete } ");
		ctrlMngr.TaskComplete(2);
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
