/*
 * Schedules a single local "energy recovered" notification each time the app is paused, and clears
 * notifications on start and when the app comes back. The pause handler keeps a per-day count of
 * notifications that came due while the app was away, stored in playerData as tick strings.
 * Install day, or a count above one for the day, stretches the delay to a full day.
 */
using UnityEngine;
using System;

public class NotificationTest : MonoBehaviour
{
    public PlayerData playerData;
    void Start()
    {
        ClearNotifications();
    }
    bool waitBack = false;
    public void ClearNotifications()
    {
        LocalNotification.ClearNotifications();
    }

    /// <summary>
    /// Schedules the notification s seconds from now under id 1, which Stop cancels; pushTime is
    /// only logged.
    /// </summary>
    public void Repeating(int s)
    {
        DateTime now = System.DateTime.Now;

        DateTime pushTime = now + System.TimeSpan.FromSeconds(s);
        string message = SimpleLocalization.Instance.GetText("Tap to play now");
        string title = SimpleLocalization.Instance.GetText("Energy fully recovered!");
        Debug.Log("下次push时间" + pushTime);

        LocalNotification.SendNotification(1, System.TimeSpan.FromSeconds(s), title, message, new UnityEngine.Color32(1, 1, 1, 1), true, true, true, "bigicon", "boing", "default", "default");
    }

    public void Stop()
    {
        LocalNotification.CancelNotification(1);
    }

    void OnApplicationPause(bool pause)
    {
        // Without playerData, pausing and resuming do nothing.
        if (playerData == null)
        {
            return;
        }

            DateTime now = System.DateTime.Now;

        if (pause)
        {
            System.DateTime installTime = Facade.Instance.InstallTime;

            // The daily count is reset when the last pause fell on another date.
            if (new System.DateTime(long.Parse(playerData.PushTime)).Date != now.Date)
            {
                Debug.Log("从新计数");
                playerData.PushCount4Day = 0;
            }
            int delay = Facade.Instance.GetPushNotificationDelay;

            playerData.PushTime = now.Ticks.ToString();
            // Example: if two notifications have already fired today, the delay becomes 86400
            // seconds.
            if (now.Date == installTime.Date || playerData.PushCount4Day > 1)
            { 
                delay = 24 * 60 * 60;
            }

            Repeating(delay);

            playerData.PushFinishTime = (now + System.TimeSpan.FromSeconds(delay)).Ticks.ToString();

            waitBack = true;
        }
        else
        {
            // The resume branch runs only after a pause in this session has stored PushTime and
            // PushFinishTime.
            if (waitBack)
            {
                System.DateTime pushTime = new DateTime(long.Parse(playerData.PushTime));
                System.DateTime finishTime = new DateTime(long.Parse(playerData.PushFinishTime));
                // Counts only when the notification should have fired while away and the pause was
                // on today's date.
                if (finishTime < now)
                {
                    if (pushTime.Date == now.Date)
                    {
                        Debug.Log("计数成功");
                        playerData.PushCount4Day += 1;
                    }
                }

                ClearNotifications();
            }
        }
    }

    public void OnAction(string identifier)
    {
        Debug.Log("Got action " + identifier);
        PushEventButton. PushOpenGameEvent ("10");

    }
}
