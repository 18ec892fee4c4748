/// <summary>
/// States a policeman can be in; the default value is Idle.
/// </summary>
public enum PolicemanState
{
    Idle,
    Patrol,
    Moving,
    Attack,
    RunToTarget,
    Search,
    FallBack
}
