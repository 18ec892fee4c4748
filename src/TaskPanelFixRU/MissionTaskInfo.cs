/// <summary>
/// A plain value holder for one mission task's id, texts, rewards, progress and timer state.
/// </summary>
public struct MissionTaskInfo
{
    public int ID;
    public int icon;
    public string Name;
    public string Giver;
    public string Description;
    public string Timer;
    public string[] Reward;
    public float Progress;
    public bool Timed;
}
