/*
 * Drives the player's Animator parameters and crouch flag during hallway cover combat. Start fills
 * the animator, weapon and movement references from CurrentPlayer.Info, so every other method
 * assumes Start has already run. SetCoverType stores the cover kind and sets the cover bools. The
 * shooting and reload paths read that stored kind to decide whether the character crouches again
 * once firing stops. StartShooting and StopShooting switch b_Fire and then raise the matching
 * event.
 */
using UnityEngine;
using System;

public class HallwayMainCharController : AnimatorLoopListener
{
	/// <summary>
	/// Raised by StartShooting after b_Fire is set, and raised again on every call even if firing
	/// was already on.
	/// </summary>
	public event Action OnStartShootingAnimation;
	/// <summary>
	/// Raised by StopShooting and, through SetNormalState, by SetCoverType(TALL_B). StartReload
	/// does not raise it, because it calls ShootingAnimation directly.
	/// </summary>
	public event Action OnEndShootingAnimation;

	WeaponController playerWeapon;

	Animator playerAnim;
	ThirdPersonCharacter playerTPCharControl;

	bool isShooting = false;
	bool isCrouch = false;
	bool isRotation = false;

	/// <summary>
	/// Holds default(CoverType) until SetCoverType runs. ShootingAnimation(false) and
	/// ReloadAnimation compare it with LOW to choose between crouching and standing.
	/// </summary>
	CoverType currentCoverType;

	void Start ()
	{
		playerAnim = CurrentPlayer.Info.Anim;
		playerWeapon = CurrentPlayer.Info.WeaponControl;
		playerTPCharControl = CurrentPlayer.Info.MoveControl;
	}

	void OnEnable ()
	{

	}

	void OnDisable ()
	{

	}

	public void SetNormalState()
	{
		StopShooting();
		NoCover();
	}

	public void SetShooting(bool state)
	{
		if(state) StartShooting();
		else StopShooting();
	}

	public void StartShooting()
	{
		ShootingAnimation(true);
		if(OnStartShootingAnimation != null)OnStartShootingAnimation();
	}

	public void StopShooting()
	{
		ShootingAnimation(false);
		if(OnEndShootingAnimation != null)OnEndShootingAnimation();
	}

	/// <summary>
	/// The stored type must be set before the switch, because SetNormalState reaches
	/// ShootingAnimation(false), which reads currentCoverType.
	/// </summary>
	public void SetCoverType(CoverType type)
	{
		currentCoverType = type;
		Begin();
		switch (type)
		{
			case CoverType.TALL_L:      SetCoverLeft();  break;
			case CoverType.TALL_R:      SetCoverRight(); break;
			// TALL_B clears every cover bool through NoCover and also stops firing, so listeners
			// of OnEndShootingAnimation run here.
			case CoverType.TALL_B:      SetNormalState();   break;
			// LOW sets only b_Center and crouch; b_CoverL and b_CoverR keep whatever values they
			// had before.
			case CoverType.LOW:	        
				playerAnim.SetBool(AnimatorHashes.b_Center, true);
				playerTPCharControl.IsCrouch = true;
				break;
		}
	}

	public void SetCoverRight()
	{
		// f_WeaponChoose is the numeric weapon type minus 2. For example, a weapon type with value
		// 3 writes 1.0, and value 2 writes 0.0.
		playerAnim.SetFloat(AnimatorHashes.f_WeaponChoose,  (float)(playerWeapon.CurrentTypeWeapon - 2) );
		playerAnim.SetBool(AnimatorHashes.b_CoverR	, true);
		playerAnim.SetBool(AnimatorHashes.b_CoverL	, false);
		playerAnim.SetBool(AnimatorHashes.b_Center	, false);
		
		playerTPCharControl.IsCrouch = false;
	}

	public void SetCoverLeft()
	{
		playerAnim.SetFloat(AnimatorHashes.f_WeaponChoose,  (float)(playerWeapon.CurrentTypeWeapon - 2) );
		playerAnim.SetBool(AnimatorHashes.b_Center	, false);
		playerAnim.SetBool(AnimatorHashes.b_CoverR	, false);
		playerAnim.SetBool(AnimatorHashes.b_CoverL	, true);

		playerTPCharControl.IsCrouch = false;
	}

	public void NoCover()
	{
		playerAnim.SetFloat(AnimatorHashes.f_WeaponChoose,  (float)(playerWeapon.CurrentTypeWeapon - 2) );
		playerAnim.SetBool(AnimatorHashes.b_CoverR	, false);
		playerAnim.SetBool(AnimatorHashes.b_CoverL	, false);
		playerAnim.SetBool(AnimatorHashes.b_Center	, false);

		playerTPCharControl.IsCrouch = false;
	}

	public void StartReload()
	{
		// A running fire animation is cancelled first; that resets crouch by cover type, and
		// ReloadAnimation then applies the same crouch rule.
		if(isShooting)		ShootingAnimation(false);
		ReloadAnimation(true);
	}

	public void ReloadComplete()
	{
		ReloadAnimation(false);
	}

	void GunChanged()
	{
		playerAnim.SetFloat(AnimatorHashes.f_WeaponChoose, (float)(playerWeapon.CurrentTypeWeapon - 2));
	}

	void ShootingAnimation(bool isShoot)
	{
		isShooting = isShoot;
		if(isShoot)
		{
			// The character is forced to stand while firing, even behind LOW cover.
			playerTPCharControl.IsCrouch = false;
		}
		else
		{
			// When firing ends, the character crouches again only if the stored cover is LOW. A
			// low-cover shooter therefore stands to fire and ducks afterwards.
			isCrouch = currentCoverType == CoverType.LOW ;
			playerTPCharControl.IsCrouch = isCrouch;
		}
		
		playerAnim.SetFloat(AnimatorHashes.f_WeaponChoose, (float)(playerWeapon.CurrentTypeWeapon - 2));
		playerAnim.SetBool(AnimatorHashes.b_Fire, isShoot);
	}

	void ReloadAnimation(bool isReload)
	{
		// Both the start and the end of a reload set crouch from the stored cover type: LOW
		// crouches and every other type stands.
		isCrouch = currentCoverType == CoverType.LOW;
		playerTPCharControl.IsCrouch = isCrouch; 
	}
}
