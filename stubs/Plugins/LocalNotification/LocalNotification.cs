// Stand-in for the LocalNotification plugin: logs the notifications scheduled, cancelled and
// cleared (id, delay, title, message); a phone shows them, this machine has no notifications.
using System;
using UnityEngine;

public static class LocalNotification
{
    public static int SendNotification(int id, TimeSpan delay, string title, string message, Color32 bgColor, bool sound = true, bool vibrate = true, bool lights = true, string bigIcon = "", string soundName = null, string channel = "default", string lastStringArg = null)
    {
        Debug.Log("[LocalNotification] #" + id + " in " + delay + ": " + title + " / " + message);
        return id;
    }

    public static void CancelNotification(int id)
    {
        Debug.Log("[LocalNotification] cancel #" + id);
    }

    public static void ClearNotifications()
    {
        Debug.Log("[LocalNotification] clear");
    }
}
