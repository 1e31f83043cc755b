using System;

/// <summary>
/// Unix time (seconds since 1970-01-01 UTC) to and from DateTime.
/// </summary>
public static class GetServerTime
{
    static readonly DateTime epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

    public static int DateTimeToUnixTimestamp(DateTime dateTime)
    {
        return (int)(dateTime.ToUniversalTime() - epoch).TotalSeconds;
    }

    public static DateTime UnixTimeStampToDateTime(int unixTimeStamp)
    {
        return epoch.AddSeconds(unixTimeStamp).ToLocalTime();
    }
}
