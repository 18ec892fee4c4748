/// <summary>
/// Holds one public integer field, K, with no behavior.
/// </summary>
public class BBBB
{
    public int K;
}
