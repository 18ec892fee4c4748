/*
 * Gives a character melee fighting: while fight mode is on it checks for a nearby living target
 * every half second, turns to face it, and ends the fight when none is left. FightOn starts this
 * polling and DetectEnemy runs it. CheckSphere picks a new target, which SetTarget stores in the
 * shared target fields. When no target is found, FightOn(false) stops the polling and
 * ActiveFightOff switches the fists and attack animation off half a second later.
 */
using UnityEngine;

public class Damager : MonoBehaviour {
    bool fightMode;
    /// <summary>
    /// Radius of the overlap sphere searched for candidates; a candidate must also lie within
    /// DistanceToTarget, so the smaller of the two sets the reach.
    /// </summary>
    public float Radius = 5;


    public float DistanceToTarget = 1.5f;
    bool isPlayer;
    public bool FightMode { get { return fightMode; } set { fightMode = value; } }


    CharAbout character;


    Transform targetPos;
    Rigidbody target;
    Transform selfTrans;
    HealthController targetHealther;
    Vector3 lookPoint;
    RaycastHit hit;
    MeleeFight[] fists;
    Damager damager;
    BanditNPC bandit;
    CopNPC policeman;
    Collider[] colliders;
    Collider targetCollider;
    HealthController healther;
    #region MonoBehaviour
    void Awake() {
        selfTrans = transform;
        // Passing true also finds inactive fist objects, so fists switched off by SetFists are
        // still collected here.
        fists = selfTrans.GetComponentsInChildren<MeleeFight>(true);
        isPlayer = CompareTag("Player");
        character = GetComponent<CharAbout>();
    }
    void Start() {
        // Only non-player characters turn this component off on death; the player's Damager stays
        // enabled.
        if (!isPlayer) {
            GetComponent<HealthController>().OnDeath += DisableDamager;
        }
        SetFists(false);
    }

    public void SetTarget(GameObject obj) {
        target = obj.GetComponent<Rigidbody>();
        targetPos = obj.transform;
        targetHealther = target.GetComponent<HealthController>();
    }

    private void SelfLookAt() {
        lookPoint = targetPos.position;
        lookPoint.y = selfTrans.position.y;
        selfTrans.LookAt(lookPoint);
    }

    private void SetTarget(Collider obj) {
        targetPos = obj.transform;
        target = targetPos.GetComponent<Rigidbody>();
        targetHealther = targetPos.GetComponent<HealthController>();

    }
    /// <summary>
    /// Searches the overlap sphere for a living collider tagged AI or Victim within
    /// DistanceToTarget. It makes that collider the target and turns to face it; if nothing
    /// qualifies, it ends the fight.
    /// </summary>
    void CheckSphere() {
        colliders = Physics.OverlapSphere(selfTrans.position, Radius);
        targetCollider = null;
        // Squared distances avoid square roots; with DistanceToTarget 1.5 the limit is 2.25.
        float sqrDistance = DistanceToTarget * DistanceToTarget;
        foreach (var c in colliders) {
            healther = c.gameObject.GetComponentInParent<HealthController>();
            if (FightMode && healther != null && healther.HP > 0) {
                if (c.gameObject.CompareTag("AI") || c.gameObject.CompareTag("Victim")) {
                    float sqrTargetDist = (c.transform.position - selfTrans.position).sqrMagnitude;
                    if (sqrTargetDist <= sqrDistance) {
                        sqrDistance = sqrTargetDist;
                        targetCollider = c;
                        targetHealther = healther;
                        SetTarget(c.gameObject);
                        SelfLookAt();
                        // Sets only the other Damager's flag; its polling, fists and animation
                        // start only through its own FightOn.
                        damager = c.GetComponent<Damager>();
                        if (damager != null)
                            damager.FightMode = true;
                        // Stops at the first qualifying collider in OverlapSphere order, so the
                        // chosen target need not be the nearest one.
                        break;
                    }
                }
            }
        }
        if (targetCollider == null) {
            ClearTarget();
            FightOn(false);
        }
    }
    void DetectEnemy() {
        if (fightMode) {
            // The null test comes first so targetPos is read only when a target exists; a target
            // that is out of range or dead triggers a new search.
            if (target == null || (targetPos.position - selfTrans.position).sqrMagnitude > DistanceToTarget * DistanceToTarget || targetHealther.HP <= 0) {
                ClearTarget();
                CheckSphere();
            } else {
                SelfLookAt();
            }
        }

    }
    public void ClearTarget() {
        target = null;
        targetPos = null;
    }
    public void DisableDamager(GameObject sender) {
        base.enabled = false;
    }
    public void FightOn(bool _state) {
        if (_state) {
            FightMode = true;
            SetFists(true);
            character.MoveControl.Attake(1);
            // Dropping a pending ActiveFightOff lets a fight restarted within half a second keep
            // its fists active.
            CancelInvoke("ActiveFightOff");
            InvokeRepeating("DetectEnemy", 0, .5f);
        } else {
            CancelInvoke("DetectEnemy");
            // The fists and attack animation stay on for half a second after the polling stops.
            Invoke("ActiveFightOff", .5f);
        }
    }

    void ActiveFightOff() {
        FightMode = false;
        SetFists(false);
        character.MoveControl.Attake(0);
    }

    /// <summary>
    /// Any pending fight-off is dropped when the component is disabled, so the fists and attack
    /// state are left as they were.
    /// </summary>
    void OnDisable() {
        CancelInvoke("ActiveFightOff");
    }
    #endregion

    void SetFists(bool active) {
        for (int i = 0; i < fists.Length; i++) {
            fists[i].Active(active);
        }
    }
}
