/// <summary>
/// Makes the deadlines that the server requests wait on.
/// </summary>
public static class TimeoutHelper
{
    public static Timeout CreateTimeout(float seconds)
    {
        return new Timeout(seconds);
    }
}
