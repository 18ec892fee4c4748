/*
 * Selects the character's current weapon and performs its shots. ChooseWeapon swaps the active
 * PropertiesWeapon, moving the reload and change subscriptions from the old one to the new and
 * raising PreChange and Change. The next/previous helpers step through subtypes 0–8 until one is
 * accepted. ShootByMode starts firing either at once (CUSTOM) or after a 0.5 s coroutine
 * (HALLWAY), and both paths end in StartShooting. After that, Update calls Shooting once for a
 * click or every frame while IsShoot holds, and MakeAShot turns each ray into damage, hit effects
 * and police stars.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class WeaponController : MonoBehaviour
{
    public System.Action<WeaponController> Change;
    public System.Action ChangeMelee, ChangeOnFists;
    public WeaponsSubTypes CurrentTypeWeapon;
    public WeaponsData data;
    public System.Action<PropertiesWeapon> PreChange, ChangePWGun;

    bool IsInit;
    [HideInInspector]
    public PropertiesWeapon PW;

    Transform PlayerTransform;
    CharAbout character;
    Animator m_Animator;

	public float mult;

    [HideInInspector]
    public bool shootingAllowed = true;
    int idGun;
    [HideInInspector, SerializeField]
    IkPositionForWeapon[] ikPoints;
    bool IsShoot, isTarget, isClickShoot, isReloading, isPrepareForShooting;
    public WeaponMode ShootingMode;
    /// <summary>
    /// Used as a percent chance: Random.Range(0, 100) returns 0–99, so Accuracy 50 succeeds on 50
    /// of 100 rolls and 0 never does.
    /// </summary>
    public int Accuracy = 50; // Властность автомата 0 - 100
    /// <summary>
    /// One WaitForSeconds instance is reused by every hallway shot.
    /// </summary>
    YieldInstruction hallwayShotDelay = new WaitForSeconds(0.5f);

    #region ChooseWeapon
    public bool ChooseWeapon(WeaponsSubTypes subType)
    {
        // Reselecting the current type is refused only after the first call; IsInit lets the first
        // call through even when the type already matches.
        if (CurrentTypeWeapon == subType && IsInit)
            return false;
        IsInit = true;

        if (subType == WeaponsSubTypes.FISTS)
        {
            // Fists have no PropertiesWeapon: the old one is unhooked, deactivated and passed to
            // PreChange before PW is cleared.
            if (PW != null)
            {
                PW.ReloadAmmoAction -= OnReload;
                PW.OnChange -= OnChangePWGun;
                
                PW.DeactivePW();

                if (PreChange != null)
                    PreChange(PW);

                PW = null;
            }

            CurrentTypeWeapon = subType;
            CheckGun();

            if (ChangeOnFists != null)
				ChangeOnFists ();

            if (Change != null)
                Change(this);

            return true;
        }

		// MELEE is never accepted here, so the next/previous cycling passes over it.
		if(subType == WeaponsSubTypes.MELEE)
		{
			return false;
		}


        PropertiesWeapon lastPW = PW;
        // CheckAvailableWeapon fills PW by reference; lastPW keeps the previous weapon so it can
        // be unhooked once the new one is known.
        if (!data.CheckAvailableWeapon(subType, ref PW))
            return false;
        if (lastPW != null)
        {
            lastPW.ReloadAmmoAction -= OnReload;
            lastPW.OnChange -= OnChangePWGun;

            lastPW.DeactivePW();

            if (PreChange != null)
                PreChange(lastPW);
        }

        CurrentTypeWeapon = subType;

        PW.ReloadAmmoAction += OnReload;
        PW.OnChange += OnChangePWGun;

        PW.ActivePW();
        CheckGun();

        if (Change != null)
            Change(this);
        return true;
    }

    void OnChangePWGun(PropertiesWeapon pw)
    {
        if (ChangePWGun != null)
            ChangePWGun(pw);
    }

    void OnReload()
    {
        character.Anim.SetTrigger(AnimatorHashes.t_Reload);
    }

    void ReloadComplete()
    {
        
    }

    public void ChooseNextSubTypeWeapon()
    {
		WeaponsSubTypes temp = CurrentTypeWeapon;
		do
		{
			// Wraps over nine subtypes, so 8 steps to 0. The loop ends at the first type
			// ChooseWeapon accepts, or once FISTS is reached.
			temp = (WeaponsSubTypes)(((int)temp + 1) % 9);
		}
		while (!ChooseWeapon(temp) && temp != WeaponsSubTypes.FISTS);
    }
    public void ChoosePrevSubTypeWeapon()
    {
		WeaponsSubTypes temp = CurrentTypeWeapon;

		do
		{
			int num = ((int)temp - 1);
			// Below 0 wraps to 8, mirroring the next-weapon step.
			if (num < 0)
				num = 8;
			temp = (WeaponsSubTypes)(num);
		}
		while (!ChooseWeapon(temp) && temp != WeaponsSubTypes.FISTS);
    }
    #endregion

    void Awake()
    {
        character = GetComponent<CharAbout>();
        PlayerTransform = character.TF;
        m_Animator = character.Anim;
    }

    void OnEnable()
    {
        // m_Animator is cached in Awake, which Unity runs before OnEnable, so this call already
        // has it.
        CheckGun();
    }

    public void CheckGun()
    {
        // Only CUSTOM mode drives the gun animation; the animator receives the PW subtype, or
        // FISTS when no weapon is held.
        if(ShootingMode == WeaponMode.CUSTOM)
        {
            m_Animator.SetTrigger(AnimatorHashes.t_ChangeGun);
		    m_Animator.SetInteger(AnimatorHashes.i_CurrentGun, (int)((PW == null) ? WeaponsSubTypes.FISTS : PW.SubType));
        }
        
    }
    void PlayIK(int id)
    {
        ikPoints[idGun].Active(true);
    }

    void ContinueShoot() //Do PointsIK or without it
    {
        // The flag makes the next Update perform exactly one Shooting call.
        isClickShoot = true;
        if (ShootingMode == WeaponMode.CUSTOM && PlayerCrosshair.Instance.enabled && PlayerCrosshair.Instance.TARGET == null)
            PlayerCrosshair.Instance.FindNextTarget();
    }

    public void ShootByMode(bool _state)
    {
        switch(ShootingMode)
        {
            case WeaponMode.CUSTOM:
                ShootOn(_state);
                break;
            case WeaponMode.HALLWAY:
                OnShootHallWay(_state);
                break;
        }
    }

    #region ShootOn
    void ShootOn(bool _state)
    {
        if (_state)
        {
            IsShoot = true;
            StartShooting();
        }
        else
        {
            IsShoot = false;
            // With no target, the arms are lowered after one second; a target keeps them up by
            // cancelling a pending DropHands.
            if (PlayerCrosshair.Instance.TARGET == null)
                Invoke("DropHands", 1f);
            else
                CancelInvoke("DropHands");
        }
    }
    #endregion

    #region hallWayShoot
    void OnShootHallWay(bool _state)
    {
        if (_state)
        {
            // A press starts only with a crosshair target and no shot already pending. The cover
            // system is told only when this object is the current player.
            if (PlayerCrosshair.Instance.HAS_TARGET && !isPrepareForShooting)
            {
                if (HallwayCoverSystem.Instance != null && CurrentPlayer.Info.GO == this.gameObject)
                    HallwayCoverSystem.Instance.playerHallwayControl.SetShooting(_state);
                isPrepareForShooting = true;
                StartCoroutine("ShootInHallwayMode");
            }
            else
                IsShoot = isPrepareForShooting = false;
        }
        else
        {
            if (HallwayCoverSystem.Instance != null && CurrentPlayer.Info.GO == this.gameObject)
                HallwayCoverSystem.Instance.playerHallwayControl.SetShooting(_state);
            // Stopping by name matches the name-based StartCoroutine above, so a pending delayed
            // shot is cancelled on release.
            StopCoroutine("ShootInHallwayMode");
            IsShoot = isPrepareForShooting = false;
            if (PlayerCrosshair.Instance.TARGET == null)
                Invoke("DropHands", 1f);
            else
                CancelInvoke("DropHands");
        }
    }

    IEnumerator ShootInHallwayMode()
    {
        yield return hallwayShotDelay;
        IsShoot = true;
        StartShooting();
    }

    #endregion

    public void StartShooting()
    {
        CancelInvoke("DropHands");
        // Attack pose 0 for fists, 2 for any weapon. IK slots 1 and 3 enable their IK point
        // instead of queuing a click shot.
        character.MoveControl.Attake((CurrentTypeWeapon == WeaponsSubTypes.FISTS) ? 0 : 2);
        if (idGun == 3 || idGun == 1)
			ikPoints[idGun].Active(true);
        else
            ContinueShoot();
    }

    public void DeactivateIkPoint()
    {
        if (idGun == 3 || idGun == 1)
            ikPoints[idGun].Active(false);
    }

    void Update()
    {
        if (PlayerCrosshair.Instance == null)
        {
            // Without a crosshair the component switches itself off and receives no more Update
            // calls until re-enabled.
            enabled = false;
            return;
        }
        if (isClickShoot)
        {
            isClickShoot = false;
            Shooting();
        }
        else if (IsShoot)
        {
            Shooting();
        }
        else
        {
            // When not shooting, isTarget remembers whether a target was seen, so the arm raise or
            // the delayed drop happens once per change rather than every frame.
            if (PlayerCrosshair.Instance.TARGET == null)
            {
                if (isTarget)
                {
                    isTarget = false;
                   Invoke("DropHands", 1f);
                }
            }
            else
            {
                CancelInvoke("DropHands");
                if (!isTarget)
                {
                    isTarget = true;
                    character.MoveControl.Attake((CurrentTypeWeapon == WeaponsSubTypes.FISTS) ? 0 : 2);
                }
            }
        }
    }

    void DropHands()
    {
        if (idGun == 3 || idGun == 1)
            ikPoints[idGun].Active(false);
        character.MoveControl.Attake(0);
    }
    
    public void MakeAShot(Ray ray)
    {
        if (this.PW == null)
        {
            EditorDebugError.AnyError(GetType(), " MakeAShot PW is null", true);
            return;
        }

        if (this.PW.Shot)
        {
            RaycastHit hit;

            // Shotgun hits pass only the hit point, which ShotGunCheck uses as the aim for its
            // spread; other weapons damage the hit collider and spawn one hit effect.
            if (Physics.Raycast(ray, out hit, this.PW.Info.MaxDistance))
            {
                Collider tempCol = hit.collider;
                if (tempCol != null)
                {
                    switch (PW.SubType)
                    {
                        case WeaponsSubTypes.SHOTGUNS:
                            ShotGunCheck(hit.point);
                            break;
                        default:
                            CheckBulletHit(hit.collider);

                            if (BulletHitPoolController.I)
                                BulletHitPoolController.I.Hit(hit);
                            else
                                EditorDebugError.AnyError(GetType(), " BulletHitPoolController is null", true);
                            break;
                    }
                }
                // Pedestrian alerts and crime stars follow only when the ray hits something; 3
                // stars are added only while the level is below 2.
                if (ShootingNotifier.Instance)
                    ShootingNotifier.Instance.CheckPedestriansAfterShooting(PlayerTransform, 1f);
                else
                    EditorDebugError.AnyError(GetType(), " ShootsController is null", true);

                if (PoliceController.Instance)
                {
                    if (PoliceController.Instance.Stars < 2)
                        PoliceController.Instance.AddCrimeStar(3);
                }
                else
                    EditorDebugError.AnyError(GetType(), " PoliceController is null", true);
            }
        }
    }
    
    void ShotGunCheck(Vector3 pnt)
    {
        Vector3 direction;
        Vector3 point = pnt;
        // The integer Random.Range excludes the maximum, giving 10 to 14 pellets; every pellet
        // starts one unit along the player's up axis.
        int rayCount = UnityEngine.Random.Range(10, 15);
        Vector3 tempPoint = PlayerTransform.position + PlayerTransform.up;
        RaycastHit tempRay;

        for (int i = 0; i < rayCount; i++)
        {
            Vector3 offset = point - tempPoint;//(Один случайный вектор от основного прямого выстрела из дробовика)
            // Each pellet aims at the hit point with length 25 plus a random offset up to
            // distance/10. A target 20 m away gets at most 2, about 4.6° off; within 1 m there is
            // no spread.
            direction = offset.normalized * 25f + UnityEngine.Random.insideUnitSphere *((tempPoint - point).sqrMagnitude > 1f ? (tempPoint - point).magnitude : 0) / 10;
                                                                   //прицельное магнит. расстояние от блжнего тела, дальше полным рандомом, что бы не летела пуля в пол под углом.

            if (Physics.Raycast(tempPoint, direction, out tempRay))
            {
                if (tempRay.collider != null)
                {
                    CheckBulletHit(tempRay.collider);
                    BulletHitPoolController.I.Hit(tempRay);
                }
            }
        }
    }

    void CheckBulletHit(Collider tempCol)
    {
        HealthController health = tempCol.GetComponentInParent<HealthController>();

        if (health != null)
        {
            var bandCtrl = tempCol.GetComponentInChildren<BanditNPC>();
            if (bandCtrl != null)
                bandCtrl.AttackBand(PlayerTransform, false);

            var cop = tempCol.GetComponentInChildren<CopNPC>();

            if (cop != null)
            {
                cop.SetTarget(PlayerTransform);
                cop.behaviorType = PolicemanState.Attack;
            }

            // wasLived is read before damage, so the kill reward is paid only when this hit takes
            // a living target to HP 0 or below: 15 stars, or 10 when already at 3 or more.
            bool wasLived = health.isLived;
            health.TakeDamage(PW.Info.DamageInBody, false, this.gameObject);

            if (wasLived && health.HP <= 0)
            {
                PoliceController.Instance.AddCrimeStar((PoliceController.Instance.Stars >= 3) ? 10 : 15);
                PlayerCrosshair.Instance.FindNextTarget();
            }
            // Health > 0 keeps the ratio defined; 30 HP of 100 shows 0.3.
            if (health.Health > 0 && EnemyHealthController.Instance != null)
                EnemyHealthController.Instance.ViewHealthSlider((float)health.HP / health.Health, tempCol.transform);
        }
        else
        {
            var car = tempCol.GetComponentInParent<CarLifeControl>();
            if (car != null)
            {
                // Objects without a HealthController fall back to vehicle damage, which lands with
                // an Accuracy percent chance.
                if (UnityEngine.Random.Range(0, 100) < Accuracy)
                    car.SetDamage(this.PW.Info.DamageInOther);
            }
        }
    }

    public void Shooting()
    {
        if (character.MoveControl.IsFallBack) //лежим на земле, стрелять нельзя
            return;
        if (PlayerTransform != null)
        {
            Ray ray = new Ray();
            if (PlayerCrosshair.Instance.TARGET != null)
            {
                // CUSTOM shots start 0.1 ahead and other modes 5 ahead, both raised 0.4 plus one
                // up-axis unit.
                ray.origin = PlayerTransform.position + new Vector3(0f, 0.4f, 0f) + ((ShootingMode == WeaponMode.CUSTOM) ? PlayerTransform.forward * 0.1f + PlayerTransform.up : PlayerTransform.forward * 5f + PlayerTransform.up);
                float tempAngle = PlayerCrosshair.Instance.TARGET.up.y;
                // The aim point is lifted along the target's up axis by 0.1 when that axis points
                // up or level, and by 1.4 when it points down.
                if (tempAngle >= 0)
                    mult = 0.1f;
                else mult = 1.4f;
                ray.direction = (PlayerCrosshair.Instance.TARGET.position + PlayerCrosshair.Instance.TARGET.up * mult) - (PlayerTransform.position + new Vector3(0f, 0.4f, 0f));
                MakeAShot(ray);
            }
            else
            {
                ray.origin = PlayerTransform.position + new Vector3(0f, 0.4f, 0f) + ((ShootingMode == WeaponMode.CUSTOM) ? PlayerTransform.forward * 0.1f + PlayerTransform.up : PlayerTransform.forward * 5f + PlayerTransform.up);
                ray.direction = PlayerTransform.forward;
                MakeAShot(ray);
            }
        }
    }
    //Съемки хоррора, реализация стрельбы по противнику
    public void MakeAShot(HealthController targetShot)
    {
        // Only living targets are hit, with an Accuracy percent chance, taking DamageInOther.
        if (targetShot.isLived && this.PW.Shot)
        {
            if (UnityEngine.Random.Range(0, 100) < Accuracy)
                targetShot.TakeDamage(this.PW.Info.DamageInOther, false, this.gameObject);
        }
    }
    
}
