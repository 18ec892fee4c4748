/*
 * Runs the player's side of a cover fight: the cover and crouch poses, automatic fire and
 * reloading. It works by setting Animator parameters and the movement component's crouch flag.
 * Update counts down either the reload timer or the shot cooldown, never both. While shooting is
 * on and ammo remains, it fires through the gun.
 */
using UnityEngine;

public class CoverCombatMainCharController : MonoBehaviour {

	public Gunfire gun;
	// enemies aim at this point
	public Transform targetPos;

	private const float shotCD = 0.15f, reloadTime = 2f;

	private Animator anim;
	private ThirdPersonCharacter moveControl;
	private WeaponController weapon;

	private bool isShooting, isReloading, isCrouch;
	private float shotTimer, reloadTimer;
	// 0 - center, 1 - left, 2 - right (side of the cover to shoot from)
	private int shootSide;

	void Start () {
		CharAbout character = GetComponent<CharAbout>();
		anim = character.Anim;
		moveControl = character.MoveControl;
		weapon = character.WeaponControl;
	}

	void Update () {
		if (isReloading)
		{
			// A reload takes reloadTime (2 s). The clip is refilled only when the timer runs out,
			// and StartShooting refuses to start in the meantime.
			reloadTimer -= TimeManager.TimeDeltaTime;
			if (reloadTimer <= 0)
			{
				gun.currentAmmo = gun.clipSize;
				isReloading = false;
			}
		}
		else if (isShooting && gun.currentAmmo > 0)
		{
			// shotTimer keeps its leftover between bursts, so a burst that starts after a long
			// pause fires on its first frame. After that it fires one shot every 0.15 s, about 6
			// to 7 per second.
			shotTimer -= TimeManager.TimeDeltaTime;
			if (shotTimer <= 0)
			{
				shotTimer = shotCD;
				// shootSide, set by the last SetCover call, tells the gun which side of the cover
				// to fire from.
				gun.FireShot(shootSide, true);
			}
		}
	}

	public void SetNormalState() {
		StopShooting();
		NoCover();
	}

	public void NoCover() {
		SetCover(0, false, false, false);
	}

	public void SetCoverLeft() {
		SetCover(1, true, false, false);
	}

	public void SetCoverRight() {
		SetCover(2, false, true, false);
	}

	public void StartCrouching() {
		SetCover(0, false, false, true);
	}

	public void StartShooting() {
		if (isShooting || isReloading)
			return;
		isShooting = true;
		// Shooting stands the character up. StopShooting restores the crouch flag saved by the
		// last SetCover call.
		moveControl.IsCrouch = false;
		anim.SetFloat(AnimatorHashes.f_WeaponChoose, (float)(weapon.CurrentTypeWeapon - 2));
		anim.SetBool(AnimatorHashes.b_Fire, true);
	}

	public void StopShooting() {
		if (!isShooting)
			return;
		isShooting = false;
		moveControl.IsCrouch = isCrouch;
		anim.SetBool(AnimatorHashes.b_Fire, false);
	}

	public bool IsReloading() {
		return isReloading;
	}

	public void StartReload() {
		// Any burst is ended first, so Update reaches the reload branch and no shot is fired until
		// the clip is refilled.
		StopShooting();
		isReloading = true;
		reloadTimer = reloadTime;
		anim.SetTrigger(AnimatorHashes.t_Reload);
	}

	/// <summary>
	/// Every cover change goes through here, so the side, the saved crouch flag, the Animator cover
	/// booleans and the movement crouch stay consistent. Only one of left, right and crouch is ever
	/// true.
	/// </summary>
	void SetCover(int side, bool left, bool right, bool crouch) {
		shootSide = side;
		isCrouch = crouch;
		anim.SetFloat(AnimatorHashes.f_WeaponChoose, (float)(weapon.CurrentTypeWeapon - 2));
		anim.SetBool(AnimatorHashes.b_CoverL, left);
		anim.SetBool(AnimatorHashes.b_CoverR, right);
		anim.SetBool(AnimatorHashes.b_Center, crouch);
		moveControl.IsCrouch = crouch;
	}
}
