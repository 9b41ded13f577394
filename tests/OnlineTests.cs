/*
 * Runs the game through the TestGame launch, restart and command helpers against a fresh copy of
 * the served directory, and checks the online behaviour: feed options and house ads, the code
 * file, crash report posting, bundle downloads, the full-screen ad chain, reminders and the rate
 * prompt. Mobile builds the shared Google Play argument list, and StartWithHouseAds saves counters
 * in one launch so that the next launch's feed check reaches the house ads. Each test then reads
 * results back through Main, Globals, OnlineOptions, PlayerPrefs and the captured log, so the
 * assertions depend on the order of the steps before them.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using static TestGame;

/// <summary>The feed, house ads, code file, crash reports, downloads, ads, reminders,
/// rating and analytics, through the server stand-in.</summary>
public class OnlineTests
{
    private static string[] Mobile(string served, params string[] more)
    {
        // The platform and served directory come first and any extra switches follow in order, so
        // an empty more gives just these four arguments.
        return new[] { "--platform", "GooglePlay", "--serve", served }.Concat(more).ToArray();
    }

    /// <summary>A later launch whose player has completed 13 boards and checked the feed 11 times,
    /// so this feed check brings the house ads.</summary>
    private static void StartWithHouseAds(string served)
    {
        // The counters are set during a first launch and saved, and only the restarted launch's
        // feed check sees them.
        Start(Mobile(served));
        Globals.TheGoalManager.NumCompletedBoards = 13;
        // The restarted launch's feed check adds one to this usage, which is why the first test
        // expects 12.
        NorvitiaNetwork.Instance.SetAdCheckUsage(11);
        // The values are set on live objects, so they must be saved for the restarted launch to
        // read them.
        Globals.TheSavegame.Save(true);
        Restart(Mobile(served));
        // The wait gives the feed check and the image downloads time to finish before the test
        // asserts.
        Run("wait 2");
    }

    [Fact]
    public void TheFeedSetsTheOnlineOptionsAndTheHouseAds()
    {
        StartWithHouseAds(ServedCopy());
        // The code and its message come from the served feed file, not from anything set in the
        // test.
        Assert.Equal("spring24", OnlineOptions.code);
        Assert.Equal("Thanks! Pack 1 is now unlocked.", OnlineOptions.codemessage);
        // The usage was 11 before the restart and is 12 now, so the feed check counted itself
        // once.
        Assert.Equal(12, PlayerPrefs.GetInt(NorvitiaNetwork.KEY_ADSCHECKUSAGE));
        Assert.Equal("http://www.gamestudio.example/games/", Main.TheNorvitiaAdBanner.Link);
        NoExceptions();
    }

    [Fact]
    public void HouseAdsShowWhenTheirImageHasComeAndAClickOpensTheLink()
    {
        StartWithHouseAds(ServedCopy());
        // The banner reports ready and the interstitial panel opens only once the ad image has
        // arrived.
        Assert.True(Main.TheNorvitiaAdBanner.IsReady);
        Assert.True(Main.TransformPanelNorvitiaAdInterstitial.gameObject.activeSelf);
        // Clicking the interstitial both opens the link and closes its panel.
        Run("press TheNorvitiaAdInterstitial ButtonClickedAd");
        Assert.True(Logged("OpenURL: http://www.gamestudio.example/games/"));
        Assert.False(Main.TransformPanelNorvitiaAdInterstitial.gameObject.activeSelf);
        // The log is cleared so that the next check proves the banner opened the link, and did not
        // just find the interstitial's earlier entry.
        Logs.Clear();
        Run("press SceneMain ButtonNorvitiaBannerAd");
        Assert.True(Logged("OpenURL: http://www.gamestudio.example/games/"));
    }

    [Fact]
    public void AMissingAdImageIsTriedTwiceThenLeftOut()
    {
        string served = ServedCopy();
        // The feed sits under a folder named by FEED_URL_SUFFIX inside the served copy, so editing
        // the file here changes what the launch reads.
        string feed = Path.Combine(served, "feed/" + NorvitiaNetwork.FEED_URL_SUFFIX + "/android_feed.txt");
        // Pointing the ad at an image name the served copy does not hold makes every download of
        // it fail.
        File.WriteAllText(feed, File.ReadAllText(feed).Replace("house.png", "missing.png"));
        StartWithHouseAds(served);
        // The banner and the interstitial each try their image twice.
        Assert.Equal(2, Logs.Count(l => l.Contains("Retrying image download")));
        // The failing URL is built from the feed's ad host and the image name, not from the local
        // served path.
        Assert.True(Logged("Error downloading image: http://www.gamestudio.example/ads/missing.png"));
        Assert.False(Main.TheNorvitiaAdBanner.IsReady);
        Assert.False(Main.TransformPanelNorvitiaAdInterstitial.gameObject.activeSelf);
    }

    [Fact]
    public void TheCodeFileUnlocksPacksAndSetsTheCountersThenSaysUpdated()
    {
        string served = ServedCopy();
        // The three lines unlock one pack, set the star count, and give the board count a value
        // that is not a number.
        File.WriteAllText(Path.Combine(served, "feed/" + NorvitiaNetwork.FEED_URL_SUFFIX + "/android_code.txt"), "kulkar2=true\nstars=42\ncompletedboards=x\n");
        Start(Mobile(served));
        Globals.TheGoalManager.NumCompletedBoards = 3;
        // The wait gives the code check time to fetch and apply the file before the asserts.
        Run("press NorvitiaNetwork CheckCode", "wait 1.5");
        Assert.True(Globals.TheOptions.KulKar2);
        // Only the pack named in the file is unlocked; the other pack keeps its false value.
        Assert.False(Globals.TheOptions.KulKar);
        Assert.Equal(42, Globals.TheOptions.StarsCount);
        // The non-numeric completedboards value leaves the count at the 3 set before the check.
        Assert.Equal(3, Globals.TheGoalManager.NumCompletedBoards);
        Assert.Equal("Updated!", Main.TheMessageBoxBehaviour.LabelText.text);
    }

    /// <summary>
    /// Its only method throws, so pressing it puts an unhandled exception through the game's
    /// exception handling.
    /// </summary>
    private class Crasher : MonoBehaviour
    {
        public void Boom()
        {
            throw new InvalidOperationException("boom");
        }
    }

    [Fact]
    public void CrashReportsArePostedOnceEachAndAtMostFive()
    {
        string served = ServedCopy();
        Start("--serve", served);
        // The object is named Crasher so that the press command can find it by that name.
        new GameObject("Crasher").AddComponent<Crasher>();
        Run("press Crasher Boom", "press Crasher Boom", "press Crasher Boom");
        // Six distinct errors follow the boom, making seven in all against a cap of five reports.
        for (int i = 0; i < 6; i++)
            NorvitiaExceptionHandler.Instance.CrashLog("error " + i, "stack", "data");
        // The reports are written to logerror.txt in the folder that holds the served copy.
        string[] reports = File.ReadAllLines(Path.Combine(Path.GetDirectoryName(served), "logerror.txt"));
        Assert.Equal(5, reports.Length);
        Assert.Single(reports, r => r.Contains("boom"));
        // reports[0] is the boom and reports[1] is "error 0", with its space escaped as %20, so
        // the cap keeps the first five and drops errors 4 and 5.
        Assert.Contains("Error=error%200", reports[1]);
        // With no --platform switch the product name ends in " - PC" and is URL-escaped like the
        // error text.
        Assert.Contains("Product=" + Uri.EscapeDataString(Globals.GAMENAME + " - PC"), reports[1]);
    }

    [Fact]
    public void DownloadsShowProgressThenLoadAndACachedOneNeedsNoDownload()
    {
        string served = ServedCopy();
        Start(Mobile(served, "--network", "carrier"));
        OptionsBehaviour options = Main.TheOptionsBehaviour;
        BackgroundItem downloaded = options.FindBackgroundItem("ScBackground-10");
        options.SelectedBackground(downloaded);
        // A background that is not yet cached asks before it downloads, and nothing loads until
        // Confirm.
        Assert.Equal(Globals.TextManager.GetText("background ask download"), Main.TheMessageBoxBehaviour.LabelText.text);
        Run("press TheMessageBoxBehaviour ButtonConfirm");
        Assert.Equal(Globals.TextManager.GetText("background finished"), Main.ThePopupMessageBehaviour.LabelText.text);
        Assert.Equal("ScBackground-10", Main.SpriteBackground.spriteName);
        // After the confirmed download the bundle is cached, and the last part of this test
        // depends on that.
        Assert.True(downloaded.IsAssetBundleCached());

        // A board in progress comes back at the next start, under the downloaded background, and
        // plays on.
        Run("press TheStartupBehaviour ButtonPlay");
        // One pair is played before the restart and one after it, so the undo list holding 2 shows
        // the saved board carried on.
        PlayPairs(1);
        Restart(Mobile(served, "--network", "carrier"));
        Assert.Equal("ScBackground-10", Main.SpriteBackground.spriteName);
        PlayPairs(1);
        Assert.Equal(2, Main.TheBoard.UndoList.Count);
        options = Main.TheOptionsBehaviour;
        downloaded = options.FindBackgroundItem("ScBackground-10");

        // Choosing a tileset shows the progress icon at once, and the tileset takes effect only
        // after the short wait.
        options.SelectedTileset(options.FindTilesetItem("animals"));
        Assert.Equal("progress", Main.ThePopupMessageBehaviour.SpriteIcon.spriteName);
        Run("wait 0.1");
        Assert.Equal("animals", Main.TheTileset.ID);
        Assert.Equal("ScTiles-animals-1x-2", Main.TheTileset.SpriteCollectionData.name);

        // Served no more, the cached background still loads, with no question or popup.
        Host.Server.Dispose();
        options.SelectedBackground(options.FindBackgroundItem("ScBackground-02"));
        Run("press ThePopupMessageBehaviour ButtonClose");
        options.SelectedBackground(downloaded);
        Run("wait 0.1");
        Assert.Equal("ScBackground-10", Main.SpriteBackground.spriteName);
        Assert.False(Main.TheMessageBoxBehaviour.IsActive || Main.TransformPanelPopupMessage.gameObject.activeSelf);

        // Reachability is switched to a local network for the failing download that follows.
        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        options.SelectedTileset(options.FindTilesetItem("classic"));
        // Deleting the local bundle folder removes the cached animals tileset, so picking it again
        // needs the server, which is gone, and the download fails.
        Directory.Delete(Path.Combine(Engine.DataPath, "bundles"), true);
        options.SelectedTileset(options.FindTilesetItem("animals"));
        Run("wait 0.1");
        Assert.Equal(Globals.TextManager.GetText("download failed"), Main.ThePopupMessageBehaviour.LabelText.text);
        Assert.Equal("cross", Main.ThePopupMessageBehaviour.SpriteIcon.spriteName);
        // After the failure the tileset chosen just before, classic, stays in use.
        Assert.Equal("classic", Main.TheTileset.ID);
    }

    [Fact]
    public void DownloadHdEndsInCompletedOrError()
    {
        string served = ServedCopy();
        // The 1920x1080 screen switch is what makes the HD download button appear in the options.
        Start(Mobile(served, "--screen", "1920x1080"));
        Run("press SceneMain ButtonMenu", "wait 1", "press TheGameMenuBehaviour ButtonOptions", "wait 1");
        Assert.True(Main.TheOptionsBehaviour.GoDownloadHD.activeInHierarchy);
        Run("press TheOptionsBehaviour ButtonDownloadHD", "wait 0.1");
        // A finished download shows its message box and logs an analytics event.
        Assert.Equal(Globals.TextManager.GetText("FINISHED DOWNLOADING HD"), Main.TheMessageBoxBehaviour.LabelText.text);
        Assert.True(Logged("Analytics event: Tapped - Finished Downloading HD {Parameter=Clicked}"));
        // Confirming the message stops the engine, and the saved background is then
        // ScBackground-01.
        Run("press TheMessageBoxBehaviour ButtonConfirm", "wait 0.2");
        Assert.False(Engine.Running);
        Assert.Equal("ScBackground-01", Globals.TheOptions.Background);

        // One HD bundle is removed from the served copy and the local bundle cache is cleared, so
        // the second attempt must download again and hits the missing file.
        File.Delete(Path.Combine(served, Globals.GAMEID + "/assetbundles/android/v3/ScTiles-classic6-4x.unity3d"));
        Directory.Delete(Path.Combine(Engine.DataPath, "bundles"), true);
        Restart(Mobile(served, "--screen", "1920x1080"));
        Run("press TheGameMenuBehaviour ButtonOptions", "wait 1", "press TheOptionsBehaviour ButtonDownloadHD", "wait 0.1");
        // The failure is shown in the popup with a cross icon rather than in the message box.
        Assert.Equal(Globals.TextManager.GetText("ERROR DOWNLOADING HD"), Main.ThePopupMessageBehaviour.LabelText.text);
        Assert.Equal("cross", Main.ThePopupMessageBehaviour.SpriteIcon.spriteName);
    }

    [Fact]
    public void FullScreenAdsFollowTheNetworkOrderMovingOnAfterAFailureThenTheBanner()
    {
        string served = ServedCopy();
        // AdMob is set to return no fill on both launches; the ads come on the restarted, later
        // launch.
        Start(Mobile(served, "--no-fill", "admob"));
        Restart(Mobile(served, "--no-fill", "admob"));
        Run("wait 1.5");
        // AdMob's failure moves the chain on to Chartboost, which then shows at startup.
        Assert.True(Logged("interstitialFailedToReceiveAdEvent"));
        Assert.True(Logged("Chartboost interstitial shown at Startup"));
        Assert.True(NorvitiaChartboostEvents.ShowingInterstitial);
        // While the Chartboost interstitial is up, pressing options opens nothing.
        Run("press TheGameMenuBehaviour ButtonOptions");
        Assert.False(Main.TheOptionsBehaviour.IsActive);
        // Once the interstitial closes after the wait, the chain ends with the banner.
        Run("wait 3");
        Assert.False(NorvitiaChartboostEvents.ShowingInterstitial);
        Assert.True(Globals.TheAdSystem.createdBannerAd);

        // iOS never initializes AdMob; with "admob,random" the random draw of admob ends the chain.
        string feed = Path.Combine(served, "feed", "mahjongsolitairetitan", "ios_feed.txt");
        // Only the interstitial order line of the iOS feed is rewritten; the rest of the feed
        // stays as served.
        File.WriteAllText(feed, File.ReadAllText(feed).Replace("interstitialsetup2=admob,chartboost,applovin", "interstitialsetup2=admob,random"));
        Restart("--platform", "iOS", "--serve", served);
        Run("wait 4", "pause");
        // The last session is moved six minutes back and the last full-screen ad moved back by 10,
        // so the resume counts as eligible for an ad.
        Globals.TheAdSystem.lastSessionTime = DateTime.Now.AddMinutes(-6);
        Globals.TheOptions.LastShownFullscreenAd -= 10;
        Logs.Clear();
        Run("resume", "wait 1");
        Assert.Equal("admob,random", OnlineOptions.interstitialsetup2);
        Assert.Equal(NorvitiaAdSystem.AD_SYSTEM_RANDOM, Globals.TheAdSystem.lastAdSystem);
        Assert.False(Logged("interstitial shown"));
    }

    [Fact]
    public void NoFullScreenAdsForBuyersOrWithoutInternet()
    {
        string served = ServedCopy();
        Start(Mobile(served));
        // Pack 3 is saved as bought before the restart, so the later launch shows neither an
        // interstitial nor a banner.
        Globals.TheOptions.KulKar3 = true;
        Globals.TheSavegame.Save(true);
        Restart(Mobile(served));
        Run("wait 2");
        Assert.False(Logged("interstitial"));
        Assert.False(Globals.TheAdSystem.createdBannerAd);

        Globals.TheOptions.KulKar3 = false;
        Globals.TheSavegame.Save(true);
        // With the pack cleared but no network, there is still no interstitial.
        Restart(Mobile(served, "--network", "none"));
        Run("wait 2");
        Assert.False(Logged("interstitial"));
    }

    [Fact]
    public void ThreeRemindersAreScheduledWhenEnabledAndCancelledOtherwise()
    {
        Start("--platform", "GooglePlay", "--network", "none");
        Restart("--platform", "GooglePlay", "--network", "none");
        // 7, 10 and 14 days on, between 10:00 and 22:59 (at 11:00 when started at night).
        DateTime now = DateTime.Now;
        // Each scheduled notification's seconds-from-now is turned back into a clock time so its
        // day and hour can be checked.
        DateTime[] times = Prime31.EtceteraAndroid.ScheduledNotifications.Values.Select(n => now.AddSeconds(n.secondsFromNow)).ToArray();
        // The days are counted between calendar dates, so the time of day when the test runs does
        // not shift the count.
        Assert.Equal(new[] { 7, 10, 14 }, times.Select(t => (t.Date - now.Date).Days).ToArray());
        Assert.All(times, t => Assert.InRange(t.Hour, 10, 22));
        // The highest notification id is the one for the 14-day reminder.
        Assert.Equal(Globals.TheOptions.AndroidWeeklyNotificationId14, Prime31.EtceteraAndroid.ScheduledNotifications.Keys.Max());
        // Turning notifications off in the options cancels every scheduled reminder.
        Run("press TheGameMenuBehaviour ButtonOptions", "wait 1", "press ToggleNotifications ButtonToggle", "press TheGameMenuBehaviour ButtonOptions", "wait 1");
        Assert.Empty(Prime31.EtceteraAndroid.ScheduledNotifications);
    }

    [Fact]
    public void TheRatePromptOpensTheStorePageOfThePlatform()
    {
        Start("--platform", "iOS", "--network", "none");
        // Starting two below the threshold, the first AskRate shows nothing and the second opens
        // the box.
        Globals.TheOptions.RateAskCount = NorvitiaNetwork.ASKRATE_COUNT - 2;
        NorvitiaNetwork.Instance.AskRate(true);
        Run("wait 1.5");
        Assert.False(Main.TheMessageBoxBehaviour.IsActive);
        NorvitiaNetwork.Instance.AskRate(true);
        Run("wait 1.5", "press TheMessageBoxBehaviour ButtonConfirm");
        Assert.True(Logged("OpenURL: " + NorvitiaNetwork.ASKRATE_URL_IOS));
        // Confirming the prompt opens the iOS store page and also clears RateShow.
        Assert.False(Globals.TheOptions.RateShow);
    }
}
