/// <summary>
/// Stages of a story mission; Open and Block switch whether it is available.
/// </summary>
public enum MissionState
{
    Init,
    Open,
    Block,
    Start
}
