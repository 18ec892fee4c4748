using UnityEngine;

/// <summary>
/// Turns stick input and camera rotation into movement for the target character. Input is ignored
/// while the AI drives it.
/// </summary>
public class ThirdPersonUserControl
{
    private Vector2 movePos; // the world-relative desired move direction, calculated from the camForward and user input.
    private Vector3 CamForward; // The current forward direction of the camera
    private Vector3 CamRight;// The current right direction of the camera

    // My Properties
    private CharAbout character;
    private ThirdPersonCharacter moveControl;

    private bool isActive;

    public void Init (CharAbout _char)
    {
        UserInterfaceCallback.ClickJump += OnClickJump;
        UserInterfaceCallback.ClickCrouch += OnClickCrouch;
        SetTarget(_char);
    }

    public void SetTarget (CharAbout _char)
    {
        character = _char;
        moveControl = _char.MoveControl;
        character.AI.WasActive += OnActiveAI;
        character.AI.WasDeactive += OnDeactiveAI;
    }
    public void SetDefault()
    {
        moveControl.IsJump = false;
        moveControl.IsCrouch = false;
        moveControl.Info.TypeMove = MovementType.Idle;
    }

    private void OnActiveAI ()
    {
        Active(false);
    }

    /// <summary>
    /// Manual control comes back only if the character's GameObject is active.
    /// </summary>
    private void OnDeactiveAI ()
    {
        if (character != null && character.GO.activeSelf) 
        {
            Active(true);
        }
    }

    public void Active(bool state)
    {
        isActive = state;
        // Both enabling and disabling set animation damping to 0.1.
        moveControl.Info.DampAnim = 0.1f;
    }

    //EVENTS
    public void OnClickJump()
    {
        // Jumping always cancels crouch.
        moveControl.IsJump = true;
        moveControl.IsCrouch = false;
    }
    public void OnClickCrouch()
    {
        // Each click toggles crouch.
        moveControl.IsCrouch = !moveControl.IsCrouch;
    }

    public void ManualControl (Vector2 move, Quaternion rot)
    {
        // Inactive control leaves the move state untouched.
        if (!isActive)
        {
            return;
        }

        moveControl.PrepareToMove();
        moveControl.Move();
        movePos.x = move.x;
        movePos.y = move.y;

        // calculate move direction to pass to character
        // calculate camera relative direction to move:
        CamForward = rot * TransEx.V3Forward;
        CamRight = rot * TransEx.V3Right;

        //move X is left right
        //move Y is up down
        moveControl.Info.Direction.x = CamForward.x * movePos.y + CamRight.x * movePos.x;
        moveControl.Info.Direction.z = CamForward.z * movePos.y + CamRight.z * movePos.x;

        // v is the squared horizontal length, so 0.25 is length 0.5. With an unpitched camera,
        // stick (0.3, 0.3) gives v 0.18 and Walk, while (0, 1) gives v 1 and Run.
        float v = moveControl.Info.Direction.x * moveControl.Info.Direction.x + moveControl.Info.Direction.z * moveControl.Info.Direction.z;
        if (v > 0 && v < 0.25f)
        {
            moveControl.Info.TypeMove = MovementType.Walk;
        }
        else
        if (v > 0.25f)
        {
            moveControl.Info.TypeMove = MovementType.Run;
        }
        else
        {
            moveControl.Info.TypeMove = MovementType.Idle;
        }
    }
}
