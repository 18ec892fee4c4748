/*
 * Runs one cover-shooting encounter. A trigger hands the player to AI movement. The player then
 * moves between the current line's cover points by swiping, and shoots the tapped enemy while the
 * shoot button is held. Lines are fought in order: when every enemy on the current line is dead,
 * the player is sent to the matching point on the next line. After the last line, control, camera
 * and UI return to normal and the component disables itself. The Set...Mode methods can limit
 * which gestures count.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class CoverSystem : MonoBehaviour
{
    public int defaultStartingPointIndex;
    public GameObject joystick;
    public GameObject lookTpad;
    public GameObject player;
    public Camera TPCam;
    public TargeterController targeter;
    public CoverLine[] combatLines;
    public CoverControlTouchPad tpad;

    bool inCombat = false;
    bool combatStarted = false;
    bool outOfCover = false;

    bool blockSwipeRight = false;
    bool blockSwipeLeft = false;
    bool blockSwipeUp = false;
    bool blockTap = false;
    bool selectHighlighted = false;

    int currentCoverIndex = 0;
    int currentLineIndex = 0;
    float gunTimer = 0;

    Vector2 currentPointerPos;
    Vector3 combatCamInitialPos;
    Vector3 lookTarget;
    Quaternion combatCamInitialRot;
    GameObject selectedEnemy;
    CoverPoint currentCoverPoint;
    FreeLookCam cameraRig;
    CoverCombatMainCharController playerControl;

    public event UnityAction OnCombatStart;
    public event UnityAction OnCombatEnd;
    public event UnityAction OnCoverLeft;
    public event UnityAction OnCoverRight;
    public event UnityAction OnCoverLow;
    public event UnityAction ReachTargetCover;
    public event UnityAction OnLeaveCover;
    public event UnityAction OnEnemyDeath;

    /// <summary>
    /// running is true while the player walks to a cover point. PlayerPosition ignores all input
    /// until ReachedPoint clears it.
    /// </summary>
    bool running = true;

    public GameObject ShootButton;
    private EventTrigger ShootButtonEventTrigger;

    private ImprovedAICharacterControl playerCharacterControl;
    Transform playerTransform;
    bool pressed;
    /// <summary>
    /// Awake caches the EventTrigger here because OnEnable needs it, and Unity runs Awake before
    /// OnEnable on the same object.
    /// </summary>
    private void Awake()
    {
        if (ShootButton)
        {
            ShootButtonEventTrigger = ShootButton.GetComponent<EventTrigger>();
        }
        playerCharacterControl = player.GetComponent<ImprovedAICharacterControl>();
        playerTransform = player.transform;
    }
    // Start is called before the first frame update
    void Start()
    {
        cameraRig = TPCam.GetComponentInParent<FreeLookCam>();
        tpad.gameObject.SetActive(false);
        playerControl = player.GetComponent<CoverCombatMainCharController>();
        currentCoverIndex = defaultStartingPointIndex;
        // ReachedPoint fires when AI movement arrives at its target. It clears running and sets
        // the cover pose.
        playerCharacterControl.WasReachedTarget += ReachedPoint;
        for (int i = 0; i < combatLines.Length; i++)
        {
            // Each enemy is told its line index. The enemy uses it to know when to act, and the
            // tap raycast uses it to reject enemies on other lines.
            foreach (CoverEnemy enemy in combatLines[i].lineEnemies)
            {
                enemy.OnDeath += EnemyDeath;
                enemy.SetLine(i);
            }
        }
    }

    private void FixedUpdate()
    {
        // The trigger sets combatStarted, and the next fixed step runs the one-time setup, which
        // sets inCombat.
        if (combatStarted && !inCombat)
            EncounterSetup();
        else if (inCombat)
        {
            if (gunTimer > 0)
                gunTimer -= Time.fixedDeltaTime;
            PlayerPosition();
        }
    }

    private void OnEnable()
    {
        tpad.EndTouch += OnEndTouch;
        OnCombatStart += EnableButton;
        OnCombatEnd += DisableButton;
        if (ShootButtonEventTrigger)
            EnableButtonTrigger();
        // The shoot button stays hidden until OnCombatStart shows it.
        DisableButton();
    }
    private void OnDisable()
    {
        tpad.EndTouch -= OnEndTouch;
        OnCombatStart -= EnableButton;
        OnCombatEnd -= DisableButton;
        if (ShootButtonEventTrigger)
            DisableButtonTrigger();
    }

    void OnEndTouch()
    {
        // A release shorter than a tenth of the screen height counts as a tap, for example under
        // 108 px on a 1080 px tall screen. A tap selects the enemy under the finger unless taps
        // are blocked.
        if (tpad.CheckRelativeSwipeLength(1) == 0)
        {
            if (!blockTap)
            {
                GetEnemyByRaycast(tpad.GetPrevPoint());
            }
        }
    }
    private void EncounterSetup()
    {
        if (inCombat == false)
        {
            tpad.gameObject.SetActive(true);
            targeter.combatCam = TPCam;
            inCombat = true;
            // lookTarget starts at the first cover point, which OnTriggerEnter has already set.
            lookTarget = currentCoverPoint.transform.position;
            joystick.SetActive(false);
            lookTpad.SetActive(false);
            TutorialMissionController.Instance.ActiveArrow (false);
            OnCombatStart?.Invoke();
        }
    }

    private void EncounterEnd()
    {
        if (inCombat)
        {
            playerControl.SetNormalState();
            tpad.gameObject.SetActive(false);
            TPCam.enabled = true;
            TPCam.tag = "MainCamera";
            inCombat = false;
            combatStarted = false;
            joystick.SetActive(true);
            lookTpad.SetActive(true);
            // ReachedPoint is unsubscribed and the component is disabled, which stops FixedUpdate,
            // so this encounter cannot start again.
            playerCharacterControl.WasReachedTarget -= ReachedPoint;
            PlayerController.I.SetUserControl();
            FreeLookCam.I.SetMode(CameraState.HANDLE);
            
            TutorialMissionController.Instance.ActiveArrow (true);
            OnCombatEnd?.Invoke();
            enabled = false;
        }

    }
    private void PlayerPosition()
    {
        if (!running)
        {
            if (playerControl.gun.currentAmmo > 0)
            {
                // A swipe here needs half a tenth of the screen height, for example 54 px on a
                // 1080 px tall screen. Either such a swipe or a held shoot button is needed for
                // anything to happen.
                if (tpad.CheckRelativeSwipeLength(0.5f) > 0 || pressed)
                {
                    if (selectedEnemy != null)
                    {
                        // Firing needs the held button and a cover type with an open side whose
                        // gesture is not blocked. TALL_B and NONE never pass this test. While an
                        // enemy is selected, a swipe alone does nothing.
                        if (
                                ((currentCoverPoint.type == CoverType.TALL_L) && pressed && !blockSwipeLeft) 
                            || ((currentCoverPoint.type == CoverType.TALL_R) && pressed && !blockSwipeRight) 
                            || ((currentCoverPoint.type == CoverType.LOW) && pressed && !blockSwipeUp) 
                        )
                        {

                            // lookTarget moves to the enemy only while already out of cover. On
                            // the first step of a burst, the turn still aims at the previous look
                            // target.
                            if (outOfCover)
                            {
                                Vector3 targetPosition = selectedEnemy.GetComponent<CoverEnemy>().targetPos.position;
                                switch (currentCoverPoint.type)
                                {
                                    case CoverType.TALL_R:
                                        // The aim point is shifted 0.4 units along the player's
                                        // right axis: a right cover aims left of the target, a
                                        // left cover aims right of it.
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
                            // The Slerp factor is fixedDeltaTime*8. With a 0.02 s step, the player
                            // covers 16% of the remaining angle each step.
                            playerTransform.rotation = Quaternion.Slerp(playerTransform.rotation, Quaternion.LookRotation(lookTarget - playerTransform.position), Time.fixedDeltaTime * 8);
                            outOfCover = true;
                            playerControl.StartShooting();
                        }
                    }
                    else
                    {
                        playerControl.StopShooting();
                        // A left swipe (2) moves to the next higher index and a right swipe (1) to
                        // the next lower one, within the line's bounds. Setting running blocks
                        // input until ReachedPoint.
                        if ((tpad.CheckRelativeSwipeLength(0.5f) == 2) && (currentCoverIndex < combatLines[currentLineIndex].linePoints.Length - 1) && !blockSwipeLeft)
                        {
                            currentCoverIndex++;
                            running = true;
                            playerControl.NoCover();
                            OnLeaveCover?.Invoke();
                            playerCharacterControl.SetTarget(combatLines[currentLineIndex].linePoints[currentCoverIndex].gameObject.transform);
                            currentCoverPoint = combatLines[currentLineIndex].linePoints[currentCoverIndex];
                            lookTarget = currentCoverPoint.transform.position;
                        }
                        else if ((tpad.CheckRelativeSwipeLength(0.5f) == 1) && currentCoverIndex > 0 && !blockSwipeRight)
                        {
                            currentCoverIndex--;
                            running = true;
                            playerControl.NoCover();
                            OnLeaveCover?.Invoke();
                            playerCharacterControl.SetTarget(combatLines[currentLineIndex].linePoints[currentCoverIndex].gameObject.transform);
                            currentCoverPoint = combatLines[currentLineIndex].linePoints[currentCoverIndex];
                            lookTarget = currentCoverPoint.transform.position;
                        }

                    }
                }
                else
                {
                    // With no swipe and no button, the player hides and turns toward a point one
                    // unit behind the cover point along its forward axis.
                    outOfCover = false;
                    playerControl.StopShooting();
                    if (outOfCover == false)
                    {
                        lookTarget = currentCoverPoint.transform.position - currentCoverPoint.transform.forward;
                    }

                    playerTransform.rotation = Quaternion.Slerp(playerTransform.rotation, Quaternion.LookRotation(lookTarget - playerTransform.position), Time.fixedDeltaTime * 8);
                }
            }
            else
            {
                // An empty clip starts a reload only once, because IsReloading stops it from
                // restarting on every step.
                if (!playerControl.IsReloading())
                    playerControl.StartReload();
            }

        }
    }

    void OnLineComplete()
    {
        currentLineIndex++;
        // Past the last line, the encounter ends. Otherwise the player moves to the same cover
        // index on the next line.
        if (currentLineIndex > combatLines.Length - 1)
        {
            EncounterEnd();
        }
        else
        {
            // The index is clamped to the new line's last point. For example, index 3 on a line
            // with two points becomes 1.
            if (combatLines[currentLineIndex].linePoints.Length - 1 < currentCoverIndex)
            {
                currentCoverIndex = combatLines[currentLineIndex].linePoints.Length - 1;
            }
            currentCoverPoint = combatLines[currentLineIndex].linePoints[currentCoverIndex];
            running = true;
            playerControl.SetNormalState();
            playerCharacterControl.SetTarget(combatLines[currentLineIndex].linePoints[currentCoverIndex].gameObject.transform);
            lookTarget = currentCoverPoint.transform.position;
            // Checking again lets a line whose enemies are already all dead, or that has none, be
            // skipped at once.
            CheckLineCompletion();
        }
    }

    void EnemyDeath()
    {
        OnEnemyDeath?.Invoke();
        CheckLineCompletion();
    }

    void CheckLineCompletion()
    {
        bool lineComplete = true;
        // Every death clears the selection and resets the touch pad's swipe origin, so the player
        // must tap again to pick a new target.
        selectedEnemy = null;
        targeter.target = selectedEnemy = null;
        tpad.SetDefault();
        foreach (CoverEnemy enemy in combatLines[currentLineIndex].lineEnemies)
        {
            // An empty enemy list leaves lineComplete true, so that line counts as complete.
            lineComplete = lineComplete && enemy.IsDead();
        }
        if (lineComplete == true)
        {
            OnLineComplete();
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.CompareTag("Player"))
        {
            // Start already set currentCoverIndex to the default, so this point matches the walk
            // target set below.
            currentCoverPoint = combatLines[currentLineIndex].linePoints[currentCoverIndex];
            combatStarted = true;
            PlayerController.I.SetAIControl();
            playerCharacterControl.SetTarget(combatLines[currentLineIndex].linePoints[defaultStartingPointIndex].gameObject.transform);
            currentCoverIndex = defaultStartingPointIndex;
            // Disabling the collider makes the trigger fire only once.
            this.GetComponent<BoxCollider>().enabled = false;
        }
    }

    public bool IsInCombat()
    {
        return inCombat;
    }

    void GetEnemyByRaycast(Vector2 pointerPos)
    {
        if (combatStarted)
        {
            Ray ray = TPCam.ScreenPointToRay(pointerPos);
            RaycastHit closestHit = new RaycastHit();
            // RaycastAll returns hits in no set order, so the loop keeps the nearest hit within
            // 1000 units. That hit must be tagged Team1 and belong to a CoverEnemy that is not
            // dead.
            RaycastHit[] allHits = Physics.RaycastAll(ray, 1000);
            for (int i = 0; i < allHits.Length; i++)
            {
                if ((allHits[i].collider.gameObject.GetComponentInParent<CoverEnemy>() != null) && allHits[i].collider.CompareTag("Team1") && !allHits[i].collider.gameObject.GetComponentInParent<CoverEnemy>().IsDead())
                {
                    if (closestHit.collider != null)
                    {
                        if (closestHit.distance > allHits[i].distance)
                        {
                            closestHit = allHits[i];
                        }
                    }
                    else
                    {
                        closestHit = allHits[i];
                    }
                }
            }
            if (closestHit.collider != null)
            {
                // If the nearest enemy is on another line, the selection is left unchanged. In
                // highlighted-only mode the enemy must also be highlighted. Selecting an enemy
                // clears its highlight.
                if (selectHighlighted == false)
                {
                    if (closestHit.collider.gameObject.GetComponentInParent<CoverEnemy>().GetLine() == currentLineIndex)
                    {
                        selectedEnemy = closestHit.collider.gameObject.GetComponentInParent<CoverEnemy>().gameObject;
                        targeter.target = selectedEnemy.GetComponentInParent<CoverEnemy>().targetPos.gameObject;
                        selectedEnemy.GetComponentInParent<CoverEnemy>().StopHighLight();
                    }
                }
                else
                {
                    if ((closestHit.collider.gameObject.GetComponentInParent<CoverEnemy>().GetLine() == currentLineIndex) && closestHit.collider.gameObject.GetComponentInParent<CoverEnemy>().highlighted)
                    {
                        selectedEnemy = closestHit.collider.gameObject.GetComponentInParent<CoverEnemy>().gameObject;
                        targeter.target = selectedEnemy.GetComponentInParent<CoverEnemy>().targetPos.gameObject;
                        selectedEnemy.GetComponentInParent<CoverEnemy>().StopHighLight();
                    }
                }
            }
            else
            {
                // Tapping where no live enemy is hit clears the selection.
                targeter.target = selectedEnemy = null;
            }
        }
    }

    public bool IsInCover()
    {
        return !outOfCover;
    }

    public CoverType GetCoverType()
    {
        if (currentCoverPoint != null)
        {
            return currentCoverPoint.GetCoverType();
        }
        else return CoverType.NONE;
    }

    public bool IsEnemySelected()
    {
        if (selectedEnemy != null)
            return true;
        return false;
    }

    public int GetCoverLineLength()
    {
        return combatLines[currentLineIndex].linePoints.Length;
    }

    public int GetCoverIndex()
    {
        return currentCoverIndex;
    }

    void ReachedPoint()
    {
        if (combatStarted)
        {
            ReachTargetCover?.Invoke();
            // Clearing running lets PlayerPosition accept input again. For TALL_B, no cover pose
            // or event is set.
            running = false;
            switch (currentCoverPoint.type)
            {
                case CoverType.TALL_R:
                    playerControl.SetCoverRight();
                    OnCoverRight?.Invoke();
                    break;
                case CoverType.TALL_L:
                    OnCoverLeft?.Invoke();
                    playerControl.SetCoverLeft();
                    break;
                case CoverType.TALL_B:
                    break;
                case CoverType.LOW:
                    OnCoverLow?.Invoke();
                    playerControl.StartCrouching();
                    break;
            }
        }
    }

    public int GetCurrentLine()
    {
        return currentLineIndex;
    }

    //CombatMode region
    public void SetNormalMode()
    {
        // Each block flag disables one gesture. blockTap gates tap selection. blockSwipeLeft and
        // blockSwipeRight gate both moving and firing from TALL_L and TALL_R covers. blockSwipeUp
        // gates firing from LOW cover.
        blockSwipeLeft = blockSwipeRight = blockSwipeUp = blockTap = false;
    }
    public void SetOnlyTapMode()
    {
        blockSwipeLeft = blockSwipeRight = blockSwipeUp = true;
        blockTap = false;
    }
    public void SetOnlySwipeRightMode()
    {
        blockSwipeLeft = true;
        blockSwipeRight = false;
        blockSwipeUp = true;
        blockTap = true;
    }
    public void SetOnlySwipeHorizontalMode()
    {
        blockSwipeLeft = blockSwipeRight = false;
        blockSwipeUp = true;
        blockTap = true;
    }
    public void SetOnlySwipeLeftMode()
    {
        blockSwipeRight = true;
        blockSwipeLeft = false;
        blockSwipeUp = true;
        blockTap = true;
    }
    public void SetOnlySwipeUpMode()
    {
        blockSwipeLeft = blockSwipeRight = true;
        blockSwipeUp = false;
        blockTap = true;
    }
    public void SetSelectOnlyHighlightedMode()
    {
        selectHighlighted = true;
    }
    public void SetSelectAnyoneMode()
    {
        selectHighlighted = false;
    }
    /// <summary>
    /// enemyIndex indexes the current line's enemy array. The enemy copies the flag to its marker
    /// during its own update.
    /// </summary>
    public void HighLightLineEnemy(int enemyIndex)
    {
        combatLines[currentLineIndex].lineEnemies[enemyIndex].highlighted = true;
    }

    /// <summary>
    /// One line of the encounter: cover points ordered by index for swiping, and enemies that must
    /// all die before the player moves on.
    /// </summary>
    [System.Serializable]
    public struct CoverLine
    {
        public CoverPoint[] linePoints;
        public CoverEnemy[] lineEnemies;
        public float cameraPos;
        bool isComplete;
    }

    private void EnableButton()
    {
        if (ShootButton)
        {
            ShootButton.SetActive(true);
        }
        // pressed is reset so that a button still held when the last fight ended does not fire at
        // the start of the next one.
        pressed = false;
    }

    private void DisableButton()
    {
        if (ShootButton)
        {
            ShootButton.SetActive(false);
        }
    }

    private void SetPressed(bool isPressed)
    {
        pressed = isPressed;
    }

    private void EnableButtonTrigger()
    {
        // Clearing first stops repeated OnEnable calls from stacking duplicate entries. Clearing
        // removes every entry on this EventTrigger, not only the two added here.
        DisableButtonTrigger();
        EventTrigger.Entry PointerDown = new EventTrigger.Entry();
        PointerDown.eventID = EventTriggerType.PointerDown;
        PointerDown.callback.RemoveAllListeners();
        PointerDown.callback.AddListener(SetShootButtonPressed);

        EventTrigger.Entry PointerUp = new EventTrigger.Entry();
        PointerUp.eventID = EventTriggerType.PointerUp;
        PointerUp.callback.RemoveAllListeners();
        PointerUp.callback.AddListener(ShootButtonPointerUp);

        ShootButtonEventTrigger.triggers.Add(PointerDown);
        ShootButtonEventTrigger.triggers.Add(PointerUp);

    }

    private void DisableButtonTrigger()
    {
        ShootButtonEventTrigger.triggers.Clear();
    }

    private void SetShootButtonPressed(BaseEventData eventData)
    {
        SetPressed(true);
    }

    private void ShootButtonPointerUp(BaseEventData eventData)
    {
        SetPressed(false);
    }
}
