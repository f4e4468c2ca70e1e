using System;

public static class TimeUtils
{
    /// <summary>
    /// A countdown text: "1h 30m" from an hour up, else minutes and seconds, e.g. "04:59".
    /// </summary>
    public static string GetTimeString(float minutes)
    {
        return GetTimeString(TimeSpan.FromMinutes(minutes));
    }

    public static string GetTimeString(TimeSpan time)
    {
        if (time.TotalHours >= 1)
        {
            return (int)time.TotalHours + "h " + time.Minutes + "m";
        }
        return time.Minutes.ToString("00") + ":" + time.Seconds.ToString("00");
    }
}
