// Stand-in for the Android local-notification plug-in (LocalNotification): nothing is shown; scheduled notifications are kept in Scheduled until cancelled, and every call is logged.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class LocalNotification
{
    /// <summary>Scheduled notifications by id: title, message and delay.</summary>
    public static readonly Dictionary<int, string> Scheduled = new Dictionary<int, string>();

    static LocalNotification() { EngineLoop.Resetting += Scheduled.Clear; }

    public static void SendNotification(int id, TimeSpan delay, string title, string message, Color32 bgColor, bool sound = true, bool vibrate = true, bool lights = true, string bigIcon = "", string soundName = null, string channel = "default")
    {
        Scheduled[id] = title + ": " + message + " (in " + delay + ")";
        Debug.Log("<Notification> #" + id + " " + Scheduled[id]);
    }

    public static void CancelNotification(int id)
    {
        Scheduled.Remove(id);
        Debug.Log("<Notification> cancel #" + id);
    }

    public static void ClearNotifications()
    {
        Scheduled.Clear();
        Debug.Log("<Notification> clear all");
    }
}
