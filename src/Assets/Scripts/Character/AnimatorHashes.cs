/*
 * Animator parameter ids are hashed once from their names, so calls can pass ints instead of
 * strings every frame. The prefixes sort them into bool, float, int and trigger parameters.
 */
using UnityEngine;

public static class AnimatorHashes
{
	public static readonly int
		b_Crouch = Animator.StringToHash("Crouch"),
		b_KickHand = Animator.StringToHash("KickHand"),
		b_MachineGunMode = Animator.StringToHash("MachineGunMode"),
		b_OnGround = Animator.StringToHash("OnGround"),
		b_Fire = Animator.StringToHash("fire"),
		b_CoverL = Animator.StringToHash("CoverL"),
		b_CoverR = Animator.StringToHash("CoverR"),
		b_Center = Animator.StringToHash("Center"),
		b_Reload = Animator.StringToHash("Reload");

	public static readonly int
		f_Forward = Animator.StringToHash("Forward"),
		f_WeaponChoose = Animator.StringToHash("WeaponChoose");

	public static readonly int
		i_FallBack = Animator.StringToHash("FallBack"),
		i_CurrentGun = Animator.StringToHash("CurrentGun");

	/// <summary>
	/// t_Reload hashes the same name as b_Reload, so both refer to one Animator parameter.
	/// </summary>
	public static readonly int
		t_Reload = Animator.StringToHash("Reload"),
		t_ChangeGun = Animator.StringToHash("ChangeGun"),
		t_FallGround = Animator.StringToHash("FallGround");
}
