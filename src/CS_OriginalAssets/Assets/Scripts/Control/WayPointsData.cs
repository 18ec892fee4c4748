/*
 * Serializable waypoint for vehicle control: a world position with its speed cap.
 */
using UnityEngine;
using System;
[Serializable]
public class WayPointsData
{
	public Vector3 Position;
	public float MaxSpeed = -1f;	// < 0 - без ограничения скорости
}
