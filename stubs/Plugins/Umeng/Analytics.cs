// Stand-in for the Umeng Analytics SDK: logs what it is sent.
using System.Collections.Generic;
using UnityEngine;

namespace Umeng
{
    public static class Analytics
    {
        public static void StartWithAppKeyAndChannelId(string appKey, string channelId)
        {
            Debug.Log("[Umeng] start, app key " + appKey + ", channel " + channelId);
        }

        public static void SetLogEnabled(bool value)
        {
            Debug.Log("[Umeng] log enabled: " + value);
        }

        public static void Event(string eventId, Dictionary<string, string> attributes)
        {
            Debug.Log("[Umeng] " + eventId + " " + string.Join(", ", attributes));
        }

        public static void onPause()
        {
            Debug.Log("[Umeng] pause");
        }

        public static void onResume()
        {
            Debug.Log("[Umeng] resume");
        }

        public static void onKillProcess()
        {
            Debug.Log("[Umeng] kill process");
        }
    }
}
