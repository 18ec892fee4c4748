/*
 * Scene singleton whose first child is the mission's main checkpoint and whose other children are
 * car spawn waypoints. The checkpoint starts hidden, and showing or hiding it also adds or removes
 * it as an arrow target.
 */
using UnityEngine;

public class WaypointsCars : MonoBehaviour
{
    private Transform[] Waypoints;

    public static WaypointsCars I;

    [HideInInspector]
    public TriggerZone MainCheckPoint;

    void Awake()
    {
        I = this;
        MainCheckPoint = transform.GetChild(0).GetComponent<TriggerZone>();
        MainCheckPoint.gameObject.SetActive(false);
        // Needs at least one child; with only the checkpoint the array is empty and GetWaypoint
        // returns null.
        Waypoints = new Transform[transform.childCount - 1];

        for (int i = 1; i < transform.childCount; i++)
        {
            Waypoints[i - 1] = transform.GetChild(i);
        }
    }

    public void ActiveMainCheckPoint()
    {
        MainCheckPoint.gameObject.SetActive(true);
        CheckPointArrow.Instance.AddTarget(MainCheckPoint.gameObject.transform);
    }

    public void InActiveMainCheckPoint()
    {
        MainCheckPoint.gameObject.SetActive(false);
        CheckPointArrow.Instance.Remove(MainCheckPoint.gameObject.transform);
    }

    public Transform GetWaypoint()
    {
        return Waypoints == null || Waypoints.Length <= 0 ? null : Waypoints[Random.Range(0, Waypoints.Length)];
    }
}
