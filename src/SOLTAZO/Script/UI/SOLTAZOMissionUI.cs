/*
 * Drives the HUD panel for the running mission. It opens on MissionStart with icons and extra
 * text, refreshes the count and timer on MissionUpdate, and closes on fail, cancel or complete.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace SOLTAZO
{
   public  class SOLTAZOMissionUI : MonoBehaviour
    {
        [SerializeField]
        GameObject PanelSOLTAZOMissionUI;
        [SerializeField]
        Text Timer;
        [SerializeField]
        Text Count;
        [SerializeField]
        Text AddInfo;
        [SerializeField]
        Slider ProgressTimer;
        [SerializeField]
        Slider ProgressCount;
        [SerializeField]
        Image IconMission;
        [SerializeField]
        Image[] Targets;
        /// <summary>
        /// Reused for the count text and emptied after each use, so no new builder is made on every
        /// update.
        /// </summary>
        System.Text.StringBuilder sb = new System.Text.StringBuilder();
        void Start()
        {
            SOLTAZOMissionControl.MissionStart += this.StartMission;
            SOLTAZOMissionControl.MissionUpdate += this.OnChangeMission;
            SOLTAZOMissionControl.MissionFail += this.OnMissionFailCancel;
            SOLTAZOMissionControl.MissionCancel += this.OnMissionFailCancel;
            SOLTAZOMissionControl.MissionComplete += this.OnMissionComplete;
        }

        public void OnChangeMission(SOLTAZOMissionInfo info)
        {
            Count.text = sb.Append(info.CurrentCount).Append(" / ").Append(info.TargetCount).ToString();
            sb.Remove(0, sb.Length);
            // Float division, so 3 of 10 gives 0.3 on the slider.
            ProgressCount.value = (float)info.CurrentCount / info.TargetCount;

            if (info.TypeMissionMod == SOLTAZOTypeMissionMod.Timed)
            {
                Timer.text = SOLTAZOTimeController.TimeToString(info.CurrentTimer);
                // The timer bar is a ratio of ticks, e.g. 30 seconds of a 120-second target gives
                // 0.25. Untimed missions leave the timer untouched.
                ProgressTimer.value = info.CurrentTimer.Ticks / (float)info.TargetTimer.Ticks;
            }
        }

        void OnMissionFailCancel()
        {
            this.Active(false);
        }

        void OnMissionComplete(SOLTAZOMissionInfo info)
        {
            this.Active(false);
        }

        void StartMission(SOLTAZOMissionInfo info)
        {
            bool StatusTimer = (info.TypeMissionMod == SOLTAZOTypeMissionMod.Timed);
            // Targets needs at least two entries. The first shows the mission icon, only for
            // target missions; the second marks timed missions.
            Targets[0].gameObject.SetActive(info.IsTarget);
            if (info.IsTarget)
                Targets[0].sprite = IconsData.GetSpriteIconFormID((int)info.icon);
            Targets[1].gameObject.SetActive(StatusTimer);
            IconMission.sprite = IconsData.GetSpriteIconFormID((int)info.icon);
            AddInfo.text = info.AddInfo;
            Active(true);
        }

        public void Active(bool state)
        {
            PanelSOLTAZOMissionUI.SetActive(state);
        }
    }
}
