/*
 * Reacts to AppLovin interstitial event strings: a hidden ad returns control to the banner flow, a
 * load is shown only when armed and within TIME_CHECK seconds of the request, and a fast failure
 * moves on to the next network. The static flags are read by
 * NorvitiaAdSystem.ShowFullscreenAdApplovin.
 */
using UnityEngine;

/// <summary>
/// Bridges AppLovin string events to NorvitiaAdSystem. The listener is registered by object name,
/// and the object persists across scene loads.
/// </summary>
public class NorvitiaApplovinEvents : MonoBehaviour
{
    public const float TIME_CHECK = 6;

    public static bool CachedInterstitial = false;

    public static bool ShowingInterstitial;
    public static bool CanShowInterstitial;

    void Awake()
    {
        DontDestroyOnLoad(gameObject);
        // The object name is the listener identity given to the plugin, and
        // onAppLovinEventReceived is the method that takes its event strings.
        AppLovin.SetUnityAdListener(gameObject.name);
    }

    void onAppLovinEventReceived(string ev){
		Debug.Log("State: "+ev);
		
		// The three checks are separate ifs on exact strings; any other event is only logged.
		if(string.Equals(ev,"HIDDENINTER")){
            Debug.Log("didFinishInterstitialEvent: " + ev);
            NorvitiaApplovinEvents.ShowingInterstitial = false;
            NorvitiaApplovinEvents.CanShowInterstitial = false;
            Globals.TheAdSystem.AfterFullscreenAd();
		}
		
		if(string.Equals(ev, "LOADEDINTER")){
            // Elapsed since the request; same TIME_CHECK rule as the AdMob handler but with no
            // readiness check before showing.
            float timeLoadInterstitial = (Time.time - NorvitiaAdSystem.timeRequestedInterstitial);
            Debug.Log("didCacheInterstitialEvent: " + ev + " - " + timeLoadInterstitial);
            NorvitiaApplovinEvents.CachedInterstitial = true;
            if (!Globals.TheAdSystem.showFinishedLevelAd && NorvitiaApplovinEvents.CanShowInterstitial)
            {
                if (timeLoadInterstitial < TIME_CHECK)
                    NorvitiaApplovinEvents.ShowInterstitial();
                else
                    Globals.TheAdSystem.AfterFullscreenAd();
            }
            // Disarmed and the request stamp reset whether or not the ad was shown, so only one
            // load result acts per request.
            NorvitiaApplovinEvents.CanShowInterstitial = false;
            NorvitiaAdSystem.timeRequestedInterstitial = 0;
		}
		
		if(string.Equals(ev,"LOADFAILED")){
            float timeLoadInterstitial = (Time.time - NorvitiaAdSystem.timeRequestedInterstitial);
            Debug.Log("didFailToCacheInterstitialEvent, " + timeLoadInterstitial + ": " + ev);
            NorvitiaApplovinEvents.CachedInterstitial = false;
            if (!Globals.TheAdSystem.showFinishedLevelAd && NorvitiaApplovinEvents.CanShowInterstitial)
            {
                if (timeLoadInterstitial < TIME_CHECK)
                {
                    // A fast failure continues after the applovin entry, or after random when it
                    // was a random pick.
                    if (Globals.TheAdSystem.lastAdSystem == NorvitiaAdSystem.AD_SYSTEM_RANDOM)
                        Globals.TheAdSystem.CallNextAdSystem(NorvitiaAdSystem.AD_SYSTEM_RANDOM);
                    else
                        Globals.TheAdSystem.CallNextAdSystem(NorvitiaAdSystem.AD_SYSTEM_APPLOVIN);
                }
                else
                    Globals.TheAdSystem.AfterFullscreenAd();
            }
            NorvitiaApplovinEvents.CanShowInterstitial = false;
		}
	}

    static public void ShowInterstitial()
    {
        // Shows only if a load was cached, then clears the cache and arm flags in every case.
        if (NorvitiaApplovinEvents.CachedInterstitial)
            AppLovin.ShowInterstitial();
        NorvitiaApplovinEvents.CachedInterstitial = false;
        NorvitiaApplovinEvents.ShowingInterstitial = true;
        NorvitiaApplovinEvents.CanShowInterstitial = false;
    }
}
