/*
 * Plays a shooting cutscene. MainStart takes Tommy's head bone as the aim point and hands Tommy, Z
 * and the main character to the movement slots before running Script. Script sets up the flying
 * camera and shadows, swaps Tommy's animator for the cutscene controller, and points both
 * shooters' hands and gaze at the head. It then fades in, and the fade's callback calls Progress.
 * Act runs steps 0 to 6, each advanced by dialog, fade or timer callbacks. Step 2 restores Tommy's
 * own animator, and step 6 hides the actors and returns police, traffic and walkers to normal
 * play.
 */
using System;
using UnityEngine;

public class CutSceneM2_3 : CutsceneBase {
	[SerializeField]
	RuntimeAnimatorController csAnim;
	/// <summary>
	/// Holds Tommy's own animator controller so step 2 can put it back in place of csAnim.
	/// </summary>
	RuntimeAnimatorController TommyAnim;
	Transform aimTarget;
	[SerializeField]
	AudioClip shotAudio;
	[SerializeField]
	Transform shadows, shJ;
	[SerializeField]
	GameObject BloodTommy;
	CharAbout Z, Jake, Tommy;
	public void MainStart (CharAbout Tommy, CharAbout Z, CharAbout Main) {
		aimTarget = Tommy.Anim.GetBoneTransform(HumanBodyBones.Head);
		TommyAnim = Tommy.Anim.runtimeAnimatorController;
		gameObject.SetActive(true);
		movements[0].runner = Tommy;
		movements[1].runner = Z;
		movements[2].runner = Main;
		Script();
	}
	public override void Script () {
		Refresh();
		CutsceneMode(true);
		shadows.gameObject.SetActive(true);
        FreeLookCam.I.enabled = false;
		FlyingCamImproved.I.enabled = true;
		FlyingCamImproved.I.ChangeCamPos(0,0,-6);
		FlyingCamImproved.I.ChangePivot(0,1.5f,0);
		FlyingCamImproved.I.ChangeClippingPlanes(0.03f, -1f);
		FlyingCamImproved.I.FlySpeed = 1;

		Tommy = movements[0].runner; Z = movements[1].runner; Jake = movements[2].runner;
		Tommy.GO.SetActive(true);
		Z.GO.SetActive(true);
		cutsceneCam.Relocate(cutsceneCam.transform, 0);

		camMoves[0].DoMovement();
		movements[0].DoMovement();
		Tommy.Anim.enabled = false; TommyAnim = Tommy.Anim.runtimeAnimatorController; Tommy.Anim.runtimeAnimatorController = csAnim; Tommy.Anim.enabled = true;
		Tommy.Anim.SetBool("Scared", true);

		movements[1].DoMovement();
		movements[1].runner.Anim.PlayInFixedTime("Grounded", -1,0.7f);
		Z.IK.MoveRightHandToNewObject(aimTarget, aimTarget,1);
		Z.IK.SetLookAtToNewObject(aimTarget);
		Z.WeaponControl.ChooseWeapon(WeaponsSubTypes.PISTOLS);
		Z.WeaponControl.PW.GunReloadAmmo();

		movements[2].DoMovement();
		// shJ follows Jake while the scene runs and is moved back under shadows in step 6, before
		// shadows is hidden.
		shJ.SetParent(Jake.transform);
		Jake.IK.MoveRightHandToNewObject(aimTarget, aimTarget,1);
		Jake.IK.SetLookAtToNewObject(aimTarget);
		PlayerController.I.ControlWeapon.ChooseWeapon(WeaponsSubTypes.PISTOLS);
		Jake.WeaponControl.PW.GunReloadAmmo();

		BlackScreen.Instance.Hide(0.5f, Progress);
	}
	public override void Act(int num) {
		switch (num) {
		case 0:
			QuestDialogs.PlayDialog(1,6, Progress);
			TimerController.Instance.AddTimer(3.5f, ()=>camMoves[1].DoMovement());
			break;
		case 1:
			BlackScreen.Instance.Show(0.5f);
			QuestDialogs.PlayDialog(1,7, Progress);
			break;
		case 2:
			// Three shots 0.2 s apart, all played at Z's position.
			AudioController.PlaySoundAtPosition(shotAudio, Z.TF.position, 0);
			TimerController.Instance.AddTimer(0.2f, ()=>{
				AudioController.PlaySoundAtPosition(shotAudio, Z.TF.position, 0);
				TimerController.Instance.AddTimer(0.2f, ()=>{AudioController.PlaySoundAtPosition(shotAudio, Z.TF.position, 0);});
			});
			Tommy.Anim.SetBool("Scared", false);
			Tommy.Anim.runtimeAnimatorController = TommyAnim;
			Tommy.MoveControl.FallBack(true);
			// Starts the FallBack state at fixed time 4 s on the default layer (-1).
			Tommy.Anim.PlayInFixedTime("FallBack", -1,4);
			TimerController.Instance.AddTimer(0.5f, ()=>BloodTommy.SetActive(true));
			Z.IK.OnMoveRightHandToObject(false);
			Z.IK.LookToObject(false);
			Jake.IK.OnMoveRightHandToObject(false);
			Jake.IK.LookToObject(false);
			Jake.AI.LookAtTarget(movements[1].runner.transform);
			// Advances after 1 s to step 3, which fades back in.
			TimerController.Instance.AddTimer(1, ()=>Progress());
			break;
		case 3:
			BlackScreen.Instance.Hide(1, Progress);
			break;
		case 4:
			QuestDialogs.PlayDialog(1,8, Progress);
			break;
		case 5:
			movements[1].DoMovement(Progress);
			// Both movements call Progress when they finish. The fade to black starts at 3 s
			// whatever their progress.
			TimerController.Instance.AddTimer(1.5f, ()=>movements[2].DoMovement(Progress));
			TimerController.Instance.AddTimer(3f, ()=>BlackScreen.Instance.Show(2));
			break;
		case 6: 
			BlackScreen.Instance.Hide(2);
			cutsceneCam.Relocate(cutsceneCam.transform, -6);
			Z.GO.SetActive(false);
			Tommy.GO.SetActive(false);
			shJ.SetParent(shadows);
			shadows.gameObject.SetActive(false);
			FlyingCamImproved.I.ChangeClippingPlanes(1f, -1f);
			FlyingCamImproved.I.enabled = false;
            FreeLookCam.I.enabled = true;
			// The police, traffic and walker singletons may be absent, so each is null-checked
			// before being switched back on.
			if (PoliceController.Instance != null) {
				PoliceController.Instance.CanAddStars = true;
				PoliceController.Instance.SetStarsToZero();
			}
			if (TSTrafficSpawner.I != null)
				TSTrafficSpawner.I.ActiveAllCars();
			if (WalkerSpawner.I != null)
				WalkerSpawner.I.IsSpawningOnDistance = true;
			CutsceneMode(false);
			break;
		}
	}
}
