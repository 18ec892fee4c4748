/*
 * Holds one mission's data and chain of parts, spawns its prefab through StaticMissionData, and
 * picks the part that follows a completed one.
 */
using System;
using UnityEngine;

[Serializable]
public class MissionInfo
{
    public MissionData Data;
    public StaticMissionData.BindMissionParts[] TreeParts;

    [NonSerialized]
    public MissionState State;
    [NonSerialized]
    public string Save;

    public bool Repeat;
    public bool ClearForNewVersion;

    public GameObject Create()
    {
        return GameObject.Instantiate(StaticMissionData.Get(Data.InnerPath));
    }
    /// <summary>
    /// Passing -1 gives TreeParts[0].Core; otherwise parts are scanned until one with Count 0. For
    /// the chain 0→1→2, input 1 gives 2 and input 2 gives -1.
    /// </summary>
    public int NextPart(int curComplete)
    {
        if (curComplete == -1)
        {
            return TreeParts[0].Core;
        }
        else
        {
            int i = 0;
            var part = TreeParts[i];
            while (part.Count > 0)
            {
                if (part.Core == curComplete)
                {
                    return part.Binders[0];
                }
                part = TreeParts[++i];
            }
        }
        return -1;
    }
}
