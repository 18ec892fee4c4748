/*
 * Runs the second tutorial step: the crane, container and doors are handed to the shared tutorial
 * state, then car, camera and player are reset and a cutscene plays in which Z walks to PosZ. When
 * Z's AI reports arrival, normal play resumes and the guide arrow switches between the tutorial
 * car and the checkpoint as the player gets in and out. Entering the checkpoint completes the
 * step, while losing the car fails it just once.
 */
using UnityEngine;
using UnityEngine.UI;

public class QuestTutorP2 : MonoBehaviour, ITask<QuestTutorMain>
{
    public TriggerZone Checkpoint;
    public CharAbout Z;

    public Transform PosZ;
    public Transform CarStartPos;
    public Transform PlayerStartPos;

    public GameObject Crane;
    public GameObject Container;

    public Transform[] ContainerDoors;

    private QuestTutorMain ctrlTutor;
    private Transform carTransform;

    /// <summary>
    /// Stays 0 while running; TaskBreak sets it to 2, which GetState reports and which blocks a
    /// second failure.
    /// </summary>
    private int stateTask = 0;

    #region Custom Events
    public event System.Action EndPartMission;

    #endregion

    private void EndPart()
    {
        // Removes every handler StartMoveToContainer added, so later vehicle changes or checkpoint
        // entries no longer reach this finished step.
        Checkpoint.Enter -= EndPart;
        CheckPointArrow.Instance.Remove(Checkpoint.TF);
        PlayerController.I.CarControl.InVehicle -= ChangeArrowTargetCP;
        PlayerController.I.CarControl.OutVehicle -= ChangeArrowTargetCar;
        UserAnalytics.PushMessageSent("CHECKPOINTS:{ Mission_1_Part_2 - Complete } ");
        ctrlTutor.TaskComplete();
    }

    private void StartMoveToContainer()
    {
        CheckPointArrow.Instance.AddTarget(carTransform);

        PlayerController.I.CarControl.InVehicle += ChangeArrowTargetCP;
        PlayerController.I.CarControl.OutVehicle += ChangeArrowTargetCar;
        Checkpoint.Enter += EndPart;
    }


    private void ChangeArrowTargetCP(VehicleInfo sender)
    {
        // Only the tutorial car counts; getting into any other vehicle leaves the arrow on the
        // car.
        if (sender.TF == carTransform)
        {
            Checkpoint.Active(true);
            CheckPointArrow.Instance.Remove(carTransform);
            CheckPointArrow.Instance.AddTarget(Checkpoint.TF);
        }
    }

    private void ChangeArrowTargetCar(VehicleInfo sender)
    {
        // Not filtered by sender, so leaving any vehicle hides the checkpoint and points the arrow
        // back at the car.
        Checkpoint.Active(false);
        CheckPointArrow.Instance.Remove(Checkpoint.TF);
        CheckPointArrow.Instance.AddTarget(carTransform);
    }

    #region Quest Logic

    private void ActionOnShowBlackScreen(System.Action act, float time = -1f)
    {
        BlackScreen.Instance.Show(time, act, true);
    }

    private void ActionOnHideBlackScreen(System.Action act, float time = -1f)
    {
        BlackScreen.Instance.Hide(time, act, true);
    }

    public void TaskStart(QuestTutorMain task)
    {
        ctrlTutor = task;
        CheckPointArrow.Instance.Clear();
        ctrlTutor.Global.Crane = Crane;
        // Crane and container are detached from this object, and the doors moved under the
        // container, so they stay in the scene after TaskRelease destroys this object and the next
        // step can reach them through Global.
        Crane.transform.SetParent(null, true);
        ctrlTutor.Global.Container = Container;
        Container.transform.SetParent(null, true);
        ctrlTutor.Global.ContainerDoors = ContainerDoors;
        foreach (var it in ContainerDoors)
            it.SetParent(Container.transform, true);
        carTransform = ctrlTutor.Global.PlayerCar.TF;
        InitDefault();
        ActionOnHideBlackScreen(PlayZedCutscene, 1.5f);
    }

    // Стандратный сброс
    private void InitDefault()
    {
        PoliceController.Instance.SetStarsToZero();
        AboutCar car = ctrlTutor.Global.PlayerCar;

        if (car.GO.activeSelf)
        {
            ctrlTutor.Global.PlayerCar.LifeControl.SetDefault();
        }
        else
        {
            car.GO.SetActive(true);
        }

        car.Controller.canControl = false;
        car.LifeControl.Immortal = false;
        car.TF.position = CarStartPos.position;
        car.TF.rotation = CarStartPos.rotation;
        car.Controller.FullStop();
        // Removing before adding keeps one handler even if InitDefault runs when the handler is
        // already attached.
        car.LifeControl.OnDeath -= OnDeathCar;
        car.LifeControl.OnDeath += OnDeathCar;

        Vector3 lookAt = Z.TF.position;
        // Using the camera's own height keeps the look direction level while turning it toward Z.
        lookAt.y = FreeLookCam.I.thisTrans.position.y;
        FreeLookCam.I.thisTrans.LookAt(lookAt);
        FreeLookCam.I.SetMode(CameraState.FixedDirection);

        UIGamePanel.I.gameObject.SetActive(false);

        // Сброс значений игрока
        if (!CurrentPlayer.Info.LifeControl.isLived)
        {
            // A dead player is respawned and reset with health and armor restored (isLife true); a
            // living one is only moved and keeps current health.
            PlayerLifeController.I.OnRespawnPlayer();
            CurrentPlayer.Info.Character.SetDefault(PlayerStartPos.position, PlayerStartPos.rotation, true);
        }
        else
        {
            CurrentPlayer.Info.Character.SetDefault(PlayerStartPos.position, PlayerStartPos.rotation, false);
        }
    }

    private void OnDeathCar(GameObject sender)
    {
        TaskBreak();
    }

    private void PlayZedCutscene()
    {
        QuestDialogs.PlayDialog(0, 10, delegate
        {
            AdGenerator.I.ShowAnyAD(true, -1);
        }, false);

        Z.GO.SetActive(true);
        Z.AI.SetTarget(PosZ);
        TSTrafficSpawner.I.ActiveAllCars(false, true);
        // Arrival is detected only inside the AI's Update, so subscribing right after SetTarget
        // still catches it.
        Z.AI.WasReachedTarget += ZComplete;
    }

    private void ZComplete()
    {
        UIGamePanel.I.gameObject.SetActive(true);
        FreeLookCam.I.SetMode(CameraState.HANDLE);
        TSTrafficSpawner.I.ActiveAllCars(true, true);
        WalkerSpawner.I.IsSpawningOnDistance = true;
        Z.GO.SetActive(false);
        StartMoveToContainer();
    }

    public void TaskRelease()
    {
        PlayerController.I.CarControl.InVehicle -= ChangeArrowTargetCP;
        PlayerController.I.CarControl.OutVehicle -= ChangeArrowTargetCar;
        ctrlTutor.Global.PlayerCar.LifeControl.OnDeath -= OnDeathCar;
        Destroy(gameObject);
    }

    public int GetState()
    {
        return stateTask;
    }

    public void TaskBreak()
    {
        // Repeated car deaths after the first failure are ignored, so TaskFail is scheduled a
        // single time after the 3-second fade.
        if (stateTask == 2)
            return;

        stateTask = 2;
        ActionOnShowBlackScreen(ctrlTutor.TaskFail, 3f);
    }

    #endregion
}
