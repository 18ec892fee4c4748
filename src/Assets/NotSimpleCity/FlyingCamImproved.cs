using System;
using UnityEngine;

// Cutscene camera rig: this transform -> pivot (child 0) -> camera; flies the rig between transforms
public class FlyingCamImproved : MonoBehaviour {
	public static FlyingCamImproved I;
	public float FlySpeed = 1;
	public event Action OnFlyEnd;
	Transform pivotTrans, camTrans;
	Camera cam;
	Transform flyTarget;
	Vector3 fromPos;
	Quaternion fromRot;
	float flight;

	void Awake () {
		I = this;
		pivotTrans = transform.GetChild(0);
		cam = GetComponentInChildren<Camera>();
		camTrans = cam.transform;
	}

	void Update () {
		if(flyTarget == null) return;
		flight = Mathf.Min(flight + Time.deltaTime * FlySpeed, 1f);
		transform.position = Vector3.Lerp(fromPos, flyTarget.position, flight);
		transform.rotation = Quaternion.Slerp(fromRot, flyTarget.rotation, flight);
		if(flight < 1f) return;
		flyTarget = null;
		if(OnFlyEnd != null) OnFlyEnd();
	}

	public void ChangeCamPos (float x, float y, float z) { camTrans.localPosition = new Vector3(x, y, z); }

	public void ChangePivot (float x, float y, float z) { pivotTrans.localPosition = new Vector3(x, y, z); }

	// a negative value keeps the current plane
	public void ChangeClippingPlanes (float near, float far) {
		if(near >= 0) cam.nearClipPlane = near;
		if(far >= 0) cam.farClipPlane = far;
	}

	// flies from the current place to target in 1/FlySpeed seconds, then raises OnFlyEnd
	public void FlyFromTo (Transform target) {
		fromPos = transform.position;
		fromRot = transform.rotation;
		flight = 0;
		flyTarget = target;
	}

	public void AbortFlight () { flyTarget = null; }

	// puts the rig at point at once, the camera camDistance along the pivot's forward
	public void Relocate (Transform point, int camDistance) {
		AbortFlight();
		transform.position = point.position;
		transform.rotation = point.rotation;
		camTrans.localPosition = new Vector3(camTrans.localPosition.x, camTrans.localPosition.y, camDistance);
	}
}
