/*
 * Runs mission 2 as a chain of three parts. InitMission marks a mission as active, points the
 * arrow at the start zone and hooks player death and respawn; entering the zone in the player's
 * car starts part 1. Each part reports back through TaskComplete with a zero-based id, while
 * partID keeps the one-based number of the running part, so a respawn or MissionFail restarts just
 * that part. MissionComplete unhooks everything, releases the parts and pays the reward.
 */
using UnityEngine;
using UnityEngine.UI;

public class Quest2MainLine : MonoBehaviour 
{
	public TriggerZone      		      TZBeginMission;
	public Quest2part1					  Part1;
	public Quest2part2			       	  Part2;
	public Quest2part3				      Part3;

	private string[]			             msg;
	public  GlobalData                    Global;
	private int					     		partID;
	private MissionInfo                   info;
	private int							 curIDPart;

	private void Start()
	{
	}

	public void StartMission()
	{
		InitMission();
	}

	public void InitMission()
	{
		StoryQuestController.I.haveMission = true;
		// Each init makes fresh shared data, and its fields stay null until a part fills them.
		Global = new GlobalData();
		msg = new string[1];
		msg[0] = !StaticData.RUL ? "需要一辆车" : "Нужна тачка";

		TZBeginMission.Active(true);
		CheckPointArrow.Instance.AddTarget(TZBeginMission.TF);
		TZBeginMission.Enter += OnEnterBeginMissionZone;
		GlobalEventInGame.PlayerIsDeath += OnDeathPlayer;
		PlayerLifeController.I.SetManualRespawnActions(null, OnRespawnPlayer, OnRespawnPlayer);
	}

	private void OnEnterBeginMissionZone()
	{
		var car = (VehicleInfo)CurrentPlayer.CurrentObjectPlayerControl.GetComponent<AboutCar>();
		// On foot or in another car only the message shows, for 5 seconds; the zone stays
		// subscribed, so entering it again retries.
		if(PlayerController.I.CarControl.IsPlayerCar(car))
		{
			CheckPointArrow.Instance.Clear();
			TZBeginMission.Enter -= OnEnterBeginMissionZone;
			TZBeginMission.Active(false);
			partID = 1;
			Part1.TaskStart(this);
		}
		else
		{
			DialogViewer.I.ManualShow(msg, false, 5f); 
		}
	}

	public void TaskComplete(int id)
	{
		// The id comes from the part that finished and is one below the next part: Part2 sends 1,
		// which gives partID 3 and starts Part3.
		switch(id)
		{
			case 0: 
			{
				partID = 2;
				Part2.TaskStart(this);
				break;
			}
				
			case 1: 
			{
				partID = 3;
				Part3.TaskStart(this);
				break;
			}
				
			case 2: 
			{
				MissionComplete();
				break;
			} 
		}
	}

	private void OnDeathPlayer()
	{
		CheckPointArrow.Instance.Clear();
		StoryQuestController.I.MissionUI.Failed.Set(!StaticData.RUL ? "杰克死了" : "Джейк погиб");
	}

	private void OnRestartMission()
	{
		// partID 0, before the zone is entered, matches no case and restarts nothing.
		switch(partID)
		{
			case 1: 
			{
				Part1.RestartMission();
				break;
			}
			case 2: 
			{
				Part2.RestartMission();
				break;
			}
			case 3: 
			{
				Part3.RestartMission();
				break;
			}
		}
	}

	private void OnRespawnPlayer()
	{
		// The respawn and the part restart happen while the screen is black, and then it fades
		// back in over 1 second.
		BlackScreen.Instance.Show(1f, () => 
		{ 
			PlayerLifeController.I.RespawnAction();
			OnRestartMission();
			BlackScreen.Instance.Hide(1f, null, false);
		}, true);
	}

	public void MissionFail()
	{
		switch(partID)
		{
			case 1: 
			{
				Part1.RestartMission();
				break;
			}
			case 2: 
			{
				Part2.RestartMission();
				break;
			}
			case 3: 
			{
				Part3.RestartMission();
				break;
			}
		}
	}

	private void MissionComplete()
	{
		StoryQuestController.I.haveMission = false;
		GlobalEventInGame.PlayerIsDeath -= OnDeathPlayer;
		PlayerLifeController.I.SetManualRespawnActions(null, null, null);
		Part1.TaskRelease();
		Part2.TaskRelease();
		Part3.TaskRelease();

		PlayerController.I.ControlMoney.Money += 50000;
		PlayerController.I.ControlWeapon.AddWeaponAllAmmo(300);
		StoryQuestController.I.MissionUI.Completed.Set(50000, 300);
		StoryQuestController.I.CompleteMission(2);
		Destroy(this.gameObject);
	}

	public class GlobalData
	{
		public CharAbout Z;
		public CharAbout Tommy;
		public AboutCar CarTommy;
	}
}
