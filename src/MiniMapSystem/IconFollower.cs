/*
 * Moves this object toward a target by at most 3 units per frame after Init snaps it there, and
 * destroys it once the target is destroyed.
 */
using UnityEngine;

public class IconFollower : MonoBehaviour
{
	public Transform followTarget;
	Transform selfTransform;
	bool initDone;

	public void Init(Transform tf)
	{
		followTarget = tf;
		selfTransform = GetComponent<Transform>();
		selfTransform.position = followTarget.position;
		initDone = true;
	}

    void Update()
    {
		if(!initDone) return;

		if(followTarget==null)
		{
			Destroy(gameObject);
			return;
		}

		selfTransform.position = Vector3.MoveTowards(selfTransform.position, followTarget.position, 3f);
    }
}
