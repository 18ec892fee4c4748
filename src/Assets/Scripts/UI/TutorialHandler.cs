/*
 * Drives the in-level tutorial from Update as a chain of phases. First the player must turn the
 * camera to within 30 degrees of the look target. Next the player walks to two checkpoints with
 * joystick-driven hint images. Then comes a combat lesson bounded by CoverLesson's start and end
 * events. Each phase change sets flags and raises one of the wrapped events, which the cutscenes
 * subscribe to. JumpTutorialComplete sets tutorialComplete, after which Update does nothing.
 * Handlers attached in Start detach themselves, so each cover event is handled once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class TutorialHandler : MonoBehaviour 
{

	public static TutorialHandler I;

	/// <summary>
	/// Marks that the current phase's setup or hint has been shown. Phase changes clear it so the
	/// next phase can show its own.
	/// </summary>
	public bool imageUp;

	public bool tutorialComplete;

	public bool looktutorialComplete;
	public bool walkTutorialP1Complete;
	public bool walkTutorialP2Complete;
	public bool combatTutorialStart;
	public bool combatTutorialEnd;
	public bool jumpTutorialStart;
	public bool jumpTutorialEnd;


	public bool targeting;
	public bool moving;

	public Tutor2ndPartGraphicsController Part2Hints;

	public Image jumpButton;

	public GameObject playerObj;
	public GameObject joy;
	public GameObject lookTutorialTarget;

	public FreeLookCam freeCam;

	/// <summary>
	/// Makes LookTutorial run only once even though Update checks the look phase every frame.
	/// </summary>
	bool isLook;

	/// <summary>
	/// Tracks which side of checkpoint1 the player was last on during walk part 2, so hint images
	/// are swapped only when the player crosses that line.
	/// </summary>
	bool goingBack;

	public Animator PlayerAnimator;

	public Transform checkPointWalk1;
	public Transform checkPointWalk2;
    public Transform checkPointJump;

    public MobileJoystick MoveTouchpad;

	public CoverCombatMainCharController playerControl;


	public TutorialCoverSystem CoverLesson;
	public CoverSystem Part2CoverFight;

	[HideInInspector]
	public bool shooting;
	GameObject tempGO;

	public TutorialEnemyDude[] LessonEnemies;
	/// <summary>
	/// Index into LessonEnemies that Update reads. Each ShootTutComplete advances it.
	/// </summary>
	int currentLessonEnemy = 0;
    public GameObject LookTut;

	/// <summary>
	/// Each event forwards add and remove to a private delegate, so this class can check for null
	/// and invoke it directly.
	/// </summary>
	UnityAction looktutorialCompleteCallback;
	public event UnityAction OnLooktutorialComplete { 
		add { looktutorialCompleteCallback += value;}
		remove { looktutorialCompleteCallback -= value;}
	}

	UnityAction looktutorialStartCallback;
	public event UnityAction OnLooktutorialStart { 
		add { looktutorialStartCallback += value;}
		remove { looktutorialStartCallback -= value;}
	}

	UnityAction movetutorialCompleteCallback;
	public event UnityAction OnMovetutorialComplete { 
		add { movetutorialCompleteCallback += value;}
		remove { movetutorialCompleteCallback -= value;}
	}

	UnityAction movetutorialStartCallback;
	public event UnityAction OnMovetutorialStart { 
		add { movetutorialStartCallback += value;}
		remove { movetutorialStartCallback -= value;}
	}

	UnityAction combatTutorialCallback;
	public event UnityAction OnCombatTutorial { 
		add { combatTutorialCallback += value;}
		remove { combatTutorialCallback -= value;}
	}

	UnityAction targetTutCompleteCallback;
	public event UnityAction OnTargetTutComplete { 
		add { targetTutCompleteCallback += value;}
		remove { targetTutCompleteCallback -= value;}
	}

	UnityAction moveTutCompleteCallback;
	public event UnityAction OnMoveTutComplete { 
		add { moveTutCompleteCallback += value;}
		remove { moveTutCompleteCallback -= value;}
	}

	UnityAction firstMoveInCoverSystemCallback;
	public event UnityAction OnEventFirstMoveInCoverSystem { 
		add { firstMoveInCoverSystemCallback += value;}
		remove { firstMoveInCoverSystemCallback -= value;}
	}

	UnityAction endPart2TutorialCallback;
	public event UnityAction OnEndPart2Tutorial { 
		add { endPart2TutorialCallback += value;}
		remove { endPart2TutorialCallback -= value;}
	}

	/// <summary>
	/// Detaches itself, so only the first ReachTargetCover is forwarded.
	/// </summary>
	private void EventFirstMoveInCoverSystem() {
		Part2CoverFight.ReachTargetCover -= EventFirstMoveInCoverSystem;
		if (firstMoveInCoverSystemCallback != null) {
			firstMoveInCoverSystemCallback();
		}
	}

	private void EndPart2Tutorial() {
		// Runs once per fight, like the other one-shot handlers.
		Part2CoverFight.OnCombatEnd -= EndPart2Tutorial;
		if (endPart2TutorialCallback != null) {
			endPart2TutorialCallback();
		}
	}

	void EndCombatTutorial ()
	{
		CoverLesson.OnCombatEnd -= EndCombatTutorial;

		combatTutorialEnd = true;
	}

	void TapTouchPad ()
	{
		// Touching the joystick hides the current hint image.
		ImageViewer.I.DestroyImage();
	}

	void UnTapTouchPad ()
	{
		// A new hint is chosen only when no image is shown. Example: with checkpoint1 at x 10, a
		// player at x 11.5 gets the walk hint and WalkTutorial again, while x 10.8 gets WalkTut2.
		if (ImageViewer.I.GetImage == null)
		{
			if (!walkTutorialP1Complete)
			{
				WalkTutorial();
			}else if (playerObj.transform.position.x > checkPointWalk1.position.x + 1)
			{
					WalkTutorial();
			}else if (playerObj.transform.position.x <= checkPointWalk1.position.x + 1)
			{
				ImageViewer.I.ShowImage("WalkTut2", new Vector2(0, -70), -1, ImageViewerPlace.BeforeGamePanel);
			}
		}

	}

	void Awake () 
	{
		I = this;
	}

	void Start () 
	{
		// All cover subscriptions are made in Start, so CoverLesson and Part2CoverFight must be
		// assigned before the scene starts.
		CoverLesson.OnCombatStart += CombatTutorial;

		Part2CoverFight.OnCombatStart += LowCoverTutor;
		// OnCombatEnd gets two handlers: this one turns off the hints, and EndPart2Tutorial
		// forwards the end event.
		Part2CoverFight.OnCombatEnd += GetOutOfCover;

		Part2CoverFight.ReachTargetCover += EventFirstMoveInCoverSystem;
		Part2CoverFight.OnCombatEnd += EndPart2Tutorial;

		CoverLesson.OnCombatEnd += EndCombatTutorial;

	}

	/// <summary>
	/// Only this subscription is removed on destroy; the others remove themselves when they fire.
	/// </summary>
	private void OnDestroy() {
		Part2CoverFight.ReachTargetCover -= EventFirstMoveInCoverSystem;
	}

	void Update () 
	{
		// After the jump lesson, Update returns at once for good.
		if (tutorialComplete)
		{
			return;
		}

		if (!looktutorialComplete)
		{
            if (!isLook)
            {
                  isLook = true;
                  LookTutorial();      
            }
            // The angle is taken from the player, not the camera, toward the target. Example: a
            // target 20 degrees off the camera's forward completes the phase, 45 does not.
            if ( Vector3.Angle(lookTutorialTarget.transform.position - playerObj.transform.position, freeCam.transform.forward) < 30)
            {
		      looktutorialComplete = true;
		      LookTut.SetActive(false);
			DialogViewer.I.Hide();
			if (looktutorialCompleteCallback != null) {
				looktutorialCompleteCallback();
			}
            }
		}else if (!walkTutorialP2Complete)
		{
			// First walk-phase frame: fix the camera direction, show the joystick, hook its touch
			// events and prepare the mission.
			if (!imageUp)
			{
				FreeLookCam.I.LookAtDirection = TransEx.V3Left;
				FreeLookCam.I.SetMode(CameraState.FixedDirection);

				imageUp = true;
				joy.SetActive(true);
				MoveTouchpad.JoystickLaunched += TapTouchPad;
				MoveTouchpad.JoystickStop += UnTapTouchPad;
				TutorialMissionController.Instance.GetReadyForMission();

				WalkTutorial();
			}else if (!walkTutorialP1Complete)
			{
				// Part 1 ends when the player is within 1.5 units of checkpoint1. For example, 1.2
				// passes and 1.6 does not.
				if (Vector3.Distance(playerObj.transform.position, checkPointWalk1.position) <= 1.5f)
				{
					walkTutorialP1Complete = true;
					ImageViewer.I.DestroyImage();
					ImageViewer.I.ShowImage("WalkTut", new Vector2(0, -70), -1, ImageViewerPlace.BeforeGamePanel);
				
				}
			}else if (!walkTutorialP2Complete)
			{
	
				// Reaching checkpoint2 gives the camera back to manual mode and unhooks the
				// joystick handlers added when the walk phase began.
				if (Vector3.Distance(playerObj.transform.position, checkPointWalk2.position) <= 1.5f && !walkTutorialP2Complete)
				{
					walkTutorialP2Complete = true;
                    FreeLookCam.I.LookAtDirection = TransEx.V3Left;
                    FreeLookCam.I.SetMode(CameraState.HANDLE);
					MoveTouchpad.JoystickLaunched -= TapTouchPad;
					MoveTouchpad.JoystickStop -= UnTapTouchPad;
					ImageViewer.I.DestroyImage();
					DialogViewer.I.Hide();
					imageUp = false;
					if (movetutorialCompleteCallback != null) {
						movetutorialCompleteCallback();
					}
				}else if (playerObj.transform.position.x > checkPointWalk1.position.x + 1 && !goingBack)
				{
					// Beyond checkpoint1's x plus 1, show the WalkTut image, once per crossing.
					goingBack = true;
					ImageViewer.I.DestroyImage();
					ImageViewer.I.ShowImage("WalkTut", new Vector2(0, -70), -1, ImageViewerPlace.BeforeGamePanel);
				}else if (playerObj.transform.position.x <= checkPointWalk1.position.x + 1 && goingBack)
				{
					// Back on the near side, show WalkTut2 again.
					goingBack = false;
					ImageViewer.I.DestroyImage();
					ImageViewer.I.ShowImage("WalkTut2", new Vector2(0, -70), -1, ImageViewerPlace.BeforeGamePanel);
				}
			}
		}else if (combatTutorialStart && !combatTutorialEnd)
		{
				// The combat branch only sets imageUp. No image is shown here.
				if (targeting)
				{
					if (!shooting && !LessonEnemies[currentLessonEnemy].highlighted)
					{
						if (!imageUp)
						{
							imageUp = true;
						}
					}else if (!moving && !imageUp)
					{
						imageUp = true;
					}
				}
		}
	}

	void LookTutorial ()
	{
        LookTut.SetActive(true);
        DialogViewer.I.ManualShow(new [] {!StaticData.RUL ? "环顾四周寻找那扇门" : "оглянись в поисках двери"}, false, 1000000f);
		joy.SetActive(false);
        if (looktutorialStartCallback != null) {
			looktutorialStartCallback();
		}
	}

	void WalkTutorial ()
	{
		ImageViewer.I.ShowImage("WalkTut", new Vector2(0, -70), -1, ImageViewerPlace.BeforeGamePanel);
		DialogViewer.I.ManualShow(new [] {!StaticData.RUL ? "移动到出口" : "двигайся к выходу"}, false, 1000000f);
	}

	#region  CombatTutorial

	void CombatTutorial ()
	{
		// Detaches itself, so a second CoverLesson start does not restart the combat phase.
		CoverLesson.OnCombatStart -= CombatTutorial;

		combatTutorialStart = true;
		if (combatTutorialCallback != null) {
			combatTutorialCallback();
		}
	}

	public void TargetTutComplete ()
	{
		ImageViewer.I.DestroyImage();
		targeting = true;
		imageUp = false;
		if (targetTutCompleteCallback != null) {
			targetTutCompleteCallback();
		}
	}

	public void ShootTutComplete()
	{
		ImageViewer.I.DestroyImage();

		shooting = true;
		// LessonEnemies needs an entry at the new index while targeting continues, because Update
		// reads it every frame.
		currentLessonEnemy += 1;
		imageUp = false;
	}

	public void MoveTutComplete ()
	{
		ImageViewer.I.DestroyImage();

		moving = true;
		imageUp = false;
        // Detaches the combat-start handler again, which matters if the fight never started.
        CoverLesson.OnCombatStart -= CombatTutorial;
		if (moveTutCompleteCallback != null) {
			moveTutCompleteCallback();
		}
	}

	public void JumpTutorialComplete ()
	{
        ImageViewer.I.DestroyImage();
        jumpTutorialEnd = true;
		imageUp = false;

		// Ends the whole tutorial; Update stops from the next frame.
		tutorialComplete = true;
        Debug.Log("TODO: add to tutorial analytics");
        
        UserAnalytics.PushMessageSent("Событие на сцене tutorial: обучение прыжкам завершено");
    }
    #endregion

    private void LowCoverTutor() {
	// Enabling the hint controller shows its hint objects; disabling it hides them.
	Part2Hints.enabled = true;
    }

    private void GetOutOfCover() {
	Part2Hints.enabled = false;
    }

    void LowCoverTutorComplete ()
    {
    }

	IEnumerator _ShowTargTut ()
	{
		yield return new WaitForSeconds(0.5f);
	}

	void OnTriggerEnter (Collider other)
	{
		if (other.CompareTag("Player"))
		{
			// The collider is disabled, so the jump lesson is flagged only on the first player
			// entry.
			jumpTutorialStart = true;
			GetComponent<BoxCollider>().enabled = false;
		}
	}


}
