using System.Collections;
using UnityEngine;
using UnityEngine.Events;

// end cutscene of the tutorial: the player stops, then the level ends
public class CtSc_3 : MonoBehaviour
{
	public event UnityAction OnEnd;

	const float duration = 3f;

	public void StartCS()
	{
		PlCtrl.I.SetAIControl();
		StartCoroutine(Act());
	}

	IEnumerator Act()
	{
		yield return new WaitForSeconds(duration);
		if (OnEnd != null)
			OnEnd();
	}
}
