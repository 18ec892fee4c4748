/*
 * Serializable link from a mission part ID to its inner path.
 */
using System;

[Serializable]
public class MissionPartData
{
    public int ID;
    public string InnerPath;
}
