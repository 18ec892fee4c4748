//One stat bar of an item: its name and its value (0..1).
public struct Stats
{
    public string Name;
    public float Value;
}
