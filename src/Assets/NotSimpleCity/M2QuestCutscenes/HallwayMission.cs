/*
 * Activates enemy lines one after another: each line's LineIsFree advances to the next, and
 * MissionCompleteEvent is raised after the last. It also tracks the player's cover point with a
 * stack of points left behind, so GoBack can retrace any number of moves. Callers check
 * CheckLeftNode, CheckRightNode or CheckParentPoint before the matching move, and SetStartPoint
 * must run before any move.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

// Hallway mission: lines of enemies fought one after another, the player moving between cover points
public class HallwayMission : MonoBehaviour
{
	public NewCoverLine[] Lines;
	public CoverPoint StartPoint;
	[HideInInspector] public CoverPoint CurrentCoverPoint, PreviousCoverPoint;
	public event Action MissionCompleteEvent;

	/// <summary>
	/// Every point the player has left, in order. Its last entry is always PreviousCoverPoint, or
	/// the stack is empty when PreviousCoverPoint is null.
	/// </summary>
	readonly List<CoverPoint> path = new List<CoverPoint>();
	int lineIndex;

	public void ActivateMobsAndLines()
	{
		lineIndex = 0;
		for (int i = 0; i < Lines.Length; i++)
		{
			// Every line is reset before the first is activated, so running the mission again
			// starts from fresh lines.
			Lines[i].isFreeLine = false;
			Lines[i].RecoverAll();
		}
		// With no lines, nothing is activated and MissionCompleteEvent is never raised.
		if (Lines.Length == 0) return;
		Lines[0].LineIsFree += OnLineFree;
		Lines[0].ActivateLine(true);
	}

	public void DeactivateMobsAndLines()
	{
		for (int i = 0; i < Lines.Length; i++)
		{
			Lines[i].LineIsFree -= OnLineFree;
			for (int j = 0; j < Lines[i].EnemiesInLine.Length; j++)
				if (Lines[i].EnemiesInLine[j]) Lines[i].EnemiesInLine[j].DisableEnemy();
		}
	}

	void OnLineFree()
	{
		// The handler is removed before moving on, so a freed line raising LineIsFree again cannot
		// advance the index twice.
		Lines[lineIndex].LineIsFree -= OnLineFree;
		lineIndex++;
		// The event is raised only after the last line is freed. For 3 lines, that is the third
		// OnLineFree call.
		if (lineIndex < Lines.Length)
		{
			Lines[lineIndex].LineIsFree += OnLineFree;
			Lines[lineIndex].ActivateLine(true);
		}
		else if (MissionCompleteEvent != null)
			MissionCompleteEvent();
	}

	public void SetStartPoint()
	{
		// Clears the history, so GoBack is impossible until a first move is made.
		path.Clear();
		PreviousCoverPoint = null;
		CurrentCoverPoint = StartPoint;
	}

	public bool CheckParentPoint() { return PreviousCoverPoint != null; }

	public bool CheckRightNode() { return CurrentCoverPoint.RightNode != null && CurrentCoverPoint.RightNode.IsFree; }

	public bool CheckLeftNode() { return CurrentCoverPoint.LeftNode != null && CurrentCoverPoint.LeftNode.IsFree; }

	public void GoRightNode() { GoTo(CurrentCoverPoint.RightNode); }

	public void GoLeftNode() { GoTo(CurrentCoverPoint.LeftNode); }

	// back to the point the player came from
	public void GoBack()
	{
		// Trace: from A, right to B, then left to C leaves the stack [A, B] with current C. GoBack
		// gives current B and stack [A]; a second GoBack gives current A and previous null. An
		// empty stack throws, so check CheckParentPoint first.
		CurrentCoverPoint = PreviousCoverPoint;
		path.RemoveAt(path.Count - 1);
		PreviousCoverPoint = path.Count > 0 ? path[path.Count - 1] : null;
	}

	void GoTo(CoverPoint point)
	{
		// Pushes the point being left, so the stack and PreviousCoverPoint always agree.
		path.Add(CurrentCoverPoint);
		PreviousCoverPoint = CurrentCoverPoint;
		CurrentCoverPoint = point;
	}
}
