/*
 * Plain serializable data for one quest giver: its state, when a delay began and how long it
 * lasts, and the missions it offers.
 */
using System;
using UnityEngine;

namespace SOLTAZO
{
    [Serializable]
    public class SOLTAZOQuestGiverInfo
    {
        public int ID;
        public SOLTAZOQuestGiverState State;
        public float SecondsDelay;
        public DateTime BeginTimeDelay;
        public SOLTAZOMissionInfo MissionInfo;
        public SOLTAZOTypeMission[] SOLTAZOMiniMissionList;
        public Sprite FaceImage;
    }
}
