/*
 * Third-person camera rig that LateUpdate moves onto the controlled player object each frame. It
 * rotates the rig according to CurrentState: following the player's rotation, turning by touch pad
 * drag, aligning behind a car, holding still, or facing LookAtDirection. The rig's first child is
 * a pivot that carries tilt and height, and the child camera sits at an offset behind it, set by
 * PositionCameraToCar and PositionCameraToChar. SetMode switches state and reconfigures the touch
 * pad, and ShakeIt adds a timed random offset to the camera.
 */
using System;
using UnityEngine;

public class FreeLookCam : MonoBehaviour, ICameraManageable {

	public static FreeLookCam I;
	// Pivot player transform
	public Vector3 pivotPos = new Vector3(0f, 1.5f, 0f);
	// Normal this.camera transform
	public Vector3 camPos = new Vector3(0f, 0f, -6f);
	public Vector3 pivotRot = new Vector3(15, 0, 0);
	private Quaternion pivotQua;
	// Use X rotate?
	public bool UseX;
	// Use rotation?
	public bool UseRotation = true;
	public bool Smooth = true;
	public CameraState PrevState = CameraState.HANDLE;
	public CameraState CurrentState = CameraState.HANDLE;
	[HideInInspector]
	public Transform thisTrans;
	[SerializeField]
	private float m_TurnSmoothing = 0.1f;
	[SerializeField]
	private float m_TiltMax = 60;
	[SerializeField]
	private float m_TiltMin = 15;
	[SerializeField, Range(0, 180)]
	private float m_TurnSpeed = 45;
	[HideInInspector]
	public Vector3 LookAtDirection;
	[SerializeField]
	private TouchPad TPad;
	private Transform pivotTrans;
	[HideInInspector]
	public Transform camTrans;
	private Vector3 new_PivotEulers;
	private Vector3 new_ThisEulers;
	private Vector3 currentCamPos;
	private Vector3 camOriginalPos;
	private Quaternion old_qua;
	[HideInInspector]
	public Camera cam;
	private float shakeDuration = 0f;
	private float shakeAmount = 0.2f;

	void Awake() {
		I = this;

		pivotQua = Quaternion.Euler(pivotRot);

		// Get transform component, etc
		thisTrans = transform;
		// Pivot transform
		pivotTrans = thisTrans.GetChild(0);
	
		new_ThisEulers = thisTrans.localEulerAngles;

		cam = GetComponentInChildren<Camera>();
		camTrans = cam.transform;
		camOriginalPos = camTrans.localPosition;
		currentCamPos = this.camOriginalPos;
		// CurrentState is set to NONE first so that SetMode does not return early and the start
		// state's touch pad setup runs.
		CameraState startState = CurrentState;
		CurrentState = CameraState.NONE;
		SetMode(startState);

	}

	void OnEnable() {
		// Captures the pivot's angles before resetting its rotation, so UseX tilting continues
		// from the previous angles.
		new_PivotEulers = pivotTrans.localEulerAngles;
		pivotTrans.localRotation = pivotQua;
	}

	public void SetMode(CameraState newState) {
		if (CurrentState == newState) {
			return;
		}

		switch (CurrentState) {
			case CameraState.HANDLE:
				break;
			case CameraState.AUTO_CAR:
				break;
			case CameraState.FixedDirection:
				TPad.Active(true);
				break;
			case CameraState.FixedDirection_HANDLE:
				break;
		}

		switch (newState) {
			case CameraState.HANDLE:
				TPad.ChangeTouchArea(0);
				PositionCameraToChar();
				break;
			case CameraState.FixedDirection_HANDLE:
				TPad.ChangeTouchArea(1);
				break;
			case CameraState.AUTO_CAR:
				TPad.ChangeTouchArea(1);
				break;
			case CameraState.FixedDirection:
				TPad.Active(false);
				break;
		}

		// The touch pad is active in every state except FixedDirection.
		TPad.Active(!(newState == CameraState.FixedDirection));
		PrevState = CurrentState;
		CurrentState = newState;
	}

	public void PositionCameraToCar(Vector3 size) {
		pivotTrans.localPosition = new Vector3(0, size.y - 0.5f, 0);
		// Example: size (2, 1.5, 4) puts the pivot at height 1.0 and the camera 8 units behind it.
		this.currentCamPos = new Vector3(0, 0, -6 - size.z * 0.5f);
		camTrans.localPosition = currentCamPos;
		pivotTrans.localRotation = pivotQua;
	}

	public void PositionCameraToChar() {
		// Syncing the stored yaw with the rig's current heading keeps HANDLE mode from snapping
		// back to an old angle.
		new_ThisEulers.y = thisTrans.eulerAngles.y;
		camTrans.localPosition = camOriginalPos;
		pivotTrans.localPosition = pivotPos;
		currentCamPos = camOriginalPos;
		pivotTrans.localRotation = pivotQua;
	}

	/// <summary>
	/// t is the frame time multiplied by m_TurnSmoothing, for example 0.016 × 0.1 = 0.0016 per
	/// frame, so with the defaults the rig eases slowly toward its target.
	/// </summary>
	private static Quaternion Lerp(Quaternion from, Quaternion to, float t) {
		return t > 1f ? to : Quaternion.Lerp(from, to, t);
	}

	void LateUpdate() {

		var time = TimeManager.TimeDeltaTime;

		var myChar = CurrentPlayer.CurrentObjectPlayerControl;
		thisTrans.position = myChar.position;

		var _motionPoint = TPad.PublicMotionPoint;

		// Get old position for smooth move
		this.old_qua = thisTrans.localRotation;

		float char_euler;
		if (this.CurrentState == CameraState.AUTO) {
			var new_angle = myChar.rotation;
			this.thisTrans.localRotation = !Smooth ? new_angle : Lerp(old_qua, new_angle, time * m_TurnSmoothing);
			this.new_ThisEulers = new_angle.eulerAngles;
		} else if (this.CurrentState == CameraState.HANDLE) {
			// Yaw is wrapped into the range 0 to 360; for example, 359 + 5 becomes 4.
			this.new_ThisEulers.y += _motionPoint.x * m_TurnSpeed;
			if (this.new_ThisEulers.y > 360) {
				this.new_ThisEulers.y -= 360;
			} else if (this.new_ThisEulers.y < 0) {
				this.new_ThisEulers.y += 360;
			}
			this.thisTrans.localRotation = !Smooth ? Quaternion.Euler(new_ThisEulers) : Lerp(old_qua, Quaternion.Euler(new_ThisEulers), time * m_TurnSmoothing);
		} else if (this.CurrentState == CameraState.AUTO_CAR) {
			if (TPad.GetDragging) {
				this.new_ThisEulers.y += _motionPoint.x * m_TurnSpeed;
				if (this.new_ThisEulers.y > 360) {
					this.new_ThisEulers.y -= 360;
				} else if (this.new_ThisEulers.y < 0) {
					this.new_ThisEulers.y += 360;
				}
			} else {
				var rBody = myChar.GetComponent<Rigidbody>();
				char_euler = myChar.localEulerAngles.y;
				var myCharLocalVel = CurrentPlayer.CurrentObjectPlayerControl.InverseTransformDirection(rBody.velocity);

				// A local forward speed below -3.333 means the car is reversing, so the camera
				// turns 180 degrees to face the direction of travel.
				this.new_ThisEulers.y = myCharLocalVel.z < -3.333f ? char_euler + 180 : char_euler;
			}

			this.thisTrans.localRotation = !Smooth ? Quaternion.Euler(new_ThisEulers) : Lerp(old_qua, Quaternion.Euler(new_ThisEulers), time * m_TurnSmoothing);
		} else if (this.CurrentState == CameraState.LOCK) {
			// NO MOVE
		} else if (this.CurrentState == CameraState.FixedDirection) {
			this.thisTrans.localRotation = !Smooth ? Quaternion.LookRotation(LookAtDirection) : Lerp(old_qua, Quaternion.LookRotation(LookAtDirection), time * m_TurnSmoothing);
		} else if (this.CurrentState == CameraState.FixedDirection_HANDLE) {

			if (TPad.GetDragging) {
				this.new_ThisEulers.y += _motionPoint.x * m_TurnSpeed;
				if (this.new_ThisEulers.y > 360) {
					this.new_ThisEulers.y -= 360;
				} else if (this.new_ThisEulers.y < 0) {
					this.new_ThisEulers.y += 360;
				}
				this.thisTrans.localRotation = !Smooth ? Quaternion.Euler(new_ThisEulers) : Lerp(old_qua, Quaternion.Euler(new_ThisEulers), time * m_TurnSmoothing);
			} else {
				// A direction with squared length below 0.01 (a length under 0.1) is replaced by
				// the rig's forward vector, because LookRotation needs a nonzero vector.
				if (LookAtDirection.x * LookAtDirection.x + LookAtDirection.y * LookAtDirection.y + LookAtDirection.z * LookAtDirection.z < 0.01f) {
					LookAtDirection = thisTrans.forward;
				}
				var new_ThisQuaternion = Quaternion.LookRotation(LookAtDirection);
				this.new_ThisEulers = new_ThisQuaternion.eulerAngles;
				this.thisTrans.localRotation = !Smooth ? new_ThisQuaternion : Lerp(old_qua, new_ThisQuaternion, time * m_TurnSmoothing);
			}
		}
		if (this.UseX) {
			// Tilt is clamped to the range -m_TiltMin to m_TiltMax, which is -15 to 60 degrees
			// with the defaults.
			this.new_PivotEulers.x = Mathf.Clamp(this.new_PivotEulers.x - _motionPoint.y * m_TurnSpeed, -m_TiltMin, m_TiltMax);
			this.pivotTrans.localEulerAngles = this.new_PivotEulers;
		}

		if (shakeDuration > 0f) {
			// The countdown pauses while the time scale is 0, leaving the last shake offset in
			// place.
			if (TimeManager.TimeScaleTime > 0f) {
				shakeDuration -= time;
				camTrans.localPosition = currentCamPos + (shakeAmount * UnityEngine.Random.onUnitSphere);
			}
		} else {
			camTrans.localPosition = currentCamPos;
		}
	}

	public void TurnOn() {
		enabled = true;
		this.cam.enabled = true;
	}

	public void TurnOff() {
		enabled = false;
		this.cam.enabled = false;
	}

	/// <summary>
	/// A later call overwrites the current shake rather than adding to it.
	/// </summary>
	public void ShakeIt(float time, float amount = 0.2f) {

		shakeAmount = amount;
		shakeDuration = time;
	}

}
