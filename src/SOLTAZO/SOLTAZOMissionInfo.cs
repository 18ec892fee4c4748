/*
 * Plain data record of one SOLTAZO mission, holding what identifies it, its state, its giver, its
 * counted and timed progress, its texts and its reward.
 */
using System;

namespace SOLTAZO
{
    public class SOLTAZOMissionInfo
    {
        /// <summary>
        /// Typed as SOLTAZOTypeMission, the same enum as TypeMission.
        /// </summary>
        public SOLTAZOTypeMission ID;
        public SOLTAZOTypeMission TypeMission;
        public SOLTAZOTypeMissionMod TypeMissionMod;
        public SOLTAZOMissionState State;
        public SOLTAZOIconMission icon;

        public int GiverID;
        public int Difficulty;
        public int TargetCount;
        public int CurrentCount;

        public TimeSpan TargetTimer;
        public TimeSpan CurrentTimer;

        public string Name;
        public string Giver;
        public string Description;
        public string AddInfo;

        // true: the mission has targets to count (shown on the HUD)
        public bool IsTarget;
        public SOLTAZOReward Reward;
    }
}
