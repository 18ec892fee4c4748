/*
 * Drives a bandit NPC as a timer-driven state machine on top of the lane-walking base class.
 * DetectEnemy runs once per second while the component is enabled: it first ticks the talking
 * timer, then may take the player as a target, then calls MobState, which picks walking, chasing,
 * melee, shooting, backing off, fleeing or returning home from behaviorType and squared distances.
 * Gunfire runs in the Shooting coroutine, and gunAttack guards against starting a second copy;
 * StopShooting ends the coroutine and hides the gun. Band members share Friends lists, so an
 * attack on one spreads delayed attacks or retreats to the others, and a death removes the bandit
 * from each friend's list before the object is destroyed. SetParametersForBandit sets health,
 * speeds, radius, damage and aggression, rolls for a gun, and recomputes the squared radii that
 * every range check reads.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BanditNPC : WalkerController
{

    [HideInInspector]
    public bool HaveGun;
    bool startHaveGun;

    Rigidbody m_Rigidbody;
    Animator m_Animator;

    public PropertiesWeapon Gun;
    Transform gunTransform;

    // параметры, заполняемые из контроллера запуска симуляции трафика
    public float shotTimer = 2f;
    int meleeAttackDamage = 1; //урон ближней атаки
    int damage = 1; //урон от попадания снаряда пистолета
    float distance = 1.05f; // дистанция до цели, на которой она атакуется

    /// <summary>
    /// Cap for the MoveSpeed setter as well as the chase speed; SetParametersForBandit overwrites
    /// both speeds.
    /// </summary>
    float runSpeed = 0.5f;
    float walkSpeed = 0.3f;
    [HideInInspector]
    public float visibilityRadius = 20f;

    [HideInInspector]
    public int bandPoint = -1;

    public BanditState behaviorType;

    /// <summary>
    /// Runaway countdown: RunAway sets 10–20, and MobState subtracts 1 per DetectEnemy tick, so
    /// with the one-second repeat it lasts roughly that many seconds.
    /// </summary>
    float timer = 0.5f;
    bool fightMode;      //режим боя

    CharAbout character;

    Transform targetPos; // игрок или транспорт
    Rigidbody target;
    Transform selfTrans;
    HealthController targetHealther;
    HealthController myHealther;

    Vector3 temp;
    GameObject player;
    Collider mainCollider;
    Damager damager;
    float sqrDistance;

    RaycastHit hit;

    bool isDead;

    Vector3 pos;
    Vector3 startPosition;
    Quaternion startRotation;
    Transform playerTransform;
    Vector3 tempPosition;

    HealthController hpControl;

    /// <summary>
    /// True while the Shooting coroutine runs; MobState checks it before starting the coroutine,
    /// and SetAttackType checks it before switching the damager off.
    /// </summary>
    bool gunAttack;
    
    [HideInInspector]
    public int aggression;
    MovementType moveType;

    protected override void Awake()
    {
        hpControl = GetComponent<HealthController>();
        // Raised before base.Awake so no route following happens until Start knows whether this
        // bandit is a walker.
        IgnoreWalking = true;
        base.Awake();

        m_Animator = GetComponent<Animator>();
        character = GetComponent<CharAbout>();
        m_Rigidbody = GetComponent<Rigidbody>();
        gunTransform = Gun.transform;

        selfTrans = transform;

        myHealther = GetComponent<HealthController>();
        damager = GetComponent<Damager>();
        // Range checks compare sqrMagnitude, so the squared values are cached here and again in
        // SetParametersForBandit.
        sqrDistance = distance * distance;

        sqrVisibilityRadius = visibilityRadius * visibilityRadius;

        myHealther.OnDeath += ViewBlood;
        myHealther.OnDeath += ShootingNotifier.Instance.CheckPedestriansAfterDeath;

        // Home point for GoHome and WalkingToHome, stored with y fixed at -1.
        startPosition = new Vector3(selfTrans.position.x, -1.0f, selfTrans.position.z);
        startRotation = selfTrans.rotation;

        if (PlayerCrosshair.Instance != null)
            PlayerCrosshair.Instance.AddMeshToList(GetComponentInChildren<SkinnedMeshRenderer>());
    }


    protected void Start()
    {
        // Unity calls OnEnable before Start, so the gun hidden by StopShooting in the first
        // OnEnable is shown again here for walkers, and walking is unlocked only once isWalker is
        // known.
        playerTransform = CurrentPlayer.Info.TF;

        moveType = isWalker ? MovementType.Walk : MovementType.Idle;

        if (isWalker)
        {
            Gun.gameObject.SetActive(true);
            behaviorType = BanditState.Walking;
            IgnoreWalking = false;
            MoveSpeed = walkSpeed;
        }
    }

    public bool FightMode
    {
        get
        {
            return fightMode;
        }
        set
        {
            fightMode = value;
        }
    }
    public float MoveSpeed  //скорость движения AI контроллера
    {
        get
        {
            return AI.Agent.speed;
        }
        set
        {
            // Values outside 0..runSpeed are dropped without error: with runSpeed 0.5, setting 0.6
            // leaves the agent's previous speed in place.
            if (value >= 0.0f && value <= runSpeed)
                AI.Agent.speed = value;
        }
    }

    protected override void OnEnable()
    {
        base.OnEnable();

        m_Rigidbody.isKinematic = false;  //включаем физику бандита

        // Starts the once-per-second tick that drives all behaviour; OnDisable and ViewBlood
        // cancel it by the same name.
        InvokeRepeating("DetectEnemy", 0, 1.0f);

        myHealther.Set_Health_Armor(-1, -1);

        m_Animator.enabled = true;

        StopShooting();
        
        BanditAgressiveIcon.SetActive(isGhetto);

        if (isWalker && Info.lane != null)
        {
            MoveSpeed = walkSpeed;
            SetAnimatorState(true, walkSpeed);

            // Walkers that already have a lane resume it through GoNext, deferred to the end of
            // the frame.
            StartCoroutine(GoNextAfterFrame());
        }

        character.MoveControl.WasFallBack += FallBack;
    }

    IEnumerator GoNextAfterFrame()
    {
        yield return new WaitForEndOfFrame();

        GoNext();
    }

    protected override void OnDisable()
    {
        // Mirrors OnEnable: it drops the FallBack handler, zeroes speed and stops the tick, so a
        // disabled bandit makes no further decisions. This includes the one that StopChecking
        // disables on death.
        base.OnDisable();

        character.MoveControl.WasFallBack -= FallBack;

        MoveSpeed = 0f;
        CancelInvoke("DetectEnemy");

        if (gunAttack)
            StopShooting();
    }

    void ViewBlood(GameObject sender)
    {
        // Death handler. Switching to FallBack and cancelling DetectEnemy come first, so no state
        // step runs during teardown. The bandit is then removed from its controller and from each
        // friend's list, marked dead, and its gun is stopped; finally StopChecking schedules
        // destruction after 3 seconds.
        behaviorType = BanditState.FallBack;

        CancelInvoke("DetectEnemy");

        this.Controller.DeleteBandit(this);

        SendToBand();

        CheckHealthState();

        StopShooting();

        myHealther.OnDeath -= ViewBlood;

        StopChecking();
    }

    public void StopChecking()
    {
        myHealther.OnDeath -= ShootingNotifier.Instance.CheckPedestriansAfterDeath;

        Destroy(gameObject, 3.0f);

        // Disabling the component runs OnDisable, which zeroes speed and unsubscribes FallBack.
        enabled = false;
    }

    void CheckHealthState()
    {
        // isDead makes the icon hiding happen once, even if this is called again.
        if (!isDead)
        {
            isDead = true;
            BanditAgressiveIcon.SetActive(false);
        }
    }

    public GameObject BanditAgressiveIcon;

    void SetTarget(Transform t)
    {
        targetPos = t;
        // Found with GetComponentInChildren, so a target whose HealthController sits on a child
        // still works; MobState's Attack case treats a null result as a dead target.
        targetHealther = targetPos.GetComponentInChildren<HealthController>();

        AI.SetTarget(targetPos);
        // A dynamic target type makes the AI follow the transform as it moves, unlike the static
        // point used when backing away.
        AI.AITypeTarget = ImprovedAICharacterControl.TypeAITarget.Dynamic;
        AI.LookAtTarget();
    }

    void FallBack()
    {
        // Raised by MoveControl.WasFallBack. It holds the FallBack state for 8 seconds, then
        // StandUp returns to Idle, where MobState resumes walking or chasing.
        StopShooting();

        behaviorType = BanditState.FallBack;
        Invoke("StandUp", 8f);
    }

    void StandUp()
    {
        behaviorType = BanditState.Idle;
    }

    void DetectEnemy()
    {
        CheckState();

        if (moveType != MovementType.Run)
        {
            // In fight mode without a target, the player is taken as the target if within
            // visibilityRadius and alive; otherwise fight mode ends. A ghetto bandit that isn't
            // fighting starts a band melee attack once the player enters the radius.
            if (FightMode)
            {
                if (targetPos == null)
                {
                    Vector3 dist = selfTrans.position - playerTransform.position;

                    if (dist.sqrMagnitude <= sqrVisibilityRadius && playerTransform.GetComponentInChildren<HealthController>().isLived)
                    {
                        SetTarget(playerTransform);

                        behaviorType = BanditState.Attack;
                    }
                    else
                    {
                        behaviorType = BanditState.Idle;
                        FightMode = false;
                    }
                }
            }
            else if (isGhetto)
                if (playerTransform != null)
                {
                    if ((selfTrans.position - playerTransform.position).sqrMagnitude <= sqrVisibilityRadius)
                    {
                        FightMode = true;
                        StopTalking();

                        AttackBand(playerTransform, true);
                    }
                }
        }

        // Runs last so the state chosen above is acted on in the same tick.
        MobState();
    }

    void MobState()
    {
        switch (behaviorType)
        {
            case BanditState.Walking:
                {
                    // Brings a walker left at run speed back to walking pace.
                    if (MoveSpeed > walkSpeed)
                        MoveSpeed = walkSpeed;
                    break;
                }
            case BanditState.Idle:
                {
                    // Idle walkers go back to their lane; non-walkers with a target start closing
                    // in.
                    if (isWalker)
                    {
                        MoveSpeed = walkSpeed;
                        behaviorType = BanditState.Walking;
                        GoNext();
                    }
                    else if (targetPos != null)
                    {
                        behaviorType = BanditState.Moving;
                    }
                    break;
                }
            case BanditState.Moving:
                if (targetPos != null)
                {
                    temp = targetPos.position - selfTrans.position;

                    // With visibilityRadius 20 (squared 400), the target is dropped beyond 20 m;
                    // an armed bandit runs beyond sqr 200 (about 14.1 m) and stops to shoot inside
                    // that distance.
                    if (temp.sqrMagnitude >= sqrVisibilityRadius)
                    {
                        WalkingToHome();
                    }
                    else if (HaveGun)
                    {
                        if (temp.sqrMagnitude >= sqrVisibilityRadius * 0.5f)
                        {
                            Running();
                        }
                        else
                        {
                            StopMovingAndAttack();
                            SetAttackType(2);
                        }
                    }
                    else if (temp.sqrMagnitude >= sqrDistance)
                    {
                        // Unarmed bandits run until within distance (1.05 m, squared 1.1025) and
                        // then stop to melee.
                        Running();
                    }
                    else
                    {
                        StopMovingAndAttack();
                    }
                }
                break;
            case BanditState.Attack:

                // A missing or dead target ends the fight: walkers rejoin their lane through
                // GoNext, and the others walk back toward their start point.
                if (targetHealther == null || !targetHealther.isLived)
                {
                    FightMode = false;

                    StopAttack();

                    if (isWalker)
                        GoNext();
                    else
                        GoHome();
                    return;
                }

                // The flee threshold is Health / aggression: Health 12 with aggression 4 makes the
                // bandit run once HP falls to 3 or less.
                if (myHealther.HP <= myHealther.Health / aggression)
                    if (behaviorType != BanditState.Runaway)
                    {
                        RunAway();

                        StopTalking();

                        SetAttackType(0);
                        return;
                    }

                if (targetPos != null)
                {
                    temp = targetPos.position - selfTrans.position;

                    if (HaveGun)
                    {
                        // Squared ranges for radius 20: beyond 320 (about 17.9 m) the bandit
                        // chases again, inside 20 (about 4.5 m) it backs off 7–10 m, and in
                        // between it keeps shooting.
                        if (temp.sqrMagnitude >= sqrVisibilityRadius * 0.8f) // дистанция до стрельбы - 80% от камеры обзора
                        {
                            behaviorType = BanditState.Moving;
                            StopShooting();
                        }
                        else if (temp.sqrMagnitude <= sqrVisibilityRadius * 0.05f) // дистанция до цели, на которой бандит начинает отбегать назад 
                        {
                            behaviorType = BanditState.MovingAway;
                            StopShooting();
                            RunningFromPlayer(UnityEngine.Random.Range(7f, 10f));
                        }
                        else
                        {
                            SetAttackType(2); //стреляем назад только при достаточной дистанции от игрока

                            // The string form lets StopShooting stop the coroutine by name.
                            if (!gunAttack)
                                StartCoroutine("Shooting");
                        }
                    }
                    else if (temp.sqrMagnitude >= sqrDistance * 1.1f || PoliceController.Instance.userInCar)
                    {
                        // Melee stays on up to 1.1 times the squared stop range (about 1.21,
                        // roughly 1.1 m, against 1.05 m for stopping); a user in a car also forces
                        // a chase.
                        behaviorType = BanditState.Moving;
                        Running();
                    }
                    else
                    {
                        behaviorType = BanditState.Attack;
                        SetAttackType(1); //бьем ногами/руками
                    }
                }
                break;
            case BanditState.WalkingHome:
                GoHome();
                break;
            case BanditState.Runaway:
                // Counts down once per tick from the value set in RunAway, then returns to Idle.
                timer--;
                if (timer <= 0)
                {
                    behaviorType = BanditState.Idle;
                }
                break;
            case BanditState.MovingAway:
                // Re-checked on each tick: the bandit keeps backing off while close, and otherwise
                // RunningFromPlayer switches back to Attack.
                RunningFromPlayer(UnityEngine.Random.Range(7f, 10f));
                break;
        }
    }


    
    
    void StopMovingAndAttack()
    {
        MoveSpeed = 0;
        // Halts the agent; the Attack case takes over on the next tick.
        StopAI();

        StopTalking();

        behaviorType = BanditState.Attack;
    }

    void ClearTarget()
    {
        // Clearing attacked is what lets a pending StartAttack coroutine go on to call AttackBand.
        attacked = false;

        targetHealther = null;
        targetPos = null;


        StopAI();
    }

    void StopAI()
    {
        // AI.Stop is called only while the controller and its agent are both enabled.
        if (AI.enabled && AI.Agent != null && AI.Agent.enabled)
            AI.Stop();
    }

    void GoHome()
    {
        // Called on each tick while in WalkingHome. Arrival within sqrDistance of the start clears
        // the target, returns to Idle and restores the original facing.
        selfTrans.LookAt(startPosition);

        if ((selfTrans.position - startPosition).sqrMagnitude < sqrDistance)
        {
            behaviorType = BanditState.Idle;
            ClearTarget();

            selfTrans.rotation = startRotation;
        }
    }

    void Running()
    {
        StopTalking();

        // Weapons are put away first; the target and run speed are reapplied on each call before
        // moving.
        SetAttackType(0);
        MoveSpeed = runSpeed;

        SetTarget(targetPos);

        AI.Move();
    }

    void RunningFromPlayer(float runningDistance = 3.0f)
    {
        // Within sqrVisibilityRadius * 0.05 of the player, the bandit heads for a static point
        // past the player. The offset is (x in -1..1, 0, 1) times runningDistance, so x 0.5 with
        // distance 8 gives the player's position + (4, 0, 8). Farther away, it faces its dynamic
        // target again and returns to Attack.
        float _sqrPlayerDistance = (playerTransform.position - selfTrans.position).sqrMagnitude;

        if (_sqrPlayerDistance <= sqrVisibilityRadius * 0.05f)
        {

            Vector3 deltaPos = new Vector3(UnityEngine.Random.Range(-1.0f, 1.0f), 0, 1.0f);

            tempPosition = playerTransform.position + deltaPos * runningDistance;

            SetAttackType(0);
            MoveSpeed = runSpeed;

            AI.SetTarget(tempPosition);
            AI.AITypeTarget = ImprovedAICharacterControl.TypeAITarget.Static;

            AI.LookAtTarget();
            AI.Move();
        }
        else
        {
            AI.SetTarget(targetPos);
            AI.AITypeTarget = ImprovedAICharacterControl.TypeAITarget.Dynamic;

            AI.LookAtTarget();

            behaviorType = BanditState.Attack;
        }
    }

    void StopShooting()
    {
        gunAttack = false;
        StopCoroutine("Shooting");
        // Also hides the gun, which stays hidden until SetAttackType(2) or Shooting shows it
        // again.
        Gun.gameObject.SetActive(false);
    }

    IEnumerator Shooting()
    {
        // Each cycle waits 0.1 s and casts a ray up to visibilityRadius along the gun's backward
        // axis. It then waits shotTimer, followed by 3 s to reload an empty clip or 0.5 s
        // otherwise. The loop repeats while behaviorType stays Attack.
        moveType = MovementType.Idle;
        gunAttack = true;

        Gun.gameObject.SetActive(true);

        if (Gun.CountAmmo == 0)
        {
            // An empty reserve is refilled with 5–19 rounds, since Random.Range with int bounds
            // excludes 20.
            Gun.Init(UnityEngine.Random.Range(5, 20));
        }

        Gun.ActivePW();

        SetTarget(targetPos);
        MoveSpeed = 0;
        AI.LookAtTarget(targetPos);

        do
        {
            Gun.ActivePW();
            AI.LookAtTarget();

            yield return new WaitForSeconds(0.1f);
            {
                if (Physics.Raycast(gunTransform.position, -1.0f * gunTransform.forward, out hit, visibilityRadius))
                {
                    ShootingNotifier.Instance.CheckPedestriansAfterShooting(selfTrans, 5.0f); // делаем проверку пешеходов, которые могут быть сбиты

                    // A hit needs Gun.Shot, an even roll out of 0..99 (50 of the 100 values) and a
                    // Player- or AI-tagged collider. A HealthController on that collider takes the
                    // damage first, and a CarLifeControl only if there is none.
                    if (Gun.Shot) // при выстреле есть вероятность попадания в цель
                        if (UnityEngine.Random.Range(0, 100) % 2 == 0)
                            if (hit.collider.CompareTag("Player") || hit.collider.CompareTag("AI"))
                            {
                                HealthController health = hit.collider.GetComponent<HealthController>();
                                if (health != null)
                                    health.TakeDamage(damage, false, gameObject);
                                else
                                {
                                    CarLifeControl carLife = hit.collider.GetComponent<CarLifeControl>();
                                    if (carLife != null)
                                        carLife.SetDamage(damage);
                                }
                            }

                    // The impact effect plays for any ray hit, whether or not damage was dealt.
                    BulletHitPoolController.I.Hit(hit);
                }

                yield return new WaitForSeconds(shotTimer);
            }

            if (Gun.CurCountAmmoInCage == 0)
            {
                if (Gun.CountAmmo == 0)
                {
                    //если в обойме больше нет патронов и запас тоже исчерпан - бандит начинает драться ногами-руками
                    damage = meleeAttackDamage;
                    HaveGun = false;

                    if (myHealther.HP < myHealther.Health / aggression)
                        RunAway();
                }
                else
                {
                    Gun.GunReloadAmmo();
                    yield return new WaitForSeconds(3.0f); // вставляем магазин в пистолет 3 секунды
                }
            }
            else
                yield return new WaitForSeconds(0.5f);
        }
        while (behaviorType == BanditState.Attack);

        // gunAttack is cleared only after this delay, so MobState doesn't start a new Shooting
        // during it; StopShooting clears it at once.
        yield return new WaitForSeconds(0.1f);
        gunAttack = false;
    }

    public void StopAttack()
    {
        // Puts weapons away, halts the agent and clears the target and fight mode; MobState calls
        // this when the target is gone.
        SetAttackType(0);
        StopAI();

        ClearTarget();
        FightMode = false;
    }

    public void WalkingToHome()
    {
        // Clears the target and sends the agent to startPosition at walking speed; GoHome then
        // checks for arrival on each tick.
        behaviorType = BanditState.WalkingHome;

        FightMode = false;
        ClearTarget();

        MoveSpeed = walkSpeed;

        AI.SetTarget(startPosition);
        AI.LookAtTarget();
    }

    public void SetAnimatorState(bool onGround, float forwardSpeed, int type = -1)
    {
        // A negative type leaves the attack mode unchanged.
        if (type >= 0)
            SetAttackType(type);

        m_Animator.SetBool(AnimatorHashes.b_OnGround, onGround);
        m_Animator.SetFloat(AnimatorHashes.f_Forward, forwardSpeed);
    }

    public void SetAttackType(int type) // 0 - без атаки, 1 - атака руками/ногами, 2 - атака пистолетом
    {
        // Type 1 turns the melee damager on, and type 2 turns it off unless already shooting; type
        // 0 leaves the damager as it is. The gun object is shown only for type 2, and the type is
        // always forwarded to MoveControl.Attake.
        if (type == 1) // атака ближнего боя
        {
            damager.FightOn(true);
        }
        else if (!gunAttack && type == 2) // атака выключена, анимация вытащить пистолет по нажатию на курок
        {
            damager.FightOn(false);
        }

        if ((bool)Gun)
            Gun.gameObject.SetActive(type == 2); // показ пистолета только когда был нажат курок

        AI.Character.MoveControl.Attake(type);
    }

    public bool SetParametersForBandit(int banditHealth, float banditRunSpeed, float banditWalkSpeed, float banditVisibilityRadius, int banditDamage, int banditAggressive = 0, int chanceHaveGun = 50)
    {
        // May run before Awake, so the health component is fetched here if missing. Returns
        // whether the gun roll succeeded, which also changes damage.
        if (myHealther == null)
            myHealther = GetComponent<HealthController>();

        myHealther.Health = banditHealth;
        myHealther.HP = banditHealth;

        runSpeed = banditRunSpeed;
        walkSpeed = banditWalkSpeed;

        visibilityRadius = banditVisibilityRadius;
        damage = banditDamage;

        aggression = banditAggressive;

        sqrDistance = distance * distance;
        sqrVisibilityRadius = visibilityRadius * visibilityRadius;

        return CheckGunAvailable(chanceHaveGun);
    }

    bool CheckGunAvailable(int GunChance)
    {
        // Range(0, 1000) % 100 gives 0..99 with each value equally likely, so GunChance 50 arms
        // half of the bandits. An armed bandit keeps the configured damage for melee and deals 5 +
        // 5 * damage per bullet, so 2 becomes 15.
        int randNum = UnityEngine.Random.Range(0, 1000) % 100;

        if (randNum < GunChance)
        {
            startHaveGun = HaveGun = true;

            meleeAttackDamage = damage;

            damage = 5 + damage * 5;

            return true;
        }

        return false;
    }

    public void StopTalking()
    {
        // Clearing isTalking also stops CheckState from counting down the talk timer.
        isTalking = false;
        m_Animator.SetFloat("Talking", 0.0f);
    }

    public void StartTalking()
    {
        // The Talking blend is 0.5, 0.75 or 1.0.
        m_Animator.SetFloat("Talking", 0.5f + UnityEngine.Random.Range(0, 3) * 0.25f);
    }

    /// <summary>
    /// Square of visibilityRadius, updated only in Awake and SetParametersForBandit; change the
    /// radius through SetParametersForBandit to keep the two in step.
    /// </summary>
    float sqrVisibilityRadius;

    [HideInInspector]
    public bool isWalker = false;

    [HideInInspector]
    public bool attacked;

    [HideInInspector]
    public bool isTalking = false; //разговаривает

    [HideInInspector]
    public bool isGhetto = false; // наезжает ли гоп-банда

    [HideInInspector]
    public BanditController Controller;

    public void RetreatAfterShooting()
    {
        // Entry point that AttackBand uses to send band members into retreat.
        RunAway();
    }

    void RunAway()
    {
        // Leaves combat for 10–20 DetectEnemy ticks and unlocks walking. It then asks the base
        // class to turn back along the lane if the player lies ahead.
        timer = UnityEngine.Random.Range(10f, 20f);
        behaviorType = BanditState.Runaway;
        fightMode = false;

        SetAttackType(0);

        IgnoreWalking = false;

        Retreat(playerTransform.position);
    }

    void CheckState()
    {
        // The talk timer drops by 1 per DetectEnemy tick, so SetTimer(15..21) means about that
        // many seconds. When it runs out, a random friend (index Range(0, 100) % Count) gets a new
        // 15–21 timer, starts talking and makes its own idle friends face the friend at that
        // index. If this bandit has been attacked, talking stops instead.
        if (behaviorType != BanditState.Runaway && isTalking)
        {
            if (attacked != true)
            {
                timerTalking -= 1.0f;

                if (timerTalking <= 0)
                {
                    isTalking = false;
                    StopTalking();

                    if (Friends.Count > 0)
                    {
                        int k = UnityEngine.Random.Range(0, 100) % Friends.Count;

                        if (k < Friends.Count)
                            if (Friends[k] != null)
                            {
                                Friends[k].SetTimer(UnityEngine.Random.Range(15.0f, 21.0f));
                                Friends[k].StartTalking();
                                Friends[k].TalkingWithBand(k);
                            }
                    }
                }
            }
            else
            {
                StopTalking();
            }
        }
    }

    public void AttackBand(Transform targetTransform, Boolean meleeAttack = true)
    {
        // A ranged attack (meleeAttack false) on an unarmed bandit with aggression below 8 makes
        // it retreat; otherwise it targets the attacker and enters Attack. Friends are then
        // handled one by one. Null entries are removed in place, with i and fSize adjusted. On a
        // ranged attack, unarmed friends with aggression below 8 retreat. Friends not yet attacked
        // and within sqrt(5) * visibilityRadius (about 44.7 m for 20) join after a random delay.
        // The rest retreat.
        if (behaviorType != BanditState.Runaway)
        {
            StopTalking();

            if (!meleeAttack && !HaveGun && aggression < 8)
            {
                attacked = false;
                FightMode = false;
                RetreatAfterShooting();
            }
            else
            {
                SetTarget(targetTransform);
                behaviorType = BanditState.Attack;
                FightMode = true;
                attacked = true;
            }

            int fSize = Friends.Count;
            if (fSize > 0)
                for (int i = 0; i < fSize; i++)
                {
                    BanditNPC b = Friends[i];

                    if (b != null)
                    {
                        b.StopTalking();

                        if (!meleeAttack && !b.HaveGun)
                            if (b.aggression < 8)
                            {
                                b.attacked = false;
                                b.RetreatAfterShooting();
                                continue;
                            }

                        if (!b.attacked)
                            if ((b.transform.position - selfTrans.position).sqrMagnitude < visibilityRadius * visibilityRadius * 5.0f)
                            {
                                b.SendMessageForBand(!meleeAttack ? 1.25f : 1.85f);
                                continue;
                            }


                        b.attacked = false;
                        b.RetreatAfterShooting();
                    }
                    else
                    {
                        Friends.RemoveAt(i);
                        i--;
                        fSize = Friends.Count;
                    }
                }
        }
    }
    public void SendMessageForBand(float maxTime = 1.85f)
    {
        // Delay runs from 0.35 s up to maxTime: 1.25 s after a ranged attack, 1.85 s after melee.
        float t = UnityEngine.Random.Range(0.35f, maxTime);

        StartCoroutine("StartAttack", t);
    }

    public void StopMessageForBand()
    {
        StopCoroutine("StartAttack");
    }

    IEnumerator StartAttack(float t)
    {
        // attacked is set before the wait, so AttackBand runs afterwards only if the flag was
        // cleared in between, such as by ClearTarget or a retreat, or if the bandit was already in
        // Runaway when the coroutine began.
        if (behaviorType != BanditState.Runaway)
            attacked = true;

        yield return new WaitForSeconds(t);

        StopTalking();

        if (!attacked)
            AttackBand(targetPos);
    }

    float timerTalking;
    public void SetTimer(float t)
    {
        isTalking = true;
        timerTalking = t;
    }

    [HideInInspector]
    public List<BanditNPC> Friends;
    [HideInInspector]
    public Vector3 Center;

    public void TalkingWithBand(int nxt = -1)
    {
        // nxt is an index into each listener's own Friends list, read by StartRotateToFriend; -1
        // does nothing. Friends that are talking or inactive are skipped.
        int fSize = Friends.Count;
        if (nxt != -1 && fSize > 0)
            for (int i = 0; i < fSize; i++)
            {
                BanditNPC b = Friends[i];

                if (b != null)
                    if (!b.isTalking)
                        if (b.gameObject.activeSelf)
                            b.StartRotateToFriend(nxt);
            }

    }

    public void StartRotateToFriend(int nxt)
    {
        if (Friends.Count > nxt)
            if (Friends[nxt] != null)
                AI.LookAtTarget(Friends[nxt].gameObject.transform);
    }

    public void SendToBand()
    {
        // Called on death so that friends no longer hold this bandit; each friend removes only the
        // first matching entry.
        int fSize = Friends.Count;

        if (fSize > 0)
            for (int i = 0; i < fSize; i++)
            {
                BanditNPC b = Friends[i];

                if (b != null)
                    b.DeleteBanditFromBand(this);
            }
    }

    public void DeleteBanditFromBand(BanditNPC bandit)
    {
        if (bandit != null)
        {
            int ind = Friends.IndexOf(bandit);
            if (ind != -1)
                Friends.RemoveAt(ind);
        }
    }
}
