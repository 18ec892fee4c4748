/*
 * Plays the third tutorial step, where the crane lowers the container on its own. TaskStart takes
 * the crane, container and doors left in the shared tutorial state; a black-screen fade swaps the
 * car and player for the crane camera, then the RotateCrane coroutine drives the crane every
 * frame. Once the arm deviation reaches 180 and the magnet drops below -4, EndCraneMove fades out
 * and FinishCraneTask restores player control and reports completion.
 */
using System.Collections;
using UnityEngine;

public class QuestTutorP3 : MonoBehaviour, ITask<QuestTutorMain>
{
    public Transform CraneCam;
    private PickingCrane crane;

    // Места, куда нужно переместить Кран и игрока для миссии.
    public Transform CameraPosCrane;
    public Transform PlayerPosCrane;
    GameObject container;
    Transform[] containerDoors;
    private FreeLookCam camFreeLook;
    private MobileJoystick joystick;
    private QuestTutorMain ctrlTutor;
    private float craneDeviation;


    private float craneHeight;
    private bool isContainerGrabbed = false;
    private bool questEnd = false;

    private int stateTask = 0;
    #region Quest Logic

    public void TaskStart(QuestTutorMain task)
    {
        camFreeLook = FreeLookCam.I;
        ctrlTutor = task;
        joystick = MobileJoystick.I;
        crane = ctrlTutor.Global.Crane.GetComponent<PickingCrane>();
        container = ctrlTutor.Global.Container;
        container.tag = "Box";
        containerDoors = ctrlTutor.Global.ContainerDoors;
        Cutscene3();
    }

    /// <summary>
    /// Does nothing, and stateTask never leaves 0 here, so GetState always returns 0.
    /// </summary>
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
            // Nested in the show callback, so the crane starts moving only after the screen is
            // dark and the scene has been swapped.
            BlackScreen.Instance.Hide(1.0f, CraneMove, true);
        }, true);
    }

    private void DeinitPlayerPt2()
    {
        ctrlTutor.Global.PlayerCar.GO.SetActive(false);

        // Смена камеры управления на краном
        crane.gameObject.SetActive(true);
        CurrentPlayer.Info.TF.position = PlayerPosCrane.position;
        CurrentPlayer.Info.TF.rotation = PlayerPosCrane.rotation;
        CraneCam.position = CameraPosCrane.position;
        CraneCam.rotation = CameraPosCrane.rotation;
        joystick.Hide();
        camFreeLook.SetMode(CameraState.HANDLE);
        camFreeLook.TurnOff();
        CraneCam.gameObject.SetActive(true);

        foreach (Transform trans in containerDoors)
            trans.localRotation = TransEx.RotZero;
    }


    private void CraneMove()
    {
        crane.OnPickedUp += GrabbedContainer;
        // Started by name because the StopCoroutine("RotateCrane") call inside it only stops
        // coroutines started with the same string.
        StartCoroutine("RotateCrane");
    }

    private IEnumerator RotateCrane()
    {
        container.GetComponent<Rigidbody>().isKinematic = false;
        while (true)
        {
            craneDeviation = crane.GetArrowDeviation();

            // Below 180 the crane turns toward the target, with the move chosen by whether the
            // container is held and how low the magnet is; at 180 or more it keeps the Move(-1, 0)
            // step until the magnet passes -12.
            if (craneDeviation < 180f)
            {
                if (isContainerGrabbed == false)
                {
                    crane.Move(-1, 0);
                }
                else
                {
                    if (crane.MagnetHeight < -3f)
                    {
                        crane.Move(2, 0.2f);
                    }
                    else
                    {
                        crane.Move(0, 0.2f);
                    }

                }
            }
            else if (craneDeviation >= 180f && crane.MagnetHeight >= -12f)
            {
                crane.Move(-1, 0);
            }
            // Example: deviation 190 and height -5 give Move(-1, 0) and, since -5 < -4, call
            // EndCraneMove once; questEnd then skips this check while the magnet keeps moving.
            if ((questEnd == false) && craneDeviation >= 180f && crane.MagnetHeight < -4f)
            {
                EndCraneMove();
            }

            yield return new WaitForEndOfFrame();

            // Uses the deviation sampled before the wait; at height -12.5 the container is dropped
            // and hidden, the crane reset and the coroutine stopped.
            if (craneDeviation >= 180f && crane.MagnetHeight < -12f)
            {
                crane.Drop();
                container.SetActive(false);
                crane.Reset();
                StopCoroutine("RotateCrane");
            }
        }
    }

    private void GrabbedContainer()
    {
        isContainerGrabbed = true;
    }

    private void EndCraneMove()
    {
        crane.OnPickedUp -= GrabbedContainer;

        // Set before the fade so RotateCrane cannot trigger the ending again during the following
        // frames.
        questEnd = true;

        BlackScreen.Instance.Show(1.5f, FinishCraneTask, true);
    }

    private void FinishCraneTask()
    {
        // выходим из машины
        PlayerController.I.CarControl.GetOutOfVehicle();
        UIGamePanel.I.gameObject.SetActive(true);
        CraneCam.gameObject.SetActive(false);
        // Смена камеры управления на персонажа
        camFreeLook.TurnOn();
        crane.gameObject.transform.SetParent(null);
        CurrentPlayer.Info.RB.useGravity = true;
        CurrentPlayer.Info.CLD.enabled = true;
        joystick.Show();
        camFreeLook.SetMode(CameraState.HANDLE);
        // Clearing the arrow leaves no target from earlier steps pointing anywhere after control
        // returns.
        CheckPointArrow.Instance.Clear();

        BlackScreen.Instance.Hide(1.5f, delegate {
            AdGenerator.I.ShowAnyAD(true, -1);
        }, true);

        UserAnalytics.PushMessageSent("CHECKPOINTS:{ Mission_1_Part_3 - Complete } ");
        // Reported only after the fade-in is scheduled, so the next step starts while the screen
        // is still clearing.
        ctrlTutor.TaskComplete();
    }

    public void TaskRelease()
    {
        Destroy(gameObject, 0.5f);
    }

    #endregion
}
