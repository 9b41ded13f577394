/*
 * Handles Chartboost callbacks for NorvitiaAdSystem: a cached interstitial is shown at once when
 * the system armed CanShowInterstitial and the cache came within TIME_CHECK seconds of the
 * request; a fast failure moves on to the next network in the list; a finished ad goes to the
 * banner flow. More-apps events are subscribed but only logged. OnEnable and OnDisable attach and
 * detach the same six handlers.
 */
using UnityEngine;
using Prime31;

/// <summary>
/// Bridges Chartboost events to NorvitiaAdSystem. CanShowInterstitial marks that the next cached ad
/// may be shown, and it is cleared after every cache, show or failure.
/// </summary>
public class NorvitiaChartboostEvents : MonoBehaviour
{
    public const float TIME_CHECK = 6;

    public static bool CachedInterstitial = false;

    public static bool ShowingInterstitial;
    public static bool CanShowInterstitial;
    
    void OnEnable()
    {
        // Listen to all events for illustration purposes
        Chartboost.didCacheInterstitialEvent += didCacheInterstitialEvent;
        Chartboost.didFailToCacheInterstitialEvent += didFailToCacheInterstitialEvent;
        Chartboost.didFinishInterstitialEvent += didFinishInterstitialEvent;
        Chartboost.didCacheMoreAppsEvent += didCacheMoreAppsEvent;
        Chartboost.didFailToCacheMoreAppsEvent += didFailToCacheMoreAppsEvent;
        Chartboost.didFinishMoreAppsEvent += didFinishMoreAppsEvent;
    }


    void OnDisable()
    {
        // Remove all event handlers
        Chartboost.didCacheInterstitialEvent -= didCacheInterstitialEvent;
        Chartboost.didFailToCacheInterstitialEvent -= didFailToCacheInterstitialEvent;
        Chartboost.didFinishInterstitialEvent -= didFinishInterstitialEvent;
        Chartboost.didCacheMoreAppsEvent -= didCacheMoreAppsEvent;
        Chartboost.didFailToCacheMoreAppsEvent -= didFailToCacheMoreAppsEvent;
        Chartboost.didFinishMoreAppsEvent -= didFinishMoreAppsEvent;
    }

    void didCacheInterstitialEvent(string location)
    {
        // Seconds since ShowFullscreenAd; example: requested at 20, cached at 23 gives 3 and the
        // ad shows, cached at 27 gives 7 and AfterFullscreenAd runs while the cache flag stays set
        // for the next request.
        float timeLoadInterstitial = (Time.time - NorvitiaAdSystem.timeRequestedInterstitial);
        Debug.Log("didCacheInterstitialEvent - " + location + " - " + timeLoadInterstitial);
        NorvitiaChartboostEvents.CachedInterstitial = true;
        if (!Globals.TheAdSystem.showFinishedLevelAd && NorvitiaChartboostEvents.CanShowInterstitial)
        {
            if (timeLoadInterstitial < TIME_CHECK)
                NorvitiaChartboostEvents.ShowInterstitial();
            else
                Globals.TheAdSystem.AfterFullscreenAd();
        }
        // Disarming and resetting the stamp here means a later cache event without a new request
        // is only stored.
        NorvitiaChartboostEvents.CanShowInterstitial = false;
        NorvitiaAdSystem.timeRequestedInterstitial = 0;
    }

    void didFailToCacheInterstitialEvent(string location, string error)
    {
        float timeLoadInterstitial = (Time.time - NorvitiaAdSystem.timeRequestedInterstitial);
        Debug.Log("didFailToCacheInterstitialEvent, " + timeLoadInterstitial + ": " + location + ", " + error);
        NorvitiaChartboostEvents.CachedInterstitial = false;
        if (!Globals.TheAdSystem.showFinishedLevelAd && NorvitiaChartboostEvents.CanShowInterstitial)
        {
            if (timeLoadInterstitial < TIME_CHECK)
            {
                // Resume after the chartboost entry, or after random when this network was a
                // random pick.
                if (Globals.TheAdSystem.lastAdSystem == NorvitiaAdSystem.AD_SYSTEM_RANDOM)
                    Globals.TheAdSystem.CallNextAdSystem(NorvitiaAdSystem.AD_SYSTEM_RANDOM);
                else
                    Globals.TheAdSystem.CallNextAdSystem(NorvitiaAdSystem.AD_SYSTEM_CHARTBOOST);
            }
            else
                Globals.TheAdSystem.AfterFullscreenAd();
        }
        NorvitiaChartboostEvents.CanShowInterstitial = false;
    }

    static public void ShowInterstitial()
    {
        // Shows under the location recorded by ShowFullscreenAd, then clears the cache and arm
        // flags even when nothing was cached.
        if (NorvitiaChartboostEvents.CachedInterstitial)
            Chartboost.showInterstitial(Globals.TheAdSystem.lastAdLocation);
        NorvitiaChartboostEvents.CachedInterstitial = false;
        NorvitiaChartboostEvents.ShowingInterstitial = true;
        NorvitiaChartboostEvents.CanShowInterstitial = false;
    }

    void didFinishInterstitialEvent(string location, string reason)
    {
        Debug.Log("didFinishInterstitialEvent: " + reason);
        // A finished ad, whatever the reason, ends the fullscreen flow and lets the banner appear.
        NorvitiaChartboostEvents.ShowingInterstitial = false;
        NorvitiaChartboostEvents.CanShowInterstitial = false;
        Globals.TheAdSystem.AfterFullscreenAd();
    }

    void didCacheMoreAppsEvent(string location)
    {
        Debug.Log("didCacheMoreAppsEvent");
    }

    void didFailToCacheMoreAppsEvent(string location, string error)
    {
        Debug.Log("didFailToCacheMoreAppsEvent: " + location + ", " + error);
    }

    void didFinishMoreAppsEvent(string location, string reason)
    {
        Debug.Log("didFinishMoreAppsEvent: " + reason);
    }
}
