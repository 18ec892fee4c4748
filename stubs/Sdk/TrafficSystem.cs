// Stand-in for the Traffic System asset's lane data (TSLaneInfo, TSLaneConnector, TSPoints): plain serialized data; written from this project's caller (TSTrafficAI).
using System;
using UnityEngine;

[Serializable]
public class TSPoints
{
    // Stands for "no car" in carwhoReserved: compares equal to null and is false, like a destroyed object.
    sealed class NoCar : UnityEngine.Object
    {
        internal static readonly NoCar Instance = new NoCar();

        NoCar()
        {
            destroyed = true;
            name = "null";
        }
    }

    public Vector3 point;
    public int reservationID;
    public float maxSpeedLimit = 200f;
    public float distanceToNextPoint;
    public int leftParalelLaneIndex = -1;
    public int rightParalelLaneIndex = -1;
    [SerializeField] UnityEngine.Object reservedBy;

    // The car (a TSTrafficAI of the game) holding this point. The asset types it as the game's class;
    // this library cannot name it, so it is dynamic. An empty slot reads as a fake-null object, so the
    // game's `(bool)p.carwhoReserved` and `p.carwhoReserved == null` work as on a destroyed object.
    public dynamic carwhoReserved
    {
        get { return ReferenceEquals(reservedBy, null) ? NoCar.Instance : reservedBy; }
        set { reservedBy = (UnityEngine.Object)value; }
    }
}

[Serializable]
public class TSLaneConnector
{
    public TSPoints[] points = new TSPoints[0];
    public bool connectorReservedByTrafficLight;
}

[Serializable]
public class TSLaneInfo
{
    public enum VehicleType
    {
        Light
    }

    public TSPoints[] points = new TSPoints[0];
    public TSLaneConnector[] connectors = new TSLaneConnector[0];
    public int laneLinkLeft = -1;
    public int laneLinkRight = -1;
    public float maxSpeed = 50f;
}
