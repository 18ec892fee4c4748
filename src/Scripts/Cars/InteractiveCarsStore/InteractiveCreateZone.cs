/*
 * Serializable car-spawn zone data; Qua rebuilds a quaternion from the Euler Rotation on every
 * read.
 */
using UnityEngine;
using System;

[Serializable]
public class InteractiveCreateZone 
{
    public int ID;
    public Vector3 PositionTriggerZone;
    public Vector3 Position;
    public Vector3 Center;       
    public Vector3 HalfSize;    
    public Vector3 Rotation;
    public Quaternion Qua { get { return Quaternion.Euler(Rotation); } }
}
