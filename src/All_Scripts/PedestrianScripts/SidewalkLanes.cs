/*
 * Holds the sidewalk lane graph for pedestrians and a grid of spawn cell corners that covers it.
 * Awake stores the singleton and turns each link's lane index into a lane reference. Start, which
 * runs after every Awake, reads the lane points to build the grid at WalkerSpawner's spawn radius.
 * GetClosestPoint searches the lane points, and GetNearPoint searches the separate points list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One lane: an ordered point list plus links to the lanes that can be entered from its first and
/// last points.
/// </summary>
[Serializable]
public class LaneController {
    public Vector3[] points;
    public short CountPoints;
    public int ID;
    public LaneToLane[] lanesFromStart;
    public LaneToLane[] lanesFromEnd;

    [Serializable]
    public class LaneToLane {
        public short NumTargetLane, NumTargetPoint;

        /// <summary>
        /// Not serialized, so after loading it is filled only by InitLanes from NumTargetLane.
        /// </summary>
        [NonSerialized]
        public LaneController targetLane;

        public Rule rule;
    }
}


public sealed class SidewalkLanes : MonoBehaviour {
    #region static header
    public static SidewalkLanes I;

    #endregion
    #region vars
    [HideInInspector]
    public LaneController[] lanes;
    [HideInInspector]
    public int CountLanes;
    [HideInInspector]
    public Vector3[] SpawnQuads;
    [HideInInspector]
    public int CountSpawnQuads;
    [HideInInspector]
    public List<Transform> points;
    #endregion
    void Awake() {
        I = this;
        // Links have to be resolved here so that other code reading targetLane finds it set.
        InitLanes();
    }

    void Start() {
        InitSpawnQuads();
    }

    void InitSpawnQuads() {
        // The limits start at opposite extremes, so the first point sets both the min and the max.
        float maxX = Single.MinValue, maxZ = Single.MinValue, minX = Single.MaxValue, minZ = Single.MaxValue;
        Vector3 point = TransEx.V3Zero;

        float maxSizeQuad = WalkerSpawner.I.MaxRadiusSpawn;

        #region clamp lane bounds
        // Only x and z are tracked; height is ignored for the grid.
        for (int i = CountLanes - 1; i >= 0; i--) {
            var _l = lanes[i];
            for (int j = _l.CountPoints - 1; j >= 0; j--) {
                point = _l.points[j];
                if (point.x > maxX) { maxX = point.x; }
                if (point.x < minX) { minX = point.x; }
                if (point.z > maxZ) { maxZ = point.z; }
                if (point.z < minZ) { minZ = point.z; }
            }
        }
        #endregion
        // One extra cell covers the remainder. Example: an x range of 0 to 250 with size 100 gives
        // 3 columns at 0, 100 and 200.
        int countX = (int)((maxX - minX) / maxSizeQuad) + 1;
        int countZ = (int)((maxZ - minZ) / maxSizeQuad) + 1;

        CountSpawnQuads = countX * countZ;

        SpawnQuads = new Vector3[CountSpawnQuads];

        point.x = minX;

        for (int x = 0; x < countX; x++) {
            point.z = minZ;
            point.x = minX + maxSizeQuad * x;
            for (int z = 0; z < countZ; z++) {
                point.z = minZ + maxSizeQuad * z;
                // Stored column-major: index = x * countZ + z.
                SpawnQuads[x * countZ + z] = point;
            }
        }
    }

    /// <summary>
    /// A NumTargetLane outside lanes throws IndexOutOfRangeException here.
    /// </summary>
    void InitLanes() {
        {
            LaneController l;
            LaneController.LaneToLane lInfo;
            for (int i = lanes.Length - 1; i >= 0; i--) {
                l = lanes[i];
                for (int j = l.lanesFromStart.Length - 1; j >= 0; j--) {
                    lInfo = l.lanesFromStart[j];
                    lInfo.targetLane = lanes[lInfo.NumTargetLane];
                }
                for (int j = l.lanesFromEnd.Length - 1; j >= 0; j--) {
                    lInfo = l.lanesFromEnd[j];
                    lInfo.targetLane = lanes[lInfo.NumTargetLane];
                }
            }
        }
        // Set after linking; CountLanes is what the later loops use as the lane count.
        CountLanes = lanes.Length;
    }

    public LaneController LaneByPoint(Transform point) {
        return null;
    }
    public LaneController LaneByPoint(Vector3 point) {
        return null;
    }
    public LaneController RandomLane(LaneController from) {
        return null;
    }

    /// <summary>
    /// Scans every lane point by squared 3D distance and returns the nearest point's index, with
    /// its lane passed out through lane. The loops run backwards and replace only on a strictly
    /// smaller distance, so ties go to the higher lane index and then the higher point index.
    /// </summary>
    public int GetClosestPoint(Vector3 pFrom, out LaneController lane) {
        int nearestLane = 0, nearestPoint = 0;
        float minDist = Single.MaxValue;
        float sqrDistance;
        LaneController l;
        Vector3 p;
        for (int m = CountLanes - 1; m >= 0; m--) {
            l = lanes[m];
            for (int pIndex = l.CountPoints - 1; pIndex >= 0; pIndex--) {
                p = l.points[pIndex];
                sqrDistance = ((p.x - pFrom.x) * (p.x - pFrom.x) + (p.y - pFrom.y) * (p.y - pFrom.y) + (p.z - pFrom.z) * (p.z - pFrom.z));
                if (sqrDistance < minDist) {
                    minDist = sqrDistance;
                    nearestLane = m;
                    nearestPoint = pIndex;
                }
            }
        }
        lane = lanes[nearestLane];
        return nearestPoint;
    }

    public Vector3 GetNearPoint(Transform target) {
        return Vector3.zero;
    }
    /// <summary>
    /// Returns the nearest transform strictly closer than maxDistance, or null if none is that
    /// close or points is empty.
    /// </summary>
    public Transform GetNearPoint(Transform target, float maxDistance) {
        Transform near = null;
        float min = maxDistance * maxDistance;
        foreach (Transform p in points) {
            float d = (p.position - target.position).sqrMagnitude;
            if (d < min) { min = d; near = p; }
        }
        return near;
    }
}
