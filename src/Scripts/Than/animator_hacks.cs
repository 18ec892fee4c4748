using UnityEngine;

public class AnimatorLoopBegin : StateMachineBehaviour
{
	public override void OnStateExit (Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		CheatKostilForAnimatorLoop CKFAL = animator.GetComponent<CheatKostilForAnimatorLoop>();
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
		CheatKostilForAnimatorLoop CKFAL = animator.GetComponent<CheatKostilForAnimatorLoop>();
		if (CKFAL != null)
		{
			CKFAL.End();
		}
	}
}
