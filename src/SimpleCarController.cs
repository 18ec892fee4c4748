/*
 * Moves the car by setting the Rigidbody velocity directly. Each frame the forward speed is read,
 * raised by throttle in the current gear, lowered by brakes and drag, clamped, and written back
 * along the heading after steering, while the vertical velocity is kept. Setting repairNow
 * restores the deformable meshes from the vertices saved in Awake.
 */
using System;
using UnityEngine;

// Простой контроллер машины в стиле RCC: газ, тормоз и руль задают скорость Rigidbody
public class SimpleCarController : MonoBehaviour
{
	[Serializable]
	public class WheelCar
	{
		public Transform WCTransform;
	}

	/// <summary>
	/// Rates are per second and speeds are in m/s: MaxSpeed 50 shows as 180 km/h in the speed
	/// field.
	/// </summary>
	const float Acceleration = 8f, BrakeDeceleration = 15f, HandbrakeDeceleration = 25f, Drag = 2f;
	const float MaxSpeed = 50f, MaxReverseSpeed = 10f, SteerSpeed = 60f, MaxEngineRPM = 7000f;

	public float speed;
	public float engineRPM;
	public float minEngineRPM = 800f;
	public float steerInput, gasInput, brakeInput, handbrakeInput;
	public bool canControl = true;
	public bool AIController;
	public bool reverseGear;
	public bool repairNow;

	public WheelCar FrontLeft = new WheelCar();
	public MeshFilter[] deformableMeshFilters;

	private Transform thisTrans;
	private Rigidbody rigid;
	private Vector3[][] originalVertices;

	void Awake()
	{
		thisTrans = transform;
		rigid = GetComponent<Rigidbody>();
		if (deformableMeshFilters == null)
			deformableMeshFilters = new MeshFilter[0];
		// The arrays are stored in the same order as deformableMeshFilters, which Repair relies
		// on.
		originalVertices = new Vector3[deformableMeshFilters.Length][];
		for (int i = 0; i < deformableMeshFilters.Length; i++)
			originalVertices[i] = deformableMeshFilters[i].mesh.vertices;
	}

	public void SetInputParam(InputCar input)
	{
		// на крыше колёса не достают до земли
		gasInput = input.isUpDown ? 0f : input.throttle;
		brakeInput = input.brake;
		steerInput = input.steer;
	}

	public void ResetInput()
	{
		gasInput = 0f;
		brakeInput = 0f;
		steerInput = 0f;
		handbrakeInput = 0f;
	}

	public void FullStop()
	{
		ResetInput();
		reverseGear = false;
		rigid.velocity = Vector3.zero;
		speed = 0f;
		engineRPM = minEngineRPM;
	}

	void Repair()
	{
		for (int i = 0; i < deformableMeshFilters.Length; i++)
			deformableMeshFilters[i].mesh.vertices = originalVertices[i];
		repairNow = false;
	}

	void Update()
	{
		if (repairNow)
			Repair();

		if (!canControl)
		{
			gasInput = 0f;
			steerInput = 0f;
		}

		float dt = Time.deltaTime;
		Vector3 velocity = rigid.velocity;
		float forward = Vector3.Dot(velocity, thisTrans.forward);

		forward += (reverseGear ? -1f : 1f) * gasInput * Acceleration * dt;
		float slow = (brakeInput * BrakeDeceleration + handbrakeInput * HandbrakeDeceleration + Drag) * dt;
		// Slowing pulls the speed toward zero but never past it: at 0.03 m/s with only drag and dt
		// 0.02, slow is 0.04 and the speed becomes 0.
		forward = forward > 0f ? Mathf.Max(0f, forward - slow) : Mathf.Min(0f, forward + slow);
		forward = Mathf.Clamp(forward, -MaxReverseSpeed, MaxSpeed);

		// The turn rate grows with speed up to 5 m/s, so a stopped car does not turn and a
		// reversing car turns the other way.
		thisTrans.Rotate(0f, steerInput * SteerSpeed * Mathf.Clamp(forward / 5f, -1f, 1f) * dt, 0f);
		Vector3 newVelocity = thisTrans.forward * forward;
		newVelocity.y = velocity.y;
		rigid.velocity = newVelocity;

		speed = Mathf.Abs(forward) * 3.6f;
		// RPM is linear in throttle: half gas gives 800 + 0.5 × 6200 = 3900.
		engineRPM = minEngineRPM + gasInput * (MaxEngineRPM - minEngineRPM);
	}
}
