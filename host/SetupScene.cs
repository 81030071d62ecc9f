/*
 * Builds the Setup scene when the player opens it. A camera is created first. A Facade object is
 * then deactivated before its components are added, its events and the ad table are filled in, and
 * only then is it activated. This way the Facade and ad components wake with their fields already
 * set. Three setup objects hook their Init methods to the Facade's setup-finished event. The ad
 * manager's private reward and interstitial arrays are written by reflection.
 */
using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.StandIn;

/// <summary>
/// The Setup scene (build index 0) as the player opens it: its objects are created inactive, their
/// fields set, then activated, as a scene load deserializes before it wakes.
/// </summary>
public static class SetupScene
{
    public static void Register()
    {
        // Only hands Build to the player; Program calls this before Player.Open("Setup"), which
        // runs it.
        Player.RegisterScene("Setup", Build);
    }

    static void Build()
    {
        GameObject cameraGO = new GameObject("Main Camera");
        // The MainCamera tag is what Camera.main looks up.
        cameraGO.tag = "MainCamera";
        cameraGO.AddComponent<Camera>();
        cameraGO.transform.localPosition = new Vector3(0, 0, -10);

        GameObject facadeGO = new GameObject("Facade");
        // Deactivated before any component is added, so none of them wakes until the activation at
        // the end of Build, after every field below is set.
        facadeGO.SetActive(false);
        // Parented under Facade so the EventSystem also stays inactive until Facade is activated.
        new GameObject("EventSystem").AddComponent<EventSystem>().transform.SetParent(facadeGO.transform);
        facadeGO.AddComponent<AudioSource>();
        AdsManager adsManager = facadeGO.AddComponent<AdsManager>();
        AdsEvent ads = facadeGO.AddComponent<AdsEvent>();
        Facade facade = facadeGO.AddComponent<Facade>();

        // These objects are created active; they are reached only through the onSetupFinish
        // listeners below.
        FirebaseSetup firebaseSetup = new GameObject("FirebaseSetup").AddComponent<FirebaseSetup>();
        GameObject umengGO = new GameObject("UmengSetup");
        UmengSetup umengSetup = umengGO.AddComponent<UmengSetup>();
        umengGO.AddComponent<UmengManager>();
        AppsFlyerSetup appsFlyerSetup = new GameObject("AppsFlyerSetup").AddComponent<AppsFlyerSetup>();

        facade.onSetupFinish = new UnityEvent();
        // UnityEvent calls listeners in the order added: Firebase, then Umeng, then AppsFlyer.
        facade.onSetupFinish.AddListener(firebaseSetup.Init);
        facade.onSetupFinish.AddListener(umengSetup.Init);
        facade.onSetupFinish.AddListener(appsFlyerSetup.Init);
        // An empty but non-null event, so invoking it does nothing.
        facade.onMenuSceneLoaded = new UnityEvent();

        // Maps each rewarded ad id to its AdsEvent handler. r_free_diamonds and r3 both give 20
        // diamonds, and r3 also updates the welcome-back count. Only r_free_revive has an abandon
        // handler.
        Set(adsManager, "m_RewardArray", new[]
        {
            Reward(AdsConst.r_free_diamonds, () => ads.OnDidGive_FreeDiamonds(20)),
            Reward(AdsConst.r_free_heart, ads.OnDidGiven_BuyItemPanel_FreeHearts),
            Reward(AdsConst.r_free_revive, ads.OnDidGiven_GameOverPanel_FreeRevive, ads.OnAbandon_GameOverPanel_FreeReive),
            Reward(AdsConst.r_double, ads.OnDidGiven_StageMenuPanel_DoubleItem),
            Reward(AdsConst.r_free_play, ads.OnDidGiven_StageMenuPanel_FreePlay),
            Reward(AdsConst.r0, ads.OnDidGiven_GameOverPanel_20Diamonds),
            Reward(AdsConst.r1, ads.OnDidGiven_BuyItemPanel_FreeRevive),
            Reward(AdsConst.r2, ads.OnDidGiven_SkinPanel_FreeSkin),
            Reward(AdsConst.r3, () => { ads.OnDidGive_FreeDiamonds(20); ads.UpdateWelcomeBackPanelCount(); }),
            Reward(AdsConst.r_unlock_stage, ads.OnDidGiven_StageMenuPanel_UnlcokStage),
        });
        // A single interstitial entry whose three events have no listeners.
        AdsManager.InterstitialCallback interstitial = new AdsManager.InterstitialCallback();
        interstitial.id = AdsConst.Interstitial;
        interstitial.onDidShow = new UnityEvent();
        interstitial.onDidClose = new UnityEvent();
        interstitial.onDidClick = new UnityEvent();
        Set(adsManager, "m_InterstitialArray", new[] { interstitial });

        // Activating last wakes Facade, the ads components and the EventSystem child with the
        // reward and interstitial arrays already in place.
        facadeGO.SetActive(true);
    }

    /// <summary>
    /// All five events are created so none is null when invoked; only onDidGiven and, when given,
    /// onDidAbandon get listeners.
    /// </summary>
    static AdsManager.RewardCallback Reward(string id, UnityAction given, UnityAction abandon = null)
    {
        AdsManager.RewardCallback reward = new AdsManager.RewardCallback();
        reward.id = id;
        reward.onDidOpen = new UnityEvent();
        reward.onDidClick = new UnityEvent();
        reward.onDidClose = new UnityEvent();
        reward.onDidGiven = new UnityEvent();
        reward.onDidAbandon = new UnityEvent();
        reward.onDidGiven.AddListener(given);
        if (abandon != null)
        {
            reward.onDidAbandon.AddListener(abandon);
        }
        return reward;
    }

    // The scene file sets private serialized fields; so does its stand-in.
    static void Set(object target, string field, object value)
    {
        // NonPublic | Instance finds fields declared on the runtime type; a misspelt name makes
        // GetField return null and this line throw.
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
    }
}
