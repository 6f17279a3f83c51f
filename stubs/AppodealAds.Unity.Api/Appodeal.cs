// Stand-in for the Appodeal Unity plugin's static Appodeal class (namespace AppodealAds.Unity.Api): the
// ad type ids, initialize, the listener setters, isLoaded/canShow, show and hide. After initialize a
// rewarded video is loaded (the listener hears onRewardedVideoLoaded once it is set); showing it plays
// it to the end: onRewardedVideoShown, onRewardedVideoFinished, onRewardedVideoClosed(true), on the
// caller's (main) thread; a video stays loaded for the next show. A bottom banner shows and hides.
// Stand-in API: Appodeal.BannerShown.
using AppodealAds.Unity.Common;
using UnityEngine;

namespace AppodealAds.Unity.Api
{
    public static class Appodeal
    {
        public const int BANNER = 4;
        public const int BANNER_BOTTOM = 8;
        public const int REWARDED_VIDEO = 128;

        // The reward set for the placement on the ad network's dashboard.
        private const double RewardAmount = 1;
        private const string RewardName = "reward";

        private static int s_initializedTypes;
        private static IBannerAdListener s_bannerListener;
        private static IRewardedVideoAdListener s_rewardedListener;

        // Stand-in API: true while the bottom banner is on screen.
        public static bool BannerShown { get; private set; }

        public static void disableLocationPermissionCheck()
        {
        }

        public static void initialize(string appKey, int adTypes)
        {
            Debug.Log("Appodeal.initialize " + appKey + " types " + adTypes);
            s_initializedTypes |= adTypes;
        }

        public static void setBannerCallbacks(IBannerAdListener listener)
        {
            s_bannerListener = listener;
        }

        public static void setSmartBanners(bool value)
        {
        }

        public static void setRewardedVideoCallbacks(IRewardedVideoAdListener listener)
        {
            s_rewardedListener = listener;
            if (listener != null && isLoaded(REWARDED_VIDEO))
            {
                listener.onRewardedVideoLoaded(false);
            }
        }

        public static bool isLoaded(int adTypes)
        {
            return adTypes == REWARDED_VIDEO && (s_initializedTypes & REWARDED_VIDEO) != 0
                || adTypes == BANNER_BOTTOM && (s_initializedTypes & BANNER) != 0;
        }

        public static bool canShow(int adTypes, string placement)
        {
            return isLoaded(adTypes);
        }

        public static bool show(int adTypes, string placement)
        {
            if (!canShow(adTypes, placement))
            {
                return false;
            }
            Debug.Log("Appodeal.show " + adTypes + " at " + placement);
            if (adTypes == REWARDED_VIDEO)
            {
                if (s_rewardedListener != null)
                {
                    s_rewardedListener.onRewardedVideoShown();
                    s_rewardedListener.onRewardedVideoFinished(RewardAmount, RewardName);
                    s_rewardedListener.onRewardedVideoClosed(true);
                }
            }
            else
            {
                BannerShown = true;
                if (s_bannerListener != null)
                {
                    s_bannerListener.onBannerShown();
                }
            }
            return true;
        }

        public static void hide(int adTypes)
        {
            if (adTypes == BANNER_BOTTOM)
            {
                BannerShown = false;
            }
        }

        public static void hideBannerView()
        {
            BannerShown = false;
        }
    }
}
