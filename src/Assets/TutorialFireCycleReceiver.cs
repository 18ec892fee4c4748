/*
 * Exposes a public FireCycle method whose body is empty, so calling it has no effect.
 */
using UnityEngine;

public class TutorialFireCycleReceiver:MonoBehaviour
{

	public void FireCycle ()
	{

	}
}
