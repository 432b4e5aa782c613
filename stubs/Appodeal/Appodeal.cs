// Stand-in for the Appodeal ads SDK: ads "load" at initialize and "play" at once, calling the listeners.
using System;
using System.Collections.Generic;
using AppodealAds.Unity.Common;

namespace AppodealAds.Unity.Api
{
    public static class Appodeal
    {
        public const int INTERSTITIAL = 1;
        public const int BANNER = 2;
        public const int BANNER_BOTTOM = 4;
        public const int REWARDED_VIDEO = 8;

        public enum LogLevel { None, Debug, Verbose }

        static readonly List<string> calls = new List<string>();
        static int loaded;
        static IInterstitialAdListener interstitialListener;
        static IRewardedVideoAdListener rewardedListener;
        static IBannerAdListener bannerListener;

        /// <summary>Every printed line so far, e.g. "[Ads] show INTERSTITIAL".</summary>
        public static IReadOnlyList<string> Calls
        {
            get { return calls.ToArray(); }
        }

        /// <summary>Back to not initialized: nothing loaded, no listeners, no records.</summary>
        public static void Reset()
        {
            calls.Clear();
            loaded = 0;
            interstitialListener = null;
            rewardedListener = null;
            bannerListener = null;
        }

        /// <summary>Loads the given types at once; listeners already set hear "loaded" now, later ones when set.</summary>
        public static void initialize(string appKey, int adTypes)
        {
            Log("initialize " + Names(adTypes));
            // Only types not yet loaded are added and reported, so a second initialize for a
            // loaded type sends no new loaded callback. The Appodeal SDK instead fetches ads from
            // the network after initialize and calls the listeners as each ad arrives.
            int added = Kind(adTypes) & ~loaded;
            loaded |= added;
            NotifyLoaded(added);
        }

        public static void setInterstitialCallbacks(IInterstitialAdListener listener)
        {
            Log("setInterstitialCallbacks");
            interstitialListener = listener;
            NotifyLoaded(loaded & INTERSTITIAL);
        }

        public static void setRewardedVideoCallbacks(IRewardedVideoAdListener listener)
        {
            Log("setRewardedVideoCallbacks");
            rewardedListener = listener;
            NotifyLoaded(loaded & REWARDED_VIDEO);
        }

        public static void setBannerCallbacks(IBannerAdListener listener)
        {
            Log("setBannerCallbacks");
            bannerListener = listener;
            NotifyLoaded(loaded & BANNER);
        }

        public static void setLogLevel(LogLevel level)
        {
            Log("setLogLevel " + level);
        }

        public static void disableLocationPermissionCheck()
        {
            Log("disableLocationPermissionCheck");
        }

        public static void onResume()
        {
            Log("onResume");
        }

        public static bool isLoaded(int adTypes)
        {
            bool result = Kind(adTypes) != 0 && (loaded & Kind(adTypes)) == Kind(adTypes);
            Log("isLoaded " + Names(adTypes) + " -> " + result);
            return result;
        }

        /// <summary>
        /// Plays a loaded ad to its end: interstitial shown, closed; rewarded video shown,
        /// finished(1, "reward"), closed(true); banner shown. False when the type is not loaded.
        /// Ads stay loaded afterwards (as if re-cached at once).
        /// </summary>
        public static bool show(int adTypes)
        {
            Log("show " + Names(adTypes));
            int kind = Kind(adTypes);
            if (kind == 0 || (loaded & kind) != kind)
            {
                return false;
            }
            // All callbacks run synchronously inside show, before it returns; with the Appodeal
            // SDK they come later, as the ad is displayed and then closed by the user.
            if ((kind & INTERSTITIAL) != 0 && interstitialListener != null)
            {
                interstitialListener.onInterstitialShown();
                interstitialListener.onInterstitialClosed();
            }
            if ((kind & REWARDED_VIDEO) != 0 && rewardedListener != null)
            {
                rewardedListener.onRewardedVideoShown();
                rewardedListener.onRewardedVideoFinished(1, "reward");
                rewardedListener.onRewardedVideoClosed(true);
            }
            if ((kind & BANNER) != 0 && bannerListener != null)
            {
                bannerListener.onBannerShown();
            }
            return true;
        }

        /// <summary>
        /// This only logs, while the Appodeal SDK takes the banner off the screen.
        /// </summary>
        public static void hide(int adTypes)
        {
            Log("hide " + Names(adTypes));
        }

        static void NotifyLoaded(int kinds)
        {
            if ((kinds & INTERSTITIAL) != 0 && interstitialListener != null)
            {
                interstitialListener.onInterstitialLoaded(false);
            }
            if ((kinds & REWARDED_VIDEO) != 0 && rewardedListener != null)
            {
                rewardedListener.onRewardedVideoLoaded(false);
            }
            if ((kinds & BANNER) != 0 && bannerListener != null)
            {
                bannerListener.onBannerLoaded(false);
            }
        }

        // A banner position counts as the banner itself.
        static int Kind(int adTypes)
        {
            return (adTypes & (INTERSTITIAL | REWARDED_VIDEO)) | ((adTypes & (BANNER | BANNER_BOTTOM)) != 0 ? BANNER : 0);
        }

        static string Names(int adTypes)
        {
            List<string> names = new List<string>();
            if ((adTypes & INTERSTITIAL) != 0) names.Add("INTERSTITIAL");
            if ((adTypes & BANNER) != 0) names.Add("BANNER");
            if ((adTypes & BANNER_BOTTOM) != 0) names.Add("BANNER_BOTTOM");
            if ((adTypes & REWARDED_VIDEO) != 0) names.Add("REWARDED_VIDEO");
            return names.Count == 0 ? adTypes.ToString() : string.Join("|", names);
        }

        static void Log(string text)
        {
            string line = "[Ads] " + text;
            calls.Add(line);
            Console.WriteLine(line);
        }
    }
}
