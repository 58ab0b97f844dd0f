// Stand-ins for Unity Ads, AdColony, Heyzap and Google's AdMob plugin: each prints what it is asked
// to start, show or hide. An ad is ready once started or loaded; a test may clear ready.
using System;

namespace UnityEngine.Advertisements
{
    public static class Advertisement
    {
        public static bool ready;

        public static bool isSupported = true;

        public static void Initialize(string gameId)
        {
            Console.WriteLine("Unity Ads: started");
            ready = true;
        }

        public static bool IsReady()
        {
            return ready;
        }

        public static void Show()
        {
            Console.WriteLine("Unity Ads: video shown");
        }
    }
}

namespace Heyzap
{
    public static class HeyzapAds
    {
        public const int FLAG_NO_OPTIONS = 0;

        public static void Start(string publisherId, int options)
        {
            Console.WriteLine("Heyzap: started");
        }
    }
}

namespace GoogleMobileAds.Api
{
    public class AdRequest
    {
    }

    public class AdSize
    {
        public static readonly AdSize Banner = new AdSize();
    }

    public enum AdPosition
    {
        Top
    }

    public class BannerView
    {
        public BannerView(string adUnitId, AdSize size, AdPosition position)
        {
        }

        public void LoadAd(AdRequest request)
        {
            Console.WriteLine("AdMob: banner loaded");
        }

        public void Show()
        {
            Console.WriteLine("AdMob: banner shown");
        }

        public void Hide()
        {
            Console.WriteLine("AdMob: banner hidden");
        }
    }

    public class InterstitialAd
    {
        public static bool ready;

        public InterstitialAd(string adUnitId)
        {
        }

        public void LoadAd(AdRequest request)
        {
            // Loading completes at once here and ready is static, shared by every interstitial,
            // unlike the AdMob plugin, where each ad loads later on its own.
            ready = true;
        }

        public bool IsLoaded()
        {
            return ready;
        }

        public void Show()
        {
            Console.WriteLine("AdMob: interstitial shown");
            ready = false;
        }
    }
}

public static class AdColony
{
    public static bool ready;

    public static void Configure(string appVersion, string appId, params string[] zoneIds)
    {
        Console.WriteLine("AdColony: started");
        ready = true;
    }

    /// <summary>
    /// The zone is ignored here, unlike AdColony, where availability is per zone.
    /// </summary>
    public static bool IsVideoAvailable(string zoneId)
    {
        return ready;
    }

    public static void ShowVideoAd(string zoneId)
    {
        Console.WriteLine("AdColony: video shown");
    }
}
