using UnityEngine;

// Миссия 1, часть 1: под огнем полиции (PoliceShootingEffect) добраться до машины и сесть в нее.
public class QuestTutorP1 : MonoBehaviour, ITask<QuestTutorMain>
{
    public static QuestTutorP1 I;

    // Машина миссии, дальше ее берут следующие части (Global.PlayerCar).
    public AboutCar PlayerCar;

    private QuestTutorMain ctrlTutor;

    private int stateTask = 0;

    private void Awake()
    {
        I = this;
    }

    // Попадание пули полицейских рядом с игроком.
    public void SetVisualHit(Vector3 pos)
    {
        // Takes a hit effect from pool index 2.
        GameObject hit = BulletHitPoolController.I.GetHitObjectFromPool(2);
        hit.transform.position = pos;
        hit.SetActive(true);
        hit.GetComponent<ParticleSystem>().Play();
    }

    public void TaskStart(QuestTutorMain task)
    {
        ctrlTutor = task;
        // При перезапуске части машина прошлой попытки заменяется новой.
        if (ctrlTutor.Global.PlayerCar != null && ctrlTutor.Global.PlayerCar != PlayerCar)
            Destroy(ctrlTutor.Global.PlayerCar.GO);
        ctrlTutor.Global.PlayerCar = PlayerCar;
        // Detached so the car survives the Destroy of this part in TaskRelease.
        PlayerCar.TF.SetParent(null, true);
        PlayerCar.LifeControl.OnDeath += OnDeathCar;
        PlayerController.I.CarControl.InVehicle += OnInVehicle;
        // Сброс значений игрока, если прошлая попытка закончилась его смертью
        if (!CurrentPlayer.Info.LifeControl.isLived)
        {
            PlayerLifeController.I.OnRespawnPlayer();
            CurrentPlayer.Info.Character.SetDefault(true);
        }

        CheckPointArrow.Instance.Clear();
        CheckPointArrow.Instance.AddTarget(PlayerCar.TF);
        BlackScreen.Instance.Hide(1.5f, null, true);
    }

    private void OnInVehicle(VehicleInfo sender)
    {
        // Entering any other vehicle does not complete the part.
        if (sender.TF != PlayerCar.TF)
            return;
        CheckPointArrow.Instance.Remove(PlayerCar.TF);
        UserAnalytics.PushMessageSent("CHECKPOINTS:{ Mission_1_Part_1 - Complete } ");
        ctrlTutor.TaskComplete();
    }

    private void OnDeathCar(GameObject sender)
    {
        TaskBreak();
    }

    public void TaskRelease()
    {
        PlayerController.I.CarControl.InVehicle -= OnInVehicle;
        PlayerCar.LifeControl.OnDeath -= OnDeathCar;
        Destroy(gameObject);
    }

    public void TaskBreak()
    {
        // stateTask 2 makes breaking one-shot, so a car death and a respawn start only one fade.
        if (stateTask == 2)
            return;

        stateTask = 2;
        // TaskFail runs through the black screen's callback, with a time of 3.
        BlackScreen.Instance.Show(3f, ctrlTutor.TaskFail, true);
    }
}
