/*
 * Decides whether and where to show fullscreen interstitials and the bottom banner. A fullscreen
 * request passes the gating checks, stamps timeRequestedInterstitial and walks the comma list in
 * OnlineOptions.interstitialsetup2 through CallNextAdSystem. Each network's event class reports
 * load, failure or close back into CallNextAdSystem or AfterFullscreenAd. AfterFullscreenAd ends
 * most paths and shows the banner if none was ever created. Init marks banner init and starts the
 * startup ad flow.
 */
#region using
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Prime31;
#endregion

public class NorvitiaAdSystem
{
    /// <summary>
    /// Location names handed to ShowFullscreenAd; lastAdLocation carries them to Chartboost for
    /// caching and showing.
    /// </summary>
    public const string AD_INTERSTITIAL_ALL = "Startup";
    public const string AD_INTERSTITIAL_STARTUP = "Startup";
    public const string AD_INTERSTITIAL_RESUME = "Pause";
    public const string AD_INTERSTITIAL_FINISHEDPUZZLE = "LevelComplete";

    /// <summary>
    /// Network keys as they must appear, lowercased, in OnlineOptions.interstitialsetup2; "random"
    /// defers the choice to GetRandomAdSystem.
    /// </summary>
    public const string AD_SYSTEM_ADMOB = "admob";
    public const string AD_SYSTEM_CHARTBOOST = "chartboost";
    public const string AD_SYSTEM_APPLOVIN = "applovin";
    public const string AD_SYSTEM_RANDOM = "random";

    /// <summary>
    /// Set by CreateBannerAd once its gating checks pass; ShowBannerAd calls CreateBannerAd while
    /// it is false.
    /// </summary>
    public bool hasRunBannerInit = false;
    public bool createdBannerAd = false;//Did we ever create a ad from AdMob plugin
    public bool isShowingBannerAd = false;//Are we currently displaying ad
    /// <summary>
    /// When false, NorvitiaAdmobEvents hides a banner as soon as it loads; set from ShowBannerAd's
    /// argument and cleared by HideBannerAd.
    /// </summary>
    public bool canShowBannerAds = false;

    /// <summary>
    /// While true, the network Show methods and load handlers only cache interstitials and do not
    /// display them, which lets PrepareFinishedLevelAd preload.
    /// </summary>
    public bool showFinishedLevelAd = false;
    /// <summary>
    /// Time.time of the last fullscreen request, shared with the event classes, which compare
    /// elapsed seconds with TIME_CHECK and reset it to 0 after a load.
    /// </summary>
    static public float timeRequestedInterstitial = 0;
    public System.DateTime lastSessionTime = DateTime.Now;

    /// <summary>
    /// Set by ShowFullscreenAd before any network is tried; the Chartboost path caches and shows
    /// under this name.
    /// </summary>
    public string lastAdLocation = "None";
    /// <summary>
    /// The entry chosen from the list, kept as "random" rather than the network it resolved to, so
    /// failure handlers resume after the "random" entry.
    /// </summary>
    public string lastAdSystem;

    public void Init()
    {
        // Banner init runs before the startup ad flow, which ends in AfterFullscreenAd and so can
        // show the banner.
        this.CreateBannerAd();
        this.ShowStartupFullscreenAd();
    }

    public bool IsNotSupported()
    {
        // The gating checks in the show and create methods treat any OS string containing this
        // text as a device that gets no ads.
        if (SystemInfo.operatingSystem.Contains("Android OS 2."))
            return true;

        return false;
    }

    public string GetSupportedSystems()
    {
        // Comma-joined key list; callers test entries with string Contains, which accepts any
        // substring of it, not only whole keys.
        return (AD_SYSTEM_ADMOB+","+AD_SYSTEM_CHARTBOOST+","+AD_SYSTEM_APPLOVIN+","+AD_SYSTEM_RANDOM).Trim().ToLower();
    }

    public string GetNextAdSystem(string current)
    {
        string supportedSystems = this.GetSupportedSystems();
        // Example: "chartboost,,admob" yields ["chartboost","admob"]; empty entries are dropped.
        string[] systems = OnlineOptions.interstitialsetup2.Trim().ToLower().Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
        // With no current entry, the first supported entry wins; otherwise the first supported
        // entry after the first occurrence of current. Example: list admob,random,applovin with
        // current admob gives random; current applovin, being last, gives empty, as does a current
        // not in the list.
        if (String.IsNullOrEmpty(current))
        {
            foreach (var item in systems)
            {
                if (supportedSystems.Contains(item))
                    return item;
            }
        }
        else
        {
            bool useNext = false;
            foreach (var item in systems)
            {
                if (useNext)
                {
                    if (supportedSystems.Contains(item))
                        return item;
                }
                else
                {
                    if (item == current)
                        useNext = true;
                }
            }
        }
        // Empty tells CallNextAdSystem the list is exhausted.
        return String.Empty;
    }

    public string GetRandomAdSystem()
    {
        string supportedSystems = this.GetSupportedSystems();
        string[] systems = OnlineOptions.interstitialsetup2.Trim().ToLower().Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
        // Up to 30 random draws, skipping "random" itself and unsupported entries; if all miss,
        // empty is returned and CallNextAdSystem's default branch uses AdMob.
        for (int i = 0; i < 30; i++)
        {
            // GetUpperBound(0)+1 equals the length, and integer Range excludes its upper end, so
            // each index can be drawn.
            string item = systems[UnityEngine.Random.Range(0,systems.GetUpperBound(0)+1)];
            if (supportedSystems.Contains(item) && item != NorvitiaAdSystem.AD_SYSTEM_RANDOM)
                return item;
        }
        return String.Empty;
    }

    public void CallNextAdSystem(string current)
    {
        string nextSystem = this.GetNextAdSystem(current);
        // List exhausted: fullscreen is abandoned and the banner flow runs.
        if (String.IsNullOrEmpty(nextSystem)) 
        {
            AfterFullscreenAd();
            return;
        }

        // Recorded before random resolution so a failing random pick reports "random" as the
        // position to continue from.
        this.lastAdSystem = nextSystem;
        if (nextSystem == NorvitiaAdSystem.AD_SYSTEM_RANDOM)
            nextSystem = this.GetRandomAdSystem();

        switch (nextSystem)
        {
            // Unknown keys and an empty random result fall through to AdMob.
            case NorvitiaAdSystem.AD_SYSTEM_ADMOB:
            default:
                ShowFullscreenAdAdmob();
                break;
            case NorvitiaAdSystem.AD_SYSTEM_CHARTBOOST:
                ShowFullscreenAdChartboost(this.lastAdLocation);
                break;
            case NorvitiaAdSystem.AD_SYSTEM_APPLOVIN:
                ShowFullscreenAdApplovin();
                break;
        }
    }

    public void PrepareFinishedLevelAd()
    {
        // Preloads an interstitial for the level end: the flag set below keeps the network code
        // caching only, and isCaching skips the rate limit. A second call while the flag is set
        // does nothing.
        if (this.IsNotSupported() || SceneMain.Instance.TheUpgradeBehaviour.KjoptEnPakke() || Globals.HasPromoCode())
            return;
        
        if (Application.internetReachability == NetworkReachability.NotReachable)
            return;
        
        if (this.showFinishedLevelAd)
            return;
        
        this.showFinishedLevelAd = true;
        this.ShowFullscreenAd(NorvitiaAdSystem.AD_INTERSTITIAL_FINISHEDPUZZLE, true);
    }

    private void ShowStartupFullscreenAd()
    {
        // Each skipped case still reaches AfterFullscreenAd so the banner appears; the ad is tried
        // only after the first launch and when the remote option showad1 is 1.
        if (SceneMain.Instance.TheUpgradeBehaviour.KjoptEnPakke() || this.IsNotSupported() || Globals.HasPromoCode() || Application.internetReachability == NetworkReachability.NotReachable)
            this.AfterFullscreenAd();
        else if (!Globals.TheOptions.FirstLaunch && OnlineOptions.showad1 == 1)
            this.ShowFullscreenAd(NorvitiaAdSystem.AD_INTERSTITIAL_STARTUP);
        else
            this.AfterFullscreenAd();
    }

    public void AfterFullscreenAd()
    {
        // Outside the editor, shows the banner only if it was never created; ShowBannerAd(false)
        // leaves canShowBannerAds false.
        if ((NorvitiaPlatform.platformType != NorvitiaPlatform.PlatformType.Editor) && !this.createdBannerAd)
            this.ShowBannerAd(false);
    }

    public void ShowFullscreenAd(string adLocation, bool isCaching = false)
    {
        this.lastAdLocation = adLocation;
        if (this.IsNotSupported() || SceneMain.Instance.TheUpgradeBehaviour.KjoptEnPakke() || Globals.HasPromoCode() || Application.internetReachability == NetworkReachability.NotReachable)
            this.AfterFullscreenAd();
        else
        {
            if (!isCaching)
            {
                // Rate limit for real shows: fewer than 3 units of GetDateTimeNowAsMinutes since
                // the last shown ad skips this one. The stamp is updated only when the request
                // goes ahead; caching calls neither check nor update it.
                if (Globals.GetDateTimeNowAsMinutes() - Globals.TheOptions.LastShownFullscreenAd < 3)
                {
                    this.AfterFullscreenAd();
                    return;
                }
                else
                    Globals.TheOptions.LastShownFullscreenAd = Globals.GetDateTimeNowAsMinutes();
            }

            // Start of the load window; the event classes show a loaded ad only if it arrives
            // within TIME_CHECK seconds of this.
            timeRequestedInterstitial = Time.time;
            // An empty current starts from the first supported entry in the list.
            this.CallNextAdSystem("");
        }
    }

    public void ShowFullscreenAdApplovin()
    {
        // Arms the load handler to act on the next load result. A cached ad is shown now unless
        // level-end preload mode is on, in which case it stays cached; with nothing cached a load
        // starts and the handler shows it or falls back.
        NorvitiaApplovinEvents.CanShowInterstitial = true;
        if (NorvitiaApplovinEvents.CachedInterstitial && !this.showFinishedLevelAd)
            NorvitiaApplovinEvents.ShowInterstitial();
        else if (!NorvitiaApplovinEvents.CachedInterstitial)
            AppLovin.PreloadInterstitial();
    }

    public void ShowFullscreenAdAdmob()
    {
        // An uninitialized AdMob counts as a failure and passes to the next network, after
        // "random" when this network was a random pick.
        if (!AdMobAndroid.isInitialized)
        {
            this.CallNextAdSystem(this.lastAdSystem == NorvitiaAdSystem.AD_SYSTEM_RANDOM ? NorvitiaAdSystem.AD_SYSTEM_RANDOM : NorvitiaAdSystem.AD_SYSTEM_ADMOB);

            return;
        }
        // Same arm, show-or-load pattern as ShowFullscreenAdApplovin.
        NorvitiaAdmobEvents.CanShowInterstitial = true;
        if (NorvitiaAdmobEvents.CachedInterstitial && !this.showFinishedLevelAd)
            NorvitiaAdmobEvents.ShowInterstitial();
        else if (!NorvitiaAdmobEvents.CachedInterstitial)
            this.LoadFullscreenAdAdmob();
    }

    public void LoadFullscreenAdAdmob()
    {
        // Unit chosen by store; other platform types send no request.
        if (NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.GooglePlay)
            AdMobAndroid.requestInterstital("YOUR_ADMOB_INTERSTITIAL_UNIT_GOOGLEPLAY");
        else if (NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.Samsung)
            AdMobAndroid.requestInterstital("YOUR_ADMOB_INTERSTITIAL_UNIT_SAMSUNG");
        else if (NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.Amazon)
            AdMobAndroid.requestInterstital("YOUR_ADMOB_INTERSTITIAL_UNIT_AMAZON");
    }

    public void ShowFullscreenAdChartboost(string adLocation)
    {
        // Same arm, show-or-cache pattern as ShowFullscreenAdApplovin, caching under the given
        // location.
        NorvitiaChartboostEvents.CanShowInterstitial = true;

        if (NorvitiaChartboostEvents.CachedInterstitial && !this.showFinishedLevelAd)
            NorvitiaChartboostEvents.ShowInterstitial();
        else if (!NorvitiaChartboostEvents.CachedInterstitial)
            Chartboost.cacheInterstitial(adLocation);
    }

    public void CreateBannerAd()
    {
        // Only marks banner init once these checks pass; the banner itself is created in
        // ShowBannerAd.
        if (this.IsNotSupported())
            return;

        if (SceneMain.Instance.TheUpgradeBehaviour.KjoptEnPakke() || Globals.HasPromoCode())
            return;

        if (Application.internetReachability == NetworkReachability.NotReachable)
            return;

        this.hasRunBannerInit = true;
    }

    public void ShowBannerAd(bool setCanShowBannerAds = true)
    {
        if (this.IsNotSupported())
            return;

        //If already shown, stop from returning
        if (isShowingBannerAd)
            return;

        if (SceneMain.Instance.TheUpgradeBehaviour.KjoptEnPakke() || Globals.HasPromoCode())
            return;

        if (Application.internetReachability == NetworkReachability.NotReachable)
            return;

        // Remote switch: banners appear only when showad3 is 1.
        if (OnlineOptions.showad3 != 1)
            return;

        if (!this.hasRunBannerInit)
            this.CreateBannerAd();

        // The first call creates a smart banner at the bottom; later calls unhide it.
        // createdBannerAd is set even if createBanner throws, so later calls take the unhide path.
        if (!createdBannerAd) //Create banner if none available
        {
            string adUnit = "YOUR_ADMOB_BANNER_UNIT";
            if (NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.Amazon)
                adUnit = "YOUR_ADMOB_BANNER_UNIT_AMAZON";
            else if (NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.Samsung)
                adUnit = "YOUR_ADMOB_BANNER_UNIT_SAMSUNG";

			try{
            	AdMobAndroid.createBanner(adUnit, AdMobAndroidAd.smartBanner, AdMobAdPlacement.BottomCenter);
			}
			catch(Exception ex)
			{
			}

            createdBannerAd = true;
        }
        else//Reuse previous banner
        {

			try{
                AdMobAndroid.hideBanner(false);
			}
			catch(Exception ex)
			{
			}

        }
        isShowingBannerAd = true;
        // isShowingBannerAd blocks repeat calls until HideBannerAd; the argument decides whether a
        // banner load event keeps the banner visible.
        this.canShowBannerAds = setCanShowBannerAds;
    }

    public void HideBannerAd()
    {
        // Cleared before the early return so a banner that loads later is still hidden by the
        // AdMob handler.
        this.canShowBannerAds = false;
        if (!isShowingBannerAd)
            return;

		try{
            AdMobAndroid.hideBanner(true);
			}
		catch(Exception ex)
		{
		}
		// Reset even if hideBanner throws, so the next ShowBannerAd unhides again.
		this.isShowingBannerAd = false;

    }
}
