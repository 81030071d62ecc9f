/*
 * Singleton wrapper around the Polymer ad SDK for rewarded and interstitial ads. Awake registers
 * the SDK callbacks, then either initializes the SDK at once or first runs the European privacy
 * check. Show calls record the current ad button and reset the click and given flags. The SDK
 * callbacks find the Inspector-configured entry whose id equals the reported placement id and
 * invoke its UnityEvents, and this is how game code such as reward granting is reached. When a
 * reward ad closes, the flags set during its callbacks decide the result code sent to analytics.
 */
using UnityEngine;
using Polymer;
using UnityEngine.Events;
using System;

public class AdsManager : MonoBehaviour {

    public static AdsManager Instance = null;

    [Serializable]
    public class InterstitialCallback {
        public string id;
        public UnityEvent onDidClose;
        public UnityEvent onDidShow;
        public UnityEvent onDidClick;
    }

    [Serializable]
    public class RewardCallback {
        public string id;
        public UnityEvent onDidClose;
        public UnityEvent onDidOpen;
        public UnityEvent onDidClick;
        public UnityEvent onDidGiven;
        public UnityEvent onDidAbandon;
    }

	[SerializeField]
	InterstitialCallback[] m_InterstitialArray;
	[SerializeField]
	RewardCallback[] m_RewardArray;

	/// <summary>
	/// When this is true in Awake, callback registration is skipped; the privacy check and SDK init
	/// run either way.
	/// </summary>
	public bool inited = false;

    /// <summary>
    /// 当前的广告按钮
    /// </summary>
    public PushEventButton.AdButton nowADButton;
    /// <summary>
    /// 当前广告是否已经被点击
    /// </summary>
    public bool didClick = false;
    /// <summary>
    /// 当前广告是否已经奖励
    /// </summary>
    public bool didGiven = false;
    /// <summary>
    /// 当前广告按钮附加字符串
    /// </summary>
    public string addStr4Button;

    #region 对外接口
    public bool IsRewardReady(){
		return PolyBaseApi.isRewardReady ();
	}

	/// <summary>
	/// 播放激励广告.
	/// cpCustomId 自定义广告id,用以回调获取知道回调的的id. 
    /// </summary>
    public void ShowRewardAd(string cpCustomId,PushEventButton.AdButton adButton, string addStr4Button) {
        // These four fields describe the ad being started. The SDK callbacks update the flags and
        // the close callback reads all four, so they are set before any early return.
        nowADButton = adButton;
        didClick = false;
        didGiven = false;
        this.addStr4Button = addStr4Button;
        // When Facade forbids reward ads, only result code 421 is sent; no ad and no message are
        // shown.
        if (!Facade.Instance.CanPlayRewardAd) {
            PushEventButton.PushEvent4AD(adButton, addStr4Button, "421");
            return;
        }
        // In the editor no SDK ad runs. The given callback fires synchronously with the caller's
        // id, so the reward UnityEvent runs before this method returns, and no close callback
        // follows.
        if (Application.isEditor) {
            PushEventButton.PushEvent4AD(nowADButton,addStr4Button,"byEditor");
            actionForSdkRewardDidGiven(cpCustomId, "by editor");
        }else if (PolyBaseApi.isRewardReady()) {
            // A loading message covers the wait; the SDK's click, given, abandon or close callback
            // hides it.
            Facade.Instance.ShowMessagePanel(SimpleLocalization.Instance.GetText("Loading..."), false, false);
            PolyBaseApi.showRewardAd(cpCustomId);
        } else {
            PushEventButton.PushEvent4AD(adButton, addStr4Button, "420");
            Facade.Instance.ShowMessagePanel(SimpleLocalization.Instance.GetText("Request failed, please try later."), true, true);
        }
    }
	
	/// <summary>
	/// 查看插屏广告是否加载完成.
	/// 插屏广告id不可为null.它由策划后台自定义.
	/// </summary>
	public bool IsInterstitialReady(string cpPlaceId){
		return PolyBaseApi.isInterstitialReady (cpPlaceId);
	}

	/// <summary>
	/// 播放插屏广告.
	/// cpCustomId 自定义广告id.
	/// </summary>
	public void ShowIntersitialAd(string cpPlaceId){
        // The loading message shows before the SDK is asked; only the interstitial close callback
        // hides it.
        Facade.Instance.ShowMessagePanel(SimpleLocalization.Instance.GetText("Loading..."), false,false);
		PolyBaseApi.showIntersitialAd (cpPlaceId);
	}
    #endregion

    public void Awake () {
		Instance = this;
		if (!inited) {
			// Routes each SDK event to the handler below; without this the reward and interstitial
			// UnityEvents would never fire.
			UPSDK.UPSDKInitFinishedCallback = actionForSdkInitFinish;

            UPSDK.UPInterstitialDidClickCallback = actionForInterstitialDidClick;
			UPSDK.UPInterstitialDidCloseCallback = actionForInterstitialDidClose;
			UPSDK.UPInterstitialDidShowCallback = actionForInterstitialDidShow;

			UPSDK.UPRewardDidOpenCallback = actionForSdkRewardDidOpen;
			UPSDK.UPRewardDidClickCallback = actionForSdkRewardDidClick;
			UPSDK.UPRewardDidCloseCallback = actionForSdkRewardDidClose;
			UPSDK.UPRewardDidGivenCallback = actionForSdkRewardDidGiven;
			UPSDK.UPRewardDidAbandonCallback = actionForSdkRewardDidAbandon;

			UPSDK.UPExitAdDidShowCallback = actionForSdkExitAdDidShow;
			UPSDK.UPExitAdDidClickCallback = actionForSdkExitAdDidClick;
			UPSDK.UPExitAdDidClickMoreCallback = actionForSdkExitAdDidClickMore;
			UPSDK.UPExitAdOnExitCallback = actionForSdkExitAdOnExit;
			UPSDK.UPExitAdOnCancelCallback = actionForSdkExitAdDidOnCancel;
		}
		inited = true;

		UPConstant.UPAccessPrivacyInfoStatusEnum result = PolyBaseApi.getAccessPrivacyInfoStatus ();
		// An error or failed privacy status leads to the EU check, whose callback decides whether
		// the privacy status must be reported before init; any other status initializes the SDK
		// directly.
		if (result == UPConstant.UPAccessPrivacyInfoStatusEnum.UPAccessPrivacyInfoStatusError ||
			result == UPConstant.UPAccessPrivacyInfoStatusEnum.UPAccessPrivacyInfoStatusFailed) {
			PolyBaseApi.isEuropeanUnionUser (isEuropeanUserCallback);
		} else {
			string backValue = PolyBaseApi.initPolyAdSDK (0);
			Debug.Log ("initPolyAdSDK ====> " + backValue);
		}
    }

	#region ResultCallbacks
	void isEuropeanUserCallback(bool result, string msg){
		// EU users go through notifyAccessPrivacyInfoStatus, whose callback initializes the SDK
		// whatever status it reports; other users initialize straight away.
		if (result) {
			PolyBaseApi.notifyAccessPrivacyInfoStatus (accessPrivacyInforCallback);
		} else {
			string backValue = PolyBaseApi.initPolyAdSDK (0);
			Debug.Log ("initPolyAdSDK ====> " + backValue);
		}
	}
	void accessPrivacyInforCallback(UPConstant.UPAccessPrivacyInfoStatusEnum result, string msg){
		PolyBaseApi.initPolyAdSDK (0);
		Debug.Log ("===> accessPrivacyInforCallback Event result: "+result+","+msg);
	}

	void actionForSdkExitAdDidShow(string msg)
	{
		Debug.Log ("===> actionForSdkExitAdDidShow Callback");
	}

	void actionForSdkExitAdDidClick(string msg)
	{
		Debug.Log ("===> actionForSdkExitAdDidClick Callback");
	}
	
	void actionForSdkExitAdDidClickMore(string msg)
	{
		Debug.Log ("===> actionForSdkExitAdDidClickMore Callback");
	}
	
	void actionForSdkExitAdOnExit(string msg)
	{
		Debug.Log ("===> actionForSdkExitAdOnExit Callback");
	}
	
	void actionForSdkExitAdDidOnCancel(string msg)
	{
		Debug.Log ("===> actionForSdkExitAdDidOnCancel Callback");
    }

    void actionForSdkRewardDidOpen(string placeId, string msg) {
        Debug.Log("===> actionForSdkRewardDidOpen Callback at: " + placeId);
        // Menu music stops while the reward ad plays and restarts in the close callback.
        Facade.Instance.StopMenuSceneBGM();
        foreach (RewardCallback item in m_RewardArray) {
            if (item.id.Equals(placeId)) {
                item.onDidOpen.Invoke();
                break;
            }
        }
    }

    void actionForSdkRewardDidClick(string placeId, string msg) {
        didClick = true;
        Debug.Log("===> actionForSdkRewardDidClick Callback at: " + placeId);
        foreach (RewardCallback item in m_RewardArray) {
            if (item.id.Equals(placeId)) {
                item.onDidClick.Invoke();
                break;
            }
        }
        Facade.Instance.HideMessagePanel();
    }

    void actionForSdkRewardDidClose(string placeId, string msg) {
        Facade.Instance.PlayMenuSceneBGM(null,-1f,-1f,false);
        Debug.Log("===> actionForSdkRewardDidClose Callback at: " + placeId);
        foreach (RewardCallback item in m_RewardArray) {
            if (item.id.Equals(placeId)) {
                item.onDidClose.Invoke();
                break;
            }
        }
        Facade.Instance.HideMessagePanel();
        //收集信息用于打点
        string resultCode = string.Empty;
        // Worked cases: given and clicked sends 411, given without a click sends 410, and not
        // given sends 422 even if the ad was clicked.
        if (didGiven && didClick) {
            resultCode = "411";
        } else if (didGiven) {
            resultCode = "410";
        } else {
            resultCode = "422";
        }
        PushEventButton.PushEvent4AD(nowADButton, addStr4Button, resultCode);
    }

    void actionForSdkRewardDidGiven(string placeId, string msg) {
        // Set before the UnityEvents run so that the close callback can report the grant.
        didGiven = true;
        Debug.Log("===> actionForSdkRewardDidGiven Callback at: " + placeId);
        foreach (RewardCallback item in m_RewardArray) {
            if (item.id.Equals(placeId)) {
                item.onDidGiven.Invoke();
                break;
            }
        }
        Facade.Instance.HideMessagePanel();
    }

    void actionForSdkRewardDidAbandon(string placeId, string msg) {
        Debug.Log("===> actionForSdkRewardDidAbandon Callback at: " + placeId);
        foreach (RewardCallback item in m_RewardArray) {
            if (item.id.Equals(placeId)) {
                item.onDidAbandon.Invoke();
                break;
            }
        }
        Facade.Instance.HideMessagePanel();
    }

    void actionForSdkInitFinish(bool result, string msg) {
        // Load callbacks are set only after init finishes: one for each configured interstitial
        // id, plus one shared reward load callback.
        Debug.Log("===> actionForSdkInitFinish Callback r: " + result+", msg: "+msg);
        foreach (InterstitialCallback item in m_InterstitialArray) {
            PolyBaseApi.setIntersitialLoadCallback(item.id,actionForIntsLoadSuccess, actionForIntsLoadFail);
        }
        PolyBaseApi.setRewardVideoLoadCallback(actionForRewardLoadSuccess, actionForRewardLoadFail);
	}

    void actionForRewardLoadFail(string placeId, string msg) {
        Debug.Log("===> actionForRewardLoadFail Callback at: " + placeId+", fail reason: "+msg);
    }
    void actionForRewardLoadSuccess(string placeId, string msg) {
        Debug.Log("===> actionForRewardLoadSuccess Callback at: " + placeId);
        // Facade is notified each time a reward video finishes loading.
        Facade.Instance.OnRewardLoadSuccess();
    }

    void actionForIntsLoadFail(string placeId, string msg) {
        Debug.Log("===> actionForIntsLoadFail Callback at: " + placeId);
        // Interstitial load failures are reported under the ADInsert207 button, with the SDK's
        // message as the result.
        PushEventButton.PushEvent4AD(PushEventButton.AdButton.ADInsert207,string.Empty,msg);
    }
    void actionForIntsLoadSuccess(string placeId, string msg) {
        Debug.Log("===> actionForIntsLoadSuccess Callback at: " + placeId);
    }

    void actionForInterstitialDidShow(string placeId, string msg) {
        Debug.Log("===> actionForInterstitialDidShow Callback at: " + placeId);
        foreach (InterstitialCallback item in m_InterstitialArray) {
            if (item.id.Equals(placeId)) {
                item.onDidShow.Invoke();
                break;
            }
        }
        // Each shown interstitial sends the same fixed analytics event, whatever its placement id.
        PushEventButton.PushEvent("207", "410", "510", PushEventButton.PushEventType.ADInsert.ToString());
    }

    void actionForInterstitialDidClick(string placeId, string msg) {
        Debug.Log("===> actionForInterstitialDidClick Callback at: " + placeId);
        foreach (InterstitialCallback item in m_InterstitialArray) {
            if (item.id.Equals(placeId)) {
                item.onDidClick.Invoke();
                break;
            }
        }
    }

    void actionForInterstitialDidClose(string placeId, string msg) {
        Debug.Log("===> actionForInterstitialDidClose Callback at: " + placeId);
        foreach (InterstitialCallback item in m_InterstitialArray) {
            if (item.id.Equals(placeId)) {
                item.onDidClose.Invoke();
                break;
            }
        }
        Facade.Instance.HideMessagePanel();
    }
    #endregion
}
