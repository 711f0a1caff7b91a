using UnityEngine;

/// <summary>
/// The remote settings, holding their defaults.
/// </summary>
public class DramemexConfigControllerScript : MonoBehaviour
{
  public static DramemexConfigControllerScript instance
  {
    get;
    private set;
  }

  public bool bannerAdsEnabled = true;
  public bool interstitialAdsEnabled = true;
  public bool videoAdsEnabled = true;
  // Zero turns every kind of ad off.
  public int adInterval = 3;

  void Awake()
  {
    if (instance != null)
    {
      Destroy(this.gameObject);
      return;
    }

    instance = this;
  }

  public bool BannerAdsEnabled()
  {
    return bannerAdsEnabled;
  }

  public bool InterstitialAdsEnabled()
  {
    return interstitialAdsEnabled;
  }

  public bool VideoAdsEnabled()
  {
    return videoAdsEnabled;
  }

  public int AdInterval()
  {
    return adInterval;
  }

  public int VideoReward()
  {
    return ConfigCommonScript.instance.rewardForVideoAd;
  }
}
