/*
 * Each frame copies the chosen axes of Target's world position onto this object and leaves the
 * other axes unchanged.
 */
using UnityEngine;

public class FollowTargetInUpdate : MonoBehaviour {
	public Transform Target;
	public bool CopyPosX, CopyPosY, CopyPosZ;

	void Update () {
		if(Target == null) return;
		Vector3 pos = transform.position, targ = Target.position;
		if(CopyPosX) pos.x = targ.x;
		if(CopyPosY) pos.y = targ.y;
		if(CopyPosZ) pos.z = targ.z;
		transform.position = pos;
	}
}
