/*
 * Two state machine behaviours that, when their animator state exits, look for an
 * AnimatorLoopListener on the animator's object. One calls Begin and the other calls End, and
 * nothing happens when there is no listener.
 */
using UnityEngine;

public class AnimatorLoopBegin : StateMachineBehaviour
{
	public override void OnStateExit (Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		AnimatorLoopListener listener = animator.GetComponent<AnimatorLoopListener>();
		if (listener != null)
		{
			listener.Begin();
		}
	}
}


public class AnimatorLoopEnd : StateMachineBehaviour
{
	public override void OnStateExit (Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		AnimatorLoopListener listener = animator.GetComponent<AnimatorLoopListener>();
		if (listener != null)
		{
			listener.End();
		}
	}
}
