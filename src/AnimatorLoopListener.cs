using UnityEngine;

// Told by AnimatorLoopBegin/AnimatorLoopEnd (animator_hacks) when the looped animation begins and ends
public abstract class AnimatorLoopListener : MonoBehaviour
{
	/// <summary>
	/// True between Begin and End; subclasses read it to know the loop is playing.
	/// </summary>
	protected bool inLoop;

	public virtual void Begin()
	{
		inLoop = true;
	}

	public virtual void End()
	{
		inLoop = false;
	}
}
