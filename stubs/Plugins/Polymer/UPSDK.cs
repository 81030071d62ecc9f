// Stand-in for the Polymer (UPSDK) ad SDK's callback slots and constants: the game binds its
// handlers here and PolyBaseApi calls them.
using System;

namespace Polymer
{
    public static class UPSDK
    {
        public static Action<bool, string> UPSDKInitFinishedCallback;

        public static Action<string, string> UPInterstitialDidShowCallback;
        public static Action<string, string> UPInterstitialDidClickCallback;
        public static Action<string, string> UPInterstitialDidCloseCallback;

        public static Action<string, string> UPRewardDidOpenCallback;
        public static Action<string, string> UPRewardDidClickCallback;
        public static Action<string, string> UPRewardDidGivenCallback;
        public static Action<string, string> UPRewardDidAbandonCallback;
        public static Action<string, string> UPRewardDidCloseCallback;

        public static Action<string> UPExitAdDidShowCallback;
        public static Action<string> UPExitAdDidClickCallback;
        public static Action<string> UPExitAdDidClickMoreCallback;
        public static Action<string> UPExitAdOnExitCallback;
        public static Action<string> UPExitAdOnCancelCallback;
    }

    public static class UPConstant
    {
        public enum UPAccessPrivacyInfoStatusEnum
        {
            UPAccessPrivacyInfoStatusAccepted,
            UPAccessPrivacyInfoStatusFailed,
            UPAccessPrivacyInfoStatusError
        }
    }
}
