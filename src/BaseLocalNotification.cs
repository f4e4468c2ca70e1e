/*
 * Static helpers that schedule, cancel and clear local notifications through LocalNotification.
 * Every scheduled message gets the same color, flags and string arguments.
 */
using UnityEngine;
using System;

public class BaseLocalNotification : MonoBehaviour
{
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
       
    }
    public static void Notification(int id, System.TimeSpan delay, string title, string message)
    {
        LocalNotification.SendNotification(id, delay, title, message, new Color32(0xff, 68, 68, 255), true, true, true, "app_icon", "notification", "default");
    }
    public static void CancelNotification(int id)
    {
        LocalNotification.CancelNotification(id);
    }
    public static void ClearAllNotification()
    {
        LocalNotification.ClearNotifications();
    }
}
