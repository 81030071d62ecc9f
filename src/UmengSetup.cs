/*
 * Starts Umeng analytics, sends the events held in two static parallel lists, and on a first game
 * launch reports user level 0 with the crown total plus a levelup event. The static init flag is
 * set once Init has run.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UmengSetup : MonoBehaviour
{

    public static bool init = false;
    public static List<string> eventNameList = new List<string>();
    public static List<Dictionary<string, string>> parList = new List<Dictionary<string, string>>();

    void Awake()
    {
        DontDestroyOnLoad(gameObject);
    }

    //初始化后才可以调用埋点事件
    public void Init()
    {
        Umeng.Analytics.StartWithAppKeyAndChannelId("YOUR_UMENG_APP_KEY", "Android");
        init = true;
        Umeng.Analytics.SetLogEnabled(true);

        // Each name in eventNameList is sent with the parameters at the same index of parList, so
        // parList needs at least as many entries.
        for (int i = 0; i != eventNameList.Count; i++)
        {
            Umeng.Analytics.Event(eventNameList[i], parList[i]);
        }
        
        StartCoroutine(PushLevel());
    }

    System.Collections.IEnumerator PushLevel()
    {
        // Runs the first-launch check at the end of the frame in which Init was called.
        yield return new WaitForEndOfFrame();
        if (Facade.Instance.IsFirstOpenGame)
        {
            PushEventButton.PushUserLevel(0, Facade.Instance.GetAllCrown());
          
            var eventName = "levelup";
            var data = new Dictionary<string, string>();
            data.Add("u", Facade.Instance.GetUserInfo);
            data.Add("l", "1");
            PushEventButton.PushEvent(eventName, data);
        }

    }

}
