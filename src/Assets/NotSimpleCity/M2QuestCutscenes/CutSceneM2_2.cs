/*
 * Plays a scripted cutscene. MainStart tints the prop car to match Tommy's car, assigns the two
 * characters to movement slots and runs Script, which switches to the flying camera and starts the
 * car's lerp. Act then advances by step number, each step ending in Progress from a movement,
 * camera move or fade callback. Step 4 restores the free-look camera and leaves cutscene mode.
 */
using System;
using UnityEngine;

public class CutSceneM2_2 : CutsceneBase {
	public AnimationCurve tommyCarCurve;
	public Transform tommyCar, tommyCarFrom, tommyCarTo;
	public void MainStart (CharAbout Tommy, CharAbout Main, AboutCar carTommy) {
		tommyCar.GetComponentInChildren<MeshRenderer>(true).material.color = carTommy.Details.ModelRenderer.material.color;
		gameObject.SetActive(true);
		movements[0].runner = Tommy;
		movements[1].runner = Main;
		Script();
	}
	public override void Script () {
		Refresh();
		CutsceneMode(true);
		Blackening(false);
		FreeLookCam.I.enabled = false;
		FlyingCamImproved.I.enabled = true;
		FlyingCamImproved.I.ChangeCamPos(0,0,-6);
		FlyingCamImproved.I.ChangePivot(0,1.5f,0);
		FlyingCamImproved.I.ChangeClippingPlanes(1f, -1f);
		FlyingCamImproved.I.FlySpeed = 1;
		PlayerController.I.ControlWeapon.ChooseWeapon(WeaponsSubTypes.FISTS);

		camMoves[0].DoMovement();
		tommyCar.rotation = tommyCarFrom.rotation;
		StartCoroutine(LerpMove(tommyCar, tommyCarFrom, tommyCarTo, 1, tommyCarCurve));
	}
	public override void Act(int num) {
		switch (num) {
		case 0: 
			movements[0].runner.gameObject.SetActive(true);
			movements[0].DoMovement(Progress);
			break;
		case 1: 
			camMoves[1].DoMovement(Progress);
			movements[1].DoMovement();
			break;
		case 2: 
			QuestDialogs.PlayDialog(1,5);
			// Makes the cutscene camera track Tommy's position during his walk; the component is
			// destroyed once the fade completes.
			var follower = cutsceneCam.gameObject.AddComponent<FollowTargetInUpdate>();
			follower.Target = movements[0].runner.transform;
			follower.CopyPosX = follower.CopyPosY = follower.CopyPosZ = true;
			movements[0].DoMovement(()=>{});
			// After 2 s it fades to black over 1.5 s, then idles Tommy, removes the follower and
			// advances to step 3.
			TimerController.Instance.AddTimer(2f, ()=>{
				BlackScreen.Instance.Show(1.5f, ()=>{
					movements[0].runner.AI.TypeMove = MovementType.Idle;
					Destroy(follower);
					Progress();
				});
			});
			break; 
		case 3: 
			Blackening(false);
			movements[0].DoMovement();
			camMoves[2].DoMovement(Progress);
			break;
		case 4: 
			FlyingCamImproved.I.ChangeClippingPlanes(1f, -1f);
			FlyingCamImproved.I.enabled = false;
            FreeLookCam.I.enabled = true;
			CutsceneMode(false);
			Blackening(false);
			break;
		default: break;
		}
	}
}
