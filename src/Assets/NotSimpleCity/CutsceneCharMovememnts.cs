using System;
using UnityEngine;

// The runner's steps in a cutscene: each DoMovement takes the next step (walk there, or warp at once)
[Serializable]
public class CutsceneCharMovememnts {
	[Serializable]
	public class Step {
		public Transform point;
		public bool warp;
	}
	public CharAbout runner;
	public Step[] steps;
	[HideInInspector] public int nextMovement;
	Action onEnd;

	public void DoMovement (Action callback = null) {
		if(nextMovement >= steps.Length) { if(callback != null) callback(); return; }
		Step step = steps[nextMovement++];
		onEnd = callback;
		runner.AI.WasReachedTarget -= Reached;
		if(step.warp) {
			runner.AI.WarpCharacter(step.point.position);
			runner.TF.rotation = step.point.rotation;
			if(onEnd != null) onEnd();
			return;
		}
		runner.AI.WasReachedTarget += Reached;
		runner.AI.SetTarget(step.point);
	}

	void Reached () {
		runner.AI.WasReachedTarget -= Reached;
		if(onEnd != null) onEnd();
	}
}
