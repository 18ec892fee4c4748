using System;
using UnityEngine;

// One flight of the cutscene camera: from StartPoint (if set, at once) to EndPoint
[Serializable]
public class CamMovement {
	public Transform StartPoint, EndPoint;
	FlyingCamImproved cam;
	Action onEnd;

	public void Init (FlyingCamImproved cutsceneCam) { cam = cutsceneCam; }

	public void DoMovement (Action callback = null) {
		onEnd = callback;
		if(StartPoint) {
			cam.transform.position = StartPoint.position;
			cam.transform.rotation = StartPoint.rotation;
		}
		cam.OnFlyEnd -= FlyEnd;
		cam.OnFlyEnd += FlyEnd;
		cam.FlyFromTo(EndPoint);
	}

	void FlyEnd () {
		cam.OnFlyEnd -= FlyEnd;
		if(onEnd != null) onEnd();
	}
}
