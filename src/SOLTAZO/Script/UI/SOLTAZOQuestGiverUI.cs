/*
 * Shows the dialog for the quest giver the player entered; Awake subscribes Show to the control's
 * Entered event. A Ready giver fills the available panel with the mission name, description, icon,
 * face and rewards. A waiting giver gets the unavailable panel with a countdown driven by
 * SOLTAZOTimeController. Accept and Cancel forward to SOLTAZOQuestGiverControl, which restores the
 * time scale, and then Hide closes the dialog.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
namespace SOLTAZO
{
    public class SOLTAZOQuestGiverUI : MonoBehaviour
    {
        [SerializeField]
        GameObject PanelSOLTAZOQuestGiverUI;
        [SerializeField]
        GameObject PanelAvailable;
        [SerializeField]
        GameObject PanelNotAvailable;
        public Text Name;
        public Text Description;
        public Image CurrentFaceQuestGiver;
        public Image MissionIcon;
        public Text[] RewardText;
        public Text TimerWait;
        public void Show(SOLTAZOQuestGiverInfo info)
        {
            // Clears any countdown left from an earlier showing before the panels are set up.
            SOLTAZOTimeController.I.DeactivateTimer();

            if (!PanelSOLTAZOQuestGiverUI.activeSelf) PanelSOLTAZOQuestGiverUI.SetActive(true);
            if (info.State == SOLTAZOQuestGiverState.Ready)
            {
                Debug.Log("GIVE READY!!!");
                if (PanelNotAvailable.activeSelf) PanelNotAvailable.SetActive(false);
                if (!PanelAvailable.activeSelf) PanelAvailable.SetActive(true);

                SOLTAZOMissionInfo infoMission = info.MissionInfo;
                MissionIcon.sprite = IconsData.GetSpriteIconFormID((int)infoMission.icon);
                CurrentFaceQuestGiver.sprite = info.FaceImage;
                Name.text = infoMission.Name;
                Description.text = infoMission.Description;
                ShowCompleteVideo();

                // Rewards fill the RewardText slots in dictionary order, and unused slots are
                // hidden. With two rewards and four slots, slots 0 and 1 show "+amount" and slots
                // 2 and 3 are hidden. There must be at least as many slots as rewards.
                int i = 0;
                foreach (string s in infoMission.Reward.Rewards.Keys)
                {
                    Text txt = RewardText[i++];
                    if (!txt.gameObject.activeSelf) txt.gameObject.SetActive(true);
                    txt.text = "+" + infoMission.Reward.Rewards[s].ToString();
                }
                for (; i < RewardText.Length; i++)
                {
                    if (RewardText[i].gameObject.activeSelf) RewardText[i].gameObject.SetActive(false);
                }
            }
            else if (info.State == SOLTAZOQuestGiverState.Wait)
            {
                // While waiting, Show also listens to every giver change, so the dialog redraws
                // itself, e.g. switching to the available panel once the cooldown ends. Hide
                // removes this handler.
                SOLTAZOQuestGiverControl.Change += Show;
                // Example: SecondsDelay 60 with the cooldown begun 20 seconds ago leaves 40
                // seconds. At zero or below, no countdown is started.
                TimeSpan timeLeft = TimeSpan.FromSeconds(info.SecondsDelay).Subtract(DateTime.UtcNow.Subtract(info.BeginTimeDelay));
                if (timeLeft.TotalSeconds > 0)
                {
                    OnChangeTime(timeLeft);
                    SOLTAZOTimeController.I.ActivateTimer(timeLeft, true);
                    SOLTAZOTimeController.I.TimedEvent += OnChangeTime;
                    SOLTAZOTimeController.I.TimerEnd += OnTimerEnd;
                }
                if (!PanelNotAvailable.activeSelf)
                    PanelNotAvailable.SetActive(true);
                if (PanelAvailable.activeSelf)
                    PanelAvailable.SetActive(false);
            }
            TranslateButtonTexts();
        }

        void OnTimerEnd()
        {
            SOLTAZOTimeController.I.TimedEvent -= OnChangeTime;
            SOLTAZOTimeController.I.TimerEnd -= OnTimerEnd;
            TimerWait.text = SOLTAZOTimeController.TimeToString(TimeSpan.Zero);
        }

        void OnChangeTime(TimeSpan ts)
        {
            TimerWait.text = SOLTAZOTimeController.TimeToString(ts);
        }

        public void Hide()
        {
            SOLTAZOQuestGiverControl.Change -= Show;
            // Only the waiting view starts a countdown, so the timer is stopped only in that case.
            if (PanelNotAvailable.activeSelf)
                SOLTAZOTimeController.I.DeactivateTimer();

            if (PanelSOLTAZOQuestGiverUI.activeSelf) PanelSOLTAZOQuestGiverUI.SetActive(false);
        }

        void Awake()
        {
            SOLTAZOQuestGiverControl.Entered += Show;
            TranslateButtonTexts();
        }

        void TranslateButtonTexts()
        {
            // GetComponentsInChildren finds only active Texts by default, so this runs again after
            // Show has switched panels on. Labels containing CANCEL or ACCEPT get fixed
            // replacement strings.
            var btnTexts = PanelSOLTAZOQuestGiverUI.GetComponentsInChildren<Text>();
            for (int i = 0; i < btnTexts.Length; i++)
            {
                if (btnTexts[i].text.Contains("CANCEL"))
                    btnTexts[i].text = "取消";

                if (btnTexts[i].text.Contains("ACCEPT"))
                    btnTexts[i].text = "接受";
            }
        }



        public void AcceptMission()
        {

            SOLTAZOQuestGiverControl.AcceptMission();
            Hide();
        }

        public void CancelMission()
        {
            SOLTAZOQuestGiverControl.CancelMission();
            Hide();
        }

        public void ShowAds()
        {
            YcoolSDKManager._instance.twoInterstitial.ShowChannelAds();
        }

        public void ShowCompleteVideo()
        {
            ShowAds();
        }
    }
}
