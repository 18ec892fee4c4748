/// <summary>
/// Static analytics entry point; PushMessageSent has an empty body, so calls have no effect.
/// </summary>
public static class UserAnalytics
{
    public static void PushMessageSent(string message)
    {
    }
}
