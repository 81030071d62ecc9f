// Stand-in for the AppsFlyer SDK: logs what it is sent.
using System.Collections.Generic;
using UnityEngine;

public static class AppsFlyer
{
    public static void setAppsFlyerKey(string key)
    {
        Debug.Log("[AppsFlyer] key " + key);
    }

    public static void setAppID(string appleAppId)
    {
        Debug.Log("[AppsFlyer] app id " + appleAppId);
    }

    public static void init(string devKey, string callbackObject)
    {
        Debug.Log("[AppsFlyer] init, dev key " + devKey + ", callback object " + callbackObject);
    }

    public static void trackRichEvent(string eventName, Dictionary<string, string> eventValues)
    {
        // Only logs here; the real SDK sends the event to AppsFlyer.
        Debug.Log("[AppsFlyer] " + eventName + " " + string.Join(", ", eventValues));
    }
}
