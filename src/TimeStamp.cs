using System;

public class TimeStamp
{
    /// <summary>
    /// The current Unix time in seconds, as text.
    /// </summary>
    public static string TimeStampString()
    {
        return DateTimeOffset.UtcNow.ToUnixTimeSeconds().ToString();
    }
}
