/*
 * Hands out one shared WaitForSeconds per exact duration, creating it on first request, so
 * repeated coroutine waits reuse one object.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Cached WaitForSeconds, one per duration.
/// </summary>
public static class Yielders
{
    private static Dictionary<float, WaitForSeconds> _timeInterval = new Dictionary<float, WaitForSeconds>();

    public static WaitForSeconds Get(float seconds)
    {
        WaitForSeconds wait;
        if (!_timeInterval.TryGetValue(seconds, out wait))
        {
            wait = new WaitForSeconds(seconds);
            _timeInterval.Add(seconds, wait);
        }
        return wait;
    }
}
