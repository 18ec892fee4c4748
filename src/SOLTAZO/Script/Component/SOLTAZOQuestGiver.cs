/*
 * Runs one quest giver through a state machine. Setting State stores the value in the serialized
 * info, runs InnerChange for that state, then raises Change, which Start wires to
 * SOLTAZOQuestGiverControl.OnChange. Init either waits out a cooldown saved per giver ID, or goes
 * through EmptyMission to Ready with a newly picked mission. Starting a mission subscribes to the
 * static mission events; completion, failure or cancel remove those handlers, then either restart
 * the cooldown or offer the mission again. The child view is shown or hidden both by this giver's
 * own state and by changes broadcast for all givers.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using System;

namespace SOLTAZO
{
    public class SOLTAZOQuestGiver : MonoBehaviour
    {
        [HideInInspector]
        public IContactEnter View;
        [SerializeField]
        SOLTAZOQuestGiverInfo info;
        /// <summary>
        /// Handle of the running cooldown coroutine, kept so StopDelay can end it; null while no
        /// countdown runs.
        /// </summary>
        Coroutine delayCoroutine;
        public event UnityAction<SOLTAZOQuestGiver> Change;
        public SOLTAZOQuestGiverInfo Info { get { return info; } }
        /// <summary>
        /// Transitions nest because InnerChange may set State again, e.g. Init, then EmptyMission,
        /// then Ready. Change fires innermost first, and each call passes this giver, whose info
        /// already holds the final state.
        /// </summary>
        public SOLTAZOQuestGiverState State { set
        {
            info.State = value;
            this.InnerChange();

            if (Change != null)
                Change(this);
        } }
        public void StartMission()
        {
            State = SOLTAZOQuestGiverState.MissionStart;
        }
        /// <summary>
        /// Removes the handlers added in the MissionStart case, so later mission results no longer
        /// reach this giver.
        /// </summary>
        void EndMission()
        {
            SOLTAZOMissionControl.MissionComplete -= this.OnMissionComplete;
            SOLTAZOMissionControl.MissionFail -= this.OnMissionFailCancel;
            SOLTAZOMissionControl.MissionCancel -= this.OnMissionFailCancel;

			ShowInterstitialAd1();
        }

        void OnMissionComplete(SOLTAZOMissionInfo info)
        {
            this.EndMission();
            State = SOLTAZOQuestGiverState.MissionComplete;
        }

        void OnMissionFailCancel()
        {
            this.EndMission();
            State = SOLTAZOQuestGiverState.Ready;
        }

        public void ShowInterstitialAd1()
        {
            YcoolSDKManager._instance.completeMissionVideo.ShowChannelAds();
        }

        void StopDelay()
        {
            if (delayCoroutine != null)
            {
                StopCoroutine(delayCoroutine);
                delayCoroutine = null;
            }
        }

        void InnerChange()
        {
            switch (info.State)
            {
                case SOLTAZOQuestGiverState.Init:
                    {
                        StopDelay();
                        // WORK WITH TIME
                        long currentTime = DateTime.UtcNow.Ticks;
                        if (info.ID == 2)
                        {
                            Debug.Log("Giver Error");
                        }
                        // Start of this giver's last cooldown, in UTC ticks, read from saved
                        // player data by ID.
                        long timeLastBeginTimeDelay = StaticData.PD.QuestGiverTimers[info.ID];
                        long timeDelayTick = TimeSpan.FromSeconds(info.SecondsDelay).Ticks;

                        info.BeginTimeDelay = new DateTime(timeLastBeginTimeDelay);
                        // Example: with SecondsDelay 60 and a saved start 70 seconds ago, the
                        // cooldown is over and a mission is picked. With a start 20 seconds ago,
                        // the else branch waits the remaining 40 seconds.
                        if (currentTime > timeLastBeginTimeDelay + timeDelayTick)
                        {
                            // ВЫТАСКИВАЕМ МИССИЮ
                            State = SOLTAZOQuestGiverState.EmptyMission;
                        }
                        else
                        {
                            TimeSpan delay = new TimeSpan(timeDelayTick - (currentTime - timeLastBeginTimeDelay));
                            delayCoroutine = StartCoroutine(WaitDelay((float)delay.TotalSeconds));
                            State = SOLTAZOQuestGiverState.Wait;
                            StaticData.PD.SaveOneElement("QuestGiverTimers");
                        }
                        // END
                    }
                    break;
                case SOLTAZOQuestGiverState.NoReady:
                    {
                        StopDelay();
                        View.Active(false);
                    }
                    break;
                case SOLTAZOQuestGiverState.EmptyMission:
                    {
                        info.MissionInfo = SOLTAZOMissionControl.GetNewMission(info.ID, info.SOLTAZOMiniMissionList);
                        State = SOLTAZOQuestGiverState.Ready;
                    }
                    break;
                case SOLTAZOQuestGiverState.Ready:
                    {
                        StopDelay();
                        View.Active(true);
                    }
                    break;
                case SOLTAZOQuestGiverState.Wait:
                    {
                        View.Active(true);
                    }
                    break;
                // Subscribes to the mission results only after the mission has started, and hides
                // the view while it runs.
                case SOLTAZOQuestGiverState.MissionStart:
                    {
                        StopDelay();
                        SOLTAZOMissionControl.StartMission(Info.MissionInfo);
                        SOLTAZOMissionControl.MissionComplete += this.OnMissionComplete;
                        SOLTAZOMissionControl.MissionFail += this.OnMissionFailCancel;
                        SOLTAZOMissionControl.MissionCancel += this.OnMissionFailCancel;
                        View.Active(false);
                    }
                    break;
                // Stamps the cooldown start with the current UTC time and stores it in the
                // player-data timers, so Init can resume the wait later; then counts the full
                // delay.
                case SOLTAZOQuestGiverState.MissionComplete:
                    {
                        StopDelay();
                        info.BeginTimeDelay = DateTime.UtcNow;
                        StaticData.PD.QuestGiverTimers[info.ID] = info.BeginTimeDelay.Ticks;
                        delayCoroutine = StartCoroutine(WaitDelay(info.SecondsDelay));
                        State = SOLTAZOQuestGiverState.Wait;
                    }
                    break;
                default: break;
            }
        }
        void Awake()
        {
            View = GetComponentInChildren<IContactEnter>(true);
        }
        /// <summary>
        /// Runs for every giver's change. The parameter hides the info field, so these checks use
        /// the changed giver's state. This view is shown only while no story mission is active.
        /// </summary>
        void OnChangeAllQuestGivers(SOLTAZOQuestGiverInfo info)
        {
            if (info.State == SOLTAZOQuestGiverState.MissionStart)
            {
                View.Active(false);
            }
            else if (info.State == SOLTAZOQuestGiverState.Wait && !StoryQuestController.I.haveMission)
            {
                View.Active(true);
            }
            else if (info.State == SOLTAZOQuestGiverState.Ready && !StoryQuestController.I.haveMission)
            {
                View.Active(true);
            }
        }
        /// <summary>
        /// Change gets the control's handler before State is set to Init, so the first transitions
        /// are already broadcast. The view subscriptions are skipped when Awake found no
        /// IContactEnter child.
        /// </summary>
        void Start()
        {
            if (View == null)
            {
                EditorDebugError.ObjectIsNull(this.GetType(), "View");
            }
            else
            {
                View.Enter += this.Enter;
                SOLTAZOQuestGiverControl.OffViewAllQuestGivers += View.Active;
                SOLTAZOQuestGiverControl.Change += OnChangeAllQuestGivers;
            }
            Change += SOLTAZOQuestGiverControl.OnChange;
            State = SOLTAZOQuestGiverState.Init;
        }

        void OnEnable()
        {
            SOLTAZOMissionControl.MissionRestart += Restart;
        }
        void OnDisable()
        {
            SOLTAZOMissionControl.MissionRestart -= Restart;
        }

        /// <summary>
        /// Contacts are ignored while a story mission is active; a NoReady giver reports an error
        /// instead of opening the dialog.
        /// </summary>
        void Enter()
        {
            if (StoryQuestController.I.haveMission)
                return;

            if (info.State != SOLTAZOQuestGiverState.NoReady)
                SOLTAZOQuestGiverControl.Enter(this);
            else
                EditorDebugError.AnyError(this.GetType(), " QuestGiver has NoReady state, but he is enter.");
        }

        /// <summary>
        /// Counts down in unscaled time, so the cooldown keeps running while the dialog holds
        /// Time.timeScale at 0; at the end it clears the handle and requests a new mission.
        /// </summary>
        IEnumerator WaitDelay(float second)
        {
            while (second > 0)
            {
                yield return new WaitForEndOfFrame();
                second -= Time.unscaledDeltaTime;
            }
            delayCoroutine = null;
            State = SOLTAZOQuestGiverState.EmptyMission;
        }

        /// <summary>
        /// Reacts only to this giver's ID and reruns the MissionStart case directly, so Change
        /// listeners are not notified.
        /// </summary>
        void Restart(int ID)
        {
            if (ID != this.Info.ID) return;
            info.State = SOLTAZOQuestGiverState.MissionStart;
            InnerChange();
        }
    }
}
