// Stand-in for the ad network: it serves a banner when the host says so (the "banner" command, or
// bannerLoaded=true in the settings for a banner that is there from the start).
using System;

public static class AdNetwork
{
    static bool served;
    public static bool IsBannerLoaded => served || UnityEngine.Settings.GetBool("bannerLoaded");
    public static event Action BannerLoaded;

    public static void ServeBanner()
    {
        served = true;
        BannerLoaded?.Invoke();
    }

    internal static void Reset()
    {
        served = false;
        BannerLoaded = null;
    }
}
