/*
 * Waits for the Firebase dependency check, then, only if it reports Available, sends the analytics
 * events queued in the two static lists, takes the default storage instance and sets init. Init
 * starts the check and returns at once; the stored continuation does the rest when the check
 * completes. If the check reports any other status, an error is logged, init stays false and
 * storage stays null.
 */
using System.Collections.Generic;
using UnityEngine;
using Firebase;
using Firebase.Storage;
using Firebase.Analytics;
using System.Threading.Tasks;
using System;

public class FirebaseSetup : MonoBehaviour
{
    /// <summary>
    /// Held in a static, so each Init call replaces it.
    /// </summary>
    static Action<Task<DependencyStatus>> cb;
    public static bool init = false;
    public static FirebaseStorage storage = null;
    /// <summary>
    /// Parallel to parList: entry i of parList holds the parameters for entry i here, so both lists
    /// must stay the same length.
    /// </summary>
    public static List<string> eventNameList = new List<string>();
    public static List<Parameter[]> parList = new List<Parameter[]>();


    public void Init()
    {
        DontDestroyOnLoad(this);
        Debug.Log("FirebaseSetup");
        cb = task =>
         {
             var dependencyStatus = task.Result;
             if (dependencyStatus == Firebase.DependencyStatus.Available)
             {
                 // Flushes queued events in the order they were added, then empties both lists so
                 // a later Init does not send them again.
                 for (int i = 0; i != eventNameList.Count; i++)
                 {
                     FirebaseAnalytics.LogEvent(eventNameList[i], parList[i]);
                 }
                 eventNameList.Clear();
                 parList.Clear();

                 // Set a flag here to indicate whether Firebase is ready to use by your app.
                 Debug.LogWarning("Firebase is ready to use by your application.");
                 storage = FirebaseStorage.DefaultInstance;
                 Debug.Log("成功获取Stoage");
                 // Set after storage is assigned, so code that sees init as true finds storage
                 // set.
                 init = true;
             }
             else
             {
                 Debug.LogError(System.String.Format(
                   "Could not resolve all Firebase dependencies: {0}", dependencyStatus));
                 // Firebase Unity SDK is not safe to use here.
             }
             return;
         };
        FirebaseApp.CheckAndFixDependenciesAsync().
    ContinueWith(cb);
    }

}
