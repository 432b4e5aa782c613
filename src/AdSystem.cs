/*
 * Wraps the Appodeal SDK for interstitial, rewarded video and banner ads, and registers itself as
 * the SDK listener for all three. A single instance persists across scenes. Start initializes the
 * SDK unless a stored no-ads flag is set, and that flag also makes the show methods skip the SDK
 * and run the caller's callback at once. Show calls store the caller's callbacks in fields. The
 * SDK listener methods (onInterstitial…, onRewardedVideo…, onBanner…) send analytics events and
 * then forward to the underscore-prefixed handlers, which invoke those callbacks. A shared
 * timestamp throttles interstitials against Config.InterAdDelay, and a finished rewarded video
 * also resets it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using AppodealAds.Unity.Api;
using AppodealAds.Unity.Common;
using System;

public class AdSystem : MonoBehaviour, IInterstitialAdListener, IRewardedVideoAdListener, IBannerAdListener
{
    /// <summary>
    /// Singleton set by the first Awake; other scripts and the delayed request coroutine call
    /// through it.
    /// </summary>
    public static AdSystem instance;
    public static bool preparedAdSystem = false;

    bool debug = true;

    /// <summary>
    /// Starts one hour in the past so the first interstitial passes the throttle: Now minus (Now -
    /// 1h) is 3600 seconds, which clears any InterAdDelay under 3600.
    /// </summary>
    public static DateTime previousAdShowStartTime = DateTime.Now.AddHours(-1);
    /// <summary>
    /// Updated only when the SDK reports an interstitial on screen. The one-hour start makes
    /// checkSecondsInterstitialShownTime true at launch for any argument below 3600.
    /// </summary>
    public static DateTime InterstitialAdShownTime = DateTime.Now.AddHours(-1);

   
    /// <summary>
    /// Set by ShowRewardedVideo and not cleared after use, so both callbacks stay in place until
    /// the next ShowRewardedVideo call replaces them.
    /// </summary>
    RewardedCallback rewardedCallback;
    RewardedCloseCallback rewardedCloseCallback;
    public AdUnitReady onAdUnitReady;
    public AdRequested onAdRequested;
    public AdShown onAdShown;
    public AdFailed onAdFailed;
    public AdLoaded onAdLoaded;
    /// <summary>
    /// Overwritten on every showInterstitial call, including with null, so a newer call replaces
    /// any callback still waiting for an earlier ad.
    /// </summary>
    public InterstitialShownInlineCallback interstitialShownInlineCallback;


    bool isRewardedReady = false;
    bool isRewardedCompleted = false;

    [HideInInspector]
    public bool noAds;
    [HideInInspector]
    public bool showWhenInterstitialLoaded=false;



    /// <summary>
    /// Awake runs before Start, so noAds is already read from PlayerPrefs when Init decides whether
    /// to initialize the SDK.
    /// </summary>
    void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else if (instance != this)
        {
            // A second copy destroys its own GameObject, so only the first instance receives SDK
            // callbacks.
            Destroy(this.gameObject);
        }

        DontDestroyOnLoad(this.gameObject);

        // A missing key reads as 0, so ads stay on until noAdsPurchased stores 1.
        if (PlayerPrefs.GetInt("Game.noAds") == 1)
        {
            noAds = true;
        }

    }

    void Start()
    {
        Init();
       
    }

    /// <summary>
    /// When noAds is set, the SDK is never initialized and no listeners are registered.
    /// </summary>
    void Init()
    {
       
        string appKey = "YOUR_APPODEAL_APP_KEY";
        if (noAds)
        {
            return;
        }


        Appodeal.initialize(appKey, Appodeal.INTERSTITIAL | Appodeal.BANNER | Appodeal.REWARDED_VIDEO);
        Appodeal.disableLocationPermissionCheck();
        Appodeal.setLogLevel(AppodealAds.Unity.Api.Appodeal.LogLevel.Verbose);
        // Registering this object for all three ad types is what routes SDK events into the on…
        // methods further down.
        Appodeal.setInterstitialCallbacks(this);
        Appodeal.setRewardedVideoCallbacks(this);
        Appodeal.setBannerCallbacks(this);
        RequestRewardedVideo();
        requestInterstitial();
    }

    void OnApplicationFocus(bool hasFocus)
    {
        if (hasFocus)
        {
            // Passes regained focus to the SDK's resume hook.
            Appodeal.onResume();
        }
    }


    
    /// <summary>
    /// True when more than `seconds` have passed since the last reported interstitial. For example,
    /// an ad shown 40 s ago with seconds = 30 gives 40 &gt; 30, which is true.
    /// </summary>
    public static bool checkSecondsInterstitialShownTime(int seconds)
    {
        return DateTime.Now.Subtract(InterstitialAdShownTime).TotalSeconds > seconds;
    }

    public bool isNoAds()
    {
        return noAds;
    }

    /// <summary>
    /// The PlayerPrefs write keeps later launches from initializing ads. The hide call removes a
    /// banner already on screen.
    /// </summary>
    public void noAdsPurchased()
    {
        PlayerPrefs.SetInt("Game.noAds", 1);
        noAds = true;
        hideBanner();
    }


    public void startBanner()
    {
        if (noAds)
        {
            return;
        }
        Appodeal.show(Appodeal.BANNER_BOTTOM);
        Debug.LogWarning("startBanner");
    }


    public void hideBanner()
    {
        Appodeal.hide(Appodeal.BANNER);
        Debug.LogWarning("hideBanner");
    }


    /// <summary>
    /// This is a coroutine, so it must be started with StartCoroutine. After the wait it calls the
    /// overload below through the singleton.
    /// </summary>
    public IEnumerator requestInterstitial(float seconds)
    {
        yield return new WaitForSeconds(seconds);
        instance.requestInterstitial();
    }

    /// <summary>
    /// Only logs and notifies onAdRequested subscribers. It makes no SDK call itself.
    /// </summary>
    public void requestInterstitial()
    {
        if (noAds)
        {
            return;
        }
        if (debug)
        {
            Debug.Log("Request Interstitial");
        }
        if (onAdRequested != null)
        {
            onAdRequested();
        }

    }


    public void requestAndShowInterstitial()
    {
        if (noAds)
        {
            return;
        }
        // An ad the SDK already holds fires no load event, so it is shown now.
        if (Appodeal.isLoaded(Appodeal.INTERSTITIAL))
        {
            showInterstitial();
            return;
        }
        // The next interstitial load event will show the ad through _onInterstitialLoaded.
        showWhenInterstitialLoaded = true;
        requestInterstitial();
    }


    /// <summary>
    /// The callback runs at once on the no-ads, throttled and not-loaded paths. When an ad is
    /// actually shown, it runs later from _onInterstitialShown once the SDK reports the ad on
    /// screen.
    /// </summary>
    public void showInterstitial(InterstitialShownInlineCallback callback = null)
    {
        interstitialShownInlineCallback = callback;



        if (noAds)
        {
            if (interstitialShownInlineCallback != null)
            {
                interstitialShownInlineCallback();
            }
            interstitialShownInlineCallback = null;
            return;
        }

        

        // Throttle check. With InterAdDelay = 30 and a previous show 10 s ago, 10 < 30, so the ad
        // is skipped and the caller's callback runs.
        if (DateTime.Now.Subtract(previousAdShowStartTime).TotalSeconds < Config.InterAdDelay)
        {

            if (callback != null)
            {
                callback();
            }


            if (debug)
            {
                Debug.Log("Inter hasn't shown previos ad has shown just "+ DateTime.Now.Subtract(previousAdShowStartTime).TotalSeconds.ToString()+" seconds before");
            }

            return;
        }


        // The timestamp is taken before the load check, so even an attempt where no ad is loaded
        // restarts the throttle window.
        previousAdShowStartTime = DateTime.Now;

        if (debug)
        {
            Debug.Log("Showing Interstitial");
        }
        FirebaseManager.instance.SendEvent("interstitial_called");

        if (Appodeal.isLoaded(Appodeal.INTERSTITIAL))
        {

            if (debug)
            {
                Debug.Log("Appodeal: Inter loaded");
            }
            FirebaseManager.instance.SendEvent("interstitial_loaded");
            Appodeal.show(Appodeal.INTERSTITIAL);
        }
        else
        {
            if (interstitialShownInlineCallback != null)
            {
                interstitialShownInlineCallback();
            }
            interstitialShownInlineCallback = null;
            FirebaseManager.instance.SendEvent("interstitial_not_loaded");


            if (debug)
            {
                Debug.Log("Appodeal: Inter not loaded");
            }

        }
    }


    #region InterstitialCallbacks
    /// <summary>
    /// Reached from the SDK's onInterstitialLoaded.
    /// </summary>
    public void _onInterstitialLoaded()
    {
        // This callback will be triggered when interstitial is loaded
        if (debug)
        {
            Debug.Log("On Interstitial Loaded");
        }
        if (onAdLoaded != null)
        {
            onAdLoaded();
        }
        if (showWhenInterstitialLoaded)
        {
            // The flag is cleared before showing, so a later load event does not trigger another
            // automatic show.
            showWhenInterstitialLoaded = false;
            showInterstitial();
        }

    }
    public void _onInterstitialFailed()
    {

        if (debug)
        {
            Debug.Log("On Interstitial Failed");
        }
        if (onAdFailed != null)
        {
            onAdFailed();
        }

    }


    public void _onInterstitialShown()
    {
        if (debug)
        {
            Debug.Log("On Interstitial Shown");
        }
        if (onAdShown != null)
        {
            onAdShown();
        }

        // The callback is cleared after it runs, so it fires once per shown ad.
        if (interstitialShownInlineCallback != null)
        {
            interstitialShownInlineCallback();
            interstitialShownInlineCallback = null;
        }
    }

    #endregion

    #region Rewarded Ad callbacks

    public void _onRewardedVideoLoaded()
    {
        if (debug)
        {
            Debug.Log("On Rewarded Loaded");
        }
    }
    public void _onRewardedVideoFailed()
    {
        if (debug)
        {
            Debug.Log("On Rewarded Failed");
        }
    }

    /// <summary>
    /// Called from onRewardedVideoFinished and from a finished onRewardedVideoClosed. The reward
    /// callback runs once for each of those events the SDK raises.
    /// </summary>
    public void _onRewardedVideoShown()
    {
        if (debug)
        {
            Debug.Log("On Rewarded Shown");
        }
        if (rewardedCallback != null)
        {
            rewardedCallback();
            RequestRewardedVideo();

        }
    }

    /// <summary>
    /// Reached only when the user closes a rewarded video before it finishes.
    /// </summary>
    public void _onRewardedVideoClose()
    {
        if (debug)
        {
            Debug.Log("On Rewarded Close");
        }
        if (rewardedCloseCallback != null)
        {
            rewardedCloseCallback();
            RequestRewardedVideo();
        }
    }

    public void RequestRewardedVideo()
    {
        if (noAds)
        {
            return;
        }
    }

   /// <summary>
   /// Coroutine that grants the stored reward after a fixed 2-second wait.
   /// </summary>
   public IEnumerator runRewardedVideoCallback()
    {
        yield return new WaitForSeconds(2f);
        if (rewardedCallback != null)
        {
            rewardedCallback();


        }
    }

    /// <summary>
    /// With no ads, the reward is granted immediately without any video. When no video is loaded,
    /// the close callback runs as if the user had cancelled. The callbacks are stored before the
    /// show call so that the SDK events arriving later can find them.
    /// </summary>
    public void ShowRewardedVideo(RewardedCallback rewardedCallback, RewardedCloseCallback rewardedCloseCallback)
    {
        if (noAds)
        {
            if (rewardedCallback != null)
            {
                rewardedCallback();
            }
            return;
        }
        if (debug)
        {
            Debug.Log("Showing Rewarded");
        }
        FirebaseManager.instance.SendEvent("rewarded_called");
        this.rewardedCallback = rewardedCallback;
        this.rewardedCloseCallback = rewardedCloseCallback;
        if (isRewardedVideoReady())
        {
            FirebaseManager.instance.SendEvent("rewarded_shown");
            Appodeal.show(Appodeal.REWARDED_VIDEO);
        }
        else
        {

            if (debug)
            {
                Debug.Log("Appodeal: Rewarded is not ready");
            }
            FirebaseManager.instance.SendEvent("rewarded_not_loaded");


            if (rewardedCloseCallback != null)
            {
                rewardedCloseCallback();
            }

        }
    }

    public bool isRewardedVideoReady()
    {
        // Asks the SDK directly whether a rewarded video is cached.
        return Appodeal.isLoaded(Appodeal.REWARDED_VIDEO);
    }
    #endregion


    #region Interstitial

    /// <summary>
    /// SDK listener entry; the isPrecache argument is ignored.
    /// </summary>
    public void onInterstitialLoaded(bool isPrecache)
    {
        FirebaseManager.instance.SendEvent("interstitial_loaded");

        if (debug)
        {
            Debug.Log("Appodeal: onInterstitialLoaded");
        }
        _onInterstitialLoaded();
    }
    public void onInterstitialShown()
    {


        if (debug)
        {
            Debug.Log("Appodeal: onInterstitialShown");
        }
        FirebaseManager.instance.SendEvent("interstitial_shown");
        Api.instance.sendAdAction("interstitial", "impression");
        // This is the time checkSecondsInterstitialShownTime measures against. It differs from
        // previousAdShowStartTime, which is set when a show is requested.
        InterstitialAdShownTime = DateTime.Now;
        _onInterstitialShown();

    }

    public void onInterstitialExpired()
    {

    }

    public void onInterstitialFailedToLoad()
    {

        FirebaseManager.instance.SendEvent("interstitial_failed");
        if (debug)
        {
            Debug.Log("Appodeal: onInterstitialFailedToLoad");
        }
        _onInterstitialFailed();
    }

    public void onInterstitialClosed()
    {
        if (debug)
        {
            Debug.Log("Appodeal: onInterstitialClosed");
        }

    }

    public void onInterstitialClicked()
    {
        FirebaseManager.instance.SendEvent("interstitial_clicked");
        Api.instance.sendAdAction("interstitial", "clicked");


        if (debug)
        {
            Debug.Log("Appodeal: onInterstitialClicked");
        }
    }


    #endregion Interstitial

    #region Rewarded Video

    public void onRewardedVideoLoaded()
    {

        if (debug)
        {
            Debug.Log("Appodeal: onRewardedVideoLoaded");
        }
        FirebaseManager.instance.SendEvent("rewarded_loaded");

        isRewardedCompleted = false;
        isRewardedReady = true;
        _onRewardedVideoLoaded();
    }

    /// <summary>
    /// Only the parameterless overload above updates state; this one does nothing.
    /// </summary>
    public void onRewardedVideoLoaded(bool precache)
    {
    }
    public void onRewardedVideoExpired()
    {
    }
    public void onRewardedVideoFailedToLoad()
    {

        if (debug)
        {
            Debug.Log("Appodeal: onRewardedVideoFailedToLoad");
        }

        FirebaseManager.instance.SendEvent("rewarded_failed");
        isRewardedCompleted = false;
        isRewardedReady = false;
        _onRewardedVideoFailed();
    }

    public void onRewardedVideoShown()
    {
        if (debug)
        {
            Debug.Log("Appodeal onRewardedVideoShown");
        }
        FirebaseManager.instance.SendEvent("rewarded_shown");
        Api.instance.sendAdAction("rewarded", "impression");

        isRewardedReady = false;
    }


    /// <summary>
    /// isFinished true takes the reward path and resets the interstitial throttle. False runs the
    /// close callback.
    /// </summary>
    public void onRewardedVideoClosed(bool isFinished)
    {
        if (debug)
        {
            Debug.Log("Appodeal: onRewardedVideoClosed :" + isFinished);
        }

        if (isFinished)
        {
            // A completed rewarded video counts toward the interstitial throttle. With
            // InterAdDelay = 30, no interstitial appears for 30 s afterwards.
            previousAdShowStartTime = DateTime.Now;
            FirebaseManager.instance.SendEvent("rewarded_completed");
            Api.instance.sendAdAction("rewarded", "completed");
            _onRewardedVideoShown();
            isRewardedCompleted = false;
        }
        else
        {
            FirebaseManager.instance.SendEvent("rewarded_canceled");
            _onRewardedVideoClose();
        }
    }

    /// <summary>
    /// Only this int overload marks completion and grants the reward; the double overload below is
    /// empty.
    /// </summary>
    public void onRewardedVideoFinished(int amount, string name)
    {
        if (debug)
        {
            Debug.Log("Appodeal: onRewardedVideoFinished");
        }
        isRewardedCompleted = true;
        _onRewardedVideoShown();
    }
    public void onRewardedVideoFinished(double amount, string name)
    {
        //NO NEED TO IMPLEMENT IT, IGNORE IT

    }

    #endregion Rewarded Video

    #region BannerAds

    /// <summary>
    /// Each banner listener only logs and sends an analytics event; none of them changes state.
    /// </summary>
    public void onBannerLoaded(bool precache)
    {
        if (debug)
        {
            Debug.Log("Appodeal: onBannerLoaded");
        }
        FirebaseManager.instance.SendEvent("banner_loaded");
    }

    public void onBannerFailedToLoad()
    {

        if (debug)
        {
            Debug.Log("Appodeal: onBannerFailedToLoad");
        }
        FirebaseManager.instance.SendEvent("banner_failed");
    }

    public void onBannerShown()
    {

        if (debug)
        {
            Debug.Log("Appodeal: onBannerShown");
        }

        FirebaseManager.instance.SendEvent("banner_shown");
    }
    public void onBannerClicked()
    {
        if (debug)
        {
            Debug.Log("Appodeal: onBannerClicked");
        }
        FirebaseManager.instance.SendEvent("banner_clicked");
    }


    public void onBannerExpired()
    {

    }

    #endregion

}
