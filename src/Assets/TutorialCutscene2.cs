/*
 * Plays the second scripted tutorial scene when the player enters this trigger. Setup places the
 * actors and switches to the cutscene camera. Each act then starts when an actor reports reaching
 * its target, by attaching the next handler before moving on. Update keeps easing the cutscene
 * camera toward camPosCurrent. DelayedEnd restores the player camera and control, activates
 * CoverCombat2 and disables this object.
 */
using UnityEngine;
using System.Collections;

public class TutorialCutscene2:MonoBehaviour
{

	/// <summary>
	/// Transform the cutscene camera eases toward; each act changes it to move the shot.
	/// </summary>
	Transform camPosCurrent;
	public Transform zedLeg;

	public Transform[] Positions;
	public Transform[] CamPositions;
	public ImprovedAICharacterControl[] IACC;
	public AudioSource[] AS;
	public AnimatorOverrideController sitController;
	public RuntimeAnimatorController sitController2;
	public AudioClip[] RussianAC;
	public AudioClip[] EnglishAC;
	public GameObject CoverCombat2;
	public GameObject TPCam;
	public GameObject CutSceneCam;
	Transform cutSceneCamTrans;
	public GameObject[] GameObjectForActiveBetweenParts;

	bool started = false;

	/// <summary>
	/// Fraction of the remaining gap the camera covers each frame, so speed depends on frame rate.
	/// At 0.042, about half the gap remains after 16 frames (0.958^16 ≈ 0.50).
	/// </summary>
	float camspeed = 0.042f;
	void Start ()
	{
	
		cutSceneCamTrans = CutSceneCam.transform;
	
	}

	void Update ()
	{
		if (started) {
			// Lerp never quite arrives, so these checks stay true until floating-point equality is
			// reached.
			if (cutSceneCamTrans.position != camPosCurrent.position) {
				cutSceneCamTrans.position = Vector3.Lerp (cutSceneCamTrans.position, camPosCurrent.position, camspeed);
			}
			if (cutSceneCamTrans.rotation != camPosCurrent.rotation) {
				cutSceneCamTrans.rotation = Quaternion.Lerp (cutSceneCamTrans.rotation, camPosCurrent.rotation, camspeed);
			}
		}
	}


	void StartPart1 ()
	{
		Setup ();
		StartCoroutine (DelayedStart ());
	}

	void Setup ()
	{
		// IACC[0] is moved through both its transform and Agent.Warp.
		IACC [0].Character.TF.position = Positions [0].position;
		IACC [0].Agent.Warp (Positions [0].position);
		IACC [1].Character.TF.position = Positions [1].position;
		IACC [2].Character.TF.position = Positions [2].position;
		IACC [2].Character.TF.rotation = Positions [2].rotation;
		// IACC[3] uses Positions[7]; Positions 3 to 6 are targets used later.
		IACC [3].Character.TF.position = Positions [7].position;
		IACC [3].Character.TF.rotation = Positions [7].rotation;
		cutSceneCamTrans.position = CamPositions [0].position;
		cutSceneCamTrans.rotation = CamPositions [0].rotation;
		camPosCurrent = CamPositions [0];

	
		PlayerController.I.SetAIControl ();

		IACC [1].enabled = true;
		TPCam.SetActive (false);
		CutSceneCam.SetActive (true);
		// Starts the camera easing in Update. It must follow the assignment of camPosCurrent
		// above.
		started = true;
	}

	void Act1 ()
	{
		StartCoroutine (_Act1 ());
	}

	void Act2 ()
	{
		StartCoroutine (_Act2 ());
	}

	void Act3 ()
	{
		StartCoroutine (_Act3 ());
	}

	IEnumerator DelayedStart ()
	{
		yield return new WaitForSeconds (0.3f);
		IACC [0].SetTarget (Positions [0]);
		IACC [1].gameObject.SetActive (true);
		IACC [1].SetTarget (Positions [3]);

		camPosCurrent = CamPositions [1];

		// This handler is added only after the target is set, and Act1 removes it on the first
		// arrival.
		IACC [1].WasReachedTarget += Act1;
	}

	IEnumerator _Act1 ()
	{
		IACC [1].WasReachedTarget -= Act1;
		// Handlers are swapped, so IACC[1]'s next arrival runs Act2 instead of Act1.
		IACC [1].WasReachedTarget += Act2;
		IACC [1].SetTarget (Positions [4]);
		IACC [2].LookAtTarget (IACC [1].transform);
		IACC [3].LookAtTarget (IACC [1].transform);
		PlayDialogAndSubtitles (5, 1);
		yield return new WaitForSeconds (0.2f);
		IACC [2].GetComponent<CutScene_EnemySimpleFire> ().StartFiring ();
		IACC [3].GetComponent<CutScene_EnemySimpleFire> ().StartFiring ();
		
	}

	IEnumerator _Act2 ()
	{
		IACC [1].WasReachedTarget -= Act2;	
		IACC [1].LookAtTarget (IACC [2].transform);
		yield return new WaitForSeconds (0.2f);
		// One point of damage applied at the zedLeg position; the fall comes from the animator
		// trigger below.
		IACC [1].GetComponent<HealthController> ().TakeDamage (1, false, zedLeg.position);
		IACC [1].GetComponent<Animator> ().SetTrigger (AnimatorHashes.t_FallGround);		
		yield return new WaitForSeconds (0.5f);	
		IACC [0].SetTarget (Positions [5]);
		IACC [2].LookAtTarget (IACC [0].transform);
		IACC [0].WasReachedTarget += Act3;	
		camPosCurrent = CamPositions [2];

	}

	IEnumerator _Act3 ()
	{
		IACC [0].WasReachedTarget -= Act3;	
		IACC [3].LookAtTarget (IACC [1].transform);


		// The AI component is disabled before the actor is moved, so it does not steer away from
		// Positions[6].
		IACC [1].enabled = false;
		
		Animator anim = IACC [1].GetComponent<Animator> ();
		anim.runtimeAnimatorController = sitController2;
		// Animator speed 0 with Sit set holds the actor in the seated pose.
		anim.speed = 0;
		anim.SetBool ("Sit", true);
		IACC [1].transform.position = Positions [6].position;
		IACC [1].transform.rotation = Positions [6].rotation;
		
		// A kinematic body and disabled collider keep the seated actor fixed in place.
		IACC [1].Character.RB.isKinematic = true;
		IACC [1].Character.CLD.enabled = false;
		GameObject particle = BulletHitPoolController.I.GetBloodObjectFromPool ();
		// The blood effect sits 0.01 units above Positions[6] along its up axis.
		particle.transform.position = Positions [6].position + Positions [6].up * 0.01f;
		particle.SetActive (true);
		particle.GetComponent<ParticleSystem> ().Stop ();
		particle.GetComponent<ParticleSystem> ().Play ();
		// A faster ease for the final shot: at 0.15, about half the gap remains after 4 frames
		// (0.85^4 ≈ 0.52).
		camspeed = 0.15f;
		camPosCurrent = CamPositions [3];
		yield return new WaitForSeconds (0.5f);
		PlayDialogAndSubtitles (6, 1);
		StartCoroutine (DelayedEnd ());
	}

	IEnumerator DelayedEnd ()
	{
		IACC [2].LookAtTarget (IACC [1].transform);
		yield return new WaitForSeconds (5f);
		// The player camera is moved to Positions[5] before it is reactivated.
		TPCam.transform.position = Positions [5].position;
		TPCam.transform.rotation = Positions [5].rotation;
		PlayerController.I.SetUserControl ();
		FreeLookCam.I.LookAtDirection = TransEx.V3Left;
		FreeLookCam.I.SetMode (CameraState.FixedDirection);
		
		CoverCombat2.SetActive (true);
		CutSceneCam.SetActive (false);
		TPCam.SetActive (true);
		// Deactivating this object stops its Update and any of its coroutines still running.
		gameObject.SetActive (false);
	}

	/// <summary>
	/// k is ignored; entry n of dialog group 0 is played.
	/// </summary>
	public void PlayDialogAndSubtitles (int n, int k)
	{
		QuestDialogs.PlayDialog (0, n, null, false);	
	}


	void OnTriggerEnter (Collider other)
	{
		if (other.CompareTag ("Player")) {
			TPCam.SetActive (false);
			CutSceneCam.SetActive (true);
			StartPart1 ();
			// The trigger is disabled, so the cutscene starts only on the first player entry.
			GetComponent<BoxCollider> ().enabled = false;
		}
	}

}
