using UnityEngine;

// part 3 of mission 2: not made, it is complete as soon as it starts
public class Quest2part3 : MonoBehaviour
{
	private Quest2MainLineN ctrlMngr;

	public void TaskStart(Quest2MainLineN task)
	{
		ctrlMngr = task;
		ctrlMngr.TaskComplete(2);
	}

	public void RestartMission()
	{
		TaskStart(ctrlMngr);
	}

	public void TaskRelease()
	{
		Destroy(this.gameObject);
	}
}
