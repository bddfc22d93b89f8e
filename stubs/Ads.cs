// Stand-ins for the ad and analytics SDKs (Audience Network, Google Mobile Ads, Google
// Analytics): the game's Ios class only holds them as fields.
namespace AudienceNetwork
{
    public class AdView { }
    public class InterstitialAd { }
}

namespace GoogleMobileAds.Api
{
    public class BannerView { }
    public class InterstitialAd { }
}

public class GoogleAnalyticsV4 : UnityEngine.MonoBehaviour { }
