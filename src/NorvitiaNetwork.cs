/*
 * Handles networked extras: the rating prompt, an hourly text feed that carries online options and
 * ad settings, and a code file that can unlock packs or set progress counters. CheckFeed and
 * CheckCode each stop all coroutines, start DownloadFile, which stores the request in the shared
 * downloadingFile field, and start a waiter coroutine that polls that field once a second until
 * the request is done. The feed waiter hands the text to ProcessTextFile, which splits it into
 * bracketed sections; the code waiter hands it to ProcessTextFileCode, which reads key=value
 * lines. Because the two share downloadingFile and StopAllCoroutines, starting either check
 * cancels a running check and any pending rating prompt.
 */
using UnityEngine;
using System.Collections;

public class NorvitiaNetwork : MonoBehaviour
{
    public const string ASKRATE_URL_IOS = "itms-apps://itunes.apple.com/WebObjects/MZStore.woa/wa/viewContentsUserReviews?id=375149734&onlyLatestVersion=true&pageNumber=0&sortOrdering=1&type=Purple+Software";
    public static string ASKRATE_URL_AMAZON = "http://www.amazon.com/gp/mas/dl/android?p=com.norvitia.android.mahjongsolitairetitan";
    public static string ASKRATE_URL_ANDROID = "market://details?id=com.norvitia.android.mahjongsolitairetitan";
    public const string ASKRATE_URL_MACAPPSTORE = "xxx";
    public const string ASKRATE_URL_BLACKBERRY = "xxx";
    public static string ASKRATE_URL_SAMSUNG = "samsungapps://ProductDetail/com.norvitia.android.mahjongsolitairetitan";
    public const string ASKRATE_URL_CHROMEWEBSTORE = "xxx";
    public const string ASKRATE_URL_WINDOWSUNIVERSAL = "http://www.gamestudio.example/mahjong/";
    /// <summary>
    /// Also used by ProcessTextFile, which sends ad sections on only once NumCompletedBoards
    /// reaches this value.
    /// </summary>
    public const int ASKRATE_COUNT = 13; // After how many completed boards to ask to rate

    public const string FEED_URL_SUFFIX = "mahjongsolitairetitan"; // Don't add a trailing slash

    private WWW downloadingFile = null;
    /// <summary>
    /// Starts one hour in the past so the first CheckFeed call is not throttled.
    /// </summary>
    private System.DateTime lastCheckTime = System.DateTime.Now.Subtract(new System.TimeSpan(1,0,0));

    /// <summary>
    /// Compared in ProcessTextFile with the number of processed feeds kept in PlayerPrefs under
    /// KEY_ADSCHECKUSAGE.
    /// </summary>
    public const int ADSCHECK_COUNT = 12; // After how many completed boards to start checking for Ads.
    public const string KEY_ADSCHECKUSAGE = "FeedAdsCheckUsage";

    public void Awake()
    {
        // Kept across scene loads so running downloads and the feed throttle time survive level
        // changes.
        DontDestroyOnLoad(gameObject);
    }

    #region Singleton
    private static NorvitiaNetwork s_Instance = null;
    /// <summary>
    /// Looks up the scene instance on first access and caches it; returns null when there is none,
    /// and logs a hint only in the editor.
    /// </summary>
    public static NorvitiaNetwork Instance
    {
        get
        {
            if (s_Instance == null)
            {
                s_Instance = FindObjectOfType(typeof(NorvitiaNetwork)) as NorvitiaNetwork;
                if (s_Instance == null)
                {
                    if (Application.isEditor)
                    {
                        Debug.Log("Could not locate a NorvitiaNetwork object. You have to have exactly one NorvitiaNetwork in the scene.");
                    }
                }
            }
            return s_Instance;
        }
    }
    #endregion

    /// <summary>
    /// Only rate builds count anything, and only while RateShow is on; the prompt appears once
    /// RateAskCount reaches ASKRATE_COUNT, the online showrating value is at least 1 and
    /// showMessage is true.
    /// </summary>
    public void AskRate(bool showMessage)
    {
        if (!Globals.IsRateBuild())
        {
            return;
        }

        if (Globals.TheOptions.RateShow)
        {
            // The count grows even when showMessage is false, and it keeps growing past the
            // threshold, so every later call with showMessage true prompts again while RateShow
            // stays on.
            Globals.TheOptions.RateAskCount++;
            if (Globals.TheOptions.RateAskCount >= ASKRATE_COUNT && OnlineOptions.showrating >= 1 && showMessage)
            {
                // Started and stopped by name so that a second call within the one-second delay
                // replaces the pending prompt instead of adding another.
                StopCoroutine("ThreadShowMessageBox");
                StartCoroutine("ThreadShowMessageBox");
            }
        }
    }

    /// <summary>
    /// Waits one second and then shows the rating message box with no texts and no close callback.
    /// </summary>
    private IEnumerator ThreadShowMessageBox()
    {
        yield return new WaitForSeconds(1);
        SceneMain.Instance.TheMessageBoxBehaviour.Show(MessageBoxBehaviour.MSGBOX_TYPE.RATE, string.Empty, string.Empty, string.Empty, string.Empty, null);
    }

    public string GetUrlRateReview()
    {
        // Platforms without a case return an empty string.
        string full_url = string.Empty;
        switch (NorvitiaPlatform.platformType)
        {
            case NorvitiaPlatform.PlatformType.iOS:
                full_url = ASKRATE_URL_IOS;
                break;
            case NorvitiaPlatform.PlatformType.Amazon:
                full_url = ASKRATE_URL_AMAZON;
                break;
            case NorvitiaPlatform.PlatformType.GooglePlay:
                full_url = ASKRATE_URL_ANDROID;
                break;
            case NorvitiaPlatform.PlatformType.WindowsUniversal:
                full_url = ASKRATE_URL_WINDOWSUNIVERSAL;
                break;
            case NorvitiaPlatform.PlatformType.MacAppStore:
                full_url = ASKRATE_URL_MACAPPSTORE;
                break;
            case NorvitiaPlatform.PlatformType.Blackberry:
                full_url = ASKRATE_URL_BLACKBERRY;
                break;
            case NorvitiaPlatform.PlatformType.Samsung:
                full_url = ASKRATE_URL_SAMSUNG;
                break;
            case NorvitiaPlatform.PlatformType.ChromeWebStore:
                full_url = ASKRATE_URL_CHROMEWEBSTORE;
                break;
            default:
                break;
        }
        return full_url;
    }

    public string GetFeedUrlPrefix()
    {
        // Joins the online feedurl, FEED_URL_SUFFIX and a slash; for example a feedurl of "P"
        // gives "P" + FEED_URL_SUFFIX + "/".
        return OnlineOptions.feedurl + FEED_URL_SUFFIX + "/";
    }

    private string GetUrlCheckFeed()
    {
        string platform = string.Empty;

        switch (NorvitiaPlatform.platformType)
        {
            case NorvitiaPlatform.PlatformType.Amazon:
                platform = "amazon_";
                break;
            case NorvitiaPlatform.PlatformType.Blackberry:
                platform = "blackberry_";
                break;
            case NorvitiaPlatform.PlatformType.GooglePlay:
                platform = "android_";
                break;
            case NorvitiaPlatform.PlatformType.iOS:
                platform = "ios_";
                break;
            case NorvitiaPlatform.PlatformType.MacAppStore:
                platform = "macappstore_";
                break;
            case NorvitiaPlatform.PlatformType.Samsung:
                platform = "samsung_";
                break;
            case NorvitiaPlatform.PlatformType.WindowsUniversal:
                platform = "windowsuniversal_";
                break;
            default:
                break;
        }
        // For example, GooglePlay with KjoptEnPakke() true gives the prefix plus
        // "android_full_feed.txt"; a platform without a case gives just "feed.txt" or
        // "full_feed.txt" after the prefix.
        return GetFeedUrlPrefix() + platform + (SceneMain.Instance.TheUpgradeBehaviour.KjoptEnPakke() ? "full_" : string.Empty) + "feed.txt";
    }

    private string GetUrlCheckCode()
    {
        string platform = string.Empty;

        switch (NorvitiaPlatform.platformType)
        {
            case NorvitiaPlatform.PlatformType.Amazon:
                platform = "amazon_";
                break;
            case NorvitiaPlatform.PlatformType.Blackberry:
                platform = "blackberry_";
                break;
            case NorvitiaPlatform.PlatformType.GooglePlay:
                platform = "android_";
                break;
            case NorvitiaPlatform.PlatformType.iOS:
                platform = "ios_";
                break;
            case NorvitiaPlatform.PlatformType.MacAppStore:
                platform = "macappstore_";
                break;
            case NorvitiaPlatform.PlatformType.Samsung:
                platform = "samsung_";
                break;
            case NorvitiaPlatform.PlatformType.WindowsUniversal:
                platform = "windowsuniversal_";
                break;
            default:
                break;
        }
        // Same naming as the feed URL, but ending in "code.txt".
        return GetFeedUrlPrefix() + platform + (SceneMain.Instance.TheUpgradeBehaviour.KjoptEnPakke() ? "full_" : string.Empty) + "code.txt";
    }

    public void CheckFeed()
    {
        // Portal builds, builds without the feed and offline devices return before the throttle
        // time is touched.
        if (Globals.IsPortalBuild())
            return;

        if (!Globals.HasNorvitiaFeed())
        {
            return;
        }

        if (Application.internetReachability == NetworkReachability.NotReachable)
            return;

        // Allows at most one request per 60 minutes; the time is stored before the download
        // starts, so a failed download still waits the full hour.
        System.TimeSpan diff = System.DateTime.Now.Subtract(lastCheckTime);
        if (diff.TotalMinutes < 60)
            return;
        lastCheckTime = System.DateTime.Now;

        string url = GetUrlCheckFeed();
        if (!string.IsNullOrEmpty(url))
        {
            Globals.Log("Checking Feed... ");
            // Clears any running waiter and pending rating prompt, so only the coroutines started
            // below use downloadingFile.
            StopAllCoroutines();
            StartCoroutine(DownloadFile(url));
            StartCoroutine(WaitForDownloadFeed());
        }
    }

    public void CheckCode()
    {
        if (Globals.IsPortalBuild())
            return;

        if (!Globals.HasNorvitiaCode())
        {
            return;
        }

        if (Application.internetReachability == NetworkReachability.NotReachable)
            return;

        // Unlike CheckFeed, this has no time throttle, so each call starts a new request.
        string url = GetUrlCheckCode();
        if (!string.IsNullOrEmpty(url))
        {
            StopAllCoroutines();
            StartCoroutine(DownloadFile(url));
            StartCoroutine(WaitForDownloadCode());
        }
    }

    private IEnumerator DownloadFile(string file)
    {
        // Stores the request in the shared field before yielding, so the waiter started next can
        // poll it.
        downloadingFile = new WWW(file);
        yield return downloadingFile;
    }

    private IEnumerator WaitForDownloadFeed()
    {
        bool finished = false;
        while (!finished)
        {
            if (downloadingFile != null)
            {
                // Waits one second between polls; the field is checked again after the wait in
                // case it was cleared meanwhile.
                yield return new WaitForSeconds(1);
                if (downloadingFile != null && downloadingFile.isDone)
                {
                    string theError = downloadingFile.error;
                    // The body is read only when the request reports no error.
                    string theText = string.IsNullOrEmpty(theError) ? downloadingFile.text : string.Empty;

                    finished = true;
                    // Cleared so a later check starts from a fresh request and this waiter's
                    // result is not used twice.
                    downloadingFile = null;

                    // Any request error, or a body containing "internal server error" in any case,
                    // skips processing.
                    if (theError == null && theText != null && !theText.ToLower().Contains("internal server error"))
                    { 
                        ProcessTextFile(theText);
                        yield break;
                    }

                    // Reached only on failure, since success leaves through the yield break.
                    Globals.Log("Feed failed... " + theError);
                }
            }
        }
    }

    private IEnumerator WaitForDownloadCode()
    {
        bool finished = false;
        while (!finished)
        {
            if (downloadingFile != null)
            {
                yield return new WaitForSeconds(1);
                if (downloadingFile != null && downloadingFile.isDone)
                {
                    // Same polling and checks as WaitForDownloadFeed, except that failures are not
                    // logged.
                    string theError = downloadingFile.error;
                    string theText = string.IsNullOrEmpty(theError) ? downloadingFile.text : string.Empty;

                    finished = true;
                    downloadingFile = null;

                    if (theError == null && theText != null && !theText.ToLower().Contains("internal server error"))
                    {
                        ProcessTextFileCode(theText);
                    }
                }
            }
        }
    }

    private void ProcessTextFile(string fileContents)
    {
        // The first line is always skipped; each line starting with "[" is a header, and the lines
        // after it up to the next "[" line form its body, joined by newlines. A header containing
        // "interstitial", "banner" or "options" in any case stores that body in the matching
        // variable.
        if (fileContents != string.Empty)
        {
            // Turns "\r\n" and lone "\r" into "\n"; the first replace collapses one blank line
            // between "\n" endings.
            fileContents = fileContents.Replace("\n\n", "\n");
            fileContents = fileContents.Replace("\r\n", "\n");
            fileContents = fileContents.Replace("\r", "\n");

            string[] lineSplit = fileContents.Split(new string[] { "\n" }, System.StringSplitOptions.None);
            string section = string.Empty;
            string line = string.Empty;
            string param = string.Empty;

            string ParamInterstitial = string.Empty;
            string ParamBanner = string.Empty;
            string ParamOptions = string.Empty;
            int i = 0;
            while (i <= lineSplit.GetUpperBound(0))
            {
                if (i == 0)
                { 
                    // Skip header/date
                    i++;
                    continue;
                }

                line = lineSplit[i];

                i++;
                // After i++, i points below the header, so gathering starts there and stops on the
                // next "[" line with i left on it for the next pass. For example, "date",
                // "[options]", "a=1", "b=2", "[banner]", "x" gives ParamOptions "a=1\nb=2" and
                // ParamBanner "x".
                if (line.StartsWith("[") && i <= lineSplit.GetUpperBound(0))
                {
                    section = lineSplit[i];
                    param = string.Empty;
                    while (!section.StartsWith("["))
                    {
                        if (param != string.Empty)
                            param += "\n";
                        param += section;

                        i++;
                        // At the end of the file the body ends with the last line included.
                        if (i > lineSplit.GetUpperBound(0))
                        {
                            section = string.Empty;
                            break;
                        }

                        section = lineSplit[i];
                    }
                }

                // Removes all instances of the carriage return and newline
                while (param.EndsWith("\r") || param.EndsWith("\n"))
                {
                    param = param.Remove(param.Length - 1);
                }

                // These are substring tests, so a header such as "[banner options]" fills both
                // variables with the same body.
                if (line.ToLower().Contains("interstitial"))
                {
                    ParamInterstitial = param;
                }
                if (line.ToLower().Contains("banner"))
                {
                    ParamBanner = param;
                }
                if (line.ToLower().Contains("options"))
                {
                    ParamOptions = param;
                }
            }

            if (!string.IsNullOrEmpty(ParamOptions))
            {
                // Options are applied on every processed feed; the ad sections below are gated.
                OnlineOptions.ProcessText(ParamOptions);
            }

            // Stored in PlayerPrefs, so it counts processed non-empty feeds across runs and starts
            // from 0 when the key is absent.
            int checkUsage = PlayerPrefs.GetInt(KEY_ADSCHECKUSAGE);
            checkUsage++;
            SetAdCheckUsage(checkUsage);

            // With ADSCHECK_COUNT 12 and ASKRATE_COUNT 13, ad settings are passed on from the 12th
            // processed feed onward, and only once NumCompletedBoards is at least 13.
            if (checkUsage >= ADSCHECK_COUNT && Globals.TheGoalManager.NumCompletedBoards >= ASKRATE_COUNT)
            {
                if (!string.IsNullOrEmpty(ParamInterstitial))
                {
                    SceneMain.Instance.TheNorvitiaAdInterstitial.ProcessTextFile(ParamInterstitial);
                }
                if (!string.IsNullOrEmpty(ParamBanner))
                {
                    SceneMain.Instance.TheNorvitiaAdBanner.ProcessTextFile(ParamBanner);
                }
            }
        }
    }

    /// <summary>
    /// Public so other code can reset or change the stored feed count.
    /// </summary>
    public void SetAdCheckUsage(int checkUsage)
    {
        PlayerPrefs.SetInt(KEY_ADSCHECKUSAGE, checkUsage);
    }

    private void ProcessTextFileCode(string fileContents)
    {
        if (fileContents != string.Empty)
        {
            // Same line-ending normalisation as ProcessTextFile, but every line is read, including
            // the first.
            fileContents = fileContents.Replace("\n\n", "\n");
            fileContents = fileContents.Replace("\r\n", "\n");
            fileContents = fileContents.Replace("\r", "\n");

            string[] lineSplit = fileContents.Split(new string[] { "\n" }, System.StringSplitOptions.None);
            string line = string.Empty;

            bool UpdateOK = false;

            for (int i = 0; i <= lineSplit.GetUpperBound(0); i++)
            { 
                line = lineSplit[i];
                // Splits on every "=", so only the first two pieces count; for example "stars=5=6"
                // reads the value as "5".
                string[] keyvalue = line.Split(new string[] { "=" }, System.StringSplitOptions.None);
                // Lines without "=" are skipped.
                if (keyvalue.GetUpperBound(0) >= 1)
                {
                    // Keys and the value "true" are compared without regard to case, so
                    // "KulKar2=TRUE" unlocks ITEM_PACK2; any other value for these keys is
                    // ignored.
                    if (keyvalue[0].ToLower() == "kulkar" && keyvalue[1].ToLower() == "true")
                    {
                        SceneMain.Instance.TheUpgradeBehaviour.UnlockPurchase(NorvitiaIapSystem.ITEM_PACK1);
                        UpdateOK = true;
                    }
                    else if (keyvalue[0].ToLower() == "kulkar2" && keyvalue[1].ToLower() == "true")
                    {
                        SceneMain.Instance.TheUpgradeBehaviour.UnlockPurchase(NorvitiaIapSystem.ITEM_PACK2);
                        UpdateOK = true;
                    }
                    else if (keyvalue[0].ToLower() == "kulkar3" && keyvalue[1].ToLower() == "true")
                    {
                        SceneMain.Instance.TheUpgradeBehaviour.UnlockPurchase(NorvitiaIapSystem.ITEM_PACK3);
                        UpdateOK = true;
                    }
                    else if (keyvalue[0].ToLower() == "stars")
                    {
                        // Globals.TryParseInt gets the current StarsCount as its second argument,
                        // for example for "stars=abc".
                        Globals.TheOptions.StarsCount = Globals.TryParseInt(keyvalue[1], Globals.TheOptions.StarsCount);
                        UpdateOK = true;
                    }
                    else if (keyvalue[0].ToLower() == "completedboards")
                    {
                        Globals.TheGoalManager.NumCompletedBoards = Globals.TryParseInt(keyvalue[1], Globals.TheGoalManager.NumCompletedBoards);
                        UpdateOK = true;
                    }
                    else if (keyvalue[0].ToLower() == "completeddailyexclusivesinrow")
                    {
                        Globals.TheGoalManager.NumCompletedDailyExclusivesInRow = Globals.TryParseInt(keyvalue[1], Globals.TheGoalManager.NumCompletedDailyExclusivesInRow);
                        UpdateOK = true;
                    }
                }
            }

            // One confirmation box is shown for the whole file when any key was recognised, even
            // if no value changed.
            if (UpdateOK)
            {
                SceneMain.Instance.TheMessageBoxBehaviour.Show(MessageBoxBehaviour.MSGBOX_TYPE.OK, "Updated!", Globals.TextManager.GetText("OK"), string.Empty, string.Empty, null);
            }
        }
    }
}
