/*
 * Runs the first story mission as a chain of parts. Each part is a prefab found through the
 * mission's data by part ID; its ITask component is started with this object and later told to
 * release. Parts report back through TaskComplete or TaskFail. NextTask asks MissionInfo for the
 * part after the current one and completes the mission when none is left. On Start it blacks out
 * the screen and launches itself from the first entry of the main mission table.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MissionTask.Tutor;

public class QuestTutorMain : MonoBehaviour, IMission<MissionInfo>, ITaskProgress<QuestTutorMain.GlobalData>
{
    /// <summary>
    /// State shared by all parts, such as the player's car and the crane scene objects; each
    /// InitMission creates it anew.
    /// </summary>
    public class GlobalData
    {
        public AboutCar PlayerCar;
        public GameObject Crane;
        public GameObject Container;
        public Transform[] ContainerDoors;
    }
    MissionInfo info;
    int curIDPart;
    ITask<QuestTutorMain> currentPart;
    public GlobalData Global;
    IControllerMission controller;

    IEnumerator Start()
    {
        BlackScreen.Instance.Show();
        yield return new WaitForEndOfFrame();
        InitMission(StaticMissionData.MainTreeMissions.Table[0].Core, null);
        StartMission();
    }

    public void InitMission(MissionInfo _info, IControllerMission control)
    {
        info = _info;
        Global = new GlobalData();

        info.State = MissionState.Init;
        controller = control;
    }

    public void CloseMission()
    {
        if (info.State == MissionState.Open)
        {
            info.State = MissionState.Block;
        }
    }
    public void OpenMission()
    {
        if (info.State == MissionState.Block || info.State == MissionState.Init)
        {
            info.State = MissionState.Open;
            StartMission();
        }
    }
    public void StartMission()
    {
        StoryQuestController.I.haveMission = true;

        // Set to -1 so NextTask asks for the part after none.
        curIDPart = -1;

        // While the mission runs, a respawn first breaks the current part; CompleteMission removes
        // this hook.
        PlayerLifeController.I.SetManualRespawnActions(OnPreRespawnPlayer);

        info.State = MissionState.Start;
        NextTask();
    }
    void OnPreRespawnPlayer()
    {
        currentPart.TaskBreak();
    }

    public void CompleteMission()
    {
        PlayerLifeController.I.SetManualRespawnActions(null);

        if (Global.PlayerCar != null)
        {
            Destroy(Global.PlayerCar.GO);
        }
        // Destroy takes effect at the end of the frame, so the reward and saving steps below still
        // run.
        Destroy(gameObject);
        PlayerController.I.ControlMoney.Money += 20000;
        PlayerController.I.ControlWeapon.AddWeaponAllAmmo(200);

        StoryQuestController.I.MissionUI.Completed.Set(20000, 200);
        StoryQuestController.I.CompleteMission(1);
        StoryQuestController.I.haveMission = false;
    }

    public void BreakMission()
    {

    }

    public void TaskComplete()
    {
        MainIterator();
    }

    void NextTask()
    {
        curIDPart = info.NextPart(curIDPart);
        if (curIDPart > -1)
        {
            string path;
            if (info.Data.GetPartPath(curIDPart, out path))
            {
                currentPart = Instantiate(StaticMissionData.Get(path)).GetComponent<ITask<QuestTutorMain>>();
                currentPart.TaskStart(this);
            }
            else
            {
                EditorDebugError.AnyError(GetType(), "ID " + curIDPart + " part not exist", true);
                CompleteMission();
            }
        }
        else
        {
            CompleteMission();
        }
    }
    void MainIterator()
    {
        currentPart.TaskRelease();
        NextTask();
    }

    public void TaskFail()
    {
        // Failing at part 0 resets the position to -1, and at part 1 to 0; NextTask then picks a
        // part again. Failures in other parts are ignored.
        switch (curIDPart)
        {
            case 0:
                curIDPart = -1;
                currentPart.TaskRelease();
                NextTask();
                break;
            case 1:
                curIDPart = 0;
                currentPart.TaskRelease();
                NextTask();
                break;
        }
    }

    public void FailMission()
    {

    }

    public void CancelMission()
    {

    }
}
