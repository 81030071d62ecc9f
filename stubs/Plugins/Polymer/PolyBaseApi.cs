// Stand-in for the Polymer (UPSDK) ad SDK: an ad network that always has an ad loaded and whose
// viewer watches every ad to the end. Privacy status is accepted; the load callbacks report
// success after init and after each show.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Polymer
{
    public static class PolyBaseApi
    {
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
            callback(false, "not in the EU");
        }

        public static string initPolyAdSDK(int zone)
        {
            Debug.Log("[Polymer] init, zone " + zone);
            UPSDK.UPSDKInitFinishedCallback?.Invoke(true, "init finished");
            rewardLoaded?.Invoke(string.Empty, "loaded");
            foreach (KeyValuePair<string, Action<string, string>> placement in interstitialLoaded)
            {
                placement.Value(placement.Key, "loaded");
            }
            return "init zone " + zone;
        }

        public static void setRewardVideoLoadCallback(Action<string, string> success, Action<string, string> fail)
        {
            rewardLoaded = success;
        }

        public static void setIntersitialLoadCallback(string cpPlaceId, Action<string, string> success, Action<string, string> fail)
        {
            interstitialLoaded[cpPlaceId] = success;
        }

        public static bool isRewardReady()
        {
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
            UPSDK.UPRewardDidGivenCallback?.Invoke(cpCustomId, "given");
            UPSDK.UPRewardDidCloseCallback?.Invoke(cpCustomId, "closed");
            rewardLoaded?.Invoke(cpCustomId, "loaded");
        }

        public static void showIntersitialAd(string cpPlaceId)
        {
            Debug.Log("[Polymer] interstitial " + cpPlaceId + " watched to the end");
            UPSDK.UPInterstitialDidShowCallback?.Invoke(cpPlaceId, "shown");
            UPSDK.UPInterstitialDidCloseCallback?.Invoke(cpPlaceId, "closed");
            Action<string, string> loaded;
            if (interstitialLoaded.TryGetValue(cpPlaceId, out loaded))
            {
                loaded(cpPlaceId, "loaded");
            }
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
