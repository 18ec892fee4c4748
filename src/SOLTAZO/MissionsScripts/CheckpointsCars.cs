using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

// Courier course: MainCheckPoint (child 0) is moved through the positions of the other children
public class CheckpointsCars : MonoBehaviour
{
	public static CheckpointsCars I;

	[HideInInspector]
	public TriggerZone MainCheckPoint;

	public event UnityAction Finish;

	const int CountCheckPoints = 4;		// checkpoints after the start (SOLTAZOMissionGeneration.CourierJob)
	const float SpeedToCheckPoint = 10f;	// m/s the added time allows

	List<Vector3> points = new List<Vector3>();
	List<Vector3> course = new List<Vector3>();
	int current;

	void Awake()
	{
		I = this;
		MainCheckPoint = transform.GetChild(0).GetComponent<TriggerZone>();
		for (int i = 1; i < transform.childCount; i++)
		{
			points.Add(transform.GetChild(i).position);
		}
		GetNewCourse();
	}

	public void ActivateMainCheckPoint()
	{
		MainCheckPoint.gameObject.SetActive(true);
		CheckPointArrow.Instance.AddTarget(MainCheckPoint.transform);
	}

	public void DeactivateMainCheckPoint()
	{
		MainCheckPoint.gameObject.SetActive(false);
	}

	public void ReachedActiveMainCheckPoint()
	{
		current++;
		MainCheckPoint.transform.position = course[current];
		if (IsFinish())
		{
			MainCheckPoint.Enter += ReachedFinish;
		}
	}

	void ReachedFinish()
	{
		MainCheckPoint.Enter -= ReachedFinish;
		DeactivateMainCheckPoint();
		if (Finish != null) Finish();
	}

	public void GetNewCourse()
	{
		MainCheckPoint.Enter -= ReachedFinish;
		DeactivateMainCheckPoint();
		List<Vector3> free = new List<Vector3>(points);
		course.Clear();
		while (course.Count <= CountCheckPoints && free.Count > 0)
		{
			int n = Random.Range(0, free.Count);
			course.Add(free[n]);
			free.RemoveAt(n);
		}
		current = 0;
		MainCheckPoint.transform.position = course[0];
	}

	// seconds to drive from the reached checkpoint to the active one
	public float GetTimeToNextCheckPoint()
	{
		return Vector3.Distance(course[current - 1], course[current]) / SpeedToCheckPoint;
	}

	// the active checkpoint is the last of the course
	public bool IsFinish()
	{
		return current >= course.Count - 1;
	}
}
