/*
 * Tracks a car's health: collision impulses and burning reduce it, and it drives smoke, fire and
 * explosion effects. OnCollisionEnter turns each hit into damage and passes it to SetDamage.
 * SetDamage clamps health, swaps the engine effect as health crosses thresholds, and starts the
 * Burn coroutine at low health. When health reaches zero, Explode spawns effects and a wreck,
 * raises OnDeath and then OnAfterDeath, and deactivates the car. OnEnable calls SetDefault, which
 * restores full health and clears the effects when the object is enabled again.
 */
using CARS.VisualEffects;
using System;
using System.Collections;
using Random = UnityEngine.Random;
using UnityEngine;


public class CarLifeControl : VehicleLife
{
    /// <summary>
    /// burnHP is the health at or below which fire starts. burnTick is the damage Burn deals each
    /// second.
    /// </summary>
    public static int burnHP = 50, burnTick = 5;
    public static YieldInstruction waitASecond = new WaitForSeconds(1.0f);
    public static event Action<float> GlobalCarTakeDamage;

    public bool Immortal;
    public float MaxLifes = 100.0f;

    [SerializeField]
    private float lifes = 100.0f;
    [SerializeField]
    private float MinDamageByHit = 0.5f, MaxDamageByHit = 15.0f, VisualParticleDamageByHit = 3.0f;
    [SerializeField]
    private Transform VisualEngineEffect;
    private GameObject tmpVisualEffect;
    [SerializeField]
    private bool logging;
    private bool fire, smoke, IsExplode;

    private AboutCar car;
    private Coroutine burnCoroutine;
    public override event Action<GameObject> OnDeath;
    public override event Action<GameObject> OnAfterDeath;

    public float Life
    {
        get { return lifes; }
    }
    /// <summary>
    /// After a one-second delay, deals burnTick damage every second while health stays within (0,
    /// burnHP]. From 50, ten ticks reach zero and trigger Explode.
    /// </summary>
    IEnumerator Burn()
    {
        yield return waitASecond;
        while (lifes <= burnHP &&
               lifes > 0.0f)
        {
            SetDamage(burnTick);
            yield return waitASecond;
        }
    }

    void Awake()
    {
        car = GetComponent<AboutCar>();
    }

    void OnEnable()
    {
        SetDefault();
    }

    public void SetDefault()
    {
        lifes = MaxLifes;
        StopAllCoroutines();
        fire = false;
        smoke = false;
        IsExplode = false;
        if (tmpVisualEffect != null)
            VisualEffectController.DestroyGO(tmpVisualEffect);
    }

    void OnCollisionEnter(Collision c)
    {
        // Impulse divided by mass gives the change in velocity. An impulse of 6000 on a 1500-mass
        // car gives 4, which is above 0.5 so it causes damage, and above 3 so it spawns sparks.
        float dmg = Mathf.Clamp((c.impulse / car.RB.mass).magnitude, 0.0f, MaxDamageByHit);
        if (logging)
            Debug.Log("Received dmg " + dmg + "from " + c.collider.gameObject);
        if (dmg > MinDamageByHit)
        {
            SetDamage(dmg);
        }

        if (dmg > VisualParticleDamageByHit)
        {
            VisualEffectController.AddSparks(new DefaultParameters(c.contacts[0].point, Quaternion.identity));
        }
    }

    public void SetDamage(float damage)
    {
        // Once exploded, further hits are ignored until SetDefault clears IsExplode.
        if (Immortal || IsExplode) return;
        lifes = Mathf.Clamp(lifes - damage, 0.0f, MaxLifes);
        if (lifes <= 0.0f)
        {
            Explode();
        }
        else
        {
            // The global damage event is not raised for the hit that destroys the car.
            if (GlobalCarTakeDamage != null)
                GlobalCarTakeDamage(damage);
            // Health at or below burnHP shows fire. Health up to 30 above it shows smoke. Anything
            // higher removes the engine effect. The flags make each effect start only once per
            // life.
            if (lifes <= burnHP)
            {
                if (!fire)
                {
                    fire = true;
                    VisualEffectController.DestroyGO(tmpVisualEffect);
                    tmpVisualEffect = CarVisualEffectController.AddFire(new DefaultParameters(VisualEngineEffect), false);
                    StartCoroutine("Burn");
                }
            }
            else if (lifes <= burnHP + 30)
            {
                if (!smoke)
                {
                    smoke = true;
                    VisualEffectController.DestroyGO(tmpVisualEffect);
                    tmpVisualEffect = CarVisualEffectController.AddSmoke(new DefaultParameters(VisualEngineEffect));
                }
            }
            else
            {
                VisualEffectController.DestroyGO(tmpVisualEffect);
            }
        }
    }

    void Explode()
    {
        IsExplode = true;
        // Stopping all coroutines ends Burn, so it cannot call SetDamage on the destroyed car.
        StopAllCoroutines();
        VisualEffectController.DestroyGO(tmpVisualEffect);
        VisualEffectController.AddExplosion(new DefaultParameters(car.TF.position, car.TF.rotation), true, true, 10f);
        if (car.Controller.deformableMeshFilters != null && car.Controller.deformableMeshFilters.Length > 0)
            DestroyedVehiclePool.I.PutWreckAtPos(car.TF, car.Controller.deformableMeshFilters[0], car.Details.ID, default(Vector3));
        // OnDeath fires before OnAfterDeath, and both fire before the object is deactivated. For
        // example, CarDetails uses OnDeath to kill or eject passengers while the car is still
        // active.
        if (OnDeath != null)
            OnDeath(gameObject);
        if (OnAfterDeath != null)
            OnAfterDeath(gameObject);
        gameObject.SetActive(false);
    }
}
