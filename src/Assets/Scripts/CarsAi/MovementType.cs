/// <summary>
/// Three movement states, from standing still (0) to running (2).
/// </summary>
public enum MovementType
{
    Idle,
    Walk,
    Run
}
