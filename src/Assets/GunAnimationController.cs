/*
 * Copies the player animator's GunHold float into this animator every frame, keeping both in step.
 */
using UnityEngine;

public class GunAnimationController:MonoBehaviour
{
	public Animator playerAnim;
	Animator thisAnim;

	// Use this for initialization
	void Start ()
	{
		thisAnim = GetComponent<Animator> ();
	}

	void Update ()
	{
		thisAnim.SetFloat ("GunHold", playerAnim.GetFloat ("GunHold"));
	}
}
