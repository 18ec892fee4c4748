/*
 * Runs a scripted cover-combat tutorial that starts when the player enters this object's trigger
 * and ends when every enemy in every cover line is dead. During the encounter the player is moved
 * between cover points by AI control. Each physics step, FixedUpdate reads touchpad swipes and the
 * shoot button to lean out and shoot, move along the line or reload. Tutorial steps unlock in
 * order: picking the line's second enemy, then the first kill, then the first forward swipe, and
 * each step notifies the handler. Enemy deaths advance to the next line until EncounterEnd hands
 * control back to the player.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System.Collections.Generic;

public class TutorialCoverSystem : MonoBehaviour {

	/// <summary>
	/// Singleton reference; Awake overwrites it, so the last instance to wake is the one others
	/// reach.
	/// </summary>
	public static TutorialCoverSystem I;
	/// <summary>
	/// Ordered cover lines; Start reads the first, so the array must hold at least one line.
	/// </summary>
	public CoverLine[] combatLines;
	Vector3 combatCamInitialPos;
	private Vector2 currentPointerPos;
	[HideInInspector]
	public CoverPoint currentCoverPoint;
	private int currentCoverIndex;
	private int currentLineIndex;
	Quaternion combatCamInitialRot;
	/// <summary>
	/// Point the player turns toward each physics step while in cover or shooting.
	/// </summary>
	private Vector3 lookTarget;
	private GameObject selectedEnemy;
	public GameObject joystick;
	public GameObject lookTpad;
	public Camera TPCam;
	public CoverControlTouchPad tpad;
	public FreeLookCam cameraRig;
	private CoverCombatMainCharController playerControl;
	public TargeterController targeter;
	public GameObject player;
	public TutorialHandler handler;
	private float gunTimer = 0f;
	/// <summary>
	/// Set as soon as the encounter starts ending, so PlayerPosition ignores input during the
	/// two-second delay.
	/// </summary>
	private bool waitForZed = false;
	private bool inCombat = false;
	private bool combatStarted = false;
	/// <summary>
	/// True while the player leans out at a target; PlayerBeginShoot fires only when it changes
	/// from false to true.
	/// </summary>
	private bool outOfCover = false;
	private bool targetTutorial = false;
	private bool moveTutorial = false;
	private bool shootTutorial = false;
	[Header("New shoot button")]
	private bool isLeftMove = false;
	public GameObject MoveToLeftShelvingTutor;
	public GameObject ShootButton;
	private ImprovedAICharacterControl playerCharacterControl;
	private EventTrigger ShootButtonEventTrigger;
	private Transform playerTransform;
	public Text ButtonFireText;
	/// <summary>
	/// Time.time after which a held press counts as a hold, set 1.5 seconds after each press.
	/// </summary>
	private float TimeToPress;
	private bool isSendHold = false;
	public bool TrackShootEvents = false;
	[HideInInspector]
	public bool pressed = false;
	/// <summary>
	/// True while the player walks to a cover point; ReachedPoint clears it and input handling
	/// resumes.
	/// </summary>
	private bool running = true;

	public event UnityAction OnCombatStart;
	public event UnityAction OnCombatEnd;
	public event UnityAction KillOneCop;
	public event UnityAction KillTwoCop;

	public event UnityAction<bool> ClickChooseCop;
	public event UnityAction PlayerBeginShoot;
	public event UnityAction<bool, bool> ClickButtonFire;
	public event UnityAction<bool> HoldButtonFire;

	/// <summary>
	/// Caches the player's components; player must be assigned or this throws.
	/// </summary>
	void Awake()
	{
		I = this;
		if (ShootButton)
		{
			ShootButtonEventTrigger = ShootButton.GetComponent<EventTrigger>();
		}
		playerTransform = player.transform;
		playerCharacterControl = player.GetComponent<ImprovedAICharacterControl>();
		playerControl = player.GetComponent<CoverCombatMainCharController>();
	}

	/// <summary>
	/// Only the first line's enemies are subscribed here; OnLineComplete subscribes later lines as
	/// they start.
	/// </summary>
	void Start()
	{
		tpad.gameObject.SetActive(false);
		playerCharacterControl.WasReachedTarget += ReachedPoint;
		foreach (var enemy in combatLines[currentLineIndex].lineEnemies)
		{
			enemy.OnDeath += CheckLineCompletion;
		}
	}

	/// <summary>
	/// Registers the shoot button's pointer entries, then hides the button until the handler
	/// reports the target tutorial done.
	/// </summary>
	void OnEnable()
	{
		tpad.EndTouch += OnEndTouch;
		handler.OnTargetTutComplete += EnableButton;
		OnCombatEnd += DisableButton;
		EnableButtonTrigger();
		DisableButton();
	}

	void OnDisable()
	{
		tpad.EndTouch -= OnEndTouch;
		handler.OnTargetTutComplete -= EnableButton;
		OnCombatEnd -= DisableButton;
		DisableButtonTrigger();
	}

	/// <summary>
	/// The first step after combatStarted runs setup, which sets inCombat, so later steps run
	/// combat logic.
	/// </summary>
	void FixedUpdate () 
	{
		if (combatStarted && !inCombat)
		{
			EncounterSetup();
		}
		else if (inCombat)
		{
			if (gunTimer > 0)
			{
				gunTimer -= TimeManager.TimeFixedDeltaTime;
			}
			PlayerPosition();
		}
	}
	
	/// <summary>
	/// Detects a hold once per press; pressed at Time.time 10 gives TimeToPress 11.5, so
	/// HoldButtonFire fires on the first frame after 11.5, and releasing resets isSendHold.
	/// </summary>
	void Update()
	{
		if (!TrackShootEvents)
			return;
		if (!pressed)
		{
			isSendHold = false;
			return;
		}
		if (TimeToPress < Time.time && !isSendHold)
		{
			isSendHold = true;
			if (HoldButtonFire != null)
			{
				HoldButtonFire(selectedEnemy != null);
			}
		}
	}

	private void OnEndTouch()
	{
		// Return 0 is handled as a tap; 2 and 1 are the swipes ShootTutor maps to the next and
		// previous cover point.
		int check = tpad.CheckRelativeSwipeLength(0.5f);
		if (check == 0 && !isLeftMove)
		{
			GetEnemyByRaycast(tpad.GetPrevPoint());
			bool result = selectedEnemy != null;
			ButtonFireText.enabled = result;
			if (TrackShootEvents && ClickChooseCop != null)
			{
				ClickChooseCop(result);
			}
		}
		else if (check == 2 && isLeftMove)
		{
			if (MoveToLeftShelvingTutor.activeSelf)
			{
				MoveToLeftShelvingTutor.SetActive(false);
				isLeftMove = false;
				// Once the hint closes, surviving enemies restart their targeting animation.
				foreach (var enemy in combatLines[currentLineIndex].lineEnemies)
				{
					if (!enemy.IsDead())
					{
						enemy.selfTargeter.SetImageAnimation(true);
					}
				}
			}
		}
	}

	/// <summary>
	/// Hides free-roam controls and gives the targeter the combat camera before raising
	/// OnCombatStart.
	/// </summary>
	private void EncounterSetup()
	{
		if (!inCombat)
		{
			tpad.gameObject.SetActive(true);
			targeter.combatCam = TPCam;
			inCombat = true;
			lookTarget = currentCoverPoint.transform.position;
			joystick.SetActive(false);
			lookTpad.SetActive(false);
			TutorialMissionController.Instance.ActiveArrow(false);
			if (OnCombatStart != null)
			{
				OnCombatStart();
			}
		}
	}

	[System.Serializable]
	public struct CoverLine
	{
		public CoverPoint[] linePoints;
		public TutorialEnemyDude[] lineEnemies;
		public float cameraPos;
		private bool isComplete;
	}

	/// <summary>
	/// Raising OnCombatEnd also hides the shoot button through DisableButton; after two seconds
	/// control returns to the player, and disabling this component runs OnDisable, which clears the
	/// button's triggers.
	/// </summary>
	IEnumerator EncounterEnd()
	{
		if (OnCombatEnd != null)
		{
			OnCombatEnd();
		}
		waitForZed = true;

		yield return new WaitForSeconds(2f);

		if (inCombat)
		{
			playerControl.SetNormalState();
			tpad.gameObject.SetActive(false);
			//set the camera as "active"
			FreeLookCam.I.LookAtDirection = TransEx.V3Left;
			FreeLookCam.I.SetMode(CameraState.HANDLE);
			TPCam.enabled = true;
			TPCam.tag = "MainCamera";

			inCombat = false;
			combatStarted = false;
			joystick.SetActive(true);
			lookTpad.SetActive(true);
			playerCharacterControl.WasReachedTarget -= ReachedPoint;
			PlayerController.I.SetUserControl();
			this.enabled = false;
		}
	}

	/// <summary>
	/// Caller guarantees selectedEnemy is set. Tall cover aims 0.4 units to the player's left or
	/// right of the target, so the character leans out on the open side; TALL_B keeps the previous
	/// lookTarget. A factor of fixedDeltaTime times 4 turns, say, 0.08 of the remaining angle per
	/// 0.02 s step.
	/// </summary>
	private void OutCover()
	{
		if (outOfCover)
		{
			Vector3 targetPosition = selectedEnemy.GetComponent<TutorialEnemyDude>().targetPos.position;
			switch(currentCoverPoint.type)
			{
			case CoverType.TALL_R:
				lookTarget = new Vector3(targetPosition.x - (playerTransform.right * 0.4f).x, playerTransform.position.y, targetPosition.z - (playerTransform.right * 0.4f).z);
				break;
			case CoverType.TALL_L:
				lookTarget = new Vector3(targetPosition.x + (playerTransform.right * 0.4f).x, playerTransform.position.y, targetPosition.z + (playerTransform.right * 0.4f).z);
				break;
			case CoverType.TALL_B:
				break;
			case CoverType.LOW:
				lookTarget = new Vector3(targetPosition.x, playerTransform.position.y, targetPosition.z);
				break;
			default:
				lookTarget = new Vector3(targetPosition.x, playerTransform.position.y, targetPosition.z);
				break;
			}
		}
		playerTransform.rotation = Quaternion.Lerp(playerTransform.rotation, Quaternion.LookRotation(lookTarget - playerTransform.position), Time.fixedDeltaTime * 4);
		if (TrackShootEvents && !outOfCover && PlayerBeginShoot != null)
		{
			PlayerBeginShoot();
		}
		outOfCover = true;
		playerControl.StartShooting();
	}

	/// <summary>
	/// Moves only within the current line's cover points; the index checks stop at both ends. The
	/// first forward move completes the move tutorial and highlights the line's first enemy.
	/// </summary>
	private void ShootTutor()
	{
		playerControl.StopShooting();
		if (tpad.CheckRelativeSwipeLength(0.5f) == 2 && currentCoverIndex < combatLines[currentLineIndex].linePoints.Length - 1)
		{	
			currentCoverIndex++;
			running = true;
			playerControl.NoCover();
			playerCharacterControl.SetTarget(combatLines[currentLineIndex].linePoints[currentCoverIndex].gameObject.transform);
			currentCoverPoint = combatLines[currentLineIndex].linePoints[currentCoverIndex];
			lookTarget = currentCoverPoint.transform.position;
			
			if (!moveTutorial)
			{
				moveTutorial = true;
				combatLines[currentLineIndex].lineEnemies[0].highlighted = true;
				handler.MoveTutComplete();
			}
		}
		else if (tpad.CheckRelativeSwipeLength(0.5f) == 1 && currentCoverIndex > 0)
		{					
			currentCoverIndex--;
			running = true;
			playerControl.NoCover();
			playerCharacterControl.SetTarget(combatLines[currentLineIndex].linePoints[currentCoverIndex].gameObject.transform);
			currentCoverPoint = combatLines[currentLineIndex].linePoints[currentCoverIndex];
			lookTarget = currentCoverPoint.transform.position;
		}
	}

	/// <summary>
	/// Acts only when settled in cover and the encounter isn't ending; an empty gun starts a reload
	/// instead of reading input. Before the target tutorial, and whenever nothing is pressed or
	/// swiped, the player faces one unit behind the cover point's forward direction, turning at
	/// half the shooting rate.
	/// </summary>
	private void PlayerPosition()
	{
	if(!running && !waitForZed)
	{
		if (playerControl.gun.currentAmmo > 0) 
		{							
			if (targetTutorial)
			{
				if ((tpad.CheckRelativeSwipeLength(0.5f) == 1 || tpad.CheckRelativeSwipeLength(0.5f) == 2) || pressed)
				{
					// A press with a selected enemy shoots; a swipe with no selection moves, but
					// only after the shoot tutorial.
					if (selectedEnemy != null && pressed)
					{
						OutCover();
					}
					else if (shootTutorial && selectedEnemy == null)
					{
						ShootTutor();
					}
				}
				else
				{
					outOfCover = false;
					playerControl.StopShooting();
					if (!outOfCover)
					{
						lookTarget = currentCoverPoint.transform.position - currentCoverPoint.transform.forward;	
					}
					playerTransform.rotation = Quaternion.Lerp(playerTransform.rotation, Quaternion.LookRotation(lookTarget - playerTransform.position), Time.fixedDeltaTime * 2);
				}
			}
			else
			{
				outOfCover = false;
				playerControl.StopShooting();
				if (!outOfCover)
				{
					lookTarget = currentCoverPoint.transform.position - currentCoverPoint.transform.forward;	
				}
				playerTransform.rotation = Quaternion.Lerp(playerTransform.rotation, Quaternion.LookRotation(lookTarget - playerTransform.position), Time.fixedDeltaTime * 2);
			}
		}	
		else if (!playerControl.IsReloading())
		{
			playerControl.StartReload();
		}	
	}
}

	/// <summary>
	/// Moving past the last line ends the encounter; otherwise the player is sent to the new line's
	/// first point and its enemies are subscribed.
	/// </summary>
	private void OnLineComplete()
	{
		currentLineIndex++;
		if (currentLineIndex > combatLines.Length - 1)
		{
			playerControl.SetNormalState();
			StartCoroutine("EncounterEnd");
		}
		else
		{
			currentCoverIndex = 0;
			currentCoverPoint = combatLines[currentLineIndex].linePoints[0];
			running = true;
			foreach (var enemy in combatLines[currentLineIndex].lineEnemies)
				enemy.OnDeath += CheckLineCompletion;
			playerControl.SetNormalState();
			playerCharacterControl.SetTarget(combatLines[currentLineIndex].linePoints[currentCoverIndex].gameObject.transform);
			lookTarget = currentCoverPoint.transform.position;
		}

	}

	/// <summary>
	/// Runs on each enemy death in the current line; the first death completes the shoot tutorial
	/// and every death clears the current target.
	/// </summary>
	private void CheckLineCompletion()
	{
		bool allDead = true;
		selectedEnemy = null;
		if (!shootTutorial)
		{
			shootTutorial = true;
			handler.ShootTutComplete();
		}

		targeter.target = selectedEnemy = null;
		tpad.SetDefault();
		// An empty enemy array leaves allDead true, so the line counts as complete.
		foreach (var enemy in combatLines[currentLineIndex].lineEnemies)
		{
			allDead = allDead && enemy.IsDead();
		}
		if (allDead)
		{
			MoveToLeftShelvingTutor.SetActive(false);
			ImageViewer.I.DestroyImage();
			OnLineComplete();
			TutorialMissionController.Instance.ActiveArrow(true);
			if (KillTwoCop != null)
			{
				KillTwoCop();
			}
		}
		else
		{
			// Survivors remain, so the move hint is shown and the fire text and button animation
			// are switched off.
			MoveToLeftShelvingTutor.SetActive(true);
			isLeftMove = true;
			ShootButton.GetComponent<AnimationsInCanvas>().enabled = false;
			ButtonFireText.enabled = false;
			if (KillOneCop != null)
			{
				KillOneCop();
			}
		}
	}

	/// <summary>
	/// Combat starts on the next FixedUpdate; disabling the collider makes this fire only once.
	/// </summary>
	void OnTriggerEnter(Collider other)
	{
		if(other.gameObject.CompareTag("Player"))
		{
			currentCoverPoint = combatLines[currentLineIndex].linePoints[currentCoverIndex];
			combatStarted = true;
			PlayerController.I.SetAIControl();
			playerCharacterControl.SetTarget(combatLines[currentLineIndex].linePoints[currentCoverIndex].gameObject.transform);
			currentCoverIndex = 0;
			GetComponent<BoxCollider>().enabled = false;
		}
	}

	public bool IsInCombat()
	{
		return inCombat;
	}

	/// <summary>
	/// Selection works before the target tutorial, or after all three steps, but not in between.
	/// The ray picks the nearest live enemy whose hit collider is tagged Team1, finding the enemy
	/// component on a parent; a miss clears the selection.
	/// </summary>
	private void GetEnemyByRaycast(Vector2 pointerPos)
	{
		if (inCombat && ((targetTutorial && shootTutorial && moveTutorial) || !targetTutorial))
		{
			RaycastHit[] hits = Physics.RaycastAll(TPCam.ScreenPointToRay(pointerPos), 1000f); 

			float nearest = float.MaxValue;
			TutorialEnemyDude nearHit = null;
			foreach (var hit in hits)
			{
				TutorialEnemyDude enemy = hit.collider.gameObject.GetComponentInParent<TutorialEnemyDude>();
				GameObject go = hit.collider.gameObject;
				if (nearest > hit.distance && enemy != null  && go.CompareTag("Team1") && !enemy.IsDead()) 
				{
					nearest = hit.distance;
					nearHit = enemy;
				}
			}

			if (hits.Length == 0 || nearHit == null)
			{
				Debug.Log("NULL=");
				targeter.target = selectedEnemy = null;
				return;
			}

			if (!targetTutorial )
			{
				// The target tutorial accepts only the line's second enemy, so the first line
				// needs at least two enemies.
				if (nearHit.gameObject == combatLines[currentLineIndex].lineEnemies[1].gameObject)
				{
					ShootButton.GetComponent<AnimationsInCanvas>().enabled = true;
					targetTutorial = true;
					handler.TargetTutComplete();
					Debug.Log("selectedEnemy=" + selectedEnemy);
					selectedEnemy = nearHit.gameObject;
					targeter.target = nearHit.targetPos.gameObject;
					nearHit.StopHighLight();
				}
			}
			else
			{
				selectedEnemy = nearHit.gameObject;
				targeter.target = nearHit.targetPos.gameObject;
				nearHit.StopHighLight();
			}
		}	
	}

	public bool IsInCover()
	{
		return !outOfCover;
	}

	/// <summary>
	/// Ignored outside combat; clearing running lets PlayerPosition read input again, and tall side
	/// cover sets the matching lean.
	/// </summary>
	private void ReachedPoint()
	{
		if (inCombat)
		{
			running = false;
			switch(currentCoverPoint.type)
			{
			case CoverType.TALL_R:
				handler.shooting = false;
				playerControl.SetCoverRight();
				break;
			case CoverType.TALL_L:
				playerControl.SetCoverLeft();
				break;
			case CoverType.TALL_B:
				break;
			case CoverType.LOW:
				break;
			}
		}
	}

	/// <summary>
	/// Clears pressed so an old press can't trigger shooting when the button reappears.
	/// </summary>
	private void EnableButton()
	{
		if (ShootButton)
		{
			ShootButton.SetActive(true);
		}
		pressed = false;
	}

	private void DisableButton()
	{
		if (ShootButton)
		{
			ShootButton.SetActive(false);
		}
	}

	/// <summary>
	/// PlayerPosition reads pressed each physics step; events fire only when TrackShootEvents is
	/// on.
	/// </summary>
	private void SetPressed(bool isPressed)
	{
		pressed = isPressed;
		if (TrackShootEvents)
		{
			if (ClickButtonFire != null)
			{
				ClickButtonFire(isPressed, selectedEnemy != null);
			}
			if (isPressed)
			{
				TimeToPress = Time.time + 1.5f;
			}
		}
	}

	#region functions for shootButton's trigger-events
	/// <summary>
	/// New entries are added on each OnEnable; DisableButtonTrigger clears every entry on the
	/// trigger, not only these two, which stops them piling up.
	/// </summary>
	private void EnableButtonTrigger()
	{
		EventTrigger.Entry pointerDownEntry = new EventTrigger.Entry {
			eventID = EventTriggerType.PointerDown
		};
		pointerDownEntry.callback.RemoveAllListeners();
		pointerDownEntry.callback.AddListener((eventData) => FireButtonDown(eventData));
		
		EventTrigger.Entry pointerUpEntry = new EventTrigger.Entry {
			eventID = EventTriggerType.PointerUp
		};
		pointerUpEntry.callback.RemoveAllListeners();
		pointerUpEntry.callback.AddListener((eventData) => FireButtonUp(eventData));
		
		ShootButtonEventTrigger.triggers.Add (pointerDownEntry);
		ShootButtonEventTrigger.triggers.Add (pointerUpEntry);
	}
	
	private void DisableButtonTrigger()
	{
		ShootButtonEventTrigger.triggers.Clear ();
	}
	
	private void FireButtonDown(BaseEventData eventData)
	{
		SetPressed(true);
	}
	
	private void FireButtonUp(BaseEventData eventData)
	{
		SetPressed(false);
	}
	#endregion functions for shootButton's trigger-events
}
