/*
 * Drives a pedestrian as a state machine over ActionType. A coroutine holds one state for the
 * length of its animation clip, then SetNextStep walks on and Further dispatches on the current
 * state. Shots and deaths reported by ShootingNotifier make the pedestrian freeze in fear or run
 * away, and a punch makes it fight back or flee. While fighting, CheckDistance polls every half
 * second to chase, strike, give up, or flee once HP drops to a fraction of Health. Death spills
 * blood on the ground and destroys the character after three seconds.
 */
using System.Collections;
using UnityEngine;

public class PedestrianNPC : WalkerController {

    protected enum ActionType {
        Fighting,
        Talking,
        Activity,
        Fear,
        Moving,
        Idle,
        Runaway
    }

    protected Animator animator;

    private GameObject targGO;
    private Transform targTF;
    private Transform itTF;

    public Transform dangerPoint;
    public bool isOtherBehaviour;

    //--Dynamic--
    private ActionType actionType = ActionType.Moving;
    /// <summary>
    /// Squared in Start to 1.1025 so CheckDistance can compare sqrMagnitude without square roots.
    /// </summary>
    private float fightDistance = 1.05F;

    /// <summary>
    /// SetAnimator picks one of these at random for its parameter.
    /// </summary>
    private static float[] animationSpeeds = { 0.5f, 0.6f, 0.7f };

    public float MoveSpeed {
        get {
            return AI.Agent.speed;
        }
        set {
            // Values outside 0 to 1 are ignored, and SetSpeed writes only when AI and its Agent
            // are enabled.
            if (value >= 0F && value <= 1F)
                SetSpeed(value);
        }
    }

    private RaycastHit casthitN;
    private float sqrDistance;

    private Damager dmg;

    public ParticleSystem Blood;
    private CharAbout ci;
    private int fleeHealthDivisor;
    private HealthController hpControl;
    private MovementType moveType;


    protected override void Awake() {
        ci = GetComponent<CharAbout>();
        hpControl = GetComponent<HealthController>();
        
        animator = GetComponent<Animator>();
        base.Awake();
        itTF = transform;
        dmg = GetComponent<Damager>();
    }

    protected override void OnDisable() {
        base.OnDisable();
        // Mirrors the subscriptions made in OnEnable; removing a handler that ViewBlood already
        // removed does nothing.
        ShootingNotifier.Instance.Shoots -= CheckShooting;
        ShootingNotifier.Instance.Death -= CheckShooting;
        StopAllCoroutines();
        hpControl.OnDeath -= ViewBlood;
    }

    protected override void OnEnable() {
        base.OnEnable();
        // Resets the blood effect, which ViewBlood plays and detaches.
        Blood.Stop();
        Blood.gameObject.SetActive(false);

        if (PlayerCrosshair.Instance != null) {
            PlayerCrosshair.Instance.AddMeshToList(GetComponentInChildren<SkinnedMeshRenderer>());
        }
        if (!dmg.enabled) {
            dmg.enabled = true;
        }
        ShootingNotifier.Instance.Shoots += CheckShooting;
        ShootingNotifier.Instance.Death += CheckShooting;

        actionType = ActionType.Moving;

        SetAnimator("Walking", 1, 6, 0.1f, 0.2f);
        // Starts the walking cycle one frame later through the state coroutine.
        StartCoroutine(StartNextAnimation(ActionType.Moving));

        hpControl.OnDeath += ViewBlood;
    }

    protected void Start() {
        sqrDistance = fightDistance * fightDistance;
        // Flee threshold: when isWoman is false the divisor is 4, else 2, so with Health 100 the
        // pedestrian flees at HP 25 or 50.
        fleeHealthDivisor = !hpControl.isWoman ? 4 : 2;
        SetBloodColor();
    }

    private void SetBloodColor() {
        Blood.startColor = Color.blue;
    }

    private void ViewBlood(GameObject sender) {
        ShootingNotifier.Instance.Shoots -= CheckShooting;
        ShootingNotifier.Instance.Death -= CheckShooting;
        hpControl.OnDeath -= ViewBlood;
        // Unsubscribes before notifying, so this pedestrian does not react to the death it
        // reports.
        ShootingNotifier.Instance.CheckPedestriansAfterDeath(gameObject);

        Blood.gameObject.SetActive(true);
        SetBloodColor();
        Vector3 tempV3 = itTF.position;
        // Puts the blood 0.2 above the ground height found by raycast below the pedestrian.
        tempV3.y = ControllerTerrain.GetHeightByRaycast(ref tempV3) + 0.2f;
        Blood.gameObject.transform.position = tempV3;
        // Detached so it outlives the body; both are destroyed after 3 seconds.
        Blood.gameObject.transform.SetParent(null);

        Blood.Clear();
        Blood.Play();

        Destroy(gameObject, 3f);
        Destroy(Blood.gameObject, 3f);
    }

    private void Further() {
        // Clears running coroutines and animation floats first so only one state runs at a time.
        StopAllCoroutines();
        StopAllAnimations();
        switch (actionType) {
            case ActionType.Moving:
                break;
            case ActionType.Fighting:

                // Moving and Runaway start no coroutine here; a fighter only flees once HP is at
                // the threshold.
                if (hpControl.HP <= (hpControl.Health / fleeHealthDivisor) && actionType != ActionType.Runaway) {
                    RunawayFromDanger(targTF, false);
                }
                break;
            case ActionType.Talking:
                StartCoroutine(StartNextAnimation(ActionType.Talking));
                break;
            case ActionType.Activity:
                StartCoroutine(StartNextAnimation(ActionType.Activity));
                break;
            case ActionType.Runaway:
                break;
            case ActionType.Fear:
                StartCoroutine(StartNextAnimation(ActionType.Fear));
                break;
            case ActionType.Idle:
                StartCoroutine(StartNextAnimation(ActionType.Idle));
                break;
        }
    }

    private void CheckDistance() {
        if (actionType == ActionType.Runaway)
            return;

        // Passes force as true so the flight happens even though the state is Fighting.
        if (hpControl.HP <= hpControl.Health / fleeHealthDivisor) {

            if (targGO != null) {
                RunawayFromDanger(targGO.transform, true);
            }
            else {
                EditorDebugError.AnyError(GetType(), "CheckDistance target is null", true);
            }
            return;
        }

        // Checking the existence may be vital!
        if (targTF == null) {
            EditorDebugError.AnyError(GetType(), "CheckDistance targetTransform is null", true);
            return;
        }

        Vector3 directionA = targTF.position - itTF.position;

        // With sqrDistance 1.1025, the first test gives up beyond about 3.32 units (squared
        // 11.025). The second chases beyond about 1.17 units (squared 1.378). Anything closer
        // strikes.
        if ( directionA.sqrMagnitude >= sqrDistance * 10)
        {
            // Stops polling and goes idle; Further then starts the Idle state coroutine.
            CancelInvoke("CheckDistance");
            StopAllAnimations();
            actionType = ActionType.Idle;
            moveType = MovementType.Idle;
            ci.MoveControl.Info.TypeMove = moveType;
            AI.TypeMove = moveType;
            Further();
        }
        else if (directionA.sqrMagnitude >= sqrDistance * 1.25F)
        {
            StopFighting();

            Running();
            //STOP FIGHT!!!
        }
        else if (targGO != null && targGO.GetComponent<HealthController>() != null) {
            // A dead target ends the attack but keeps the polling running.
            if (targGO.GetComponent<HealthController>().HP <= 0) {
                StopFighting();
            }
            else {
                itTF.LookAt(targTF);
                if (actionType != ActionType.Fighting) { // чтобы несколько раз не вызывалось
                    StartFightingAnimation();
                }
            }
        }
    }

    private void Running() {

        if (actionType != ActionType.Moving) {
            if (AI != null && AI.enabled && AI.Agent.enabled)
                AI.Stop();

            StopAllAnimations();
        }

        // Sets the target's current position as the destination; the next poll refreshes it.
        AI.SetTarget(targTF.position);
        AI.LookAtTarget(targTF);
        if (AI.Agent.enabled)
            AI.Move();

        actionType = ActionType.Moving;
    }

    private IEnumerator StartNextAnimation(ActionType type) {
        // Waits one frame before changing state.
        yield return null;
        moveType = MovementType.Idle;
        ci.MoveControl.Info.TypeMove = moveType;
        AI.TypeMove = moveType;
        actionType = type;

        StopFighting();

        StopAllAnimations();

        switch (actionType) {
            case ActionType.Moving:
                if (moveType == MovementType.Run) {
                    ci.MoveControl.Info.TypeMove = MovementType.Run;
                    AI.TypeMove = MovementType.Run;
                    SetAnimator("Walking", 1F); // full speed!
                }
                else {
                    moveType = MovementType.Walk;
                    ci.MoveControl.Info.TypeMove = moveType;
                    AI.TypeMove = moveType;
                    SetAnimator("Walking", 1, 6, 0.1f, 0.2f);
                    GoNext();
                }
                break;
            case ActionType.Activity:
                SetAnimator("Activity", 1, 5, 0.25f, 0f);
                break;
            case ActionType.Fear:
                SetAnimator("Fear", 0, 3, 0.25f, 0.5f);
                break;
            case ActionType.Idle:
                SetAnimator("Idle", 1, 5, 0.25f, 0f);
                break;
        }

        // The length of the current clip on layer 0 sets how long this state lasts before
        // SetNextStep.
        float animationLongness = animator.GetCurrentAnimatorStateInfo(0).length;
        yield return new WaitForSeconds(animationLongness);
        SetNextStep();
    }

    public void StartFighting(Transform target) {
        StopAllCoroutines();
        StopAllAnimations();
        moveType = MovementType.Idle;
        ci.MoveControl.Info.TypeMove = moveType;
        AI.TypeMove = moveType;
        targTF = target;
        targGO = target.gameObject;
        // Polls every 0.5 seconds until CheckDistance gives up or RunawayFromDanger cancels it.
        InvokeRepeating("CheckDistance", 0f, 0.5f);
    }

    public void StartFightingAnimation() {
        StopAllAnimations();
        dmg.FightOn(true);

        moveType = MovementType.Idle;
        ci.MoveControl.Info.TypeMove = moveType;
        AI.TypeMove = moveType;
        actionType = ActionType.Fighting; // осторожно!
        animator.SetBool("KickHand", true);
    }

    public void StopFighting() {
        dmg.FightOn(false);
        animator.SetBool("KickHand", false);
    }

    public void CheckStateAfterPunch(Transform target) {
        if (actionType != ActionType.Fighting) {
            // Random.Range with ints excludes the maximum, so this is 0 or 1: an even chance to
            // fight or flee.
            int randNum = Random.Range(0, 2);
            if (randNum == 1) {
                StartFighting(target);
            }
            else {
                StopFighting();
                RunawayFromDanger(target, false);
            }
        }
    }

    private void SetAnimator(string tag, int minRange, int maxRange, float step, float baseValue = 0.0f) {
        // Sets the parameter to 0.5, 0.6 or 0.7 chosen at random.
        float animSpeed = animationSpeeds[Random.Range(0, animationSpeeds.Length)];
        animator.SetFloat(tag, animSpeed);
    }

    private void SetAnimator(string tag, float value) {
        // Skipped while the animator is disabled.
        if (animator.enabled)
            animator.SetFloat(tag, value);
    }

    private void StopAllAnimations() {
        // Zeroing every state float and clearing KickHand leaves no state animation active.
        animator.SetFloat("Talking", 0.0f);
        animator.SetFloat("Activity", 0.0f);
        animator.SetFloat("Fear", 0.0f);
        animator.SetFloat("Idle", 0.0f);
        StopFighting();
    }

    private void SetNextStep() {
        Go();
        Further();
    }

    private void Go() {
        if (AI.Agent.isActiveAndEnabled) {
            AI.Stop();
        }
        SetAnimator("Walking", 1, 6, 0.0f, 0.1f);
        actionType = ActionType.Moving;
        moveType = MovementType.Walk;
        ci.MoveControl.Info.TypeMove = moveType;
        AI.TypeMove = moveType;
        // Clears the target before walking on.
        targTF = null;
        GoNext();
    }

    private void Idle() {
        actionType = ActionType.Idle;
    }

    public bool CanTalking(GameObject companion) {
        if (actionType != ActionType.Talking) {
            // Values 0 to 99 have as many odd as even numbers, so talking is accepted half the
            // time.
            int RandomOrder = Random.Range(0, 100);
            if (RandomOrder % 2 == 1) {
                targGO = companion;
                actionType = ActionType.Talking;
                Further();
                return true;
            }
        }
        return false;
    }

    public void Fear(Transform tf) {
        // Ignored while fighting, fleeing or running, so fear never interrupts them.
        if (actionType != ActionType.Fighting && actionType != ActionType.Runaway && moveType != MovementType.Run) {
            StopCoroutine("StartNextAnimation");
            StopAllAnimations();
            actionType = ActionType.Fear;
            Further();
        }
    }

    public void RunawayFromDanger(Transform tf, bool force = false) {
        // Without force, a fighting pedestrian keeps fighting; with force, the CheckDistance
        // polling is cancelled too.
        if (force || actionType != ActionType.Fighting) {
            CancelInvoke("CheckDistance");
            StopAllCoroutines();
            StopAllAnimations();

            animator.SetFloat("Walking", 1f);

            actionType = ActionType.Runaway;
            moveType = MovementType.Run;
            ci.MoveControl.Info.TypeMove = moveType;
            AI.TypeMove = moveType;

            Retreat(tf.position);
            // After a random 7.5 to 15 seconds, Go resumes walking.
            StartCoroutine(RetreatTimer(Random.Range(7.5F, 15F)));
        }
    }

    private IEnumerator RetreatTimer(float time) {
        yield return new WaitForSeconds(time);
        Go();
    }

    public void CheckShooting(GameObject sender) {
        if (sender != null && ShootingNotifier.Instance.CheckDistance(itTF, sender.transform)) {
            // Random.Range(0, 5) yields 0 to 4, so fear has a one-in-five chance and forced flight
            // takes the rest.
            if (Random.Range(0, 5) == 2) {
                Fear(sender.transform);
            }
            else {
                RunawayFromDanger(sender.transform, true);
            }
        }

    }

    private void SetSpeed(float value) {
        // Writes only while AI and its Agent are enabled; otherwise the value is dropped.
        if (AI.enabled && AI.Agent.enabled) {
            AI.Agent.speed = value;
        }
    }
}
