/*
 * Sets the animator's fire flag on request, and each FireCycle call fires the weapon with 1 for
 * CoverL, 2 for CoverR, else 0.
 */
using UnityEngine;

public class CutScene_EnemySimpleFire:MonoBehaviour
{
	Animator anim;
	public Gunfire weapon;
	bool fire = false;

	void Start ()
	{
		anim = GetComponent<Animator> ();
		// The weapon object is switched on here so later FireShot calls reach an active object.
		if (!weapon.gameObject.activeSelf) {
			weapon.gameObject.SetActive (true);
		}
	}

	public void FireCycle ()
	{


		if (anim.GetBool ("CoverL")) {
			weapon.FireShot (1, true);
		} else if (anim.GetBool ("CoverR")) {
			weapon.FireShot (2, true);
		} else {
			weapon.FireShot (0, true);
		}
		
	}

	public void StartFiring ()
	{
		anim.SetBool ("fire", true);
	}
}
