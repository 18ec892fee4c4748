/*
 * Base for scripted cutscenes driven by a step counter. Subclasses override Act(num) to start the
 * work of each step, and they call Progress whenever one of that step's tasks finishes.
 * stepLength[k] is the number of Progress calls that completes step k. The helpers fade the black
 * screen, toggle cutscene mode (game UI hidden, AI control, runners invulnerable) and lerp a
 * transform, calling Progress when done.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
public class CutsceneBase : MonoBehaviour {
	public FlyingCamImproved cutsceneCam;
	public CamMovement[] camMoves;
	public CutsceneCharMovememnts[] movements;
	public int[] stepLength;
	public int step, localstep, camStep;
	bool isInit; 
	public event Action EndCutScene;
	protected void Start () {
		// Start can run twice, once from CutsceneMode before Unity's own call and then again from
		// Unity; isInit makes the second run a no-op.
		if(isInit ) return; 
		isInit = true; 
		cutsceneCam = FlyingCamImproved.I;
		for (int i = 0; i < camMoves.Length; i++) {
			camMoves[i].Init(cutsceneCam);
		}
	}
	public virtual void Script(){}
	/// <summary>
	/// Resets every runner's step index and all counters, so the same cutscene can be played again
	/// from step 0.
	/// </summary>
	public void Refresh () {
		for (int i = 0; i < movements.Length; i++) {
			movements[i].nextMovement = 0;
		}
		camStep = 0;
		step = 0;
		localstep = 0;
	}
	protected void Blackening (bool isOn) {
		if(isOn) BlackScreen.Instance.Show(1.5f);
		    else BlackScreen.Instance.Hide(0.5f);
	}
	protected void CutsceneMode (bool isOn) {
		// Ensures the camera moves are initialised even if CutsceneMode is called before Unity has
		// run Start.
		if(!isInit) Start();
		UIGamePanel.I.gameObject.SetActive(!isOn);
		if(isOn) {
			PlayerController.I.SetAIControl();
			for (int i = 0; i < movements.Length; i++) if(movements[i].runner.LifeControl != null) movements[i].runner.LifeControl.isInvulnerable = true;
		} else {
			PlayerController.I.SetUserControl();
			for (int i = 0; i < movements.Length; i++) if(movements[i].runner.LifeControl != null) movements[i].runner.LifeControl.isInvulnerable = false;
			// EndCutScene is raised only when cutscene mode is switched off, after control has
			// returned to the user.
			if(EndCutScene != null) EndCutScene();
		}
	}
	protected void Progress () {
		// Once every step has completed, further calls do nothing.
		if(step >= stepLength.Length) return;
		localstep++;
		// With stepLength {1, 2}, the first call runs Act(0). The second call raises localstep to
		// 1. The third call runs Act(1), and any later call returns at once.
		if(localstep >= stepLength[step]) {
			localstep = 0;
			step++;
			// step is already advanced when Act runs, so Act may start work that calls Progress
			// again without counting towards the same step.
			Act(step-1);
		}
	}
	protected IEnumerator LerpMove (Transform trans, Transform fromP, Transform toP, float time, AnimationCurve curve = null) {
		if(curve == null) curve = AnimationCurve.Linear(0f,0f,1f,1f);
		// With a time of 0 or less, the loop never runs, the transform is not moved, and Progress
		// is called at once.
		for (float bufTime = 0; bufTime < time; bufTime += Time.deltaTime) {
			// The target positions are read each frame, so moving endpoints are followed. The
			// curve defaults to linear, from 0 at time 0 to 1 at the end.
			trans.position = Vector3.Lerp(fromP.position, toP.position, curve.Evaluate(bufTime/time));
			yield return null;
		}
		Progress ();		
	}
	public virtual void Act (int num) {}
}
