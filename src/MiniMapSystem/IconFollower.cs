using UnityEngine;

public class IconFollower : MonoBehaviour
{
	public Transform followTarget;
	Transform it;
	bool initDone;

	public void InitScr(Transform tf)
	{
		followTarget = tf;
		it = GetComponent<Transform>();
		it.position = followTarget.position;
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

		it.position = Vector3.MoveTowards(it.position, followTarget.position, 3f);
    }
}
