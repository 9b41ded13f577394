/*
 * Holds the game's shared constants and static references to its manager objects, plus helpers
 * used across scenes: language selection, rewording of touch hints for mouse-driven builds,
 * building asset bundle URLs and bundle identifiers, date and OS-version checks, number parsing
 * with fallbacks, and fitting colliders to meshes. Most helpers branch on the current platform
 * type, so one build reads the same answers everywhere. SetGameLanguage needs TheOptions assigned
 * first. It resolves GameLanguage, which GetLanguageString maps back to a name, and
 * UpdateAllLocalizedText then refreshes every registered text. FixColliderBounds walks the item's
 * transform tree recursively, collects mesh corners into one shared min/max pair, and writes the
 * resulting box into the item's box or sphere collider.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

/// <summary>
/// Static only, so every field here is shared process-wide state. The manager references start null
/// and stay null until assigned from outside this class. Methods that dereference them, such as
/// SetGameLanguage, HasPromoCode and ReplacePcBuildText, throw NullReferenceException if called
/// before that.
/// </summary>
public static class Globals
{
	public const string PORTAL_NORVITIA = "Norvitia";
    public const string PORTAL_BIGFISHGAMES = "BigFishGames";
    public const string PORTAL_GAMEHOUSE = "GameHouse";
    public const string PORTAL_IWIN = "iWin";
    public const string PORTAL_GENERIC = "Portal";
    
    public const int VERSIONCODE = 15;
	public const string VERSION = "2.1.2";
    public const string MAGICVALUE = "60"; //used to suggest when to ask the user for a review.

    public const string UPDATE_MESSAGE = "^cFF0FNew in this version:^cFFFF\n\n- 50 new free boards!\n\nEnjoy!";
    public const string UPDATE_MESSAGE_FREE = "^cFF0FNew in this version:^cFFFF\n\n- 50 new free boards!\n\nEnjoy!";
    public const string UPDATE_VERSION = "l";
	
	public const string WEBSITE = "http://www.gamestudio.example/mahjongsolitairetitan/";
	public const string BUYLINK = "http://www.gamestudio.example/redirect.php?f=PL-ME0GB&t=HP-ME";
	public const string GAMEID = "mahjongsolitairetitan";
	
	public const string IOSID = "com.norvitia.mahjongepicipadlite";
	public const string ANDROIDID = "com.norvitia.android.mahjongsolitairetitan";
    public const string BLACKBERRYID = "com.norvitia.blackberry.mahjongsolitairetitan";
	public const string MACID = "com.norvitia.mac.mahjongsolitairetitan";
    public const string MACAPPSTORECATEGORY = "public.app-category.board-games";
    public const string MACAPPSTOREMINOSVERSION = "10.8";
    public const string OSXMINOSVERSION = "10.8";
			
    public static string GAMENAME = "Mahjong Solitaire Titan";
    public static string COMPANY = "Norvitia Games";
    /// <summary>
    /// Mutable, unlike the PORTAL_ constants above, and starts as the generic portal value.
    /// </summary>
    public static string PORTAL = PORTAL_GENERIC;
    public static Color COLOR_INVISIBLE = new Color(1f,1f,1f,0.0f);
    public static List<GuiAnchor> ListGuiAnchor = new List<GuiAnchor>();
    /// <summary>
    /// Written only by SetGameLanguage in this class and read by GetLanguageString. It stays
    /// English until SetGameLanguage meets one of its known language names.
    /// </summary>
    public static GAME_LANGUAGE_TYPE GameLanguage = GAME_LANGUAGE_TYPE.LANGUAGE_ENGLISH;
    /// <summary>
    /// UpdateAllLocalizedText walks this list. This class only reads it, so entries have to be
    /// added and removed by their owners.
    /// </summary>
    public static List<TextBehavior> ListLocalizeText = new List<TextBehavior>();
    public static TextManager TextManager = null;
    public static SceneLoad TheSceneLoad = null;
    public static GoalManager TheGoalManager = null;
    public static Savegame TheSavegame = null;
    public static Options TheOptions = null;
    public static NorvitiaPlatform ThePlatform = null;
    public static NorvitiaAdSystem TheAdSystem = null;
	public static bool HasRunInit = false;
	public static bool ScheduledCloudLoad = false;
	public const bool DEBUG_BUILD = false;
    public static bool Is4x = false; //actual sprites assumed to be bigger than usual
    public const string TK2DSYSTEM_1X = "1x";
    public const string TK2DSYSTEM_2X = "2x";
    public const string TK2DSYSTEM_4X = "4x";
    public const int VERSION_ASSETBUNDLES = 1;
    /// <summary>
    /// Placed after the per-platform folder and before the key in every URL that GetAssetBundleUrl
    /// builds.
    /// </summary>
    public const string PREFIX_ASSETBUNDLES = "v3/";

    public const string OPTION_DEFAULT_BACKGROUND = "ScBackground-01";
    public const string OPTION_DEFAULT_TILESET = "classic6";

    public const string AD_INTERSTITIAL_STARTUP = "startup";
    public const string AD_INTERSTITIAL_RESUME = "resume";
    public const string AD_INTERSTITIAL_FINISHEDPUZZLE = "finishedpuzzle";

    public const string SCENE_MAIN = "SceneMain";
    public const string SCENE_LOAD = "SceneLoad";
    public const string UNITY_TAG_TILE = "Tile";
    public const int UNITY_LAYER_DEFAULT = 0;
    public const int UNITY_LAYER_GUI = 8;

    public enum GAME_LANGUAGE_TYPE
    {
        LANGUAGE_ENGLISH,
        LANGUAGE_NORWEGIAN,
        LANGUAGE_SWEDISH,
        LANGUAGE_DANISH,
        LANGUAGE_FINNISH,
        LANGUAGE_FRENCH,
        LANGUAGE_GERMAN,
        LANGUAGE_AMERICAN_SPANISH,
        LANGUAGE_BRAZIL_PORTUGUESE,
        LANGUAGE_ITALIAN,
        LANGUAGE_JAPANESE,
        LANGUAGE_DUTCH,
        LANGUAGE_RUSSIAN,
        LANGUAGE_CHINESE,
        LANGUAGE_KOREAN
    }

    /// <summary>
    /// Prefixes the message with Time.time, the seconds since startup, so log lines can be ordered
    /// and spaced by game time.
    /// </summary>
    public static void Log(object obj)
    {
        Debug.Log(Time.time + " - " + obj);
    }

    /// <summary>
    /// Turns the stored language option into GameLanguage in two passes. First "default" is
    /// replaced by a name derived from the device language, then the name is matched to the enum.
    /// Comparison is case-insensitive because the option is lowercased first.
    /// </summary>
    public static void SetGameLanguage()
    {
        string language = TheOptions.Language.ToLower();
        if (language == "default")
        {
            // Any system language not listed here falls to "english". Spanish maps to the American
            // variant and Portuguese to the Brazilian one, since those are the only variants the
            // enum has.
            switch (Application.systemLanguage)
            {
                default:
                    language = "english";
                    break;
                case SystemLanguage.Norwegian:
                    language = "norwegian";
                    break;
                case SystemLanguage.Swedish:
                    language = "swedish";
                    break;
                case SystemLanguage.Danish:
                    language = "danish";
                    break;
                case SystemLanguage.Finnish:
                    language = "finnish";
                    break;
                case SystemLanguage.French:
                    language = "french";
                    break;
                case SystemLanguage.German:
                    language = "german";
                    break;
                case SystemLanguage.Spanish:
                    language = "american_spanish";
                    break;
                case SystemLanguage.Portuguese:
                    language = "brazil_portuguese";
                    break;
                case SystemLanguage.Italian:
                    language = "italian";
                    break;
                case SystemLanguage.Japanese:
                    language = "japanese";
                    break;
                case SystemLanguage.Dutch:
                    language = "dutch";
                    break;
                case SystemLanguage.Russian:
                    language = "russian";
                    break;
                case SystemLanguage.Chinese:
                    language = "chinese";
                    break;
                case SystemLanguage.Korean:
                    language = "korean";
                    break;
            }
            // Stores the resolved name back into the options, so later calls skip the device
            // lookup and the choice stays fixed even if the device language changes. Nothing here
            // lowercases the stored option except this resolved value.
            TheOptions.Language = language;
        }

        // A name that matches no case, such as a misspelled option, leaves GameLanguage at its
        // previous value instead of resetting it to English.
        switch (language)
        {
            case "english":
                GameLanguage = GAME_LANGUAGE_TYPE.LANGUAGE_ENGLISH;
                break;
            case "norwegian":
                GameLanguage = GAME_LANGUAGE_TYPE.LANGUAGE_NORWEGIAN;
                break;
            case "swedish":
                GameLanguage = GAME_LANGUAGE_TYPE.LANGUAGE_SWEDISH;
                break;
            case "danish":
                GameLanguage = GAME_LANGUAGE_TYPE.LANGUAGE_DANISH;
                break;
            case "finnish":
                GameLanguage = GAME_LANGUAGE_TYPE.LANGUAGE_FINNISH;
                break;
            case "french":
                GameLanguage = GAME_LANGUAGE_TYPE.LANGUAGE_FRENCH;
                break;
            case "german":
                GameLanguage = GAME_LANGUAGE_TYPE.LANGUAGE_GERMAN;
                break;
            case "american_spanish":
                GameLanguage = GAME_LANGUAGE_TYPE.LANGUAGE_AMERICAN_SPANISH;
                break;
            case "brazil_portuguese":
                GameLanguage = GAME_LANGUAGE_TYPE.LANGUAGE_BRAZIL_PORTUGUESE;
                break;
            case "italian":
                GameLanguage = GAME_LANGUAGE_TYPE.LANGUAGE_ITALIAN;
                break;
            case "japanese":
                GameLanguage = GAME_LANGUAGE_TYPE.LANGUAGE_JAPANESE;
                break;
            case "dutch":
                GameLanguage = GAME_LANGUAGE_TYPE.LANGUAGE_DUTCH;
                break;
            case "russian":
                GameLanguage = GAME_LANGUAGE_TYPE.LANGUAGE_RUSSIAN;
                break;
            case "chinese":
                GameLanguage = GAME_LANGUAGE_TYPE.LANGUAGE_CHINESE;
                break;
            case "korean":
                GameLanguage = GAME_LANGUAGE_TYPE.LANGUAGE_KOREAN;
                break;
        }
    }

    /// <summary>
    /// Inverse of the second switch in SetGameLanguage, using the same lowercase names, so the
    /// result can be fed back into the options and resolve to the same enum value. The initial
    /// "english" is what an enum value outside these cases returns.
    /// </summary>
    public static string GetLanguageString()
    {
        string language = "english";
        switch (GameLanguage)
        {
            case GAME_LANGUAGE_TYPE.LANGUAGE_ENGLISH:
                language = "english";
                break;
            case GAME_LANGUAGE_TYPE.LANGUAGE_NORWEGIAN:
                language = "norwegian";
                break;
            case GAME_LANGUAGE_TYPE.LANGUAGE_SWEDISH:
                language = "swedish";
                break;
            case GAME_LANGUAGE_TYPE.LANGUAGE_DANISH:
                language = "danish";
                break;
            case GAME_LANGUAGE_TYPE.LANGUAGE_FINNISH:
                language = "finnish";
                break;
            case GAME_LANGUAGE_TYPE.LANGUAGE_FRENCH:
                language = "french";
                break;
            case GAME_LANGUAGE_TYPE.LANGUAGE_GERMAN:
                language = "german";
                break;
            case GAME_LANGUAGE_TYPE.LANGUAGE_AMERICAN_SPANISH:
                language = "american_spanish";
                break;
            case GAME_LANGUAGE_TYPE.LANGUAGE_BRAZIL_PORTUGUESE:
                language = "brazil_portuguese";
                break;
            case GAME_LANGUAGE_TYPE.LANGUAGE_ITALIAN:
                language = "italian";
                break;
            case GAME_LANGUAGE_TYPE.LANGUAGE_JAPANESE:
                language = "japanese";
                break;
            case GAME_LANGUAGE_TYPE.LANGUAGE_DUTCH:
                language = "dutch";
                break;
            case GAME_LANGUAGE_TYPE.LANGUAGE_RUSSIAN:
                language = "russian";
                break;
            case GAME_LANGUAGE_TYPE.LANGUAGE_CHINESE:
                language = "chinese";
                break;
            case GAME_LANGUAGE_TYPE.LANGUAGE_KOREAN:
                language = "korean";
                break;
        }
        return language;
    }

    /// <summary>
    /// Calls SetLocalizedText on each registered text in list order. Those calls must not add to or
    /// remove from ListLocalizeText, because changing a List&lt;T&gt; while a foreach runs over it
    /// throws InvalidOperationException.
    /// </summary>
    public static void UpdateAllLocalizedText()
    {
        foreach (TextBehavior textBehavior in ListLocalizeText)
        {
            textBehavior.SetLocalizedText();
        }
    }

    /// <summary>
    /// Only on mouse-driven builds, rewrites every loaded text so touch wording becomes its mouse
    /// equivalent: "Tap" becomes "Click", "Pinch" becomes "MouseWheel" and "Swipe" becomes "Drag",
    /// each looked up in the current language. Running it again after the texts are replaced finds
    /// nothing left to change.
    /// </summary>
    public static void ReplacePcBuildText()
    {
        if (Globals.IsPcBuild())
        {
            string textToReplace = TextManager.GetText("Tap", "");
            string replaceWith = TextManager.GetText("Click", "");
            // A pair is skipped when the touch word has no text in the current language, so
            // ReplaceOnAll is never asked to search for an empty string.
            if (!string.IsNullOrEmpty(textToReplace))
            {
                TextManager.ReplaceOnAll(textToReplace, replaceWith);
                // A second pass with both words lowercased catches the word in the middle of a
                // sentence, where it is not capitalised the way the looked-up text is.
                TextManager.ReplaceOnAll(textToReplace.ToLower(), replaceWith.ToLower());
            }

            textToReplace = TextManager.GetText("Pinch", "");
            replaceWith = TextManager.GetText("MouseWheel", "");
            if (!string.IsNullOrEmpty(textToReplace))
            {
                TextManager.ReplaceOnAll(textToReplace, replaceWith);
                TextManager.ReplaceOnAll(textToReplace.ToLower(), replaceWith.ToLower());
            }

            textToReplace = TextManager.GetText("Swipe", "");
            replaceWith = TextManager.GetText("Drag", "");
            if (!string.IsNullOrEmpty(textToReplace))
            {
                TextManager.ReplaceOnAll(textToReplace, replaceWith);
                TextManager.ReplaceOnAll(textToReplace.ToLower(), replaceWith.ToLower());
            }
        }
    }

    /// <summary>
    /// Builds base + "assetbundles/" + platform folder + "v3/" + key + "-" + resolution tag +
    /// optional "-version" + ".unity3d". For example, on iOS with key "tiles", tk2d platform "2x"
    /// and a recorded version 3, the result ends in "assetbundles/ios/v3/tiles-2x-3.unity3d".
    /// forcePlatform replaces the tk2d resolution tag when it is not empty.
    /// </summary>
    public static string GetAssetBundleUrl(string key, string forcePlatform = "")
    {
        string platform = string.Empty;
        // Any platform type not listed, including PC, Mac App Store, Linux and the casual portal,
        // uses the "pc/" folder.
        switch (NorvitiaPlatform.platformType)
        {
            default:
                platform = "pc/";
                break;
            case NorvitiaPlatform.PlatformType.iOS:
                platform = "ios/";
                break;
            case NorvitiaPlatform.PlatformType.GooglePlay:
            case NorvitiaPlatform.PlatformType.Amazon:
            case NorvitiaPlatform.PlatformType.Samsung:
            case NorvitiaPlatform.PlatformType.Nook:
                platform = "android/";
                break;
            case NorvitiaPlatform.PlatformType.Kongregate:
            case NorvitiaPlatform.PlatformType.ChromeWebStore:
            case NorvitiaPlatform.PlatformType.Web:
            case NorvitiaPlatform.PlatformType.Facebook:
                platform = "webplayer/";
                break;
            case NorvitiaPlatform.PlatformType.WindowsUniversal:
                platform = "windowsuniversal/";
                break;
            case NorvitiaPlatform.PlatformType.Blackberry:
                platform = "blackberry/";
                break;
        }

        // Non-portal builds take the base from the online options, or a fixed address on Facebook.
        // Portal builds take it from AssetBundleManager.GetPath(false).
        bool useStreamingAssets = !Globals.IsPortalBuild();
        string version = string.Empty;
        // The resolution tag is part of both the file name and the version lookup key, so each
        // resolution keeps its own bundle file and version number.
        string platformSuffix = "-" + (string.IsNullOrEmpty(forcePlatform) ? tk2dSystem.CurrentPlatform : forcePlatform);
        string urlBase = OnlineOptions.assetbundleurl;
        if (NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.Facebook){
            urlBase = "https://www.gamestudio.example/onlinegames/mahjongsolitairetitan/assets/";
        }

        // A missing entry, or a version of 1 or less, adds no version suffix. A bundle only gets
        // "-N" in its name from version 2 onwards.
        AssetBundleVersionsItem avi = AssetBundleVersions.GetItem(key + platformSuffix);
        if (avi != null)
        {
            if (avi.Version > 1)
            {
                version = "-" + avi.Version.ToString();
            }
        }
        // The "assetbundles/" segment is appended directly, so whichever base is chosen must end
        // in a separator.
        return (useStreamingAssets ? urlBase : AssetBundleManager.GetPath(false)) + "assetbundles/" + platform + PREFIX_ASSETBUNDLES + key + platformSuffix + version + ".unity3d";
    }

    /// <summary>
    /// Starts from a shared prefix. PC, web and Windows Universal types append a suffix to it,
    /// while iOS, the Android stores, Mac App Store and Blackberry discard it and return their full
    /// constant instead. Unlisted types, such as Linux and the casual portal, get the PC form.
    /// </summary>
    public static string GetBundleIdentifier()
    {
        string bundleIdentifier = "com.norvitia.";
        switch (NorvitiaPlatform.platformType)
        {
            default:
                bundleIdentifier += "pc.mahjongsolitairetitan";
                break;
            case NorvitiaPlatform.PlatformType.iOS:
                bundleIdentifier = IOSID;
                break;
            case NorvitiaPlatform.PlatformType.GooglePlay:
            case NorvitiaPlatform.PlatformType.Amazon:
            case NorvitiaPlatform.PlatformType.Samsung:
            case NorvitiaPlatform.PlatformType.Nook:
                bundleIdentifier = ANDROIDID;
                break;
            case NorvitiaPlatform.PlatformType.MacAppStore:
                bundleIdentifier = MACID;
                break;
            case NorvitiaPlatform.PlatformType.Kongregate:
            case NorvitiaPlatform.PlatformType.ChromeWebStore:
            case NorvitiaPlatform.PlatformType.Web:
            case NorvitiaPlatform.PlatformType.Facebook:
                bundleIdentifier += "web.mahjongsolitairetitan";
                break;
            case NorvitiaPlatform.PlatformType.WindowsUniversal:
                bundleIdentifier += "windowsuniversal.mahjongsolitairetitan";
                break;
            case NorvitiaPlatform.PlatformType.Blackberry:
                bundleIdentifier = BLACKBERRYID;
                break;
        }
        return bundleIdentifier;
    }

    /// <summary>
    /// Returns the last path segment after splitting on both slash kinds and dropping empty pieces.
    /// "a/b\\c.txt" gives "c.txt", a trailing slash is ignored ("a/b/" gives "b"), and an empty
    /// string gives string.Empty. A query string stays attached ("x/y.php?f=1" gives "y.php?f=1"),
    /// and a null argument throws at Split.
    /// </summary>
    public static string ExtractWwwFilename(string www)
    {
        string[] result = www.Split(new string[] { "\\", "/" }, System.StringSplitOptions.RemoveEmptyEntries);
        if (result != null)
            if (result.Length > 0)
                return result[result.GetUpperBound(0)];
        return string.Empty;
    }

    /// <summary>
    /// Converts the current mouse position through the game camera. customZ is the depth handed to
    /// ScreenToWorldPoint, which is the distance in front of the camera. SceneMain.Instance and its
    /// CameraGame must exist.
    /// </summary>
    public static Vector3 GetMousePosition(float customZ)
    {
        return SceneMain.Instance.CameraGame.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, customZ));
    }

    /// <summary>
    /// Packs the local date as year*10000 + month*100 + day. The digits read as year, month and
    /// day, and a later day always gives a larger number, so results can be compared or stored as
    /// plain ints.
    /// </summary>
    public static int GetTodaysDateAsInt()
    {
        return DateTime.Now.Year * 10000 + DateTime.Now.Month * 100 + DateTime.Now.Day;
    }

    /// <summary>
    /// Local time in minutes since a fixed reference day, as a float, for storing and comparing
    /// elapsed times. Times before that day come out negative.
    /// </summary>
    public static float GetDateTimeNowAsMinutes()
    {
        return (float)(DateTime.Now - new DateTime(2014, 1, 1)).TotalMinutes;
    }

    /// <summary>
    /// Matches by substring against the OS description. Any version string without one of these
    /// prefixes, including non-Mac systems, returns false.
    /// </summary>
    public static bool HasBelowMountainLion()
    {
        string osVersion = SystemInfo.operatingSystem;
        return (osVersion.Contains("Mac OS X 10.4") || osVersion.Contains("Mac OS X 10.5") || osVersion.Contains("Mac OS X 10.6") || osVersion.Contains("Mac OS X 10.7")); //no "Mac OS X 10.8" yet.
    }

    public static bool HasBelowLion()
    {
        string osVersion = SystemInfo.operatingSystem;
        return (osVersion.Contains("Mac OS X 10.4") || osVersion.Contains("Mac OS X 10.5") || osVersion.Contains("Mac OS X 10.6"));
    }

    public static bool HasBelowIos5()
    {
        string osVersion = SystemInfo.operatingSystem;
        // "iPhone OS 1." keeps its dot so that descriptions of two-digit versions beginning with
        // 1, such as "iPhone OS 10", are not counted as old.
        return (osVersion.Contains("iPhone OS 1.") || osVersion.Contains("iPhone OS 2") || osVersion.Contains("iPhone OS 3") || osVersion.Contains("iPhone OS 4"));
    }

    public static bool HasBelowIos6()
    {
        string osVersion = SystemInfo.operatingSystem;
        return (osVersion.Contains("iPhone OS 1.") || osVersion.Contains("iPhone OS 2") || osVersion.Contains("iPhone OS 3") || osVersion.Contains("iPhone OS 4") || osVersion.Contains("iPhone OS 5"));
    }

    /// <summary>
    /// True only when the GPU allows textures of 4096 or more and the game camera is at least 1080
    /// pixels wide. Any exception, for example SceneMain.Instance not yet set, makes it false
    /// instead of propagating.
    /// </summary>
    public static bool IsHdDevice()
    {
        try{
            if (SystemInfo.maxTextureSize >= 4096 && (SceneMain.Instance.CameraGame.pixelWidth >= 1080f))
                return true;
        }catch{}
        return false;
    }

    public static bool IsAspectRatio43andSmall()
    {
        // Height divided by width, times 100, truncated to an int. A 1024x768 landscape screen
        // gives 75, so the check below matches 4:3 exactly but not nearby ratios like 1280x800
        // (62).
        int height = (int)((float)Screen.height / Screen.width * 100f);
        int aspectRatioTreshold = 75;

        return (SceneMain.Instance.tk2dCameraGame.resolutionOverride[0].autoScaleMode == tk2dCameraResolutionOverride.AutoScaleMode.FitHeight && height == aspectRatioTreshold);
    }
    //  <PortalChange>
    public static bool HasPromoCode()
    {
        // Exact, case-sensitive comparison against the two accepted codes, so "AppGratis" does not
        // match.
        return ((TheOptions.PromoCode == "appoftheday" || TheOptions.PromoCode == "appgratis"));
    }
    //  </PortalChange>

    public static bool HasUpdateMessage()
    {
        // HasNorvitiaFeed and HasNorvitiaCode below test this same set of seven platform types, so
        // they always agree with this method.
        return (NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.iOS ||
                NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.GooglePlay ||
                NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.MacAppStore ||
                NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.Amazon ||
                NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.Samsung ||
                NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.WindowsUniversal ||
                NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.Blackberry);
    }

    /// <summary>
    /// Covers the platform types driven by mouse instead of touch. ReplacePcBuildText relies on it
    /// to decide whether touch wording is rewritten.
    /// </summary>
    public static bool IsPcBuild()
    {
        return (NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.PC ||
                NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.MacAppStore ||
                NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.ChromeWebStore ||
                NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.Kongregate ||
                NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.Web ||
                NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.Facebook ||
                NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.Linux ||
                NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.CasualPortal);
    }

    public static bool IsLinux()
    {
        return (NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.Linux);
    }

    public static bool HasNorvitiaFeed()
    {
        return (NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.iOS ||
                NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.GooglePlay ||
                NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.MacAppStore ||
                NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.Amazon ||
                NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.Samsung ||
                NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.WindowsUniversal ||
                NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.Blackberry);
    }

    public static bool HasNorvitiaCode()
    {
        return (NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.iOS ||
                NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.GooglePlay ||
                NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.MacAppStore ||
                NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.Amazon ||
                NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.Samsung ||
                NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.WindowsUniversal ||
                NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.Blackberry);
    }

    public static bool HasLimitedStandardBoards()
    {
        return (NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.Blackberry ||
                NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.Nook ||
                NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.WindowsUniversal ||
                NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.MacAppStore ||
                NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.Linux);
    }

    /// <summary>
    /// A subset of IsPcBuild without the browser-based types, so every type true here is also true
    /// there.
    /// </summary>
    public static bool IsStandalonePcBuild()
    {
        return (NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.PC ||
                NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.MacAppStore ||
                NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.Linux ||
                NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.CasualPortal);
    }

    public static bool IsNotFriendsBuild()
    {
        return (NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.ChromeWebStore ||
                NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.Blackberry ||
                NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.Kongregate ||
                NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.Nook ||
                NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.PC ||
                NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.Web ||
                NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.Facebook ||
                NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.CasualPortal ||
                NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.Linux ||
                NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.WindowsUniversal);
    }

    /// <summary>
    /// Only the casual portal type. GetAssetBundleUrl uses it to load bundles from the local
    /// AssetBundleManager path instead of the online base.
    /// </summary>
    public static bool IsPortalBuild()
    {
        return (NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.CasualPortal);
    }

    public static bool IsRateBuild()
    {
        return (NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.GooglePlay || 
                NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.Amazon ||
                NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.ChromeWebStore ||
                NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.iOS ||
                NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.MacAppStore ||
                NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.WindowsUniversal ||
                NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.Samsung ||
                NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.Blackberry);
    }
            
	//process resolution option
    public static void SetGameResolutionScale(Camera theCamera, tk2dCamera thetk2dCamera)
    {
        // Cameras narrower than 640 pixels fit the width exactly. Wider ones scale to the closest
        // multiple of two. Only the first resolution override is changed, which
        // IsAspectRatio43andSmall reads back.
        if (theCamera.pixelWidth < 640f)
        {
            thetk2dCamera.resolutionOverride[0].autoScaleMode = tk2dCameraResolutionOverride.AutoScaleMode.FitWidth;
        }
        else
        {
            thetk2dCamera.resolutionOverride[0].autoScaleMode = tk2dCameraResolutionOverride.AutoScaleMode.ClosestMultipleOfTwo;
        }
    }

    /// <summary>
    /// Any exception from int.Parse returns defaultValue instead: null, text such as "12x", or
    /// out-of-range values like "2147483648". Parsing uses the current culture.
    /// </summary>
    public static int TryParseInt(string str, int defaultValue)
    {
        try
        {
            return int.Parse(str);
        }catch{}
        return defaultValue;
    }

    /// <summary>
    /// Same fallback as TryParseInt. float.Parse reads the number with the current culture's
    /// decimal and group separators.
    /// </summary>
    public static float TryParseFloat(string str, float defaultValue)
    {
        try
        {
            return float.Parse(str);
        }
        catch { }
        return defaultValue;
    }

    /// <summary>
    /// The eight sign combinations of a unit cube's corners. Scaling a bounds' extents by each one
    /// and adding the center gives that box's eight corners.
    /// </summary>
    static readonly Vector3[] boxExtents = {
		new Vector3(-1.0f, -1.0f, -1.0f),
		new Vector3( 1.0f, -1.0f, -1.0f),
		new Vector3(-1.0f,  1.0f, -1.0f),
		new Vector3( 1.0f,  1.0f, -1.0f),
		new Vector3(-1.0f, -1.0f,  1.0f),
		new Vector3( 1.0f, -1.0f,  1.0f),
		new Vector3(-1.0f,  1.0f,  1.0f),
		new Vector3( 1.0f,  1.0f,  1.0f),
	};
	
	/// <summary>
	/// Resizes the item's collider to the local-space box around the meshes under it. Ignored
	/// transforms and any child that has its own collider are left out. Each non-null extra
	/// transform adds its own mesh box.
	/// </summary>
	public static void FixColliderBounds(tk2dUIItem item)
	{
		HashSet<Transform> ignoreSet = new HashSet<Transform>(item.editorIgnoreBounds);
		var t = item.transform;
		var col = item.collider;

		// Every box is measured in the item's local space, which is the space the collider's
		// center and size use, so they can be merged directly.
		var bounds = GetRendererBoundsInChildren(t, ignoreSet, t, false);
		foreach (var extraP in item.editorExtraBounds)
		{
			if (extraP != null)
			{
				var ebounds = GetRendererBoundsInChildren(t, ignoreSet, extraP, false);
				// An extra transform with no mesh gives an empty box and is skipped. But when the
				// item's own tree has no mesh, the starting box is a zero box at the local origin,
				// so merging an extra box also stretches it to include the origin.
				if (ebounds.size != Vector3.zero)
				{
					bounds.Encapsulate(ebounds);
				}
			}
		}

		// A collider cannot be both a box and a sphere, so at most one of these branches runs.
		// Other collider types are left unchanged.
		var box = col as BoxCollider;
		if (box != null)
		{
			// Only x and y come from the meshes; the box keeps its existing depth and z center. So
			// a 4x2 mesh area on a box of depth 0.2 becomes a 4x2x0.2 box.
			bounds.size = new Vector3(bounds.size.x, bounds.size.y, box.size.z);
			bounds.center = new Vector3(bounds.center.x, bounds.center.y, box.center.z);
			
			box.size = bounds.size;
			box.center = bounds.center;
		}
		
		SphereCollider sphere = col as SphereCollider;
		if (sphere != null)
		{
			// Centered at the mesh box's x and y with z set to 0. The radius is half the larger
			// side, so a 4x2 area gives radius 2 and the circle covers the full width.
			sphere.center = new Vector3(bounds.center.x, bounds.center.y, 0.0f);
			sphere.radius = 0.5f * Mathf.Max(bounds.size.x, bounds.size.y);
		}
	}
	
	/// <summary>
	/// Depth-first walk that widens minMax in place. Index 0 holds the running minimum and index 1
	/// the running maximum, and because every level writes into the same array, one call covers the
	/// whole subtree.
	/// </summary>
	static void GetRendererBoundsInChildren_Internal(Matrix4x4 rootWorldToLocal, Vector3[] minMax, HashSet<Transform> ignoreItems, Transform t, bool includeAllChildren)
	{
		// An ignored transform returns before its children are visited, so ignoring one node drops
		// its whole subtree.
		if (ignoreItems.Contains(t))
			return;
			
		var meshFilter = t.GetComponent<MeshFilter>();
		if (meshFilter != null && meshFilter.sharedMesh != null)
		{
			var bounds = meshFilter.sharedMesh.bounds;
			// Mesh bounds are in the mesh's own space. Each corner goes to world space and then
			// into root space. With rotation, the axis-aligned box around the transformed corners
			// can be larger than the mesh itself.
			var matrix = rootWorldToLocal * t.localToWorldMatrix;
			for (int i = 0; i < 8; ++i)
			{
				var evec = bounds.center + Vector3.Scale(bounds.extents, boxExtents[i]);
				var epos = matrix.MultiplyPoint(evec);

				minMax[0] = Vector3.Min(minMax[0], epos);
				minMax[1] = Vector3.Max(minMax[1], epos);
			}
		}

		for (int i = 0; i < t.childCount; ++i)
		{
			var child = t.GetChild(i);
			// Only children are tested for a collider; the starting transform is measured even if
			// it has one. With includeAllChildren set, colliders are ignored and every child is
			// walked.
			if (!includeAllChildren && child.collider != null) // skip child if it has a collider
				continue;
			GetRendererBoundsInChildren_Internal(rootWorldToLocal, minMax, ignoreItems, child, includeAllChildren);
		}
	}
	
	static Bounds GetRendererBoundsInChildren(Transform root, HashSet<Transform> ignoreItems, Transform transform, bool includeAllChildren)
	{
		// min and max here are the extreme float values. The array below starts with the largest
		// value in the minimum slot and the smallest in the maximum slot, so the first corner
		// found replaces both.
		var min = new Vector3(float.MinValue, float.MinValue, float.MinValue);
		var max = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);

		var minMax = new Vector3[] {max, min};
		GetRendererBoundsInChildren_Internal(root.worldToLocalMatrix, minMax, ignoreItems, transform, includeAllChildren);

		Bounds bounds = new Bounds();
		// If no mesh was found, both slots still hold their starting values and an all-zero Bounds
		// is returned, which callers treat as empty.
		if (minMax[0] != max && minMax[1] != min)
		{
			bounds.SetMinMax(minMax[0], minMax[1]);
		}
		return bounds;
	}

	/// <summary>
	/// Public form with nothing ignored and colliders not stopping the walk, so it measures every
	/// mesh under transform in root's local space.
	/// </summary>
	public static Bounds GetRendererBoundsInChildren(Transform root, Transform transform)
	{
		return GetRendererBoundsInChildren(root, new HashSet<Transform>(), transform, true);
	}
		
}
