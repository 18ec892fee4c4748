/*
 * Drives an enemy that fights from a cover point: while State is ACTIVE, Update cycles HIDE, then
 * RELOAD_GUN waiting 2 to 4 seconds, then STICK_OUT, then SHOOTING for 1.5 to 2 seconds while
 * turning toward the player, and back to HIDE. Outside ACTIVE a living enemy is only kept ducked
 * in cover. The health controller's OnDeath calls Death, which stops firing, frees the cover
 * points, hides markers, moves the whole hierarchy to layer 13 and drops blood a second later.
 * SetActive restores a dead enemy through Ressurrection and starts the cycle again. Shots and
 * reload end come from animation events (FireCycle, ReloadComplete).
 */
using UnityEngine;
using System.Collections;
using System;
using UnityEngine.Events;

public class HallwayEnemy : MonoBehaviour 
{
	public bool highlighted = false;

	bool inCover = false;
	
	/// <summary>
	/// ACTIVE is set only by SetActive, PREPARE by Ressurrection and DEAD by Death.
	/// </summary>
	EnemyHallwayState State;

	public GameObject hitPrefab;
	private GameObject selfTargetMarker;
	public GameObject targeterPanel;

	private HallwayTargetMarker targetMarker;
	[HideInInspector]public HealthController selfHealther;

	public GameObject targetPos;	
	Transform tform;
	Transform playerTransform;
	CapsuleCollider capsule;

	ActionState InnerState = ActionState.RELOAD_GUN;

	float covTm = 0;
	float reloadTm;
	private CoverType coverType;

	public CoverPoint coverPoint;
	public CoverPoint positionPointTemp;

	Transform coverTransform;

	
	
	public HallwayGunFire weapon;
	public EnemyHallwayAnimator anim;
	
	public event UnityAction OnDeath;

	void Awake()
	{
		selfHealther = this.GetComponent<HealthController>();
		capsule = this.GetComponent<CapsuleCollider>();
		if(!weapon)weapon = GetComponentInChildren<HallwayGunFire>();
		tform = gameObject.transform;
	}

	void OnEnable () 
	{
		// Without a cover point the cover type falls back to TALL_B; the enemy always starts in
		// HIDE, ducked back.
		if(!anim)anim = GetComponent<EnemyHallwayAnimator>();

		weapon.ReloadingEvent += StartReload;
		if(selfHealther)selfHealther.OnDeath += Death;

		if(coverPoint)
		{
			coverTransform = coverPoint.selfTransform;
			coverType = coverPoint.type;
		}
		else 
			coverType = CoverType.TALL_B;


		// playerTransform must be set here for SHOOTING, which reads its position every frame.
		if(CurrentPlayer.Info.TF)playerTransform = CurrentPlayer.Info.TF;
		
		InnerState = ActionState.HIDE;
		inCover = anim.PopBack(coverType);
	}
	
	void OnDisable()
	{
		if(anim && weapon)weapon.ReloadingEvent -= StartReload;
		if(selfHealther)selfHealther.OnDeath -= Death;
	}


	void Update () 
	{
		if(State == EnemyHallwayState.ACTIVE)
		{
			switch(InnerState)
			{
				case ActionState.SHOOTING:      									
					// covTm counts down the exposure time; once it is spent the shooting effect
					// stops and the next frame hides.
					if(covTm > 0)covTm -= Time.deltaTime;
					else
					{
						if(weapon)weapon.StopShootingEffect();
						InnerState = ActionState.HIDE ;
					}
					
					// The player's height is replaced with the enemy's own, so the turn stays
					// level; Lerp with deltaTime*2 eases toward it rather than snapping.
					Vector3 playerPosition = playerTransform.position; playerPosition.y = tform.position.y;
					tform.rotation = Quaternion.Lerp( tform.rotation , Quaternion.LookRotation(playerPosition - tform.position) , Time.deltaTime*2 ) ;
					break;
				case ActionState.RELOAD_GUN:      
					if(weapon)weapon.StopShootingEffect();
					if(reloadTm > 0)reloadTm -= Time.deltaTime;
					else
					{
						InnerState = ActionState.STICK_OUT;
					}									
					break;
				case ActionState.HIDE:				
					inCover = anim.PopBack(coverType);
					// A fresh 2 to 4 second wait is drawn on each return to cover.
					reloadTm = UnityEngine.Random.Range(2f,4f);
					if(weapon)weapon.StopShootingEffect();
					InnerState = ActionState.RELOAD_GUN;
					break;

				case ActionState.STICK_OUT:      
					// Exposure lasts 1.5 s plus up to 0.5 s.
					covTm = 1.50f + UnityEngine.Random.Range(0f, 0.5f);
					inCover = anim.PopOut();
					InnerState = ActionState.SHOOTING; 
					break;
			}
		}
		else
		if(inCover && State != EnemyHallwayState.DEAD)
		{
			// Enemies that are neither ACTIVE nor DEAD keep being ducked while inCover.
			inCover = anim.PopBack(coverType);
		}
	}

	public bool IsDead()
	{
		return State == EnemyHallwayState.DEAD;
	}

	void Death(GameObject whatever) 
	{
		// Unsubscribed first so a second death notice does nothing; Ressurrection subscribes
		// again.
		selfHealther.OnDeath -= Death;
		if(weapon)weapon.StopShootingEffect();
		State = EnemyHallwayState.DEAD;
		SetNewLayer();
		if(coverPoint)coverPoint.SetFreePoint();
		if(positionPointTemp)positionPointTemp.SetFreePoint();
		if(selfTargetMarker) selfTargetMarker.SetActive(false);
		if(OnDeath != null)OnDeath();
		
		capsule.enabled = false;
		if(targetMarker)targetMarker.gameObject.SetActive(false);
		
		

		// A coroutine cannot start on an inactive GameObject, so blood only appears when the enemy
		// is active.
		if(gameObject.activeSelf)StartCoroutine( StartBleed() );
		anim.DeathAnimation();

		weapon.ReloadingEvent -= StartReload;
	}

	void SetNewLayer()
	{
		// Layer 13 goes on the root and on every child, inactive ones included.
		tform.gameObject.layer = 13;
		foreach (Transform child in GetComponentsInChildren<Transform>(true))
		{
			child.gameObject.layer = 13;
		}
	}

	/// <summary>
	/// One WaitForSeconds is kept and reused for every bleed.
	/// </summary>
	YieldInstruction bleedDelay = new WaitForSeconds(1f);
	IEnumerator StartBleed()
	{
		yield return bleedDelay;
		GameObject blood = BulletHitPoolController.I.GetBloodObjectFromPool();
		
		// The pool object is lifted 0.01 along up; Stop then Play restarts the particles from the
		// beginning.
		blood.transform.position = tform.position + tform.up * 0.01f;
		blood.SetActive(true);
		ParticleSystem ps = blood.GetComponent<ParticleSystem>();
		ps.Stop();
		ps.Play();
	}
	
	public void DisableEnemy()
	{
		if(targetMarker)targetMarker.gameObject.SetActive(false);
		gameObject.SetActive(false);
	}
	
	public void SetActive()
	{
		if(State == EnemyHallwayState.DEAD)
		{
			// Health is reset through Set_Health_Armor(-1,-1) before Ressurrection, which acts
			// only if isLived is then true; State ends as ACTIVE, overriding Ressurrection's
			// PREPARE.
			selfHealther.Set_Health_Armor(-1 , -1);
			Ressurrection();
		}
		State = EnemyHallwayState.ACTIVE;
		if(weapon)weapon.InitWeapon();
	}

	public void Ressurrection()
	{
		if(selfHealther.isLived)
		{
			// Needs coverPoint: the enemy is placed back on it with its collider on and its marker
			// shown.
			transform.position = coverPoint.selfTransform.position;
			capsule.enabled = true;
			inCover = false;
			State = EnemyHallwayState.PREPARE;
			InnerState = ActionState.HIDE;
			if(targetMarker)targetMarker.gameObject.SetActive(true);
			selfHealther.OnDeath += Death;
		}
	}

	public void StopHighLight()
	{
		highlighted = false;
		// The marker component is taken from selfTargetMarker when not cached yet.
		if(!targetMarker)targetMarker = selfTargetMarker.GetComponent<HallwayTargetMarker>();
		if(targetMarker)targetMarker.highlighted = false;
	}
	
	//Extra event for weapon animation
	public void FireCycle()
	{
		if(State == EnemyHallwayState.ACTIVE)
		{
			int mode = anim.ReturnShootingMode();
			// The shot uses the shooting mode the animator reports, and fires only while ACTIVE.
			weapon.FireShot(mode, true);
		}
	}
	
	//Extra event for weapon reloading complete animation
	public void ReloadComplete()
	{
		StopReload();
	}

	//marker
	void CreateMarker()
	{
		selfTargetMarker = Instantiate(PrefabsData.Get("TargetMarkerNew"));
		selfTargetMarker.transform.SetParent(targeterPanel.transform);
		// SetParent keeps the world transform by default, so scale is reset to 1 under the panel.
		selfTargetMarker.transform.localScale = Vector3.one;
		targetMarker = selfTargetMarker.GetComponent<HallwayTargetMarker>();
		targetMarker.combatCam = Camera.main;
	}

	public void SetMarker()
	{
		// The marker is made on the first SetMarker, or again when it or its object is gone.
		if(!targetMarker || !selfTargetMarker)
		{
			CreateMarker();
		}
		targetMarker.target = targetPos.gameObject;
		targetMarker.highlighted = highlighted;
	}

	public void SetMarkerVisibility(bool isVisible)
	{
		if(targetMarker)targetMarker.gameObject.SetActive( isVisible );
	}

	void StartReload()
	{
		// Hooked to weapon.ReloadingEvent in OnEnable; the reload animation is turned off again by
		// ReloadComplete.
		if(anim)anim.ReloadAnimation(true);
	}
	
	void StopReload()
	{
		if(anim)anim.ReloadAnimation(false);
	}

}
