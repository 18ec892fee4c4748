/*
 * Serializable holder pairing a waypoint data array with an integer count.
 */
using UnityEngine;
using System;
[Serializable]
public class WayPointsPathData
{
	public WayPointsData[] Path;
	public int Count;
}
