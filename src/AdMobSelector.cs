/*
 * Holds one AdMob banner, placed at the top, and one interstitial, both requested as soon as the
 * component awakes. Other scripts reach the most recently awakened instance through the static
 * Instance.
 */
using GoogleMobileAds.Api;
using UnityEngine;

/// <summary>
/// AdMob's banner at the top of the screen and its interstitial.
/// </summary>
public class AdMobSelector : MonoBehaviour
{
    private static AdMobSelector instance;
    public static AdMobSelector Instance { get { return instance; } }

    private BannerView banner;
    private InterstitialAd interstitial;

    void Awake()
    {
        instance = this;
        banner = new BannerView("ADMOB_BANNER_ID", AdSize.Banner, AdPosition.Top);
        banner.LoadAd(new AdRequest());
        interstitial = new InterstitialAd("ADMOB_INTERSTITIAL_ID");
        interstitial.LoadAd(new AdRequest());
    }

    public void Show()
    {
        banner.Show();
    }

    public void Hide()
    {
        banner.Hide();
    }

    public void RefreshAd()
    {
        banner.LoadAd(new AdRequest());
    }

    public bool InterstitalReady()
    {
        return interstitial.IsLoaded();
    }

    public void ShowInterstital()
    {
        interstitial.Show();
        // The next interstitial is requested right after one is shown, so InterstitalReady can
        // turn true again for a later round.
        interstitial.LoadAd(new AdRequest());
    }
}
