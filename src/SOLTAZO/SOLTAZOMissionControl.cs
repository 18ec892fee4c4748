/*
 * Runs at most one mission at a time through static state shared by every caller. GetNewMission
 * picks a random type from a list and asks SOLTAZOMissionGeneration for its description.
 * StartMission then builds the matching mission object, subscribes to its Change and ChangeState
 * events and starts it. State changes become the public Mission* events, UI panels and reward
 * payout, and the mission is dropped once it completes, fails or is cancelled. GetTaskInfo copies
 * the running mission into the caller's MissionTaskInfo and records the giver ID that
 * RestartMission later reports, while SOLTAZOReward holds reward amounts by key and pays the ones
 * it knows.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace SOLTAZO
{
    public class SOLTAZOMissionControl: MonoBehaviour
    {
        /// <summary>
        /// The running mission, or null when none; RemoveMission and OnDestroy clear it.
        /// </summary>
        static OneShotMission mission;
        /// <summary>
        /// Giver ID recorded by the last GetTaskInfo call on a started mission; RestartMission
        /// passes it to MissionRestart.
        /// </summary>
        private static int giverID;


        public static event UnityAction<SOLTAZOMissionInfo> MissionStart;
        public static event UnityAction<SOLTAZOMissionInfo> MissionUpdate;
        public static event UnityAction<SOLTAZOMissionInfo> MissionComplete;
        public static event UnityAction MissionFail;
        public static event UnityAction MissionCancel;
        public static event UnityAction MissionEnd;
        public static event UnityAction MissionPreStart;
        public static event UnityAction<int> MissionRestart;

        /// <summary>
        /// Static fields and events outlive this component, so destroying it drops the current
        /// mission and the start, update, complete, fail, cancel and end subscribers.
        /// </summary>
        void OnDestroy()
        {
            mission = null;
            MissionComplete = null;
            MissionUpdate = null;
            MissionStart = null;
            MissionEnd = null;
            MissionCancel = null;
            MissionFail = null;
        }

        static SOLTAZOTypeMission missionType;

        /// <summary>
        /// Returns true and fills Info only while a mission exists and is in the Start state;
        /// otherwise Info is left untouched and false is returned.
        /// </summary>
        public static bool GetTaskInfo(ref MissionTaskInfo Info)
        {
            if (mission != null)
            {
                SOLTAZOMissionInfo info = mission.Info;
                if (info.State == SOLTAZOMissionState.Start)
                {
                    Info.ID = (int)info.ID;
                    Info.icon = (int)info.icon;
                    Info.Name = info.Name;
                    Info.Giver = info.Giver;
                    giverID = info.GiverID;
                    Info.Description = info.Description;

                    // Reward amounts are copied as strings in the dictionary's enumeration order
                    // and their keys are dropped, so a reward of money 338 and ammo 30 becomes two
                    // entries reading 338 and 30.
                    int count = info.Reward.Rewards.Count;
                    Info.Reward = new string[count];

                    if (count > 0)
                    {
                        int i = 0;
                        foreach (var key in info.Reward.Rewards.Keys)
                        {
                            Info.Reward[i] = info.Reward.Rewards[key].ToString();
                            i++;
                        };
                    }

                    // Fraction done, e.g. 3 of 10 kills gives 0.3.
                    Info.Progress = info.CurrentCount / (float)info.TargetCount;
                    Info.Timed = info.TypeMissionMod == SOLTAZOTypeMissionMod.Timed;

                    // The timer text is only written for timed missions, so for other missions
                    // Info.Timer keeps whatever the caller passed in.
                    if (info.TypeMissionMod == SOLTAZOTypeMissionMod.Timed)
                        Info.Timer = SOLTAZOTimeController.TimeToString(info.CurrentTimer);
                    return true;
                }
                return false;
            }
            else
                return false;
        }

        /// <summary>
        /// Запуск задания
        /// </summary>
        public static void StartMission(SOLTAZOMissionInfo info)
        {
            // Subscribers hear MissionPreStart before any counters are reset or the new mission
            // object exists.
            if (MissionPreStart != null)
                MissionPreStart();
            // Resets progress and refills the timer so a description that is started again begins
            // fresh.
            info.CurrentCount = 0;
            info.CurrentTimer = info.TargetTimer;

            switch (info.TypeMission)
            {
                // Both kill types share one class and differ only in the kill predicate chosen
                // from the mission ID; see GetConditionsPeopleKilling.
                case SOLTAZOTypeMission.KillingPeople:
                    mission = new SOLTAZOMissionKillingPeople(info, SOLTAZOMissionGeneration.GetConditionsPeopleKilling((int)info.ID));
                    break;

                case SOLTAZOTypeMission.CrushTruck:
                    mission = new SOLTAZOMissionKillingPeople(info, SOLTAZOMissionGeneration.GetConditionsPeopleKilling((int)info.ID));
                    break;

                case SOLTAZOTypeMission.StealingCars:
                    mission = new SOLTAZOMissionCarSteal(info);
                    break;
                case SOLTAZOTypeMission.Survival:
                    mission = new SOLTAZOMissionChaosWalker(info);
                    break;
                case SOLTAZOTypeMission.Courier:
                    mission = new SOLTAZOMissionCheckPoints(info);
                    break;
                case SOLTAZOTypeMission.Rampage:
                    mission = new SOLTAZOMissionRampage(info);
                    break;
            }
            // Handlers are attached before StartMission, so any change raised while it starts
            // already reaches them.
            mission.Change += OnChangeMission;
            mission.ChangeState += OnChangeMissionState;
            mission.StartMission();
        }

        /// <summary>
        /// Requires a running mission: it cancels it, reports the giver recorded by GetTaskInfo
        /// through MissionRestart, then hands over to SOLTAZOQuestGiverControl.
        /// </summary>
        public static void RestartMission()
        {
            mission.CancelMission();
            if (MissionRestart != null)
                MissionRestart(giverID);
            SOLTAZOQuestGiverControl.RestartMission();
        }

        /// <summary>
        /// Отмена задания
        /// </summary>
        public static void CancelMission()
        {
            mission.CancelMission();
        }

        /// <summary>
        /// Forwards progress changes of the running mission to MissionUpdate subscribers.
        /// </summary>
        static void OnChangeMission()
        {
            if (MissionUpdate != null)
                MissionUpdate(mission.Info);
        }

        static void OnChangeMissionState()
        {
            // Kept in a local because RemoveMission nulls the field before the rest of each branch
            // runs.
            SOLTAZOMissionInfo info = mission.Info;

            if (info.State == SOLTAZOMissionState.Complete)
            {
                RemoveMission();
                // The money key must exist, and every generator in SOLTAZOMissionGeneration adds
                // it; ammo is optional and is reported as 0 when absent.
                int Momney = info.Reward.Rewards["money"];
                int AmmoLeft = 0;
                if (info.Reward.Rewards.ContainsKey("ammo_m16"))
                {
                    AmmoLeft = info.Reward.Rewards["ammo_m16"];
                }

                // The completion panel is set first, then the reward is paid, then MissionComplete
                // and MissionEnd fire, in that order.
                StoryQuestController.I.MissionUI.Completed.Set(Momney, AmmoLeft);
                info.Reward.Get();
                if (MissionComplete != null)
                    MissionComplete(info);
                if (MissionEnd != null)
                    MissionEnd();
            }

            if (info.State == SOLTAZOMissionState.Fail)
            {
                RemoveMission();
                // The failure panel gets an empty message.
                StoryQuestController.I.MissionUI.Failed.Set(string.Empty);
                if (MissionFail != null)
                    MissionFail();
                if (MissionEnd != null)
                    MissionEnd();
            }

            if (info.State == SOLTAZOMissionState.Cancel)
            {
                RemoveMission();
                if (MissionCancel != null)
                    MissionCancel();
                if (MissionEnd != null)
                    MissionEnd();
            }

            // Start is the only state that leaves the mission in place, and it passes the mission
            // to MissionStart.
            if (info.State == SOLTAZOMissionState.Start)
            {
                if (MissionStart != null)
                    MissionStart(mission.Info);
            }
        }

        /// <summary>
        /// Detaches both handlers so a finished mission's later events no longer reach this
        /// controller.
        /// </summary>
        static void RemoveMission()
        {
            mission.Change -= OnChangeMission;
            mission.ChangeState -= OnChangeMissionState;
            mission = null;
        }

        /// <summary>
        /// Добавляет случайную миссию из указанного списка
        /// </summary>
        /// <param name="IDgiver">Id заказчика</param>
        /// <param name="type">ициок типов миссий</param>
        /// <returns>Сгенерированне описание миссии</returns>
        public static SOLTAZOMissionInfo GetNewMission(int IDgiver, SOLTAZOTypeMission[] type)
        {
            // Integer Random.Range excludes the upper bound, so each entry is equally likely; an
            // empty array throws on the index.
            int index = UnityEngine.Random.Range(0, type.Length);
            missionType = type[index];
            return SOLTAZOMissionGeneration.GetInfo(missionType, IDgiver);
        }


    }


    /// <summary>
    /// Reward amounts keyed by name; money and ammo_m16 are the keys that Get pays and
    /// OnChangeMissionState shows.
    /// </summary>
    public class SOLTAZOReward
    {
        public Dictionary<string, int> Rewards;
        public SOLTAZOReward()
        {
            Rewards = new Dictionary<string, int>();
        }

        /// <summary>
        /// Pays each known key to the player: money goes to the player's money and ammo_m16 to M16
        /// rifle ammo; gold, weapon_, car_ and any other key pay nothing.
        /// </summary>
        public void Get()
        {

            foreach (var key in Rewards.Keys)
            {
                switch (key)
                {
                    case "money":
                        PlayerController.I.ControlMoney.Money += Rewards[key];
                        break;

                    case "ammo_m16":
                        PlayerController.I.ControlWeapon.AddWeaponAmmo(WeaponsKinds.RifleM16, Rewards[key]);
                        break;

                    case "gold":
                        break;

                    case "weapon_":
                        break;

                    case "car_":
                        break;

                }
            }
        }

        /// <summary>
        /// Dictionary.Add throws if the key is already present, so each reward name can be added
        /// once.
        /// </summary>
        public void Add(string name, int count)
        {
            Rewards.Add(name, count);
        }


    }
}
