// Stand-in for the Android local-notification plug-in (LocalNotification): nothing is shown; every call is logged.
using System;
using UnityEngine;

public static class LocalNotification
{
    public static void SendNotification(int id, TimeSpan delay, string title, string message, Color32 bgColor, bool sound = true, bool vibrate = true, bool lights = true, string bigIcon = "", string soundName = null, string channel = "default")
    {
        Debug.Log("<Notification> #" + id + " " + title + ": " + message + " (in " + delay + ")");
    }

    public static void CancelNotification(int id)
    {
        Debug.Log("<Notification> cancel #" + id);
    }

    public static void ClearNotifications()
    {
        Debug.Log("<Notification> clear all");
    }
}
