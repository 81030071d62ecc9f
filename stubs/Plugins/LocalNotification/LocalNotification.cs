// Stand-in for the LocalNotification plugin: keeps and logs the scheduled notifications
// (id -> delay, title, message); cancel and clear remove them.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class LocalNotification
{
    public class Notification
    {
        public readonly TimeSpan Delay;
        public readonly string Title;
        public readonly string Message;

        public Notification(TimeSpan delay, string title, string message)
        {
            Delay = delay;
            Title = title;
            Message = message;
        }
    }

    static readonly Dictionary<int, Notification> scheduled = new Dictionary<int, Notification>();

    /// <summary>The notifications scheduled and not yet cancelled, by id.</summary>
    public static IReadOnlyDictionary<int, Notification> Scheduled
    {
        get { return scheduled; }
    }

    public static int SendNotification(int id, TimeSpan delay, string title, string message, Color32 bgColor, bool sound = true, bool vibrate = true, bool lights = true, string bigIcon = "", string soundName = null, string channel = "default", string lastStringArg = null)
    {
        scheduled[id] = new Notification(delay, title, message);
        Debug.Log("[LocalNotification] #" + id + " in " + delay + ": " + title + " / " + message);
        return id;
    }

    public static void CancelNotification(int id)
    {
        scheduled.Remove(id);
        Debug.Log("[LocalNotification] cancel #" + id);
    }

    public static void ClearNotifications()
    {
        scheduled.Clear();
        Debug.Log("[LocalNotification] clear");
    }
}
