/*
 * Links buttons and ad callbacks for rewarded ads. ShowReward methods store where a reward should
 * fly from and to, or which item it is for, in static fields, then ask AdsManager to play a reward
 * ad under a placement id. The matching OnDidGiven methods are wired to AdsManager's reward
 * callbacks; they read those statics back and grant the reward through Facade. Every instance
 * shares the statics, so the most recent ShowReward or Push call decides what the next reward
 * uses. In the editor AdsManager grants at once, so the given handler runs inside the ShowReward
 * call.
 */
using UnityEngine;

public class AdsEvent : MonoBehaviour {

    public static int unlockStageID = -1;
    public static int freePlayID = -1;

    public PushEventButton.AdButton adButton;

    public string addStr2Button = string.Empty;

    public static string s_freeSkinID=string.Empty;

    /// <summary>
    /// Static so that the instance that starts an ad and the instance whose callback grants it see
    /// the same start and target points.
    /// </summary>
    private static Transform m_DiamondStartTransf;

    private static Transform m_DiamondTargetTransf;

    public static WelcomeBackPanel welcomeBackPanel;


    public static Transform m_HeartTargetTransf;

    public static Transform m_HeartStartTransf;

    public static Transform m_ReviveTargetTransf;

    public static Transform m_ReviveStartTransf;

    public void ShowReward_GameOverPanel_20Diamonds(Transform transf) {
        m_DiamondStartTransf = transf;
        m_DiamondTargetTransf = Facade.Instance.PlayerItemPanelDiamondImageTransf;
        AdsManager.Instance.ShowRewardAd("r0", adButton, addStr2Button);
    }

    /// <summary>
    /// 使用 GameOverPanel 弹出广告的getDiamond接口
    /// </summary>
    public void OnDidGiven_GameOverPanel_20Diamonds() {
        // Always grants a fixed 20 diamonds, flying between the transforms saved by the last
        // ShowReward or Push call.
        Facade.Instance.OnDidGive_FreeDiamonds(m_DiamondStartTransf, m_DiamondTargetTransf, 20);
    }


    public void PushDiamondStartTransf(Transform start) {
        m_DiamondStartTransf = start;
    }

    public void PushDiamondTargetTransf(Transform t) {
        m_DiamondTargetTransf = t;
    }

    public void ShowReward_FreeDiamonds() {
        AdsManager.Instance.ShowRewardAd("r_free_diamonds", adButton, addStr2Button);
    }

    public void ShowReward_FreeDiamonds(Transform diamondStartTransf) {
        m_DiamondStartTransf = diamondStartTransf;
        m_DiamondTargetTransf = Facade.Instance.PlayerItemPanelDiamondImageTransf;
        AdsManager.Instance.ShowRewardAd("r_free_diamonds",adButton,addStr2Button);
    }


    public void DiamondsUP(int count) {
        Facade.Instance.DiamondUP(count);
    }

    public void OnDidGive_FreeDiamonds(int count) {
        // Falls back to the player item panel's diamond image when no target was pushed, so the
        // flight still has an end point.
        if (m_DiamondTargetTransf == null) {
            m_DiamondTargetTransf = Facade.Instance.PlayerItemPanelDiamondImageTransf;
        }
        Facade.Instance.OnDidGive_FreeDiamonds(m_DiamondStartTransf, m_DiamondTargetTransf, count);
    }


    /// <summary>
    /// 欢迎回来按钮
    /// </summary>
    public void ShowReward_DailyDiamonds(Transform diamondStartTransf) {
        // Only the start point changes here; the target stays whatever an earlier call left in the
        // static field.
        m_DiamondStartTransf = diamondStartTransf;
        AdsManager.Instance.ShowRewardAd("r3", adButton, addStr2Button);
    }
    


    public void UpdateWelcomeBackPanelCount() {
        welcomeBackPanel.OnGiven();
    }


    public void PushHeartTargetTransf(Transform t) {
        m_HeartTargetTransf = t;
    }

    public void PushHeartStartTransf(Transform t) {
        m_HeartStartTransf = t;
    }

    public void ShowReward_FreeHearts() {
        AdsManager.Instance.ShowRewardAd("r_free_heart", adButton, addStr2Button);
    }

    /// <summary>
    /// 使用 BuyItemPanel面板中的AD  中的getHeart 接口
    /// </summary>
    public void OnDidGiven_BuyItemPanel_FreeHearts() {
        Facade.Instance.OnDidGive_FreeEnergy(m_HeartStartTransf,m_HeartTargetTransf);
    }

    public void ShowReward_GameOverPanel_FreeRevive() {
        // Facade is told about the revive before the ad is requested, whether or not the ad can
        // then play.
        Facade.Instance.OnClickReviveByRewardAdButton();
        AdsManager.Instance.ShowRewardAd("r_free_revive",adButton,addStr2Button);
    }

    public void OnDidGiven_GameOverPanel_FreeRevive() {
        Facade.Instance.OnReviveByRewardAdFinish();
    }

    public void OnAbandon_GameOverPanel_FreeReive() {
        Facade.Instance.ShowReviveByDiamondButtonAtRevivePanel();
    }


    public void PushReviveTargetTransf(Transform t) {
        m_ReviveTargetTransf = t;
    }

    public void PushReviveStartTransf(Transform t) {
        m_ReviveStartTransf = t;
    }

    public void ShowReward_BuyItemPanel_FreeRevive() {
        AdsManager.Instance.ShowRewardAd("r1", adButton, addStr2Button);
    }

    /// <summary>
    /// 使用 BuyItemPanel面板中的AD  中的Revive接口
    /// </summary>
    public void OnDidGiven_BuyItemPanel_FreeRevive() {
        // Grants a fixed count of 4 revives between the pushed revive transforms.
        Facade.Instance.OnDidGive_FreeRevive(m_ReviveStartTransf, m_ReviveTargetTransf, 4);
    }

    public void ShowReward_StageMenuPanel_UnlcokStage(int id) {
        unlockStageID = id;
        AdsManager.Instance.ShowRewardAd("r_unlock_stage",adButton,addStr2Button);
    }

    public void OnDidGiven_StageMenuPanel_UnlcokStage() {
    }


    public void OnDidGiven_StageMenuPanel_FreePlay() {
        // Both analytics events carry the current freePlayID, which starts at -1, and menu-scene
        // play then starts with that same id.
        PushEventButton.PushEvent("201_TP_"+freePlayID,"1", "504", "Play");
        PushEventButton.PushEvent("TryPlay", new System.Collections.Generic.Dictionary<string, string> {
            { "u", Facade.Instance.GetUserInfo },
            { "id", freePlayID.ToString() }
        });
        Facade.Instance.OnMenuSceneClickPlay(freePlayID, false);
    }

    public void ShowReward_DoubleItem() {
        AdsManager.Instance.ShowRewardAd("r_double",adButton,addStr2Button);
    }

    public void OnDidGiven_StageMenuPanel_DoubleItem() {
        // The start point is whatever diamond start transform was stored last; the target is
        // always the player item panel's diamond image.
        Facade.Instance.GivenDoubleItem(m_DiamondStartTransf,Facade.Instance.PlayerItemPanelDiamondImageTransf);
    }

    /// <summary>
    /// Static, so it takes the ad button and the extra string as parameters instead of reading
    /// instance fields; the skin id is stored in s_freeSkinID before the ad is requested.
    /// </summary>
    public static void ShowReward_SkinPanel_FreeSkin(string freeSkinID, PushEventButton.AdButton adButton, string addStr4Button) {
        s_freeSkinID = freeSkinID;
        AdsManager.Instance.ShowRewardAd("r2", adButton, addStr4Button);
    }

    public void OnDidGiven_SkinPanel_FreeSkin() {
        Facade.Instance.BuySkinByAd();
    }
    
}
