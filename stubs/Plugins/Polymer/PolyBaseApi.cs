// Stand-in for the Polymer (UPSDK) ad SDK: an ad network that always has an ad loaded and whose
// viewer watches every ad to the end. Privacy status is accepted; the load callbacks report
// success on the frame after init and after each show, as ads load in the background.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Polymer
{
    sealed class AdLoader : MonoBehaviour
    {
        internal static readonly List<Action> pending = new List<Action>();

        void Update()
        {
            Action[] loads = pending.ToArray();
            pending.Clear();
            foreach (Action load in loads)
            {
                load();
            }
        }
    }

    public static class PolyBaseApi
    {
        static AdLoader loader;

        static void Loaded(Action<string, string> callback, string placeId)
        {
            if (loader == null)
            {
                GameObject go = new GameObject("AdLoader");
                UnityEngine.Object.DontDestroyOnLoad(go);
                loader = go.AddComponent<AdLoader>();
            }
            if (callback != null)
            {
                AdLoader.pending.Add(() => callback(placeId, "loaded"));
            }
        }

        static Action<string, string> rewardLoaded;
        static readonly Dictionary<string, Action<string, string>> interstitialLoaded = new Dictionary<string, Action<string, string>>();

        public static UPConstant.UPAccessPrivacyInfoStatusEnum getAccessPrivacyInfoStatus()
        {
            return UPConstant.UPAccessPrivacyInfoStatusEnum.UPAccessPrivacyInfoStatusAccepted;
        }

        public static void notifyAccessPrivacyInfoStatus(Action<UPConstant.UPAccessPrivacyInfoStatusEnum, string> callback)
        {
            callback(UPConstant.UPAccessPrivacyInfoStatusEnum.UPAccessPrivacyInfoStatusAccepted, "accepted");
        }

        public static void isEuropeanUnionUser(Action<bool, string> callback)
        {
            // Always false here; the real SDK checks the user's region.
            callback(false, "not in the EU");
        }

        public static string initPolyAdSDK(int zone)
        {
            Debug.Log("[Polymer] init, zone " + zone);
            UPSDK.UPSDKInitFinishedCallback?.Invoke(true, "init finished");
            Loaded(rewardLoaded, string.Empty);
            foreach (KeyValuePair<string, Action<string, string>> placement in interstitialLoaded)
            {
                Loaded(placement.Value, placement.Key);
            }
            return "init zone " + zone;
        }

        public static void setRewardVideoLoadCallback(Action<string, string> success, Action<string, string> fail)
        {
            // The fail callback is dropped, as no load fails here; the real SDK reports failed
            // loads through it.
            rewardLoaded = success;
        }

        public static void setIntersitialLoadCallback(string cpPlaceId, Action<string, string> success, Action<string, string> fail)
        {
            interstitialLoaded[cpPlaceId] = success;
        }

        public static bool isRewardReady()
        {
            // Always true here, where the real SDK answers whether a reward video has loaded.
            return true;
        }

        public static bool isInterstitialReady(string cpPlaceId)
        {
            return true;
        }

        public static void showRewardAd(string cpCustomId)
        {
            Debug.Log("[Polymer] reward ad " + cpCustomId + " watched to the end");
            UPSDK.UPRewardDidOpenCallback?.Invoke(cpCustomId, "opened");
            // Given always fires, between open and close; in the real SDK it depends on the viewer
            // finishing the video.
            UPSDK.UPRewardDidGivenCallback?.Invoke(cpCustomId, "given");
            UPSDK.UPRewardDidCloseCallback?.Invoke(cpCustomId, "closed");
            Loaded(rewardLoaded, cpCustomId);
        }

        public static void showIntersitialAd(string cpPlaceId)
        {
            Debug.Log("[Polymer] interstitial " + cpPlaceId + " watched to the end");
            UPSDK.UPInterstitialDidShowCallback?.Invoke(cpPlaceId, "shown");
            UPSDK.UPInterstitialDidCloseCallback?.Invoke(cpPlaceId, "closed");
            Action<string, string> loaded;
            interstitialLoaded.TryGetValue(cpPlaceId, out loaded);
            Loaded(loaded, cpPlaceId);
        }

        public static void showRewardDebugView()
        {
            Debug.Log("[Polymer] reward debug view");
        }

        public static void showInterstitialDebugView()
        {
            Debug.Log("[Polymer] interstitial debug view");
        }
    }
}
