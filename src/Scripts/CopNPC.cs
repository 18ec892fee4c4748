/*
 * Drives a police officer NPC as a state machine over behaviorType. A one-second DetectEnemy tick,
 * started in OnEnable, first looks for the player and then calls MobState, which moves the cop
 * between patrol, running to a target or point, melee, pistol fire, searching and fall-back.
 * Distances are compared as squared lengths against multiples of sqrVisibilityRadius and
 * sqrDistance, which SetParametersForCop computes, so no detection can happen before that call.
 * Shooting and searching run as coroutines whose handles are kept so they can be stopped. On
 * death, ViewBlood runs StopChecking, which deactivates the object four seconds later.
 */
using UnityEngine;

public class CopNPC : WalkerController 
{
    HealthController hpControl;
    /// <summary>
    /// Melee reach. SetParametersForCop squares it into sqrDistance (0.95 × 0.95 = 0.9025),
    /// replacing the starting value of 0.9.
    /// </summary>
    float distance = 0.95f;
    float sqrDistance = 0.9f;
    /// <summary>
    /// Pistol hit damage. Players take it in full and traffic cars take half of it, so 10 gives 5
    /// through integer division.
    /// </summary>
    int distanceGunAttackDamage = 10;
    [HideInInspector] public bool HaveGun;
    Animator m_Animator;
    public PropertiesWeapon Gun;
    /// <summary>
    /// MobState switches on this value. FallBack blocks DetectEnemy and RunningAfterShooting until
    /// SetStateToIdle resets it.
    /// </summary>
    public PolicemanState behaviorType;
    CharAbout character;
    bool fightMode;
    Damager damager;
    Transform targetPos;
    /// <summary>
    /// Last known point of the target. Vector3.zero here together with a null targetPos is the
    /// no-target state that DetectEnemy and RunToTarget check.
    /// </summary>
    Vector3 targetCoordinates;
    [HideInInspector] public Transform selfTrans;
    [HideInInspector] public GameObject selfGO;
    HealthController targetHealther;
    [HideInInspector] public HealthController myHealther;
    /// <summary>
    /// Both speeds are applied through MoveSpeed, which ignores values outside 0 to 1, so a larger
    /// speed leaves the agent at its previous speed.
    /// </summary>
    [HideInInspector] public float runSpeed = 0.6f;
    [HideInInspector] public float walkSpeed = 0.4f;
    [HideInInspector] public float visibilityRadius = 100f;
    Vector3 temp;
    Collider mainCollider;
    Rigidbody body;
    /// <summary>
    /// 0 means no attack, 1 means melee through the Damager and 2 means the pistol is shown, as set
    /// by SetAttackType.
    /// </summary>
    int attackType;
    RaycastHit hit;
    Transform playerTransform;
    /// <summary>
    /// True while ShootingFromPistol runs, so the Attack state does not start a second shooting
    /// coroutine.
    /// </summary>
    bool gunAttack;
    /// <summary>
    /// Stays 0 until SetParametersForCop runs, so every range check against it fails before that
    /// call.
    /// </summary>
    float sqrVisibilityRadius;
    /// <summary>
    /// Set inside SearchTarget. StartSearching reads it to avoid running two searches at once.
    /// </summary>
    bool searching;
    /// <summary>
    /// Pursuit cops chase the player instead of giving up for patrol, and are passed to
    /// DeletePolice when the target gets too far away. PatrolFurther clears this flag.
    /// </summary>
    public bool createForPursuit;
    public GameObject PoliceIcon;
    [HideInInspector] public PoliceController controller;
    /// <summary>
    /// Cooldown counted in DetectEnemy ticks, about one per second. While it is positive,
    /// SearchingTarget will not lock onto the player, and RunToTarget re-evaluates only when close
    /// to its goal.
    /// </summary>
    float actionTimer = 0;
    MovementType moveType;
    /// <summary>
    /// True only during the last second of DisableCop, before the object is deactivated.
    /// </summary>
    bool isDisabled;
    Coroutine shootingRoutine;
    Coroutine searchRoutine;

    /// <summary>
    /// Setting this to true also forces the Attack state. Setting it to false leaves the current
    /// state unchanged.
    /// </summary>
    public bool FightMode
    {
        get
        {
            return fightMode;
        }
        set
        {
            fightMode = value;
            if (value)
                behaviorType = PolicemanState.Attack;
        }
    }

    /// <summary>
    /// The setter ignores values outside 0 to 1; for example, 1.5 leaves the agent speed as it was.
    /// </summary>
    public float MoveSpeed 
    {
        get 
        { 
            return AI.Agent.speed; 
        }
        set 
        {
            if (value >= 0 && value <= 1)
                AI.Agent.speed = value;
        }
    }
    protected override void Awake()
    {
        hpControl = GetComponent<HealthController>();
        IgnoreWalking = true;
        base.Awake();
        moveType = MovementType.Idle;
        mainCollider = GetComponent<CapsuleCollider>();
        m_Animator = GetComponent<Animator>();
        character = GetComponent<CharAbout>();
        body = GetComponent<Rigidbody>();
        damager = GetComponent<Damager>();
        selfTrans = transform;
        selfGO = gameObject;
        myHealther = GetComponent<HealthController>();
        // Awake runs once per object, so these death handlers are attached once and stay attached
        // across later disable and enable cycles.
        myHealther.OnDeath += new System.Action<GameObject>(ViewBlood);
        myHealther.OnDeath += new System.Action<GameObject>(ShootingNotifier.Instance.CheckPedestriansAfterDeath);
        // Attack type 0 clears any melee or gun mode, and a forward speed of zero starts the
        // animator standing.
        SetAnimatorState(true, 0, 0);
        
        ClearTarget();
        if (PlayerCrosshair.Instance != null)
            PlayerCrosshair.Instance.AddMeshToList(GetComponentInChildren<SkinnedMeshRenderer>());
    }

    protected void Start()
    {
        // DetectEnemy, SearchingTarget and pursuit setup all measure against this cached player
        // transform.
        playerTransform = CurrentPlayer.Info.TF;
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        body.isKinematic = false;
        // Starts the one-second decision tick with no delay; OnDisable cancels it.
        InvokeRepeating("DetectEnemy", 0, 1.0f);
        
        if (PoliceIcon != null)
            PoliceIcon.SetActive(true);

        // These subscriptions are paired with removals in OnDisable. Removing a newly built
        // delegate works because delegates for the same target and method compare equal.
        ShootingNotifier.Instance.Shoots += new System.Action<GameObject>(RunningAfterShooting);
        ShootingNotifier.Instance.Death += new System.Action<GameObject>(RunningAfterShooting);
        character.MoveControl.WasFallBack += new System.Action(CopFallBack);
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        StopShooting();
        CancelInvoke("DetectEnemy");
        // This also ends SetStateToIdle, a running search and DisableCop, not only the tracked
        // shooting routine.
        StopAllCoroutines();
        ShootingNotifier.Instance.Shoots -= new System.Action<GameObject>(RunningAfterShooting);
        ShootingNotifier.Instance.Death -= new System.Action<GameObject>(RunningAfterShooting);
        character.MoveControl.WasFallBack -= new System.Action(CopFallBack);
    }

    /// <summary>
    /// Death handler. It hides the icon, drops the target, enters FallBack and then shuts the cop
    /// down through StopChecking.
    /// </summary>
    void ViewBlood(GameObject sender)
    {
        if (PoliceIcon != null)
            PoliceIcon.SetActive(false);

        ClearTarget();
        CopFallBack();
        StopChecking();
    }

    /// <summary>
    /// Passing false sends the cop walking to patrol points at walkSpeed. Passing true makes it
    /// stand idle at zero speed.
    /// </summary>
    public void SetIgnoreWalking(bool ignore)
    {
        IgnoreWalking = ignore;
        if (!IgnoreWalking)
        {
            behaviorType = PolicemanState.Patrol;
            moveType = MovementType.Walk;
            MoveSpeed = walkSpeed;
            GoNext();
        }
        else
        {
            behaviorType = PolicemanState.Idle;
            moveType = MovementType.Idle;
            MoveSpeed = 0;
        }
    }

    /// <summary>
    /// Shutdown path. It removes the cop from the controller, stops movement, collider, shooting,
    /// searching, the tick and all coroutines, then starts the four-second deactivation.
    /// </summary>
    public void StopChecking()
    {
        controller.DeletePolice(this);
        MoveSpeed = 0;
        DisableComponents();
        StopShooting();
        StopSearching();
        searching = false;
        CancelInvoke("DetectEnemy");
        StopAllCoroutines();
        if (!isDisabled)
            StartCoroutine(DisableCop());
    }

    /// <summary>
    /// Waits 3 s, sets isDisabled for a further 1 s, then clears the flag before SetActive(false),
    /// so the flag is false when the object is enabled again.
    /// </summary>
    System.Collections.IEnumerator DisableCop()
    {
        yield return new WaitForSeconds(3.0f);
        isDisabled = true;
        yield return new WaitForSeconds(1.0f);
        isDisabled = false;
        gameObject.SetActive(false);
    }

    void DisableComponents()
    {
        mainCollider.enabled = false;
    }

    /// <summary>
    /// Locks onto a moving transform. It caches the transform's position and HealthController,
    /// points the AI at it as a dynamic target and turns the cop toward it.
    /// </summary>
    public void SetTarget(Transform t)
    {
        IgnoreWalking = true;
        targetPos = t;
        targetCoordinates = targetPos.position;
        targetHealther = targetPos.GetComponent<HealthController>();
        AI.SetTarget(targetPos);
        AI.AITypeTarget = ImprovedAICharacterControl.TypeAITarget.Dynamic;
        AI.LookAtTarget();
    }

    /// <summary>
    /// Runs once per second. With no target it only checks proximity: the player within √2 × radius
    /// while stars &gt; 0 starts a run to the player. For radius 100 the squared threshold is
    /// 20000, about 141 units. With a target, the tick lowers the cooldown, and a living cop that
    /// is not falling back either locks on through SearchingTarget or advances MobState.
    /// </summary>
    void DetectEnemy()
    {
        if (behaviorType != PolicemanState.FallBack && targetPos == null && targetCoordinates == Vector3.zero)
        {
            if ((selfTrans.position - playerTransform.position).sqrMagnitude < 2 * sqrVisibilityRadius
                && controller.Stars > 0)
            {
                StopSearching();
                SetTarget(playerTransform);
                behaviorType = PolicemanState.RunToTarget;
            }
            return;
        }
        if(actionTimer > 0)
            actionTimer--;
        if (hpControl.HP > 0 && behaviorType != PolicemanState.FallBack && !SearchingTarget())
            MobState();
    }

    /// <summary>
    /// Locks onto the player when the cooldown is over, stars &gt; 0, and the player (or the
    /// player's car, when userInCar is set) is within √3 × radius. For radius 100 the squared
    /// threshold is 30000, about 173 units. &amp;&amp; binds tighter than ||, so the car distance
    /// is tested only while userInCar is true. On success it forces Attack and runs MobState at
    /// once.
    /// </summary>
    bool SearchingTarget()
    {
        if (actionTimer <= 0 && controller.Stars > 0)
        {
            var toPlayer = selfTrans.position - playerTransform.position;
            if (toPlayer.sqrMagnitude < 3 * sqrVisibilityRadius
                || controller.userInCar
                && (selfTrans.position - controller.UserCarTransform.position).sqrMagnitude < 3 * sqrVisibilityRadius)
            {
                StopSearching();
                fightMode = true;
                behaviorType = PolicemanState.Attack;
                SetTarget(playerTransform);
                MobState();
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Does nothing unless a search is running. Otherwise it clears the Find animation and stops
    /// the search coroutine.
    /// </summary>
    void StopSearching()
    {
        if (searching)
        {
            m_Animator.SetBool("Find", false);
            searching = false;
            if (searchRoutine != null)
                StopCoroutine(searchRoutine);
        }
    }

    void StartSearching(float min, float max)
    {
        if (!searching)
        {
            // StartCoroutine runs SearchTarget up to its first yield at once, so searching is
            // already true when this method returns.
            searchRoutine = StartCoroutine(SearchTarget(min, max));
        }
    }

    /// <summary>
    /// Plays Find for a random time between minTime and maxTime seconds, retrying SearchingTarget
    /// every 0.1 s. A successful lock calls StopSearching, so the loop exits after its next wait. A
    /// search that runs to the end sends non-pursuit cops back to patrol.
    /// </summary>
    System.Collections.IEnumerator SearchTarget(float minTime, float maxTime)
    {
        searching = true;
        var timeLeft = Random.Range(minTime, maxTime);
        m_Animator.SetBool("Find", true);
        while (timeLeft > 0)
        {
            SearchingTarget();
            timeLeft -= 0.1f;
            yield return new WaitForSeconds(0.1f);
            if (!searching)
                yield break;
        }
        yield return null;
        m_Animator.SetBool("Find", false);
        searching = false;
        if (!createForPursuit)
            PatrolFurther();
    }

    /// <summary>
    /// Takes one decision step per call. Many branches only change behaviorType, and the change
    /// takes effect on the next tick. sqrDistance is the melee reach, and multiples of
    /// sqrVisibilityRadius set the run, shoot and give-up limits.
    /// </summary>
    void MobState()
    {
        switch (behaviorType)
        {
            case PolicemanState.Search:
                SearchingTarget();
                break;
            case PolicemanState.Idle:
                if (targetPos != null)
                {
                    temp = targetPos.position - selfTrans.position;
                    float sqrMag = temp.sqrMagnitude;

                    // Beyond √3 × radius a patrol cop gives up and returns to patrol; pursuit cops
                    // never give up here.
                    if (sqrMag >= 3 * sqrVisibilityRadius && !createForPursuit)
                        behaviorType = PolicemanState.Patrol;
                    else
                        if (HaveGun)
                    {
                        // An armed cop runs closer when at least √0.8 × radius away (radius 100
                        // gives a squared threshold of 8000, about 89 units). Within melee reach
                        // it fights by hand if the player is on foot. Otherwise it shoots from
                        // where it stands.
                        if (sqrMag >= sqrVisibilityRadius * 0.8f)
                        {
                            StartRunToTarget();
                        }
                        else if (sqrMag <= sqrDistance && !controller.userInCar)
                        {
                            HaveGun = false;
                            behaviorType = PolicemanState.Attack;
                        }
                        else
                        {
                            // Pursuit cops keep the pistol for ranged attack.
                            if (createForPursuit)
                                HaveGun = true;
                            behaviorType = PolicemanState.Attack;
                        }
                        break;
                    }
                    else if (sqrMag < sqrDistance)
                        behaviorType = PolicemanState.Attack;
                    else if (sqrMag >= sqrDistance)
                        StartRunToTarget();
                }
                break;
            case PolicemanState.Moving:
                if (targetPos != null && behaviorType != PolicemanState.FallBack)
                { 
                    temp = targetPos.position - selfTrans.position;
                    // Uses the same give-up rule as Idle. Within range, an armed cop keeps
                    // re-targeting until it is inside √0.5 × radius (about 71 units for radius
                    // 100). It then stops and shows the pistol, unless the player is in a car.
                    if (temp.sqrMagnitude >= 3 * sqrVisibilityRadius && !createForPursuit)
                        PatrolFurther();
                    else
                    if (HaveGun)
                    {
                        if (temp.sqrMagnitude >= sqrVisibilityRadius * 0.5f)
                        {
                            SetTargetParams(targetPos, Vector3.zero, false);
                        }
                        else
                        {
                            StopMoving();
                            moveType = MovementType.Idle;
                            behaviorType = PolicemanState.Attack;
                            SetAnimatorState(true, 0, -1);
                            if (!controller.userInCar)
                            {
                                SetAttackType(2);
                                selfTrans.LookAt(targetPos);
                            }
                        }
                        break;
                    }
                    else if (temp.sqrMagnitude >= sqrDistance)
                    {
                        // An unarmed cop keeps chasing until it is within melee reach.
                        SetTargetParams(targetPos, Vector3.zero, false);
                    }
                    else
                    {
                        StopMoving();
                        SetAnimatorState(true, 0, -1);
                        behaviorType = PolicemanState.Attack;
                    }
                }
                break;
            case PolicemanState.Attack:
                // A known dead target sends the cop back to patrol.
                if (!CheckHealthForTarget())
                    break;
                // The pistol is used only while the controller has at least one star.
                HaveGun = controller.Stars > 0;
                if (targetPos == null)
                {
                    StopMoving();
                    // With the target lost, the cop searches for 10 to 20 s and then patrols.
                    StartSearching(10, 20);
                    behaviorType = PolicemanState.Search;
                }
                else
                {
                    if (moveType != MovementType.Idle)
                        moveType = MovementType.Idle;
                    temp = targetPos.position - selfTrans.position;
                    // Three bands: beyond the radius the cop runs after the target, within melee
                    // reach it fights by hand, and in between it shoots.
                    if (temp.sqrMagnitude >= sqrVisibilityRadius)
                    {
                        StopShooting();
                        StartRunToTarget();
                    }
                    else
                    if (temp.sqrMagnitude <= sqrDistance)
                    {
                        // Melee is set up only when coming from no attack or from the pistol. Both
                        // branches end with attack type 1, and the in-car branch also zeroes
                        // forward speed.
                        if (attackType == 0 || attackType == 2)
                        {
                            HaveGun = false;
                            StopShooting();
                            if (!controller.userInCar)
                            {
                                SetAttackType(1);
                            }
                            else
                                SetAnimatorState(true, 0, 1);
                            selfTrans.LookAt(targetPos);
                        }
                    }
                    else
                    {
                        // gunAttack stays true while a shooting loop runs, so the loop is started
                        // only once.
                        if (!gunAttack)
                        {
                            StopMoving();
                            SetAnimatorState(true, 0, -1);
                            shootingRoutine = StartCoroutine(ShootingFromPistol());
                            SetTarget(targetPos);
                        }
                        selfTrans.LookAt(targetPos);
                    }
                }
                break;
            case PolicemanState.RunToTarget:
                if (!CheckHealthForTarget())
                    break;
                if (targetPos == null && targetCoordinates == Vector3.zero)
                {
                    controller.DeletePolice(this);
                }
                else
                {
                    // A zero speed, as left by StopChecking or SetIgnoreWalking(true), restarts
                    // the run.
                    if (MoveSpeed == 0)
                        StartRunToTarget();
                    
                    // Measures to the transform when there is one, otherwise to the stored point.
                    float sqrMag = ((targetPos != null ? targetPos.position : targetCoordinates) - selfTrans.position).sqrMagnitude;
                    // Re-evaluates only when the cooldown is over or the cop is within √5 ≈ 2.24
                    // units of the goal, and only if SearchingTarget did not already lock onto the
                    // player.
                    if(actionTimer <= 0 || sqrMag < 5)
                    if (!SearchingTarget())
                    {
                        // Within √0.5 × radius the cop stops. With a transform it attacks if armed
                        // or keeps running if not. With only a point it searches there for 10 to
                        // 15 s.
                        if (sqrMag <= sqrVisibilityRadius * 0.5f)
                        {
                            StopSearching();
                            StopMoving();
                            SetAnimatorState(true, 0, -1);
                            if (targetPos != null)
                            {
                                if (HaveGun)
                                {
                                    behaviorType = PolicemanState.Attack;
                                    break;
                                }
                                else
                                    StartRunToTarget();
                            }
                            else
                            {
                                behaviorType = PolicemanState.Search;
                                StartSearching(10, 15);
                            }
                        }
                        else
                        if (sqrMag >= sqrVisibilityRadius * 4f)
                        {
                            // Reached at twice the radius or more (200 units for radius 100).
                            // Patrol cops return to patrol, and pursuit cops are passed to
                            // DeletePolice.
                            if (!createForPursuit)
                                behaviorType = PolicemanState.Patrol;
                            else
                                controller.DeletePolice(this);
                        }
                        else
                        if (sqrMag < 5)
                        {
                            // Very close to the goal, the cop attacks a transform or searches
                            // around a point for 10 to 15 s.
                            if (targetPos != null)
                                behaviorType = PolicemanState.Attack;
                            else
                            {
                                behaviorType = PolicemanState.Search;
                                StartSearching(10, 15);
                            }
                        }
                    }
                }
                break;
            case PolicemanState.Patrol:
                PatrolFurther();
                break;
        }
    }

    /// <summary>
    /// A target without a HealthController counts as alive here; only a known dead target is
    /// cleared.
    /// </summary>
    bool CheckHealthForTarget()
    {
        if (targetHealther != null && !targetHealther.isLived)
        {
            ClearTargetAndPatrol();
            return false;
        }
        return true;
    }

    /// <summary>
    /// Called when MoveControl reports a fall and on death. It stops shooting and blocks decisions
    /// for 7 s through SetStateToIdle.
    /// </summary>
    void CopFallBack()
    {
        behaviorType = PolicemanState.FallBack;
        StopShooting();
        StartCoroutine(SetStateToIdle());
    }

    System.Collections.IEnumerator SetStateToIdle()
    {
        yield return new WaitForSeconds(7.0f);
        behaviorType = PolicemanState.Idle;
    }

    /// <summary>
    /// The animator's forward value is read back from the agent, so it matches the speed actually
    /// applied even when runSpeed was out of range.
    /// </summary>
    void StartRunToTarget()
    {
        moveType = MovementType.Idle;
        behaviorType = PolicemanState.RunToTarget;
        MoveSpeed = runSpeed;
        SetAnimatorState(true, MoveSpeed, -1);
        AI.Move();
    }

    /// <summary>
    /// Unlike CheckHealthForTarget, this also treats a missing HealthController as no target.
    /// </summary>
    public void CheckTargetHealth()
    {
        if (targetHealther == null || !targetHealther.isLived)
        {
            ClearTargetAndPatrol();
        }
    }

    public void DeleteTarget()
    {
        ClearTargetAndPatrol();
    }

    void ClearTargetAndPatrol()
    {
        ClearTarget();
        PatrolFurther();
    }

    /// <summary>
    /// Returning to patrol also ends pursuit mode, so later give-up checks apply to this cop.
    /// </summary>
    void PatrolFurther()
    {
        createForPursuit = false;
        behaviorType = PolicemanState.Moving;
        moveType = MovementType.Walk;
        StopShooting();
        MoveSpeed = walkSpeed;
        GoNext();
    }

    void ClearTarget()
    {
        // Resetting the cooldown lets SearchingTarget lock on again at once.
        actionTimer = 0;
        StopShooting();
        targetHealther = null;
        targetPos = null;
        targetCoordinates = Vector3.zero;
    }

    void StopMoving()
    {
        if (AI.enabled && AI.Agent != null && AI.Agent.enabled)
            AI.Stop();
    }

    /// <summary>
    /// Shot and death reports send a cop that is not attacking, running or falling back to the
    /// sender's position as a fixed point.
    /// </summary>
    public void RunningAfterShooting(GameObject sender)
    {
        if (behaviorType != PolicemanState.Attack && behaviorType != PolicemanState.FallBack && behaviorType != PolicemanState.RunToTarget)
            RunningToTarget(sender.transform.position);
    }

    public void RunningToTarget(Vector3 pointTransform)
    {
        if(behaviorType != PolicemanState.Attack && behaviorType != PolicemanState.RunToTarget)
            SetTargetParams(null, pointTransform, true);
    }

    public void RunningToTarget(Transform pointTransform)
    {
        if(behaviorType != PolicemanState.Attack && behaviorType != PolicemanState.RunToTarget)
            SetTargetParams(pointTransform, Vector3.zero, false);
    }

    /// <summary>
    /// Clears searching and attack mode, then targets either a transform or a fixed point.
    /// SetTarget marks the AI target as Dynamic, and the isStatic assignment below overrides that.
    /// </summary>
    public void SetTargetParams(Transform tf, Vector3 pos, bool isStatic)
    {
        StopSearching();
        SetAttackType(0);
        if (tf != null)
        {
            targetPos = tf;
            targetCoordinates = tf.position;
            SetTarget(tf);
        }
        else
        {
            targetPos = null;
            targetCoordinates = pos;
            AI.SetTarget(pos);
        }
        AI.AITypeTarget = isStatic ? ImprovedAICharacterControl.TypeAITarget.Static : ImprovedAICharacterControl.TypeAITarget.Dynamic;
        StartRunToTarget();
    }

    void StopShooting()
    {
        gunAttack = false;
        if (shootingRoutine != null)
        {
            StopCoroutine(shootingRoutine);
            shootingRoutine = null;
        }
        // Attack type 0 turns melee off if it was on and hides the gun.
        SetAttackType(0);
    }

    /// <summary>
    /// Pistol loop that runs while behaviorType stays Attack. Each round waits 1 to 2 s, records
    /// the target position and waits another 0.1 s. When Gun.Shot allows, it casts a ray along the
    /// cop's forward direction up to visibilityRadius, then waits 0.5 s, so rounds repeat every 1.6
    /// to 2.6 s. Gun.Init(1000) runs once at the start.
    /// </summary>
    System.Collections.IEnumerator ShootingFromPistol()
    {
        moveType = MovementType.Idle;
        gunAttack = true;
        SetAttackType(2);
        Gun.Init(1000);
        Gun.ActivePW();
        AI.LookAtTarget();
        while (behaviorType == PolicemanState.Attack)
        {
            yield return new WaitForSeconds(Random.Range(1f, 2f));
            if(targetPos != null)
            targetCoordinates = targetPos.position;
            yield return new WaitForSeconds(0.1f);
            if (!m_Animator.GetBool(AnimatorHashes.b_MachineGunMode))
                SetAttackType(2);
            if (Gun.Shot && Physics.Raycast(Gun.transform.position, selfTrans.forward, out hit, visibilityRadius))
            {
                if (hit.collider.CompareTag("TrafficCar"))
                {
                    // Integer Range(0, 100) yields 0 to 99, so odd and even rolls are each exactly
                    // 50 of 100 values.
                    if (Random.Range(0, 100) % 2 != 0)
                        hit.collider.GetComponentInChildren<CarLifeControl>().SetDamage(distanceGunAttackDamage / 2);
                }
                else if (hit.collider.CompareTag("Player"))
                {
                    if (Random.Range(0, 100) % 2 == 0)
                    {
                        // A player collider without a HealthController is tried as a car instead.
                        HealthController targetEnemyHealth = hit.collider.GetComponent<HealthController>();
                        if (targetEnemyHealth != null)
                            targetEnemyHealth.TakeDamage(distanceGunAttackDamage, false, gameObject);
                        else
                        {
                            var carLife = hit.collider.GetComponent<CarLifeControl>();
                            if (carLife != null)
                                carLife.SetDamage(distanceGunAttackDamage);
                        }
                    }
                }
                else if(hit.collider.CompareTag("Untagged") || hit.collider.CompareTag("AI"))
                {
                    // Untagged or AI colliders block the line of fire. Ranged attack then pauses
                    // for 2 to 3 DetectEnemy ticks, and the cop runs closer instead.
                    actionTimer = Random.Range(2f, 3f);
                    StopShooting();
                    StartRunToTarget();
                }
                BulletHitPoolController.I.Hit(hit);
            }
            ShootingNotifier.Instance.CheckPedestriansAfterShooting(selfTrans, 1);
            yield return new WaitForSeconds(0.5f);
            // With the magazine empty, the gun reloads with a 3 s pause; ChangeCountAmmo is set to
            // 100 first when CountAmmo is also 0.
            if (Gun.CurCountAmmoInCage == 0)
            {
                if (Gun.CountAmmo == 0)
                    Gun.ChangeCountAmmo = 100;
                Gun.GunReloadAmmo();
                yield return new WaitForSeconds(3f);
            }
        }
        yield return new WaitForFixedUpdate();
        // Clears gunAttack once the state leaves Attack, so a later Attack can start a new loop.
        StopShooting();     
    }

    /// <summary>
    /// A type of -1 leaves the attack type unchanged and only sets the animator's forward speed.
    /// </summary>
    public void SetAnimatorState(bool onGround, float forwardSpeed, int type = -1)
    {
        if (type >= 0)
            SetAttackType(type);
        if (m_Animator != null)
        {
            m_Animator.SetFloat(AnimatorHashes.f_Forward, forwardSpeed);
        }
    }

    /// <summary>
    /// Type 1 turns the Damager on, and leaving type 1 turns it off. The gun is visible only for
    /// type 2. The animation call is skipped while the object is inactive.
    /// </summary>
    public void SetAttackType(int type)
    {
        bool isFight = type == 1;
        if (isFight)
            damager.FightOn(true);
        else if (attackType == 1)
            damager.FightOn(false);
        attackType = type;
        if (Gun)
            Gun.gameObject.SetActive(type == 2);
        if (m_Animator != null && gameObject.activeSelf)
        {
            AI.Character.MoveControl.Attake(attackType);
        }
    }

    /// <summary>
    /// Turns the AI component and its agent back on before a cop is given new parameters.
    /// </summary>
    public void CheckAI()
    {
        if (AI != null)
        {
            if (!AI.enabled)
                AI.enabled = true;
            if (!AI.Agent.enabled)
                AI.Agent.enabled = true;
        }        
    }

    /// <summary>
    /// Resets a cop for use: health, speeds, range and damage, recomputing both squared ranges
    /// (radius 100 gives sqrVisibilityRadius 10000). It re-enables the Damager and the collider
    /// that StopChecking turned off. Pursuit cops start chasing the player at once, patrol cops
    /// start walking, and otherwise the cop stays Idle. It always returns true.
    /// </summary>
    public bool SetParametersForCop(int copHealth, float copRunSpeed, float copWalkSpeed,
        float copVisibilityRadius, int copDistanceDamage, bool patrol = true, bool pursuit = false)
    {
        CheckAI();
        myHealther.Health = copHealth;
        myHealther.HP = copHealth;
        runSpeed = copRunSpeed;
        walkSpeed = copWalkSpeed;
        visibilityRadius = copVisibilityRadius;
        distanceGunAttackDamage = copDistanceDamage;
        sqrDistance = distance * distance;
        sqrVisibilityRadius = visibilityRadius * visibilityRadius;
        createForPursuit = pursuit;
        HaveGun = true;
        damager.enabled = true;
        mainCollider.enabled = true;
        behaviorType = PolicemanState.Idle;
        if (pursuit)
        {
            SetTargetParams(playerTransform, Vector3.zero, false);
        }
        else if (patrol)
            PatrolFurther();
        return true;
    }
}
