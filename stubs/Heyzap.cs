// Stand-in for the Heyzap ad SDK (namespace Heyzap). No ad network is reached and no ad is shown:
// a fetch makes a video available at once, interstitials are available from the start, and each
// show tells its listener the states that the SDK reports, in order.
namespace Heyzap
{
  public static class HeyzapAds
  {
    public const int FLAG_NO_OPTIONS = 0;

    /// <summary>Starts a new session of the SDK: no video fetched, no banner shown.</summary>
    public static void Start(string publisherId, int flags)
    {
      HZIncentivizedAd.available = false;
      HZBannerAd.showing = false;
      HZInterstitialAd.available = true;
    }

    public static void HideDebugLogs() { }

    public static void HideThirdPartyDebugLogs() { }
  }

  public class HZBannerShowOptions
  {
    public const string POSITION_BOTTOM = "bottom";

    public string Position;
  }

  public static class HZInterstitialAd
  {
    public delegate void AdDisplayListener(string adState, string adTag);

    static AdDisplayListener listener;
    internal static bool available;

    public static void SetDisplayListener(AdDisplayListener newListener) { listener = newListener; }

    public static bool IsAvailable() { return available; }

    public static void Show()
    {
      if (!available)
        return;
      listener("show", "");
      listener("hide", "");
    }
  }

  public static class HZIncentivizedAd
  {
    public delegate void AdDisplayListener(string adState, string adTag);

    static AdDisplayListener listener;
    internal static bool available;

    public static void SetDisplayListener(AdDisplayListener newListener) { listener = newListener; }

    public static void Fetch()
    {
      available = true;
      listener("available", "");
    }

    public static bool IsAvailable() { return available; }

    public static void Show()
    {
      if (!available)
        return;
      available = false;
      listener("show", "");
      listener("incentivized_result_complete", "");
      listener("hide", "");
    }
  }

  public static class HZBannerAd
  {
    public delegate void AdDisplayListener(string adState, string adTag);

    static AdDisplayListener listener;

    /// <summary>Whether a banner is on screen, for the host to read.</summary>
    public static bool showing { get; internal set; }

    public static void SetDisplayListener(AdDisplayListener newListener) { listener = newListener; }

    public static void ShowWithOptions(HZBannerShowOptions options)
    {
      showing = true;
      listener("loaded", "");
    }

    public static void Hide() { showing = false; }
  }
}
