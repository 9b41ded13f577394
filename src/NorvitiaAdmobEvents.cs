/*
 * Receives AdMob banner and interstitial callbacks and turns them into NorvitiaAdSystem steps: a
 * banner load may be hidden at once, and an interstitial load is shown, kept or given up for the
 * banner depending on the arm flag and the elapsed load time. Handlers are attached in OnEnable
 * and detached in OnDisable, so events arrive only while the component is enabled.
 */
using UnityEngine;
using Prime31;

/// <summary>
/// Bridges AdMob plugin events to NorvitiaAdSystem. CanShowInterstitial marks that the next loaded
/// ad may be shown, and it is cleared after every load, show or failure.
/// </summary>
public class NorvitiaAdmobEvents : MonoBehaviour
{
    public const float TIME_CHECK = 6;

    public static bool ShowingInterstitial;
    public static bool CachedInterstitial = false;
    public static bool CanShowInterstitial;

    void OnEnable()
    {
        AdMob.receivedAdEvent += receivedAdEvent;
        AdMob.failedToReceiveAdEvent += failedToReceiveAdEvent;

        AdMob.interstitialReceivedAdEvent += interstitialReceivedAdEvent;
        AdMob.interstitialFailedToReceiveAdEvent += interstitialFailedToReceiveAdEvent;
    }

    void OnDisable()
    {
        AdMob.receivedAdEvent -= receivedAdEvent;
        AdMob.failedToReceiveAdEvent -= failedToReceiveAdEvent;

        AdMob.interstitialReceivedAdEvent -= interstitialReceivedAdEvent;
        AdMob.interstitialFailedToReceiveAdEvent -= interstitialFailedToReceiveAdEvent;
    }

    void receivedAdEvent()
    {
        Debug.Log("receivedAdEvent");
        // A banner loading while canShowBannerAds is false, as after ShowBannerAd(false) or
        // HideBannerAd, is hidden right away.
        if (!Globals.TheAdSystem.canShowBannerAds)
            Globals.TheAdSystem.HideBannerAd();
    }

    void failedToReceiveAdEvent(string error)
    {
        Debug.Log("failedToReceiveAdEvent: " + error);
    }

    void interstitialReceivedAdEvent()
    {
        // Seconds since ShowFullscreenAd stamped the request; after the reset below the stamp is
        // 0, so a later event measures from game start. Example: request at 10, load at 14 gives
        // 4, under TIME_CHECK, so it shows if ready; load at 17 gives 7 and the banner flow runs
        // while the ad stays cached.
        float timeLoadInterstitial = (Time.time - NorvitiaAdSystem.timeRequestedInterstitial);
        Debug.Log("interstitialReceivedAdEvent - " + timeLoadInterstitial);
        NorvitiaAdmobEvents.CachedInterstitial = true;
        if (!Globals.TheAdSystem.showFinishedLevelAd && NorvitiaAdmobEvents.CanShowInterstitial)
        {
            if (AdMob.isInterstitalReady() && timeLoadInterstitial < TIME_CHECK)
                NorvitiaAdmobEvents.ShowInterstitial();
            else
                Globals.TheAdSystem.AfterFullscreenAd();
        }
        NorvitiaAdmobEvents.CanShowInterstitial = false;
        NorvitiaAdSystem.timeRequestedInterstitial = 0;
    }

    void interstitialFailedToReceiveAdEvent(string error)
    {
        float timeLoadInterstitial = (Time.time - NorvitiaAdSystem.timeRequestedInterstitial);
        Debug.Log("interstitialFailedToReceiveAdEvent, " + timeLoadInterstitial + ": " + error);
        NorvitiaAdmobEvents.CachedInterstitial = false;
        // Within TIME_CHECK a failure moves to the next list entry after admob, or after random
        // when this was a random pick; a late failure ends in the banner flow.
        if (!Globals.TheAdSystem.showFinishedLevelAd && NorvitiaAdmobEvents.CanShowInterstitial) {
            if (timeLoadInterstitial < TIME_CHECK)
            {
                if (Globals.TheAdSystem.lastAdSystem == NorvitiaAdSystem.AD_SYSTEM_RANDOM)
                    Globals.TheAdSystem.CallNextAdSystem(NorvitiaAdSystem.AD_SYSTEM_RANDOM);
                else
                    Globals.TheAdSystem.CallNextAdSystem(NorvitiaAdSystem.AD_SYSTEM_ADMOB);
            }
            else
                Globals.TheAdSystem.AfterFullscreenAd();
        }
        NorvitiaAdmobEvents.CanShowInterstitial = false;
    }

    static public void ShowInterstitial()
    {
        if (AdMob.isInterstitalReady()) 
            AdMob.displayInterstital();
        // Flags are cleared even when no ad was ready, so the next request loads afresh.
        NorvitiaAdmobEvents.CachedInterstitial = false;
        NorvitiaAdmobEvents.ShowingInterstitial = true;
        NorvitiaAdmobEvents.CanShowInterstitial = false;
    }

    static public void ClosedInterstitial()
    {
        NorvitiaAdmobEvents.ShowingInterstitial = false;
        NorvitiaAdmobEvents.CanShowInterstitial = false;
        // Ends the fullscreen flow; AfterFullscreenAd shows the banner if none was created yet.
        Globals.TheAdSystem.AfterFullscreenAd();
    }
}
