/*
 * Sends analytics events to Umeng, AppsFlyer and Firebase Analytics. Every helper builds a string
 * dictionary with short keys, such as "u" for the value of Facade.Instance.GetUserInfo, and
 * funnels it into PushEvent(string, Dictionary), which logs it and forwards it. While an SDK's
 * setup flag is false, the event name and parameters are appended, in matching order, to that
 * setup class's lists instead of being sent. As a component, it wires its own Button to send an
 * event built from its Inspector fields.
 */
using System.Collections.Generic;
using UnityEngine;

using UnityEngine.UI;
using Firebase.Analytics;


public class PushEventButton : MonoBehaviour {

    public enum PushEventType {
        Store=0,   
        Setting,   
        Play,   
        Unlock,
        AD, 
        Energy,
        Diamond,
        Receive,
        CoinRevive,
        DiamondRevive,
        Share,
        ADInsert,
		Rank,
		Achievements,
        CD_click
    }

    public enum AdType
    {
        ad520 = 520,
        ad501 = 501,
        ad502 = 502,
        ad503 = 503,
        ad504_ = 504,
        ad505_ = 505,
        ad000 = 0
    }


    public enum AdButton {
        NONE,
        AD201_520,
        AD201_504_, 
        AD202_520,
        AD202_505_,
        AD2040_520, 
        AD2041_520,
        AD2042_520,
        AD205_,
        AD206_520,
        AD207_520,
        AD207_506,
        ADInsert207
    }

    public AdType ad;
    public PushEventType eventType;
    public string panel = string.Empty;
    public string panelAdd = string.Empty;
    public string adAdd = string.Empty;

    void Start()
    {
        // Needs a Button on the same GameObject; each click sends one event.
        GetComponent<Button>().onClick.AddListener(PushEvent);
    }
    
    //广告点击事件上报
    public static void PushEvent4AD(AdButton button, string addStr4Button ,string result ) {
        // The event name is the enum name plus the suffix, e.g. AD201_520 with "_b" gives
        // "AD201_520_b", sent with "u" and the result under "r".
        string userinfo = Facade.Instance.GetUserInfo;
        var dict=new Dictionary<string,string>();
        dict.Add("u",userinfo);
        dict.Add("r", result);

        string eventName = button.ToString()+ addStr4Button;
        PushEvent(eventName,dict);

        if(button!= AdButton.ADInsert207) {
            // A new dictionary is built rather than adding "p" to dict, because dict may already
            // be queued in UmengSetup.parList and would change under that entry. Every button
            // except ADInsert207 also raises a general "AD" event carrying the specific name in
            // "p".
            var adEventDict = new Dictionary<string, string>(dict);
            adEventDict.Add("p", eventName);
            PushEvent(PushEventType.AD.ToString(), adEventDict);
        }
    }

    public static void PushEvent(string eventStr, Dictionary<string,string> dict) {
        // The log, Umeng and AppsFlyer calls share one try. An exception in any of them is logged
        // and skips the rest of that block, while the Firebase part below still runs.
        try {
            string info = eventStr;
            foreach (var item in dict) {
                info += ("\n" + item.Key + ":" + item.Value);
            }
              Debug.Log(info);
            if (UmengSetup.init) {
                Umeng.Analytics.Event(eventStr, dict);
            }
            else {
                UmengSetup.parList.Add(dict);
                UmengSetup.eventNameList.Add(eventStr);
            }

            AppsFlyer.trackRichEvent(eventStr, dict);
        }catch(System.Exception e) {
            Debug.Log("PushEventError:" + e);
        }

        // Parameters are copied in the dictionary's enumeration order, one Parameter per entry.
        Parameter[] parameters = new Parameter[dict.Count];
        int i = 0;
        foreach (var item in dict) {
            parameters[i] = new Parameter(item.Key, item.Value);
            i++;
        }

        if (FirebaseSetup.init) {
            FirebaseAnalytics.LogEvent(eventStr, parameters);
        }
        else {
            FirebaseSetup.eventNameList.Add(eventStr);
            FirebaseSetup.parList.Add(parameters);
        }
    }

    /// <summary>
    /// type becomes the event name, and the four keys p, a, u and ad are always present.
    /// </summary>
    public static void PushEvent(string p, string a, string ad, string type) {
        string userinfo = Facade.Instance.GetUserInfo;
        var dict = new Dictionary<string, string>();
        dict.Add("p", p);
        dict.Add("a", a);
        dict.Add("u", userinfo);
        dict.Add("ad", ad);

        PushEvent(type, dict);
    }

    /// <summary>
    /// "o2n" records the change as old-new text, e.g. old 3 and lv 4 give "3-4".
    /// </summary>
    public static void PushUserLevel(int old ,int lv) {
        string userinfo = Facade.Instance.GetUserInfo;
        var dict = new Dictionary<string, string>();
        dict.Add("u", userinfo);
        dict.Add("l", lv+"");
        dict.Add("o2n", old+"-"+lv);


        PushEvent("Level", dict);
    }

    public static void PushEvent4TopPlayButton(int stageID) {
        string userinfo = Facade.Instance.GetUserInfo;
        var dict = new Dictionary<string, string>();
        dict.Add("u", userinfo);
        dict.Add("p", stageID+"");

        PushEvent("TopPlay", dict);
    }

    public static void PushOpenGameEvent(string opentype) {
        string userinfo = Facade.Instance.GetUserInfo;
        var dict = new Dictionary<string, string>();
        dict.Add("o", opentype);
        dict.Add("u", userinfo);

        PushEvent("Open", dict);
    }

    //事件发送
    public void PushEvent() {
        // The "p" key is left out when panel is empty. "ad" joins the enum's number and adAdd,
        // e.g. ad501 with adAdd "_x" gives "501_x". The event name is eventType's name, such as
        // "Store".
        string userinfo = Facade.Instance.GetUserInfo;
        var dict = new Dictionary<string, string>();
        if (!string.IsNullOrEmpty(panel)) {
            dict.Add("p", panel);
        }
        dict.Add("a", "1");
        dict.Add("u", userinfo);
        dict.Add("ad", ((int)ad).ToString()+adAdd);

        PushEvent(eventType.ToString(), dict);
    }
}
