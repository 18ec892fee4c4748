/*
 * Moves a capsule character using its animator's motion and tracks a fall-and-get-up state.
 * PrepareToMove reads deltaPosition, sets the forward animation value and turns toward
 * Info.Direction. Move then converts that delta into rigidbody velocity and applies the rotation,
 * so it relies on PrepareToMove having run first. fallBackState goes to 1 on a fall and to 2 on
 * getting up. It returns to 0 through the GetUp animator exit, through Move seeing the animator
 * value at 0, or through a six-second timeout.
 */
using System;
using UnityEngine;

[RequireComponent(typeof(CharAbout))]
public class ThirdPersonCharacter : MonoBehaviour
{
	const float k_Half = 0.5f, o_1 = 0.1f;
	public const float Idle = 0f, Walk = 0.5f, Run = 1f, IdleSqr = 0f, WalkSqr = 0.25f, RunSqr = 1f;
	public const int UpLayer = 1;
	public MoveInfo Info = new MoveInfo();

	CharAbout character;
	bool m_IsGrounded, b_Jump, b_Crouch, b_Move, m_Crouching;
	int fallBackState; //0 - не падали,  1 - падаем, 2 - встаем
	float m_HalfCapsuleHeight, capsule_Height, moveDirSqr;
	public float m_TurnSpeed = 5f;
	Vector3 m_HalfCapsuleCenter, capsule_Center;
	MovementType prevMoveType;
	float curMoveType, fallBackTime;

	public event System.Action WasFallBack, BeginGetUp, WasGetUp;

	public bool IsJump { get { return b_Jump; } set { b_Jump = value; } }
	public bool IsCrouch
	{
		get { return b_Crouch; }
		set
		{
			// Crouching changes only while grounded and only on an actual change. It halves both
			// collider height and center, so a height of 2 with center y 1 becomes 1 with center y
			// 0.5.
			if (m_IsGrounded && b_Crouch != value)
			{
				b_Crouch = value;
				character.Anim.SetBool(AnimatorHashes.b_Crouch, value);
				character.CLD.height = !value ? capsule_Height : m_HalfCapsuleHeight;
				character.CLD.center = !value ? capsule_Center : m_HalfCapsuleCenter;
			}
		}
	}
	public void FallBack(bool state)
	{
		// Repeated calls are ignored: falling while already down or getting up, or getting up
		// while standing.
		if (state && fallBackState != 0)
			return;
		if (!state && fallBackState == 0)
			return;

		if (state)
		{
			fallBackState = 1;
			character.Anim.SetInteger(AnimatorHashes.i_FallBack, fallBackState);
			character.Anim.SetLayerWeight(UpLayer, 0);
			if (WasFallBack != null)
				WasFallBack();
		}
		else
		{
			fallBackState = 2;
			character.Anim.SetInteger(AnimatorHashes.i_FallBack, fallBackState);
			if (BeginGetUp != null)
				BeginGetUp();
		}
		fallBackTime = Time.time;
	}

	public void OnExitAnimatorState(int id)
	{
		switch (id)
		{
			case (int)EventAnimatorType.GetUp:
				OnStandUpAfterFallBack();
				break;
 
		}
	}

	public bool IsFallBack { get { return fallBackState != 0; } }
		
	public void OnStandUpAfterFallBack()
	{
		if (fallBackState == 0)
			return;

		fallBackState = 0;
		character.Anim.SetInteger(AnimatorHashes.i_FallBack, fallBackState);
		character.Anim.SetLayerWeight(UpLayer, 1);
		if (WasGetUp != null)
			WasGetUp();
	}

	public void SetDefault()
	{
		Info.Direction.x = Info.Direction.y = Info.Direction.z = 0f;
		m_IsGrounded = true;
		// m_IsGrounded is set true first because the IsCrouch setter ignores changes while not
		// grounded.
		IsCrouch = false;
		Info.Jump = false;
		Info.TypeMove = MovementType.Walk;
		if (fallBackState != 0)
			OnStandUpAfterFallBack();
	}
    public void Move()
	{
		Info.CurPos.x += Info.DeltaMove.x;
		Info.CurPos.z += Info.DeltaMove.z;

		Vector3 v;
		// Delta divided by frame time gives velocity: a 0.05 m step with InverseTimeDeltaTime 50
		// becomes 2.5 m/s. The vertical part keeps the rigidbody's own y, so gravity still acts.
		v.x = Info.DeltaMove.x * TimeManager.InverseTimeDeltaTime;
		v.y = character.RB.velocity.y;
		v.z = Info.DeltaMove.z * TimeManager.InverseTimeDeltaTime;
		character.RB.velocity = v;

        if (fallBackState == 0)
            character.TF.rotation = Info.CurRotate;
        else
        {
            // While fallen, rotation is left to the animation; if the animator already reports
            // state 0, the stand-up is finished here.
            int fallBack = character.Anim.GetInteger(AnimatorHashes.i_FallBack);
            if (fallBack == 0)
                OnStandUpAfterFallBack();
        }
    }

    public void PrepareToMove()
    {
        Info.DeltaMove = character.Anim.deltaPosition;

        Info.CurPos = character.TF.position;
        Info.PrevRotate = character.TF.rotation;

        if (prevMoveType != Info.TypeMove)
        {
            prevMoveType = Info.TypeMove;
            if (Info.TypeMove == MovementType.Walk)
                curMoveType = Walk;
            else if (Info.TypeMove == MovementType.Run)
                curMoveType = Run;
            else
                curMoveType = Idle;
        }

        if (Info.DampAnim > 0)
            character.Anim.SetFloat(AnimatorHashes.f_Forward, curMoveType, Info.DampAnim, TimeManager.TimeDeltaTime);
        else
            character.Anim.SetFloat(AnimatorHashes.f_Forward, curMoveType);

        moveDirSqr = Info.Direction.x * Info.Direction.x + Info.Direction.z * Info.Direction.z; //быстрее чем sqrMagnitude
        // Directions with squared length under 0.0001 (length 0.01) keep the old rotation.
        // Otherwise each frame turns TimeDeltaTime × m_TurnSpeed of the way, e.g. 0.02 × 5 = 0.1
        // of the remaining angle.
        if (moveDirSqr > 0.0001f)
        {
            Info.Direction.y = 0;
            Info.FutureRotate = Quaternion.LookRotation(Info.Direction, TransEx.V3Up);
            Info.CurRotate = Quaternion.Lerp(Info.PrevRotate, Info.FutureRotate, TimeManager.TimeDeltaTime * m_TurnSpeed);
        }
        else
            Info.CurRotate = Info.PrevRotate;
    }

	public void Attake(int type)
	{
		if (!character.Anim.isActiveAndEnabled)
			return;

		// 0 lowers both attack poses, 1 selects the hand kick and 2 the machine-gun pose; any
		// other value changes nothing.
		switch (type)
		{
			case 0:
				character.Anim.SetBool(AnimatorHashes.b_KickHand, false);
				character.Anim.SetBool(AnimatorHashes.b_MachineGunMode, false);
				break;
			case 1:
				character.Anim.SetBool(AnimatorHashes.b_KickHand, true);
				character.Anim.SetBool(AnimatorHashes.b_MachineGunMode, false);
				break;
			case 2:
				character.Anim.SetBool(AnimatorHashes.b_KickHand, false);
				character.Anim.SetBool(AnimatorHashes.b_MachineGunMode, true);
				break;
		}
	}

	void Init()
	{
		character = GetComponent<CharAbout>();
		if (character.RB == null)
			character.Init();

		character.RB.constraints = RigidbodyConstraints.FreezeRotation;
		capsule_Height = character.CLD.height;
		m_HalfCapsuleHeight = capsule_Height * k_Half;
		m_HalfCapsuleCenter = character.CLD.center * k_Half;
		capsule_Center = character.CLD.center;

		m_IsGrounded = true;
		character.Anim.applyRootMotion = false;
	}

	void Update()
	{
		// The timeout applies in states 1 and 2 alike, counting from the last fall-state
		// transition.
		if (fallBackState == 0)
			return;

		float time = Time.time;
		if (time - fallBackTime > 6f) //костыль - страховка, если уже приземлились, но не установилось состояние приземления через анимашку
		{
			fallBackTime = time;
			OnStandUpAfterFallBack();
		}
	}

    void Awake()
    {
        Init();
    }
}
