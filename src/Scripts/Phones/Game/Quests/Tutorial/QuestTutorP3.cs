using System.Collections;
using UnityEngine;

public class QuestTutorP3 : MonoBehaviour, ITask<QuestTutorMain>
{
    public Transform CraneCam;
    private PickingCrane pickCran;

    // Места, куда нужно переместить Кран и игрока для миссии.
    public Transform CameraPosCrane;
    public Transform PlayerPosCrane;
    GameObject Cont;
    Transform[] DoorsTF;
    private FreeLookCam camFreeLook;
    private MobileJoystick itJoy;
    private QuestTutorMain ctrlTutor;
    private float floatCran;


    private float cranHG;
    private bool contOnsomeN = false;
    private bool questEnd = false;

    private int stateTask = 0;
    #region Quest Logic

    public void TaskStart(QuestTutorMain task)
    {
        camFreeLook = FreeLookCam.I;
        ctrlTutor = task;
        itJoy = MobileJoystick.I;
        pickCran = ctrlTutor.Global.Crane.GetComponent<PickingCrane>();
        Cont = ctrlTutor.Global.Container;
        Cont.tag = "Box";
        DoorsTF = ctrlTutor.Global.ContainerDoors;
        Cutscene3();
    }

    public void TaskBreak()
    {
    }

    public int GetState()
    {
        return stateTask;
    }

    private void Cutscene3()
    {
        // Скрываем UIPanel
        UIGamePanel.I.gameObject.SetActive(false);

        // На машине останавливаем физику.
        ctrlTutor.Global.PlayerCar.RB.isKinematic = true;
        
        BlackScreen.Instance.Show(1.0f, delegate
        {
            // Выводим из машины персонажа, врага
            DeinitPlayerPt2();
            BlackScreen.Instance.Hide(1.0f, CraneMove, true);
        }, true);
    }

    private void DeinitPlayerPt2()
    {
        ctrlTutor.Global.PlayerCar.GO.SetActive(false);

        // Смена камеры управления на краном
        pickCran.gameObject.SetActive(true);
        CurrentPlayer.Info.TF.position = PlayerPosCrane.position;
        CurrentPlayer.Info.TF.rotation = PlayerPosCrane.rotation;
        CraneCam.position = CameraPosCrane.position;
        CraneCam.rotation = CameraPosCrane.rotation;
        itJoy.Hide();
        camFreeLook.SetMode(CameraState.HANDLE);
        camFreeLook.TurnOff();
        CraneCam.gameObject.SetActive(true);

        foreach (Transform trans in DoorsTF)
            trans.localRotation = TransEx.RotZero;
    }


    private void CraneMove()
    {
        pickCran.OnPickedUp += GrabbedContainer;
        StartCoroutine("RotateCrane");
    }

    private IEnumerator RotateCrane()
    {
        Cont.GetComponent<Rigidbody>().isKinematic = false;
        while (true)
        {
            floatCran = pickCran.GetArrowDeviation();

            if (floatCran < 180f)
            {
                if (contOnsomeN == false)
                {
                    pickCran.Move(-1, 0);
                }
                else
                {
                    if (pickCran.MagnetHeight < -3f)
                    {
                        pickCran.Move(2, 0.2f);
                    }
                    else
                    {
                        pickCran.Move(0, 0.2f);
                    }

                }
            }
            else if (floatCran >= 180f && pickCran.MagnetHeight >= -12f)
            {
                pickCran.Move(-1, 0);
            }
            if ((questEnd == false) && floatCran >= 180f && pickCran.MagnetHeight < -4f)
            {
                EndCraneMove();
            }

            yield return new WaitForEndOfFrame();

            if (floatCran >= 180f && pickCran.MagnetHeight < -12f)
            {
                pickCran.Drop();
                Cont.SetActive(false);
                pickCran.Reset();
                StopCoroutine("RotateCrane");
            }
        }
    }

    private void GrabbedContainer()
    {
        contOnsomeN = true;
    }

    private void EndCraneMove()
    {
        pickCran.OnPickedUp -= GrabbedContainer;

        questEnd = true;

        BlackScreen.Instance.Show(1.5f, ENDITALREADY, true);
    }

    private void ENDITALREADY()
    {
        // выходим из машины
        PlCtrl.I.CarControl.GetOutOfVehicle();
        UIGamePanel.I.gameObject.SetActive(true);
        CraneCam.gameObject.SetActive(false);
        // Смена камеры управления на персонажа
        camFreeLook.TurnOn();
        pickCran.gameObject.transform.SetParent(null);
        CurrentPlayer.Info.RB.useGravity = true;
        CurrentPlayer.Info.CLD.enabled = true;
        itJoy.Show();
        camFreeLook.SetMode(CameraState.HANDLE);
        CheckPointArrow.Instance.Clear();

        BlackScreen.Instance.Hide(1.5f, delegate {
            AdGenerator.I.ShowAnyAD(true, -1);
        }, true);

        UserAnalytics.PushMessageSent("CHECKPOINTS:{ Mission_1_Part_3 - Complete } ");
        ctrlTutor.TaskComplete();
    }

    public void TaskRelease()
    {
        Destroy(gameObject, 0.5f);
    }

    #endregion
}
