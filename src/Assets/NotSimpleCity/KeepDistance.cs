/*
 * Each frame compares this car's distance to the player's car against two thresholds, using
 * squared values to avoid a square root. Beyond desiredDistance it caps the AI speed at 60. Beyond
 * terminationDist it stops checking and raises OnTermination once, until Reset clears the flag.
 */
using UnityEngine;
using UnityEngine.Events;

public class KeepDistance : MonoBehaviour {
	public float desiredDistance;
	public float terminationDist;
	public float minimalSpeed;
	public float maximumSpeed;
	public AboutCar playerInfo;
	AboutCar thisInfo;
	bool terminated;

	public event UnityAction OnTermination;

	void Start () {
		thisInfo = GetComponent<AboutCar>();
	}
	
	void Update () {
		if(!terminated) {
			if(thisInfo.TF == null) EditorDebugError.AnyError(GetType(), "thisInfo.TF is null");
			if(playerInfo.TF == null) EditorDebugError.AnyError(GetType(), "playerInfo.TF is null");
			float dist = Vector3.SqrMagnitude(thisInfo.TF.position - playerInfo.TF.position);
			if(dist > desiredDistance*desiredDistance) {
				if(dist > terminationDist*terminationDist) {
					terminated = true;
					if(OnTermination != null) OnTermination();
				} else if(!thisInfo.AI.limitSpeed || thisInfo.AI.maximumSpeed >= 80) {
					thisInfo.AI.limitSpeed = true; thisInfo.AI.isSpeedLimited = true; thisInfo.AI.maximumSpeed = 60; thisInfo.AI.speedLimit = 60;
				}
			} else {
				thisInfo.AI.limitSpeed = false; thisInfo.AI.isSpeedLimited = false;
			}
		}
	}
	public void Reset () {terminated = false;}
}
