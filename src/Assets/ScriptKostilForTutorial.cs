using UnityEngine;

public class ScriptKostilForTutorial:MonoBehaviour
{

	public void FireCycle ()
	{

	}
}
