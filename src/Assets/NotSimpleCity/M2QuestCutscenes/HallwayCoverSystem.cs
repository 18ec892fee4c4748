/*
 * Runs hallway cover combat for the player. ActivateMobsAndLines starts CurrentMission, places the
 * player at its start point and raises OnCombatStart. StartBattle, hooked to that event while this
 * component is enabled, swaps in the hallway animator, shrinks the collider and subscribes to
 * touch and arrival events. Swipes on the touch pad move the player between cover points through
 * HallwayMission, and on arrival CheckTargetReached snaps the player to the point and applies its
 * cover type. When the mission raises MissionCompleteEvent, DisableMobs raises OnCombatEnd, and
 * EndBattle undoes StartBattle. Start must have cached the player references before
 * ActivateMobsAndLines is called.
 */
using System;
using UnityEngine;

public class HallwayCoverSystem : MonoBehaviour
{
	/// <summary>
	/// Set in Awake, so the most recently woken instance is the one returned.
	/// </summary>
	public static HallwayCoverSystem Instance { get; private set; }

	void Awake()
	{
		Instance = this;
	}

	public HallwayMission CurrentMission;

	public event Action OnCombatStart;
	public event Action OnCombatEnd;

	public RuntimeAnimatorController DefaultController, HallwayController;

	[Header("Camera, touchpads, buttons: ")]

	FreeLookCam FreeLook;

	TouchPad tpad;
	Vector2 touchStartPosition;

	Transform selEnemy;
	public FlyingCamImproved FlyingCamera;

	[Header("Player controller: ")]
	public HallwayMainCharController playerHallwayControl;
	Animator plAnimator;
	Transform playerTransform;
	ImprovedAICharacterControl plCharControl;
	PlayerCrosshair crosshair;
    HallwayEnemy currEnemy;
	float gunTime;

	/// <summary>
	/// Changed only through SetCombatMode; swipes are acted on only while it is true.
	/// </summary>
	public bool InCombat;
	bool outOfCover;
	/// <summary>
	/// True while the player runs towards a cover point. It is set at battle start too, so swipes
	/// wait for the first arrival.
	/// </summary>
	bool running;
	/// <summary>
	/// True from a swipe-started camera flight until EndCameraFlight clears it on OnFlyEnd.
	/// </summary>
	bool cameraFlying;

	Coroutine CheckAmmoCoroutine;

	bool reloading;

	bool isShooting;

	void Start()
	{
		FreeLook = FreeLookCam.I;

		plAnimator = CurrentPlayer.Info.Anim;
		playerTransform = CurrentPlayer.Info.TF;
		plCharControl = CurrentPlayer.Info.AI;
		crosshair = PlayerCrosshair.Instance;

		tpad = TouchPad.I;

		FlyingCamera = FlyingCamImproved.I;
	}

	void OnEnable()
	{
		// The combat events reach StartBattle and EndBattle only while this component is enabled.
		OnCombatStart += StartBattle;
		OnCombatEnd += EndBattle;
	}

	void OnDisable()
	{
		OnCombatStart -= StartBattle;
		OnCombatEnd -= EndBattle;
	}

	void OnStartTouch()
	{
		// Records where the touch began; OnEndTouch measures the swipe from here.
		touchStartPosition = tpad.PublicMotionPoint;
	}

	void OnEndTouch()
	{
		// A swipe is handled only in combat, when the player is not running, no camera flight is
		// in progress and selEnemy is null.
		if (InCombat && !running && !cameraFlying && selEnemy == null)
		{
			Vector2 touchEnd = tpad.PublicMotionPoint;
			float x = touchEnd.x - touchStartPosition.x;
			float y = touchEnd.y - touchStartPosition.y;
			// negativeAbsX is -|x|, so a swipe counts as "back" when it goes down more than
			// sideways. For example, x=30, y=-50 goes back, while x=60, y=-50 falls through to the
			// right branch.
			var negativeAbsX = !(x > 0) ? x : -x;
			if (y < 0 && y < negativeAbsX)
			{
				if (CurrentMission.CheckParentPoint())
				{
					playerHallwayControl.NoCover();
					// The target is read from PreviousCoverPoint before GoBack changes the current
					// point, so the order of these calls matters.
					plCharControl.SetTarget(CurrentMission.PreviousCoverPoint.selfTransform);
					CurrentMission.PreviousCoverPoint.DeactivateHighlight();
					if (CurrentMission.PreviousCoverPoint.CameraPointTransform)
					{
						cameraFlying = true;
						FlyingCamera.FlyFromTo(CurrentMission.PreviousCoverPoint.CameraPointTransform);
						// Subscribed after the flight starts. EndCameraFlight removes the handler,
						// so each flight adds and removes exactly one subscription.
						FlyingCamera.OnFlyEnd += EndCameraFlight;
					}
					// After GoBack, CurrentCoverPoint is the point being run to, which is what
					// CheckTargetReached reads on arrival.
					CurrentMission.GoBack();
					SetRunningMode(true);
				}
			} else if (x > 0) { 
				if (CurrentMission.CheckRightNode())	
				{
					playerHallwayControl.NoCover();
					// As with going back, the node is read from the current point before
					// GoRightNode moves CurrentCoverPoint onto it.
					plCharControl.SetTarget(CurrentMission.CurrentCoverPoint.RightNode.selfTransform);
					CurrentMission.CurrentCoverPoint.RightNode.DeactivateHighlight();
					if (CurrentMission.CurrentCoverPoint.RightNode.CameraPointTransform)
					{
						cameraFlying = true;
						FlyingCamera.FlyFromTo(CurrentMission.CurrentCoverPoint.RightNode.CameraPointTransform);
						FlyingCamera.OnFlyEnd += EndCameraFlight;
					}
					CurrentMission.GoRightNode();
					SetRunningMode(true);
				}
			}else if(x < 0) {	
				if (CurrentMission.CheckLeftNode()) 
				{
					playerHallwayControl.NoCover();
					// The left branch mirrors the right one, using LeftNode and GoLeftNode.
					plCharControl.SetTarget(CurrentMission.CurrentCoverPoint.LeftNode.selfTransform);
					CurrentMission.CurrentCoverPoint.LeftNode.DeactivateHighlight();
					if (CurrentMission.CurrentCoverPoint.LeftNode.CameraPointTransform)
					{
						cameraFlying = true;
						FlyingCamera.FlyFromTo(CurrentMission.CurrentCoverPoint.LeftNode.CameraPointTransform);
						FlyingCamera.OnFlyEnd += EndCameraFlight;
					}
					CurrentMission.GoLeftNode();
					SetRunningMode(true);
				}
			}
		}
	}

	/// <summary>
	/// Public so it can be used as an OnFlyEnd handler; it unhooks itself so a later flight does
	/// not clear cameraFlying early.
	/// </summary>
	public void EndCameraFlight()
	{
		FlyingCamera.OnFlyEnd -= EndCameraFlight;
		cameraFlying = false;
	}

	public void ActivateMobsAndLines()
	{
        FlyingCamera.enabled = true;
        FlyingCamera.ChangeCamPos(0, 0, 0);
        FlyingCamera.ChangePivot(0, 0, 0);
        // FlyingCamImproved flies in 1/FlySpeed seconds, so 0.4 gives 2.5 seconds per flight.
        FlyingCamera.FlySpeed = 0.4f;
		if (CurrentMission != null)
		{
			CurrentMission.ActivateMobsAndLines();
			// Removed again in DisableMobs, so completing the mission triggers the cleanup exactly
			// once.
			CurrentMission.MissionCompleteEvent += DisableMobs;
			if (CurrentMission.StartPoint)
			{
				CurrentMission.SetStartPoint();
				PlayerController.I.SetAIControl();
				plCharControl.Agent.enabled = true;
				// Targets the start cover point, and the arrival fires CheckTargetReached, which
				// ends the initial running state.
				plCharControl.SetTarget(CurrentMission.CurrentCoverPoint.selfTransform);
				// Vector3.forward is the world +Z axis, so the player appears one unit along world
				// Z from the start point, whatever the point's rotation.
				CurrentPlayer.Info.TF.position = CurrentMission.StartPoint.selfTransform.position + Vector3.forward;
				CurrentPlayer.Info.TF.rotation = CurrentMission.StartPoint.selfTransform.rotation;
				if (CurrentMission.StartPoint.CameraPointTransform)
				{
					FlyingCamera.transform.position = CurrentMission.StartPoint.CameraPointTransform.position;
					FlyingCamera.transform.rotation = CurrentMission.StartPoint.CameraPointTransform.rotation;
					// The rig is placed on the camera point before flying to that same point, so
					// the flight does not move it. It still counts as a flight in progress for
					// 1/FlySpeed seconds.
					FlyingCamera.FlyFromTo(CurrentMission.StartPoint.CameraPointTransform);
				}
			}
			// Raised only when a mission is set. With the component disabled, nothing is
			// subscribed and StartBattle does not run.
			if (OnCombatStart != null)
				OnCombatStart();
		}
	}

	public void DisableMobs()
	{
		if (CurrentMission != null)
		{
			CurrentMission.MissionCompleteEvent -= DisableMobs;
			CurrentMission.DeactivateMobsAndLines();
			if (OnCombatEnd != null)
				OnCombatEnd();
			// Clearing the mission makes a second DisableMobs call a no-op; another fight needs a
			// new CurrentMission.
			CurrentMission = null;
		}
	}

	void StartBattle()
	{
		// The collider is thinner and taller during combat; EndBattle restores radius 0.3 and
		// height 2.
		CurrentPlayer.Info.GO.GetComponent<CapsuleCollider>().radius = 0.1f;
		CurrentPlayer.Info.GO.GetComponent<CapsuleCollider>().height = 2.2f;
		tpad.StartTouch += OnStartTouch;
		tpad.EndTouch += OnEndTouch;
		SetCombatMode(true);
		// Only the end-of-shooting event is hooked, and it clears isShooting whenever the
		// character controller stops firing.
		playerHallwayControl.OnEndShootingAnimation += StopShooting;
		plAnimator.runtimeAnimatorController = HallwayController;
		CurrentPlayer.Info.WeaponControl.ShootingMode = WeaponMode.HALLWAY;
		plCharControl.WasReachedTarget += CheckTargetReached;
		FreeLook.enabled = false;
        FlyingCamera.enabled = true;
        FlyingCamera.ChangeCamPos(0, 0, 0);
        FlyingCamera.ChangePivot(0, 0, 0);
        FlyingCamera.FlySpeed = 0.4f;
		// Set without SetRunningMode, so the touch pad, crosshair and button stay active while
		// swipes are still blocked until the first arrival.
		running = true;
	}

	void EndBattle()
	{
		CurrentPlayer.Info.GO.GetComponent<CapsuleCollider>().radius = 0.3f;
		CurrentPlayer.Info.GO.GetComponent<CapsuleCollider>().height = 2f;
		FlyingCamera.enabled = false;
		FreeLook.enabled = true;
		tpad.StartTouch -= OnStartTouch;
		tpad.EndTouch -= OnEndTouch;
		SetCombatMode(false);
		// Hands the player back to user control after the animator and weapon mode are restored.
		PlayerController.I.SetUserControl();
		playerHallwayControl.OnEndShootingAnimation -= StopShooting;
		plAnimator.runtimeAnimatorController = DefaultController;
		CurrentPlayer.Info.WeaponControl.ShootingMode = WeaponMode.CUSTOM;
		plCharControl.WasReachedTarget -= CheckTargetReached;
		running = false;
	}

	public void SetCombatMode(bool inCombat)
	{
		InCombat = inCombat;
		if (!inCombat)
		{
			// Leaving combat cancels any flight in progress and unhooks EndCameraFlight, so a
			// later OnFlyEnd does not reach this object.
			FlyingCamera.OnFlyEnd -= EndCameraFlight;
			FlyingCamera.AbortFlight();
		}
	}

	void CheckTargetReached()
	{
		// Runs on every AI arrival. Running mode ends, then the cover animation is applied, for
		// example TALL_L leads to SetCoverLeft, and the player is snapped exactly onto the point.
		SetRunningMode(false);
		playerHallwayControl.SetCoverType(CurrentMission.CurrentCoverPoint.type);
		playerTransform.position = CurrentMission.CurrentCoverPoint.selfTransform.position;
		playerTransform.rotation = CurrentMission.CurrentCoverPoint.selfTransform.rotation;
	}

	void SetRunningMode(bool isRunning)
	{
		running = isRunning;

		// While running, the touch pad, crosshair and clickable 0 of the attack button are
		// switched off; they come back on arrival.
		tpad.enabled = !isRunning;
		crosshair.enabled = !isRunning;
		UIGamePanel.I.AttackButton.Button.ActiveClickable(0, !isRunning);
	}

	void StartShooting()
	{
		// The flag is raised only when it is not already set and no reload is marked.
		if (!isShooting && !reloading)
		{
			isShooting = true;
		}
	}

	void StopShooting()
	{
		isShooting = false;
	}
}
