/*
 * Sets parameters on the enemy's Animator for cover combat: PopOut sets the Fire bool, PopBack
 * clears it and sets the cover bool matching the cover type, and ReturnShootingMode reads those
 * cover bools back. Most methods fetch the Animator from the same GameObject again if the field is
 * empty.
 */
using UnityEngine;

public class EnemyHallwayAnimator : MonoBehaviour
{
	public Animator anim;
	void Awake()
	{
		anim = GetComponent<Animator>();
	}
	void OnEnable()
	{
		if(!anim)anim = GetComponent<Animator>();
	}
	
	public bool PopOut()
	{
		if(!anim)anim = GetComponent<Animator>();
		if(anim)
		{
			anim.SetBool(AnimatorHashes.b_Fire , true);
			return true;
		}
		return false;
	}
	
	public bool PopBack(CoverType coverType)
	{
		if(!anim)anim = GetComponent<Animator>();
		if(anim)
		{
			anim.SetBool(AnimatorHashes.b_Fire , false);
			switch (coverType)
			{
				case CoverType.TALL_L:      	        
					anim.SetBool(AnimatorHashes.b_CoverL, true);
					break;
				case CoverType.TALL_R:      
					
					anim.SetBool(AnimatorHashes.b_CoverR, true);
					break;
				case CoverType.LOW:	        
					anim.SetBool(AnimatorHashes.b_Crouch, true);
					break;
			}
		}
		// Returns false on every path, even after parameters are set; cover types other than the
		// three listed only clear Fire.
		return false;
	}
	
	public void ReloadAnimation(bool isReload) 
	{
		if(anim)
		{
			anim.SetBool(AnimatorHashes.b_Reload , isReload);
		}
	}
	
	
	public void DeathAnimation() 
	{
		if(anim.isInitialized)
		{
			anim.SetTrigger(AnimatorHashes.t_FallGround);
			anim.SetBool(AnimatorHashes.b_Crouch , false);
		}
	}

	public int ReturnShootingMode()
	{
		if(!anim)return 0;
		// CoverL takes precedence: both set gives 1, only CoverR gives 2, neither gives 0.
		return anim.GetBool(AnimatorHashes.b_CoverL)?1:anim.GetBool(AnimatorHashes.b_CoverR)?2:0;
	}
}
