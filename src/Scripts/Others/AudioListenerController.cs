/*
 * Singleton that moves its own transform to the current player control object's position every
 * LateUpdate. Running in LateUpdate means Update-time movement has already been applied.
 */
using UnityEngine;

public class AudioListenerController : MonoBehaviour
{
    private Transform selfTransform;

    public static AudioListenerController I;

    private void Awake()
    {
        selfTransform = transform;
        I = this;
    }

	private void LateUpdate ()
	{
        selfTransform.position = CurrentPlayer.CurrentObjectPlayerControl.position;
	}
}
