/*
 * Wraps the Appodeal SDK for bottom banners and rewarded videos and acts as its own callback
 * listener. Awake publishes the instance statically. Start initializes the SDK once when the
 * profile has ads enabled, and the coroutine then registers the callbacks and marks the manager
 * initialized. A rewarded request stores the caller's handlers, and the SDK's finished and closed
 * callbacks invoke them later. With ads disabled, the handlers run at once instead. Shown and
 * loaded events are reported to analytics, and a loaded rewarded video also fires a signal.
 */
using System;
using AppodealAds.Unity.Api;
using AppodealAds.Unity.Common;
using Crossword;
using Extensions;
using Signals;
using UnityEngine;
using System.Collections;
using Zenject;

public class AppodealManager : MonoBehaviour, IBannerAdListener, IRewardedVideoAdListener
{
    [Inject] private PlayerProfile _playerProfile;
    [Inject] private SignalBus _signalBus;
    [Inject] private AnalyticsManager analyticsManager;

    /// <summary>
    /// Set inside InitCoroutine. StartCoroutine runs the coroutine up to its first yield, so a
    /// repeated Init call sees the flag and skips initialization.
    /// </summary>
    private bool inited = false;

    /// <summary>
    /// These hold the handlers from the latest ShowVideoIfAvailable call, and each new call
    /// replaces them.
    /// </summary>
    private Action OnVideoReceivedReward;
    private Action OnVideoCloseHandler;
    private Action OnInterReward;

    const string Banner_iphone = "Banner_iphone";
    const string Banner_ipad = "Banner_ipad";
    const string Rewarded_iphone = "Rewarded_iphone";
    const string Rewarded_ipad = "Rewarded_ipad";
    const string Banner = "Banner";
    const string Rewarded = "Rewarded";

    public static AppodealManager Instance { get; private set; }

    private void Awake ()
    {
        // Each Awake overwrites this, so the last instance to wake is the one reachable
        // statically.
        Instance = this;
    }

    private void Start()
    {
        Init();
    }

    public void Init ()
    {
        if (!inited && _playerProfile.ADSEnabled)
        {
            string appToken = "APPODEAL_APP_KEY";
            Appodeal.disableLocationPermissionCheck();
            Appodeal.initialize(appToken, Appodeal.BANNER | Appodeal.REWARDED_VIDEO);
            StartCoroutine(InitCoroutine());
        }
    }

    IEnumerator InitCoroutine()
    {
        Appodeal.setBannerCallbacks(this);
        Appodeal.setSmartBanners(false);
        Appodeal.setRewardedVideoCallbacks(this);
        inited = true;
        yield return null;
    }

    public bool IsExistReward ()
    {
        return Appodeal.isLoaded(Appodeal.REWARDED_VIDEO) && Appodeal.canShow(Appodeal.REWARDED_VIDEO, GetPlacement(Appodeal.REWARDED_VIDEO));
    }

    public void ShowVideoIfAvailable (Action onRewardHandler, Action onVideoCloseHandler = null)
    {
        if (!_playerProfile.ADSEnabled)
        {
            // With ads off, the reward is granted immediately without any video.
            onRewardHandler.SafeInvoke();
            if (onVideoCloseHandler != null)
                onVideoCloseHandler.SafeInvoke();
            return;
        }
        OnVideoReceivedReward = onRewardHandler;
        OnVideoCloseHandler = onVideoCloseHandler;
        // If no video can be shown, nothing is displayed and no handler runs now, but the handlers
        // stay stored for the SDK callbacks.
        if (Appodeal.isLoaded(Appodeal.REWARDED_VIDEO) && Appodeal.canShow(Appodeal.REWARDED_VIDEO, GetPlacement(Appodeal.REWARDED_VIDEO)))
        {
            Appodeal.show(Appodeal.REWARDED_VIDEO, GetPlacement(Appodeal.REWARDED_VIDEO));
        }
    }

    public void ShowBanner()
    {
        if (!_playerProfile.ADSEnabled)
            return;

        Appodeal.show(Appodeal.BANNER_BOTTOM, GetPlacement(Appodeal.BANNER_BOTTOM));
    }

    public void HideBanner()
    {
        // Unlike ShowBanner, this runs even when ads are disabled.
        Appodeal.hide(Appodeal.BANNER_BOTTOM);
        Appodeal.hideBannerView();
    }

    private string GetPlacement(int id)
    {
        // Maps an ad type flag to its placement name, and any other type gets an empty placement.
        switch (id)
        {
            case Appodeal.BANNER_BOTTOM:
                return Banner;

            case Appodeal.REWARDED_VIDEO:
                return Rewarded;

            default:
                return string.Empty;
        }
    }

    public void onBannerClicked()
    {
        Debug.Log("onBannerClicked");
    }

    public void onBannerExpired()
    {
        Debug.Log("onBannerExpired");
    }

    public void onBannerFailedToLoad()
    {
        Debug.Log("onBannerFailedToLoad");
    }

    public void onBannerLoaded(bool isPrecache)
    {
        Debug.Log("onBannerLoaded");
    }

    public void onBannerShown()
    {
        analyticsManager.ad_banner_show();
        Debug.Log("onBannerShown");
    }

    public void onRewardedVideoClosed(bool finished)
    {
        if (OnVideoCloseHandler != null)
            OnVideoCloseHandler.SafeInvoke();
        Debug.Log("onRewardedVideoClosed");
    }

    public void onRewardedVideoExpired()
    {
        Debug.Log("onRewardedVideoExpired");
    }

    public void onRewardedVideoFailedToLoad()
    {
        Debug.Log("onRewardedVideoFailedToLoad");
    }

    public void onRewardedVideoFinished(double amount, string name)
    {
        // The reward fires only when the video finishes. Closing the video runs the separate close
        // handler in onRewardedVideoClosed.
        if (OnVideoReceivedReward != null)
            OnVideoReceivedReward.SafeInvoke();

        Debug.Log("onRewardedVideoFinished");
    }

    public void onRewardedVideoLoaded(bool precache)
    {
        analyticsManager.ad_rewarded_success();
        // Lets subscribers react when a rewarded video becomes available.
        _signalBus.Fire<LoadRewardSignal>();
        Debug.Log("onRewardedVideoLoaded");
    }

    public void onRewardedVideoShown()
    {
        analyticsManager.ad_rewarded_shown();
        Debug.Log("onRewardedVideoShown");
    }
}
