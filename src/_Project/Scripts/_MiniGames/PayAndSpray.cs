/*
 * Runs a repaint station on a trigger zone: a car that enters is polled once a second until its
 * speed is 1 or below, then it is stopped and a dialog offers the repaint. Both dialog buttons end
 * in AcceptRepaint, which clears police stars, repairs the car, turns it to the zone's rotation,
 * gives it a random colour and plays a sound; the buttons differ in which ad they show. Leaving
 * the zone clears the car and stops the polling. The car field and the isChecking flag carry state
 * between these steps.
 */
using System.Collections;
using UnityEngine;
using YcoolPortalSDK;

public class PayAndSpray : MonoBehaviour
{
    private bool isChecking;
    private AboutCar car;
    private TriggerZone TZ;
    private YieldInstruction checkDelay = new WaitForSeconds(1f);
    private YieldInstruction repaintDelay = new WaitForSeconds(2f);
    private UserDialogMessage.UserDialogMessageControllerParams messageInfo;
    private Vector3 pos;
    private Quaternion qua;
    /// <summary>
    /// Static, so the clip is loaded from Resources once and shared by every station.
    /// </summary>
    private static AudioClip repaintSound;
    void Awake()
    {
        TZ = GetComponent<TriggerZone>();
        TZ.EnterSender += StartCheckRepaint;
        TZ.Exit += ExitFromPaintSpray;
        Transform place = transform;
        pos = place.position;
        // The zone's position and rotation are captured once; the rotation becomes the car's
        // orientation after a repaint.
        qua = place.rotation;
        if (repaintSound == null)
        {
            repaintSound = Resources.Load("Audio/RepaintCar") as AudioClip;
        }
    }
    void Start()
    {
        messageInfo = new UserDialogMessage.UserDialogMessageControllerParams()
        {
            UIParams = new UserDialogMessage.UserDialogMessageUIParams() { main = "Repaint Car", cancel = "免费修复", accept = "退出", acceptSprite = SpriteData.I.AdVideoWatch },
            OnCancel = OnMoneyPaint,
            OnAccept = OnAdPaint
        };
    }
    private void OnAdPaint()
    {
        AcceptRepaint();

        if (AdGenerator.I.ShowAnyAD(true, 1))
            UserAnalytics.PushMessageSent("USER_ACTION_EVENTS:{ Repaint Car - OnAdPaint }");
        else
            UserAnalytics.PushMessageSent("USER_ACTION_EVENTS:{ Repaint Car - NoAd }");
    }
    private void StartCheckRepaint(GameObject sender)
    {
        car = sender.GetComponent<AboutCar>();
        // A second entry while polling only swaps the tracked car; the running coroutine keeps
        // reading that field.
        if (!isChecking)
        {
            StartCoroutine(RepaintChecking());
        }
    }
    private void StopCheckRepaint()
    {
        if (isChecking)
        {
            isChecking = false;
            StopAllCoroutines();
        }
    }
    private void ExitFromPaintSpray()
    {
        isChecking = false;
        car = null;
        StopAllCoroutines();
    }
    IEnumerator RepaintChecking()
    {
        // A car that never slows to 1 or below keeps this loop running until it leaves the zone.
        isChecking = true;
        while (car != null && car.Controller.speed > 1f) yield return checkDelay;
        if (car != null)
        {
            car.RB.velocity = Vector3.zero;
            car.Controller.ResetInput();
            Repaint();
        }
        isChecking = false;
    }
    IEnumerator WaitRepaint()
    {
        yield return repaintDelay;
    }
    public void ShowInterstitialAd1()
    {
        YcoolSDKManager._instance.sixInterstitial.ShowChannelAds();
    }
    private void OnMoneyPaint()
    {
        ShowInterstitialAd1();
        AcceptRepaint();
    }
    private void OnMoneyPaint1()
    {
        // Takes 1000 from the balance when at least that much is held; otherwise it shows a short
        // dialog, hides the black screen and logs NoMoney.
        if (PlayerController.I.ControlMoney.Money >= 1000)
        {
            PlayerController.I.ControlMoney.Money -= 1000;
            AcceptRepaint();
            UserAnalytics.PushMessageSent("USER_ACTION_EVENTS:{ Repaint Car - OnMoneyPaint }");
        }
        else
        {
            DialogViewer.I.ManualShow(new string[] { !StaticData.RUL ? "钱不够" : "Не хватает денег" }, false, 5);
            BlackScreen.Instance.Hide(0.5f, null, false);
            UserAnalytics.PushMessageSent("USER_ACTION_EVENTS:{ Repaint Car - NoMoney }");
        }
    }
    private void AcceptRepaint()
    {
        if (PoliceController.Instance != null)
        {
            PoliceController.Instance.SetStarsToZero();
        }
        car.Controller.repairNow = true;
        car.LifeControl.SetDefault();
        // Only the height comes from the car, so the sound plays at the zone's x and z but at the
        // car's level.
        pos.y = car.TF.position.y;
        car.TF.rotation = qua;
        car.Details.ChangeRandomColor();

        if (repaintSound != null)
        {
            AudioController.PlaySoundAtPosition(repaintSound, pos, 1, 1, -1);
        }
        BlackScreen.Instance.Hide(3);
    }
    private void Repaint()
    {
        // The accept flag is set from whether a rewarded video or interstitial is loaded at the
        // moment the dialog opens.
        messageInfo.UIParams.isAccept = Advertising.AdCernel.IsLoadedRewardedVideoOrInterstitial();
        UserDialogMessage.ControllerUserDialogMessage.I.SetUserDialogMessage(messageInfo);
        UserAnalytics.PushMessageSent("USER_ACTION_EVENTS:{ Open Repaint Car }");
    }
}
