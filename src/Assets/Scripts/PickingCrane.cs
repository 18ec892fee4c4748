/*
 * Drives a crane with the arrow keys and picks up "Box"-tagged rigidbodies with its magnet. Update
 * reads the shoulder angle and magnet height back from the transforms each frame and passes key
 * input to Move, which turns the shoulder, raises or lowers the magnet between downPos and upPos,
 * and stretches the rope. A trigger hit starts Tractorize, which blocks control, slides the cargo
 * under the magnet and welds it with a FixedJoint. Drop breaks that joint and runs Malfunction so
 * nothing is picked up for one second. Reset hands Update over to an automatic return to the start
 * angle and upPos.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections;

public class PickingCrane : MonoBehaviour {

	[SerializeField]
	private Transform shoulder;

	[SerializeField]
	private Transform elbow;

	[SerializeField]
	private Transform ankle;

	[SerializeField]
	private Transform rope;

	[SerializeField]
	private Transform magnet;

	[SerializeField]
	private Rigidbody currCargo;

	[SerializeField]
	private Collider mCol;

	[SerializeField]
	private Mesh mMesh;

	[SerializeField]
	private float rotSpeed = 120.0f;

	[SerializeField]
	private float drawSpeed = 0.5f;

	[SerializeField]
	private float vertSpeed = 3.0f;

	public float downPos = 0.5f;

	public float upPos;

	private float currAngle;

	private float currPos;

	private FixedJoint link;

	public event UnityAction OnPickedUp;

	public event UnityAction OnDropped;

	private float startAngle;

	private bool blockControl;

	private bool blockTracking;

	private bool isResetting;
	public float MagnetHeight;

	/// <summary>
	/// Records the shoulder's starting yaw, which Reset steers back to and GetArrowDeviation
	/// measures from.
	/// </summary>
	void Start () {
		currPos = magnet.localPosition.y;
		MagnetHeight = currPos;
		startAngle = currAngle = shoulder.localRotation.eulerAngles.y;
	}

	static Vector3 vRight = Vector3.right;
	static Vector3 vUp = Vector3.up;
	static Vector3 vForward = Vector3.forward;

	void Update () {

		currAngle = shoulder.localRotation.eulerAngles.y;
		currPos = magnet.localPosition.y;
		MagnetHeight = currPos;

		if (!isResetting) {

			if (!blockControl) {

				if (Input.GetKey (KeyCode.UpArrow) || Input.GetKey (KeyCode.DownArrow) || Input.GetKey (KeyCode.RightArrow) || Input.GetKey (KeyCode.LeftArrow)) {
					// Up wins over Down and Right over Left when both are held; Up gives draw 1,
					// which raises the magnet.
					Move (Input.GetKey (KeyCode.UpArrow) ? 1 : (Input.GetKey (KeyCode.DownArrow) ? -1 : 0), Input.GetKey (KeyCode.RightArrow) ? 1 : (Input.GetKey (KeyCode.LeftArrow) ? -1 : 0));
				}

				if (Input.GetKey (KeyCode.Space))
					Drop ();
			}

		} else {
			// Resetting ends once the shoulder is within 0.01 degrees of startAngle and the magnet
			// within 0.01 of upPos.
			if (!(Mathf.Abs (Mathf.DeltaAngle (startAngle, currAngle)) < 0.01f && Mathf.Abs (currPos - upPos) < 0.01f)) {

				// Deviation from 180 to 359.5 turns by +0.2 so the angle wraps forward to the
				// start; at 90 it turns by -0.2, 0.2 * 120 = 24 degrees per second. Draw is at
				// least 2, so the magnet always rises until upPos clamps it.
				if (GetArrowDeviation () >= 180 && GetArrowDeviation () <= 359.5f) {
					Move (Mathf.Max (2, currPos - upPos), Mathf.Min (0.2f, GetArrowDeviation ()));
				} else if (GetArrowDeviation () < 180 && GetArrowDeviation () >= 0.5f) {
					Move (Mathf.Max (2, currPos - upPos), Mathf.Max (-0.2f, -1*GetArrowDeviation ()));
				} else {
					// Within half a degree either side, the shoulder is snapped exactly to
					// startAngle.
					shoulder.localRotation = Quaternion.Euler (0, startAngle, 0);
					Move (Mathf.Max (2, currPos - upPos), 0);
				}

			} else {
				isResetting = false;
			}
		}
	}

	public void Drop() {
	
		if (currCargo == null)
			return;

		if (link)
			Destroy (link);
		
		currCargo = null;

		StartCoroutine("Malfunction");
	}

	public void Reset() {
		isResetting = true;
	}

	/// <summary>
	/// draw and rot are scaled by deltaTime and vertSpeed or rotSpeed, so they act as rates; zero
	/// skips that axis.
	/// </summary>
	public void Move(float draw, float rot) {

		if (rot != 0) {  
			
			currAngle += rot * Time.deltaTime * rotSpeed;
			shoulder.localRotation = Quaternion.Euler(0, currAngle, 0);
		}

		if (draw != 0) {
			currPos += Time.deltaTime * vertSpeed * draw;

			// upPos is checked before downPos, so if upPos is below downPos the magnet ends at
			// downPos.
			if (currPos > upPos)
				currPos = upPos;

			if (currPos < downPos) {
				currPos = downPos;
			}
			MagnetHeight = currPos;
			magnet.localPosition = currPos * vUp;
			// The rope sits halfway to the magnet; its X and Z scale stay 1 and only Y follows the
			// rope's offset.
			rope.localPosition = currPos * vUp / 2;
			rope.localScale = Mathf.Abs (rope.localPosition.y / 3.110673f) * vUp + vRight + vForward;
		}

	}

	void OnTriggerEnter(Collider other) {
		if (other.CompareTag ("Box"))
			MagnetInteraction (other.attachedRigidbody);
	}

	public void MagnetInteraction(Rigidbody rig) {

		// Only one cargo is taken at a time, and none while Malfunction's cooldown runs.
		if (blockTracking || currCargo != null || rig == null)
			return;

		currCargo = rig;

		StartCoroutine("Tractorize");

	}

	IEnumerator Tractorize() {

		blockControl = true;

		var origPos = currCargo.transform.position;

		// Aims to put the cargo's collider bottom, offset by its centre of mass, at the bottom of
		// the magnet mesh's bounds.
		var targetPosition = magnet.position + (mMesh.bounds.center - mMesh.bounds.extents.y * vUp) - (currCargo.GetComponent<Collider>().bounds.extents.y * vUp + currCargo.centerOfMass);

		var wasKinematic = currCargo.isKinematic;
		// Kinematic while it slides so physics does not pull it away; the old setting is restored
		// once it is welded.
		currCargo.isKinematic = true;

		float t = 0;
		while(t < 0.25f) {
			yield return null;
			t += Time.deltaTime;
			// t * 4 reaches 1 at 0.25 s, so the slide finishes in about a quarter second; Lerp
			// clamps any overshoot.
			currCargo.transform.position = Vector3.Lerp(origPos, targetPosition, t * 4);
		}

		link = magnet.gameObject.AddComponent<FixedJoint>();
		link.connectedBody = currCargo;
		// The weld breaks under 2000 times the cargo mass, e.g. 10000 for a mass of 5.
		link.breakForce = currCargo.mass * 2000;

		currCargo.isKinematic = wasKinematic;

		blockControl = false;

		if (OnPickedUp != null)
			OnPickedUp ();
	}

	public IEnumerator Malfunction() {
		blockTracking = true;
		yield return new WaitForSeconds (1);
		blockTracking = false;
	}

	public float GetMagnetHeight() {
		return currPos;
	}

	public float GetArrowDeviation() {
		

		// Returns the yaw offset from startAngle in the range 0 to 360: a shoulder at 10 with a
		// start of 350 gives -340, then 20.
		var shoulderAngle = shoulder.localRotation.eulerAngles.y;
		var deviation = shoulderAngle - startAngle;
		if (deviation < 0) {
			deviation = 360 + deviation;
		}
		return deviation;

	}
}
