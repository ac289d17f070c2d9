using System;

public static class TimeHelper
{
    /// <summary>
    /// Unix time in milliseconds.
    /// </summary>
    public static long GetTimestamp()
    {
        return DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
    }
}
