/*
 * Keeps one scene-persistent controller over the Heyzap SDK for banner, interstitial and
 * incentivised video ads. Start registers one display listener per ad kind; the listeners turn SDK
 * state strings into flags (ad on screen, video fetch in flight), pause game audio and call
 * RewardVideoAd when a video is watched in full. Public calls are gated by
 * DramemexConfigControllerScript (an AdInterval of 0 or a disabled ad kind means no ads) and by
 * suspendAllAdvertising, which the NoAds purchase holds on. DisplayVideoAd stores the reward kind,
 * and the listener later applies it and prefetches the next video.
 */
using UnityEngine;
using Heyzap;

public class AdControllerScript : MonoBehaviour
{
  /// <summary>
  /// Set by the first Awake; any later copy destroys its own GameObject, so this always names the
  /// surviving controller.
  /// </summary>
  public static AdControllerScript instance
  {
    get;
    private set;
  }

  public enum ERewardType
  {
    Tokens,
    Continue
  }

  public bool debugOutput = false;

  HZBannerShowOptions bannerShowOptions = new HZBannerShowOptions();

  /// <summary>
  /// Records what callers asked for, not whether a banner is on screen: a suspended controller
  /// keeps it true so the banner can come back on resume, and a banner "error" clears it.
  /// </summary>
  bool bannerAdsEnabled = false;
  bool suspendAllAdvertising = false;

  bool fullscreenAdDisplaying;
  bool incentivisedAdDisplaying;
  /// <summary>
  /// True from Fetch until the SDK reports "available" or "fetch_failed", so repeated readiness
  /// polls send one fetch rather than many.
  /// </summary>
  bool fetchingIncentivisedAd;

  /// <summary>
  /// Carries the reward kind from DisplayVideoAd to the completion callback, which arrives later
  /// through the listener.
  /// </summary>
  ERewardType rewardType = ERewardType.Tokens;

  public int rewardForVideoAd = 20;

  void Awake()
  {
    // The return stops a duplicate from overwriting instance or reaching DontDestroyOnLoad.
    if (instance != null)
    {
      Destroy(this.gameObject);
      return;
    }

    instance = this;

    if (ConfigCommonScript.instance != null)
      rewardForVideoAd = ConfigCommonScript.instance.rewardForVideoAd;

    DontDestroyOnLoad(this.gameObject);
  }

  // Use this for initialization
  void Start()
  {
    HeyzapAds.Start("YOUR_HEYZAP_PUBLISHER_ID", HeyzapAds.FLAG_NO_OPTIONS);

    bannerShowOptions.Position = HZBannerShowOptions.POSITION_BOTTOM;

    // Applies the stored NoAds purchase: true suspends everything, false leaves ads allowed.
    SuspendAllAdvertising(SaveDataScript.instance.GetIAPPurchaseItem(EIAPProducts.NoAds));

    // Interstitial Ad display handler
    HZInterstitialAd.AdDisplayListener interstitialDelegate = delegate (string adState, string adTag)
    {
      // The checks are independent ifs, so each callback string runs only its own branch; unknown
      // strings do nothing.
      if (adState.Equals("show"))
      {
        fullscreenAdDisplaying = true;
      }

      if (adState.Equals("hide"))
      {
        fullscreenAdDisplaying = false;
      }

      if (adState.Equals("click"))
      {
        FlurryControllerScript.instance.LogEvent("ClickedInterstitialAd");
      }

      if (adState.Equals("failed"))
      {
      }
      if (adState.Equals("available"))
      {
        /* Invoked when an ad has been successfully loaded. */
      }
      if (adState.Equals("fetch_failed"))
      {
        /* Invoked when an ad has failed to load. */
      }
      if (adState.Equals("audio_starting"))
      {
        // Game audio stays paused until the SDK reports "audio_finished".
        AudioListener.pause = true;
      }
      if (adState.Equals("audio_finished"))
      {
        AudioListener.pause = false;
      }
    };

    HZInterstitialAd.SetDisplayListener(interstitialDelegate);

    // Incentivised Ad display handler
    HZIncentivizedAd.AdDisplayListener incentivisedDelegate = delegate (string adState, string adTag)
    {
      if (adState.Equals("show"))
      {
        fullscreenAdDisplaying = true;
        incentivisedAdDisplaying = true;
      }

      if (adState.Equals("hide"))
      {
        fullscreenAdDisplaying = false;
        incentivisedAdDisplaying = false;
      }

      if (adState.Equals("incentivized_result_complete"))
      {
        // The user has watched the entire video and should be given a reward.
        RewardVideoAd();
        FetchIncentivisedAd();
      }

      if (adState.Equals("incentivized_result_incomplete"))
      {
        // The user did not watch the complete video and should not be given a reward.
        FetchIncentivisedAd();
      }

      if (adState.Equals("click"))
      {
        FlurryControllerScript.instance.LogEvent("ClickedVideoAd");
      }

      if (adState.Equals("failed"))
      {
      }
      if (adState.Equals("available"))
      {
        /* Invoked when an ad has been successfully loaded. */
        fetchingIncentivisedAd = false;
      }
      if (adState.Equals("fetch_failed"))
      {
        /* Invoked when an ad has failed to load. */
        fetchingIncentivisedAd = false;
      }
      if (adState.Equals("audio_starting"))
      {
        AudioListener.pause = true;
      }
      if (adState.Equals("audio_finished"))
      {
        AudioListener.pause = false;
      }
    };
    HZIncentivizedAd.SetDisplayListener(incentivisedDelegate);

    // Banner Ad display handler
    HZBannerAd.AdDisplayListener bannerDelegate = delegate (string adState, string adTag)
    {
      if (adState == "loaded")
      {
        // A banner can finish loading after ads were suspended or turned off in config, so it is
        // hidden as soon as it arrives.
        if (suspendAllAdvertising || !DramemexConfigControllerScript.instance.BannerAdsEnabled())
          HZBannerAd.Hide();
      }

      if (adState == "error")
      {
        // Clearing the request means the next EnableBannerAds(true) is not treated as unchanged
        // and tries to show again.
        bannerAdsEnabled = false;
      }

      if (adState == "click")
      {
        FlurryControllerScript.instance.LogEvent("ClickedBannerAd");
      }
    };
    HZBannerAd.SetDisplayListener(bannerDelegate);

    // Turn off per release config
    if (!Debug.isDebugBuild)
    {
      HeyzapAds.HideDebugLogs();
      HeyzapAds.HideThirdPartyDebugLogs();
    }

    // Prefetches one video at startup so it can be ready by the first request.
    if (DramemexConfigControllerScript.instance.AdInterval() != 0 && DramemexConfigControllerScript.instance.VideoAdsEnabled())
      FetchIncentivisedAd();
  }

  // Update is called once per frame
  void Update()
  {

  }

  private void RewardVideoAd()
  {
    FlurryControllerScript.instance.LogEventWithParameters("RewardVideoAd", "Type", rewardType.ToString());

    switch (rewardType)
    {
      case ERewardType.Tokens:
        // The token amount comes from DramemexConfigControllerScript.VideoReward(); the empty
        // string is passed as AwardTokens' second argument.
        GameControllerScript.instance.AwardTokens(DramemexConfigControllerScript.instance.VideoReward(), string.Empty);
        break;

      case ERewardType.Continue:
        GameControllerScript.instance.ContinueGame();
        break;
    }
  }

  public void EnableBannerAds(bool enable)
  {
    // Repeating the current request does nothing, so a banner hidden by suspension is brought back
    // by SuspendAllAdvertising(false), not by this call.
    if (enable == bannerAdsEnabled)
      return;

    bannerAdsEnabled = enable;

    // Showing needs the request, no suspension and the config flag; enabling while suspended still
    // hides the banner but remembers the request.
    if (enable && !suspendAllAdvertising && DramemexConfigControllerScript.instance.BannerAdsEnabled())
    {
      HZBannerAd.ShowWithOptions(bannerShowOptions);
      if (Debug.isDebugBuild && debugOutput)
        Debug.Log("HZBannerAd show");
    }
    else
    {
      HZBannerAd.Hide();
      if (Debug.isDebugBuild && debugOutput)
        Debug.Log("HZBannerAd hide");
    }
  }

  /// <summary>
  /// Returns true when an ad was shown and also when ads are switched off, so callers get false
  /// only when an ad is allowed but none is loaded. Example: with AdInterval() 0 it returns true
  /// without touching the SDK.
  /// </summary>
  public bool DisplayInterstitialAd()
  {
    if (suspendAllAdvertising || DramemexConfigControllerScript.instance.AdInterval() == 0 || !DramemexConfigControllerScript.instance.InterstitialAdsEnabled())
      return true;

    if (HZInterstitialAd.IsAvailable())
    {
      FlurryControllerScript.instance.LogEvent("DisplayInterstitialAd");
      HZInterstitialAd.Show();
      return true;
    }

    return false;
  }

  public void DisplayVideoAd(ERewardType reward)
  {
    if (DramemexConfigControllerScript.instance.AdInterval() == 0 || !DramemexConfigControllerScript.instance.VideoAdsEnabled())
      return;

    // Stored before showing because the reward is applied from the listener callback, not here.
    rewardType = reward;

    if (Application.isEditor)
    {
      // The editor has no SDK, so the reward is granted at once.
      RewardVideoAd();
    }
    else
    {
      FlurryControllerScript.instance.LogEventWithParameters("DisplayVideoAd", "Type", rewardType.ToString());
      HZIncentivizedAd.Show();
    }
  }

  public bool VideoAdReady()
  {
    // In the editor this reports ready even when config disables video ads.
    if (Application.isEditor)
      return true;

    if (DramemexConfigControllerScript.instance.AdInterval() == 0 || !DramemexConfigControllerScript.instance.VideoAdsEnabled())
      return false;

    if (incentivisedAdDisplaying)
      return false;

    bool adRdy = HZIncentivizedAd.IsAvailable();

    // Polling this also starts a fetch when no video is loaded; the in-flight flag keeps repeated
    // polls from refetching.
    if (!adRdy)
      FetchIncentivisedAd();

    return adRdy;
  }

  void FetchIncentivisedAd()
  {
    if (fetchingIncentivisedAd)
      return;

    fetchingIncentivisedAd = true;
    HZIncentivizedAd.Fetch();
  }

  public void SuspendAllAdvertising(bool suspend)
  {
    // Un-suspending is refused once NoAds is bought, so the purchase keeps ads off for good.
    if (!suspend && SaveDataScript.instance.GetIAPPurchaseItem(EIAPProducts.NoAds))
      return;

    suspendAllAdvertising = suspend;

    if (suspendAllAdvertising)
    {
      // Hides only a banner that was requested; the request itself is kept for resuming.
      if (bannerAdsEnabled)
      {
        HZBannerAd.Hide();
        if (Debug.isDebugBuild && debugOutput)
          Debug.Log("HZBannerAd hide");
      }
    }
    else
    {
      if (bannerAdsEnabled && DramemexConfigControllerScript.instance.BannerAdsEnabled())
      {
        HZBannerAd.ShowWithOptions(bannerShowOptions);
        if (Debug.isDebugBuild && debugOutput)
          Debug.Log("HZBannerAd show");
      }
    }
  }

  /// <summary>
  /// True from "show" to "hide" for both interstitial and incentivised ads.
  /// </summary>
  public bool IsDisplayingFullscreenAd()
  {
    return fullscreenAdDisplaying;
  }
}
