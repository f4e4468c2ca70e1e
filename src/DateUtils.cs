/*
 * Keeps a millisecond offset between a server clock and the local UTC clock so CurrentTime reports
 * server-aligned Unix time. Until SetDeltaTime is called the offset is zero and CurrentTime is the
 * plain local clock.
 */
using System;
using UnityEngine;

public class DateUtils
{
    private static readonly DateTime Epoch = new DateTime(1970,1,1,0,0,0,0,new System.Globalization.GregorianCalendar(),DateTimeKind.Utc);
    private static long DELTA_TIME = 0;
    public static void SetDeltaTime(long serverCurrentTime)
    {
        // Milliseconds since the Unix epoch; a server reporting 1000 ms more than this stores an
        // offset of 1000.
        long localTime = (DateTime.UtcNow.Ticks - Epoch.Ticks) / TimeSpan.TicksPerMillisecond;
        DELTA_TIME = serverCurrentTime - localTime;
    }
    
    /// <summary>
    /// Return the Current Time in millisecond UTC
    /// </summary>
    public static long CurrentTime
    {
        get
        {
            long localTime = (DateTime.UtcNow.Ticks - Epoch.Ticks)/ TimeSpan.TicksPerMillisecond;
            return (localTime + DELTA_TIME);
        }
    }

    public static DateTime TimeNow
    {
        get
        {
            // Local wall-clock time, not adjusted by the server offset.
            return DateTime.Now;
        }
    }
}
