using System;
using System.Collections.Generic;
using UnityEngine;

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
        InitLanes();
    }

    void Start() {
        InitSpawnQuads();
    }

    void InitSpawnQuads() {
        float bb = Single.MinValue, yy = Single.MinValue, ff = Single.MaxValue, ll = Single.MaxValue;
        Vector3 _p = TransEx.V3Zero;

        float maxSizeQuad = WalkerSpawner.I.MaxRadiusSpawn;

        #region clamp lane bounds
        for (int i = CountLanes - 1; i >= 0; i--) {
            var _l = lanes[i];
            for (int j = _l.CountPoints - 1; j >= 0; j--) {
                _p = _l.points[j];
                if (_p.x > bb) { bb = _p.x; }
                if (_p.x < ff) { ff = _p.x; }
                if (_p.z > yy) { yy = _p.z; }
                if (_p.z < ll) { ll = _p.z; }
            }
        }
        #endregion
        int countX = (int)((bb - ff) / maxSizeQuad) + 1;
        int countZ = (int)((yy - ll) / maxSizeQuad) + 1;

        CountSpawnQuads = countX * countZ;

        SpawnQuads = new Vector3[CountSpawnQuads];

        _p.x = ff;

        for (int x = 0; x < countX; x++) {
            _p.z = ll;
            _p.x = ff + maxSizeQuad * x;
            for (int z = 0; z < countZ; z++) {
                _p.z = ll + maxSizeQuad * z;
                SpawnQuads[x * countZ + z] = _p;
            }
        }
    }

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
        CountLanes = lanes.Length;
    }

    public LaneController LaneByPoint(Transform point) {
        return null;
    }
    public LaneController LaneByPoint(Vector3 point) {
        return null;
    }
    public LaneController RandomLane(LaneController zzz) {
        return null;
    }

    public int GetClosestPoint(Vector3 pFrom, out LaneController _lane) {
        int numM = 0, numP = 0;
        float minDist = Single.MaxValue;
        float cDist;
        LaneController l;
        Vector3 p;
        for (int m = CountLanes - 1; m >= 0; m--) {
            l = lanes[m];
            for (int pIndex = l.CountPoints - 1; pIndex >= 0; pIndex--) {
                p = l.points[pIndex];
                cDist = ((p.x - pFrom.x) * (p.x - pFrom.x) + (p.y - pFrom.y) * (p.y - pFrom.y) + (p.z - pFrom.z) * (p.z - pFrom.z));
                if (cDist < minDist) {
                    minDist = cDist;
                    numM = m;
                    numP = pIndex;
                }
            }
        }
        _lane = lanes[numM];
        return numP;
    }

    public Vector3 GetNearPoint(Transform zzz) {
        return Vector3.zero;
    }
    public Transform GetNearPoint(Transform zzz, float yyy) {
        Transform near = null;
        float min = yyy * yyy;
        foreach (Transform p in points) {
            float d = (p.position - zzz.position).sqrMagnitude;
            if (d < min) { min = d; near = p; }
        }
        return near;
    }
}
