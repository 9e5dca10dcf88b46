// Stand-in for the Appodeal SDK (not the real SDK): no ad network. Nothing loads before initialize, which
// loads the ad types it is given; cache loads only those again. Showing an interstitial or rewarded video
// uses it up and plays it through the listeners at once.
using AppodealAds.Unity.Common;
using UnityEngine;

namespace AppodealAds.Unity.Api
{
    public static class Appodeal
    {
        public const int INTERSTITIAL = 1;
        public const int BANNER = 2;
        public const int BANNER_VIEW = 4;
        public const int REWARDED_VIDEO = 8;
        public const int BANNER_BOTTOM = 16;
        public const int BANNER_HORIZONTAL_CENTER = 32;

        // Test controls and readouts.
        public static bool closeVideoEarly;
        public static bool bannerShowing;
        public static int interstitialsShown;
        public static int rewardedVideosShown;

        static int loaded;
        static int initialized;
        static IBannerAdListener bannerListener;
        static IInterstitialAdListener interstitialListener;
        static IRewardedVideoAdListener rewardedVideoListener;

        public static void Reset()
        {
            loaded = initialized = 0;
            closeVideoEarly = bannerShowing = false;
            interstitialsShown = rewardedVideosShown = 0;
            bannerListener = null;
            interstitialListener = null;
            rewardedVideoListener = null;
        }

        public static void disableNetwork(string network) => Debug.Log("Appodeal: disableNetwork " + network);
        public static void disableLocationPermissionCheck() => Debug.Log("Appodeal: disableLocationPermissionCheck");

        public static void setBannerCallbacks(IBannerAdListener listener)
        {
            Debug.Log("Appodeal: setBannerCallbacks");
            bannerListener = listener;
        }

        public static void setInterstitialCallbacks(IInterstitialAdListener listener)
        {
            Debug.Log("Appodeal: setInterstitialCallbacks");
            interstitialListener = listener;
        }

        public static void setRewardedVideoCallbacks(IRewardedVideoAdListener listener)
        {
            Debug.Log("Appodeal: setRewardedVideoCallbacks");
            rewardedVideoListener = listener;
        }

        public static void initialize(string appKey, int adTypes)
        {
            Debug.Log("Appodeal: initialize " + adTypes);
            initialized |= adTypes;
            loaded |= adTypes;
        }

        public static void cache(int adTypes)
        {
            Debug.Log("Appodeal: cache " + adTypes);
            loaded |= adTypes & initialized;
        }

        public static bool isLoaded(int adTypes)
        {
            Debug.Log("Appodeal: isLoaded " + adTypes);
            return (loaded & adTypes) != 0;
        }

        public static bool show(int adTypes)
        {
            Debug.Log("Appodeal: show " + adTypes);
            // A banner type passed to show returns false and displays nothing in this stub, unlike
            // the SDK, where show with BANNER_BOTTOM displays a bottom banner.
            if (adTypes == INTERSTITIAL && (loaded & INTERSTITIAL) != 0)
            {
                loaded &= ~INTERSTITIAL;
                interstitialsShown++;
                interstitialListener?.onInterstitialShown();
                interstitialListener?.onInterstitialClosed();
                return true;
            }
            if (adTypes == REWARDED_VIDEO && (loaded & REWARDED_VIDEO) != 0)
            {
                loaded &= ~REWARDED_VIDEO;
                rewardedVideosShown++;
                bool finished = !closeVideoEarly;
                rewardedVideoListener?.onRewardedVideoShown();
                if (finished)
                    rewardedVideoListener?.onRewardedVideoFinished(1, "reward");
                rewardedVideoListener?.onRewardedVideoClosed(finished);
                return true;
            }
            return false;
        }

        /// <summary>
        /// The yAxis and xGravity arguments are ignored here, while the SDK uses them to place the
        /// banner.
        /// </summary>
        public static void showBannerView(int yAxis, int xGravity, string placement)
        {
            Debug.Log("Appodeal: showBannerView " + placement);
            bannerShowing = true;
            bannerListener?.onBannerShown();
        }

        public static void hide(int adTypes)
        {
            Debug.Log("Appodeal: hide " + adTypes);
            if ((adTypes & (BANNER | BANNER_VIEW)) != 0)
                bannerShowing = false;
        }

        public static void hideBannerView()
        {
            Debug.Log("Appodeal: hideBannerView");
            bannerShowing = false;
        }
    }
}
