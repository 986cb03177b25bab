// Stand-ins for the ad SDKs (IronSource and GoogleMobileAds): no ads are loaded or shown. A rewarded
// video counts as ready unless a test turns that off.
public class IronSource
{
    public static IronSource Agent = new IronSource();
    public static bool rewardedVideoReady = true;

    public bool isRewardedVideoAvailable()
    {
        return rewardedVideoReady;
    }
}

public class IronSourcePlacement
{
}

namespace GoogleMobileAds.Api
{
    public class BannerView
    {
    }
}
