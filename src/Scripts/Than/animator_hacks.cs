using UnityEngine;

public class AnimatorLoopBegin : StateMachineBehaviour
{
	public override void OnStateExit (Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		AnimatorLoopListener CKFAL = animator.GetComponent<AnimatorLoopListener>();
		if (CKFAL != null)
		{
			CKFAL.Begin();
		}
	}
}


public class AnimatorLoopEnd : StateMachineBehaviour
{
	public override void OnStateExit (Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		AnimatorLoopListener CKFAL = animator.GetComponent<AnimatorLoopListener>();
		if (CKFAL != null)
		{
			CKFAL.End();
		}
	}
}
