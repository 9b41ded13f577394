/*
 * Runs the main game scene. At Awake it loads the savegame, options, language and texts, applies
 * the saved background and tileset, and schedules reminder notifications. The LateStart coroutine
 * then lays out the panels against the camera's screen extents and shows a saved board. While the
 * game runs, it passes taps, drags and pinches to the board, handles the menu and restart buttons,
 * slides panels in and out, and fades the two black sprites. Each frame, Update polls background
 * and tileset asset-bundle downloads, reads the Escape and Menu keys, and reruns the layout when
 * the window size or full-screen state changes. Other components reach it through the static
 * Instance, and the static POSITION_ vectors are layout targets they share.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class SceneMain : MonoBehaviour
{
    public const float BAR_MENU_HEIGHT = 80.0f;
    
    public GameObject PrefabSceneLoad;
    
    public Camera CameraGame;
    public tk2dCamera tk2dCameraGame;
    
    public tk2dSprite SpriteBackground;
    /// <summary>
    /// Key passed to AssetBundleManager.UnloadAssetBundle when the background bundle is released;
    /// UnloadAssetBundleBackground resets it to empty afterwards.
    /// </summary>
    public string LoadingAssetBundleBackgroundKey = string.Empty;
    /// <summary>
    /// Key for the tileset bundle, released and reset by UnloadAssetBundleTileset in the same way
    /// as the background key.
    /// </summary>
    public string LoadingAssetBundleTilesetKey = string.Empty;

    /// <summary>
    /// SetTileset replaces this with a new object on every call, and LoadTileset hands its sprite
    /// collection to TheBoard right after.
    /// </summary>
    public Tileset TheTileset;
    public Board TheBoard;

    public BoardList TheBoardList;
    public BoardGroupList TheBoardGroupList;
    public GoalList TheGoalList;
    public OptionsBehaviour TheOptionsBehaviour;
    public UpgradeBehaviour TheUpgradeBehaviour;
    public CreditsBehaviour TheCreditsBehaviour;
    public GameMenuBehaviour TheGameMenuBehaviour;
    public PuzzleMenuBehaviour ThePuzzleMenuBehaviour;
    public MessageBoxBehaviour TheMessageBoxBehaviour;
    public HelpBehaviour TheHelpBehaviour;
    public PopupMessageBehaviour ThePopupMessageBehaviour;
    public StarsBehaviour TheStarsBehaviour;
    public StartupBehaviour TheStartupBehaviour;
    public FinishedBehaviour TheFinishedBehaviour;
    public PopupProgressBehaviour ThePopupProgressBehaviour;
    public NorvitiaAdInterstitial TheNorvitiaAdInterstitial;
    public NorvitiaAdBanner TheNorvitiaAdBanner;
    public ShareListBehaviour TheShareListBehaviour;

    /// <summary>
    /// Name of the current background sprite; LoadBackgroundData looks the sprite up by this name,
    /// and LoadBackgroundFromResource also builds its resource path from it.
    /// </summary>
    public string TheBackground;

    public tk2dTextMesh TextTime;
    public tk2dTextMesh TextTimeShadow;
    public tk2dTextMesh TextMatchesLeft;
    public tk2dTextMesh TextMatchesLeftShadow;

    public DragRecognizer FingerGesturesDragRecognizer;
    
    public tk2dFontData FontNormal;
    public tk2dFontData FontNormal26;

    public SoundCore TheSoundCore;
    public MusicPlayer TheMusicPlayer;

    /// <summary>
    /// Local position of the undo list when hidden; HideUndoList tweens the list to here and
    /// ShowUndoList tweens it back to local zero.
    /// </summary>
    public static Vector3 UNDO_LIST_HIDDEN = new Vector3(0.0f, -60.0f, 0.0f);
    
    /// <summary>
    /// Shared layout targets; SetupPositions overwrites the bar, main, bottom, small and hint hide
    /// positions from the camera's screen height, while the show positions and the extra bar pair
    /// keep these zero values.
    /// </summary>
    public static Vector3 POSITION_BAR_PANEL_SHOW = new Vector3(0.0f, 0.0f, 0.0f);
    public static Vector3 POSITION_BAR_PANEL_HIDE = new Vector3(0.0f, 0.0f, 0.0f);
    public static Vector3 POSITION_EXTRA_BAR_PANEL_SHOW = new Vector3(0.0f, 0.0f, 0.0f);
    public static Vector3 POSITION_EXTRA_BAR_PANEL_HIDE = new Vector3(0.0f, 0.0f, 0.0f);
    public static Vector3 POSITION_MAIN_PANEL_SHOW = new Vector3(0.0f, 0.0f, 0.0f);
    public static Vector3 POSITION_MAIN_PANEL_HIDE = new Vector3(0.0f, 0.0f, 0.0f);
    public static Vector3 POSITION_BOTTOM_PANEL_HIDE = new Vector3(0.0f, 0.0f, 0.0f);
    public static Vector3 POSITION_BOTTOM_SMALL_PANEL_HIDE = new Vector3(0.0f, 0.0f, 0.0f);
    public static Vector3 POSITION_TOP_SMALL_PANEL_HIDE = new Vector3(0.0f, 0.0f, 0.0f);
    /// <summary>
    /// A fixed position far off screen where panels are parked after being deactivated, as in
    /// HidePanelFinished; unlike the hide positions it does not depend on screen size.
    /// </summary>
    public static Vector3 POSITION_COMPLETELY_HIDDEN = new Vector3(0.0f, 5000.0f, 0.0f);
    public static Vector3 POSITION_HINT_HIDDEN = new Vector3(0.0f, 0.0f, 0.0f);

    public Transform TransformPanelRightBoards;
    public Transform TransformPanelRightBoardsGroups;
    public Transform TransformPanelRightOptions;
    public Transform TransformPanelRightGoals;
    public Transform TransformPanelRightUpgrade;
    public Transform TransformPanelRightCredits;
    public Transform TransformPanelRightStartup;
    public Transform TransformPanelRightHelp;
    public Transform TransformPanelRightShare;

    public Transform TransformPanelLeftGameMenu;
    public Transform TransformPanelLeftPuzzleMenu;
    public Transform TransformPanelNoMoreMatches;
    public Transform TransformPanelFinished;
    public Transform TransformPanelFps;
    public Transform TransformPanelMessageBox;
    public Transform TransformPanelPopupMessage;
    public Transform TransformPanelPopupProgress;
    public Transform TransformPanelStars;
    /// <summary>
    /// Dimmer behind the finished panel; FadeInBlack takes it from transparent to half alpha and
    /// FadeOutBlack takes it back to zero, then deactivates it.
    /// </summary>
    public tk2dSlicedSprite SpriteBlackBackground;
    /// <summary>
    /// Full-screen cover used at startup and while the app is paused; FadeOutOverlayBlack fades it
    /// away and deactivates it.
    /// </summary>
    public tk2dSlicedSprite SpriteOverlayBlackBackground;


    public GameObject GoButtonMenu;
    public GameObject GoButtonPuzzleMenu;
    public Transform TransformPanelFinishedWindow;
    public Transform TransformPanelUpsell;
    public Transform TransformPanelNorvitiaAdBanner;
    public Transform TransformPanelNorvitiaAdInterstitial;

    public tk2dSpriteCollectionData SpriteCollectionMain;
    public tk2dSpriteCollectionData SpriteCollectionBoards;

    /// <summary>
    /// Set in Awake and consumed once by LateStart, which clears it before showing the message box.
    /// </summary>
    private bool showUpdateMessage;

    public TextBehavior TextBehaviourUpsellBanner;
    /// <summary>
    /// Handle to the running overlay fade, so FadeOutOverlayBlack can end and destroy it before
    /// starting another.
    /// </summary>
    private GoTween TweenFadeoutBlack;

    private static SceneMain s_Instance = null;
    /// <summary>
    /// Finds the scene's SceneMain with a scene search on first use and caches it. Returns null
    /// when there is none, and logs that only in the editor.
    /// </summary>
    public static SceneMain Instance
    {
        get
        {
            if (s_Instance == null)
            {
                s_Instance = FindObjectOfType(typeof(SceneMain)) as SceneMain;
                if (s_Instance == null && Application.isEditor)
                {
                    Debug.Log("Could not locate a SceneMain object. You have to have exactly one SceneMain in the scene.");
                }
            }
            return s_Instance;
        }
    }

    /// <summary>
    /// Counts Escape presses at the top level on non-PC builds. The second press quits, and
    /// InvokeResetExitTaps sets the count back to zero 5 seconds after a press.
    /// </summary>
    private int numBackExitTapped;

    public Tutorial TheTutorial;

    public GameObject GoUndoList;
    /// <summary>
    /// The undo list's current slide tween; ShowUndoList and HideUndoList destroy it before
    /// starting a new one, so two tweens never drive the position at once.
    /// </summary>
    public GoTween TweenUndoList;
    /// <summary>
    /// Set to the target state as soon as a slide starts, not when the slide ends.
    /// </summary>
    public bool IsShowingUndoList;

    //Background
    public WWW LoadingAssetBundleBackground;
    /// <summary>
    /// Item whose bundle is held in LoadingAssetBundleBackground. LoadBackgroundFromAssetBundle
    /// acts only when both are set, and UnloadAssetBundleBackground clears both.
    /// </summary>
    public BackgroundItem LoadingAssetBundleBackgroundItem;
    /// <summary>
    /// True while a download the player asked for is pending. UpdateAssetBundle shows the finished
    /// popup only when it is set and then clears it. SetupOptions reads it right after
    /// LoadBackground to decide whether to fall back to the default background.
    /// </summary>
    public bool IsDownloadingAssetBundleBackground;

    //Tileset
    public WWW LoadingAssetBundleTileset;
    /// <summary>
    /// Item whose tileset bundle is held in LoadingAssetBundleTileset; UnloadAssetBundleTileset
    /// clears both.
    /// </summary>
    public TilesetItem LoadingAssetBundleTilesetItem;
    /// <summary>
    /// Same role as IsDownloadingAssetBundleBackground, but for the tileset download popups.
    /// </summary>
    public bool IsDownloadingAssetBundleTileset;

    public NorvitiaPanel CurrentBarPanel;
    public NorvitiaPanel CurrentExtraBarPanel;
    /// <summary>
    /// While this is non-null, ButtonUpsell does nothing and Escape is passed to this panel.
    /// </summary>
    public NorvitiaPanel CurrentMainPanel;

    public bool startupLoadTileset;
    /// <summary>
    /// Set when the startup pass of LateStart ends; resize passes leave it unchanged.
    /// </summary>
    public bool hasRunLateStartStartup;

    /// <summary>
    /// Start from the screen as it is when the object is created; UpdateResize compares against
    /// them each frame and then stores the new values.
    /// </summary>
    private int lastScreenWidth = Screen.width;
    private int lastScreenHeight = Screen.height;
    private bool wasFullScreen = Screen.fullScreen;
    
    /// <summary>
    /// On pause, saves, stamps the time for the ad system and, on non-PC builds, covers the screen
    /// with the opaque overlay. On resume, if at least 5 minutes have passed since that stamp, it
    /// may request a resume interstitial and fades the overlay out; otherwise the overlay is simply
    /// switched off.
    /// </summary>
    private void OnApplicationPause(bool paused)
    {
        // Set when the 5-minute branch starts the overlay fade on a non-PC build, so the overlay
        // is not switched off abruptly below; it does not depend on showad2.
        bool didShowAd = false;

        if (paused)
        {
            if (Globals.TheSavegame != null)
            {
                // Saves with the same arguments as OnApplicationQuit, so a pause that ends in the
                // app being killed still leaves a save behind.
                Globals.TheSavegame.Save(false, true);
            }

            if (Globals.TheAdSystem != null)
            {
                // OnApplicationPause measures the time away from this stamp when the app resumes.
                Globals.TheAdSystem.lastSessionTime = System.DateTime.Now;
            }

            if (Globals.IsPcBuild() == false)
            {
                if (SpriteOverlayBlackBackground != null)
                {
                    // Opaque black, shown for as long as the app stays paused; on resume it is
                    // either faded out or switched off.
                    SpriteOverlayBlackBackground.color = Color.black;
                    SpriteOverlayBlackBackground.gameObject.SetActive(true);
                }
            }
        }
        else // UnPause
        {
            // If an interstitial is still marked as showing when the app resumes, its close is
            // reported to the ad event handler first.
            if (NorvitiaAdmobEvents.ShowingInterstitial == true)
            {
                NorvitiaAdmobEvents.ClosedInterstitial();
            }

            if (Globals.TheAdSystem != null)
            {
                // Example: back after 4 minutes gives 4.0, so there is no resume ad and the
                // overlay is switched off at once; back after 6 minutes gives 6.0, which takes
                // this branch.
                System.TimeSpan timespan = System.DateTime.Now.Subtract(Globals.TheAdSystem.lastSessionTime);
                if (timespan.TotalMinutes >= 5d)
                {
                    // The resume interstitial also needs the online option showad2 to be 1; the
                    // overlay fade below does not.
                    if (OnlineOptions.showad2 == 1)
                    {
                        Globals.TheAdSystem.ShowFullscreenAd(NorvitiaAdSystem.AD_INTERSTITIAL_RESUME, false);
                    }
                    
                    if (Globals.IsPcBuild() == false)
                    {
                        FadeOutOverlayBlack();
                        didShowAd = true;
                    }
                }
            }

            // Runs on every resume, however long the app was away.
            NorvitiaNetwork.Instance.CheckFeed();
            
            if (didShowAd == false)
            {
                if (SpriteOverlayBlackBackground != null)
                {
                    SpriteOverlayBlackBackground.gameObject.SetActive(false);
                }
            }
        }
    }

    private void OnApplicationQuit()
    {
        // OnApplicationQuitCheck returns true, so the savegame is written on every quit whenever
        // one exists.
        if (OnApplicationQuitCheck())
        {
            if (Globals.TheSavegame != null)
            {
                Globals.TheSavegame.Save(false, true);
            }
        }
    }

    /// <summary>
    /// Always returns true; OnApplicationQuit uses it as the check before saving.
    /// </summary>
    public bool OnApplicationQuitCheck()
    {
        return true;
    }

    /// <summary>
    /// The order of steps matters. The overlay fade starts first. Resolution and layout are set
    /// before any panel is shown. The savegame, language and texts load before SetupOptions and the
    /// ad system read them. FirstLaunch is read twice before it is cleared and saved at the end.
    /// </summary>
    void Awake()
    {
        FadeOutOverlayBlack();

        Globals.SetGameResolutionScale(CameraGame, tk2dCameraGame);
        SetupPositions();

        // Only a run with no savegame yet creates and loads one; a later load of this scene reuses
        // the existing Globals.TheSavegame.
        if (Globals.TheSavegame == null)
        {
            Globals.TheSavegame = new Savegame();
            // Loads the local save first. If a cloud load is scheduled, it loads again with the
            // first flag true, only this once, and clears the schedule.
            Globals.TheSavegame.Load(false, true);
            if (Globals.ScheduledCloudLoad == true)
            {
                Globals.TheSavegame.Load(true, true);
                Globals.ScheduledCloudLoad = false;
            }
            // The language is set after the save has loaded, and the texts are refreshed, so
            // strings looked up later in Awake use the saved language.
            Globals.SetGameLanguage();
            Globals.TextManager.Refresh();
            Globals.ReplacePcBuildText();
        }
        
        NorvitiaIapSystem.Instance.UpdatePurchasedItems();

        SetupOptions();

        NorvitiaNetwork.Instance.CheckFeed();

        // Every Awake creates a new ad system, replacing any made by an earlier load of the scene.
        Globals.TheAdSystem = new NorvitiaAdSystem();
        Globals.TheAdSystem.Init();
        
        // On first launch the board list is shown, the touch tutorial flag is raised, and the
        // startup panel opens with its tutorial message; FirstLaunch stays true until the end of
        // Awake.
        if (Globals.TheOptions.FirstLaunch)
        {
            TheBoardList.OnShow();
            TheTutorial.TutorialTouchMessage = true;

            TheStartupBehaviour.Setup();
            TransformPanelRightStartup.gameObject.SetActive(true);
            TheStartupBehaviour.ShowTutorialMessage();
        }

        // The saved tileset is loaded after the first-launch setup; its first load also loads the board.
        LoadTileset(Globals.TheOptions.Tileset);

        ProcessNotifications();

        // The FPS panel is destroyed outright, so TransformPanelFps must not be used after Awake.
        Destroy(TransformPanelFps.gameObject);

        // Every path through this block records UPDATE_VERSION as shown, so the check passes at
        // most once per version. Only the first inner branch sets showUpdateMessage. It needs an
        // update message, a launch that is not the first, a version not yet shown, and either no
        // limit on standard boards or KjoptEnPakke returning true.
        if (Globals.HasUpdateMessage() && Globals.TheOptions.FirstLaunch == false && Globals.TheOptions.ShownUpdateMessage != Globals.UPDATE_VERSION)
        {
            if (Globals.HasLimitedStandardBoards() == false || Instance.TheUpgradeBehaviour.KjoptEnPakke() == true)
            {
                Globals.TheOptions.ShownUpdateMessage = Globals.UPDATE_VERSION;

                showUpdateMessage = true;
            }
            else
            {
                Globals.TheOptions.ShownUpdateMessage = Globals.UPDATE_VERSION;
            }
        }
        else
        {
            Globals.TheOptions.ShownUpdateMessage = Globals.UPDATE_VERSION;
        }

        if (Globals.TheOptions.FirstLaunch)
        {
            Globals.TheOptions.FirstLaunch = false;
        }

        // Saves the flags changed above. Both arguments are false here, while the pause and quit
        // saves pass true as the second.
        Globals.TheSavegame.Save(false, false);
    }

    /// <summary>
    /// Cancels earlier reminders and, if notifications are on, schedules three with the same text,
    /// 7, 10 and 14 days ahead.
    /// </summary>
    private void ProcessNotifications()
    {
        Prime31.EtceteraAndroid.checkForNotifications();

        System.DateTime now = System.DateTime.Now;
        // Hours 10 through 22 keep the current time as the reference; any other hour moves it to
        // 11:00 today. Example: at 23:30 the 7-day delay becomes 7 days minus 12.5 hours; at 08:00
        // it becomes 7 days plus 3 hours.
        if (now.Hour < 10 || now.Hour > 22)
        {
            now = new System.DateTime(System.DateTime.Now.Year,
                System.DateTime.Now.Month,
                System.DateTime.Now.Day,
                11, 0, 0,
                System.DateTime.Now.Kind);
        }

        // The delays run from the current time to the reference time 7, 10 and 14 days on, so the
        // reminders come at the reference time's hour.
        TimeSpan ts = now.AddDays(7).Subtract(System.DateTime.Now);
        TimeSpan ts10 = now.AddDays(10).Subtract(System.DateTime.Now);
        TimeSpan ts14 = now.AddDays(14).Subtract(System.DateTime.Now);

        // An id of -1 means none is stored. The stored ids are cancelled one by one, and then all
        // notifications are cancelled, so none are left even when notifications are now turned
        // off.
        if (Globals.TheOptions.AndroidWeeklyNotificationId != -1)
        {
            Prime31.EtceteraAndroid.cancelNotification(Globals.TheOptions.AndroidWeeklyNotificationId);
        }
        if (Globals.TheOptions.AndroidWeeklyNotificationId10 != -1)
        {
            Prime31.EtceteraAndroid.cancelNotification(Globals.TheOptions.AndroidWeeklyNotificationId10);
        }
        if (Globals.TheOptions.AndroidWeeklyNotificationId14 != -1)
        {
            Prime31.EtceteraAndroid.cancelNotification(Globals.TheOptions.AndroidWeeklyNotificationId14);
        }
        Prime31.EtceteraAndroid.cancelAllNotifications();

        if (Globals.TheOptions.Notifications == true)
        {
            // Every '#' in the localized template is replaced by the game name; the same text
            // serves as both message and ticker.
            string text = Globals.TextManager.GetText("notification weekly", string.Empty).Replace("#", Globals.GAMENAME);
            // One configuration is reused for all three: only secondsFromNow changes between the
            // calls. Each returned id is stored in the options so the next launch can cancel it.
            Prime31.AndroidNotificationConfiguration notificationConfig = new Prime31.AndroidNotificationConfiguration((long)ts.TotalSeconds, Globals.GAMENAME, text, text);
            notificationConfig.extraData = "notification weekly";
            notificationConfig.sound = false;
            notificationConfig.vibrate = false;
            notificationConfig.secondsFromNow = (long)ts.TotalSeconds;
            Globals.TheOptions.AndroidWeeklyNotificationId = Prime31.EtceteraAndroid.scheduleNotification(notificationConfig);
            notificationConfig.secondsFromNow = (long)ts10.TotalSeconds;
            Globals.TheOptions.AndroidWeeklyNotificationId10 = Prime31.EtceteraAndroid.scheduleNotification(notificationConfig);
            notificationConfig.secondsFromNow = (long)ts14.TotalSeconds;
            Globals.TheOptions.AndroidWeeklyNotificationId14 = Prime31.EtceteraAndroid.scheduleNotification(notificationConfig);
        }
    }

    /// <summary>
    /// Starts LateStart by name with isStartup true; because it is started by string, ResizedWindow
    /// can stop it by the same string.
    /// </summary>
    void Start()
    {
        StartCoroutine("LateStart", true);
    }

    /// <summary>
    /// Shared by startup and resize. It lays out once, waits two end-of-frame points, lays out
    /// again, and sets up every registered GUI anchor. It then either shows the saved board
    /// (startup) or restarts a board in play (resize), and finally shows the pending update
    /// message, once.
    /// </summary>
    IEnumerator LateStart(bool isStartup)
    {
        LateStartCode();

        // Wait for two frames due the tileset need to be set correctly when loading a saved game
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        LateStartCode();

        // A failure in one anchor is swallowed, so the remaining anchors and the board steps below
        // still run.
        foreach (GuiAnchor ga in Globals.ListGuiAnchor)
        {
            try
            {
                ga.Setup();
            }
            catch
            {

            }
        }
        
        if (isStartup)
        {
            // When the saved state flag is true, the board held in the savegame is shown.
            bool hasSave = Globals.TheSavegame.save.GetBool("s.s.state", false, false);
            if (hasSave)
            {
                TheBoard.ShowLoadedBoard();
            }
            hasRunLateStartStartup = true;
        }
        else
        {
            // A resize pass restarts only a board in play, passing false as LoadTileset does after
            // a tileset change.
            if (TheBoard.BoardState == Board.BOARD_STATE.PLAYING)
            {
                TheBoard.StartBoard(false);
            }
        }

        if (showUpdateMessage)
        {
            // Cleared before the box is shown, so a later LateStart after a resize does not show
            // it again.
            showUpdateMessage = false;
            // Both messages hold the same text.
            TheMessageBoxBehaviour.Show(MessageBoxBehaviour.MSGBOX_TYPE.OK, (Instance.TheUpgradeBehaviour.KjoptEnPakke() == true ? Globals.UPDATE_MESSAGE : Globals.UPDATE_MESSAGE_FREE), Globals.TextManager.GetText("OK", string.Empty), string.Empty, string.Empty);
        }
    }

    /// <summary>
    /// Recomputes the hide positions and the background scale from the camera's current screen
    /// extents, since both depend on screen size.
    /// </summary>
    void LateStartCode()
    {
        SetupPositions();
        SetBackgroundScale();
    }

    /// <summary>
    /// Hide positions come from the camera's screen height. Example: with a height of 960, main
    /// panels hide at y = 970, full bottom panels at -970, and small bottom and top panels at -490
    /// and 490, each 10 units past its edge. The bar and hint positions are fixed at y = 90.
    /// </summary>
    void SetupPositions()
    {
        POSITION_BAR_PANEL_HIDE = new Vector3(0.0f, 90.0f, 0.0f);
        POSITION_MAIN_PANEL_HIDE = new Vector3(0.0f, tk2dCameraGame.ScreenExtents.height + 10.0f, 0.0f);
        POSITION_BOTTOM_PANEL_HIDE = new Vector3(0.0f, -(tk2dCameraGame.ScreenExtents.height + 10.0f), 0.0f);
        POSITION_BOTTOM_SMALL_PANEL_HIDE = new Vector3(0.0f, -((tk2dCameraGame.ScreenExtents.height / 2.0f) + 10.0f), 0.0f);
        POSITION_TOP_SMALL_PANEL_HIDE = new Vector3(0.0f, (tk2dCameraGame.ScreenExtents.height / 2.0f) + 10.0f, 0.0f);
        POSITION_HINT_HIDDEN = new Vector3(0.0f, 90.0f, 0.0f);
    }

    /// <summary>
    /// Applies the saved options: UI sound volume, the time and matches-left labels, and the
    /// background.
    /// </summary>
    public void SetupOptions()
    {
        tk2dUIAudioManager.Instance.audioSrc.volume = Globals.TheOptions.SoundVolume;

        TextTime.gameObject.SetActive(Globals.TheOptions.ShowTime);
        TextMatchesLeft.gameObject.SetActive(Globals.TheOptions.ShowMatchesLeft);

        LoadBackground(Globals.TheOptions.Background);
        // If the chosen background is still downloading, the default is loaded in its place for
        // now; UpdateAssetBundle hands over the downloaded one once it finishes.
        if (IsDownloadingAssetBundleBackground == true)
        {
            LoadBackground(Globals.OPTION_DEFAULT_BACKGROUND);
        }
    }
    
    /// <summary>
    /// Gesture messages from the recognizers go to the board unchanged; this object does no
    /// filtering of its own.
    /// </summary>
    void OnTap(TapGesture gesture)
    {
        TheBoard.OnTap(gesture);
    }
    
    void OnDrag(DragGesture gesture)
    {
        TheBoard.OnDrag(gesture);
    }
    
    public void OnPinch(PinchGesture gesture)
    {
        TheBoard.OnPinch(gesture);
    }
    
    private void ButtonGooglePlusSignIn()
    {
    }

    /// <summary>
    /// Ignored while an interstitial is showing or while the tutorial match message is up.
    /// Otherwise it opens the game menu if that menu is hidden, and moves the tutorial on when it
    /// is waiting for the menu.
    /// </summary>
    public void ButtonMenu()
    {
        if (NorvitiaChartboostEvents.ShowingInterstitial == true)
        {
            return;
        }

        if (Instance.TheTutorial.TutorialMatchMessage == false)
        {
            if (Instance.TheGameMenuBehaviour.PanelState == NorvitiaPanel.PANEL_STATE.HIDING)
            {
                Instance.TheGameMenuBehaviour.Activate();
            }

            if (Instance.TheTutorial.TutorialMenuMessage)
            {
                Instance.TheTutorial.ShowingMenu();
            }
        }
    }

    /// <summary>
    /// Same guards and tutorial step as ButtonMenu, but for the puzzle menu.
    /// </summary>
    public void ButtonPuzzleMenu()
    {
        if (NorvitiaChartboostEvents.ShowingInterstitial == true)
        {
            return;
        }

        if (Instance.TheTutorial.TutorialMatchMessage == false)
        {
            if (Instance.ThePuzzleMenuBehaviour.PanelState == NorvitiaPanel.PANEL_STATE.HIDING)
            {
                Instance.ThePuzzleMenuBehaviour.Activate();
            }

            if (Instance.TheTutorial.TutorialMenuMessage)
            {
                Instance.TheTutorial.ShowingMenu();
            }
        }
    }

    /// <summary>
    /// Passes the click to the ad banner when one is assigned.
    /// </summary>
    public void ButtonNorvitiaBannerAd()
    {
        if (TheNorvitiaAdBanner != null)
        {
            TheNorvitiaAdBanner.ButtonClickedAd();
        }
    }

    /// <summary>
    /// Does nothing while any main panel is open. Otherwise it makes sure the game menu is showing
    /// and then opens the upgrade panel.
    /// </summary>
    public void ButtonUpsell()
    {
        if (CurrentMainPanel != null)
        {
            return;
        }
        
        if (TheGameMenuBehaviour.PanelState != NorvitiaPanel.PANEL_STATE.SHOWING)
        {
            TheGameMenuBehaviour.Activate();
        }
        TheUpgradeBehaviour.Activate();
    }

    /// <summary>
    /// Only while playing: asks the board for a hint and then calls Activate on the puzzle menu.
    /// </summary>
    public void ButtonHint()
    {
        if (TheBoard.BoardState == Board.BOARD_STATE.PLAYING)
        {
            TheBoard.Hint();

            ThePuzzleMenuBehaviour.Activate();
        }
    }

    /// <summary>
    /// Opens the game menu with 0.01 if it is not already showing, sets the scroll index to 0 when
    /// no board is current, then opens the board group list with the same 0.01.
    /// </summary>
    public void ButtonBoards()
    {
        if (TheGameMenuBehaviour.PanelState != NorvitiaPanel.PANEL_STATE.SHOWING)
        {
            TheGameMenuBehaviour.Activate(0.01f);
        }

        if (Instance.TheBoardList.CurrentBoardData == null)
        {
            Instance.TheBoardList.LastScrollbarIndex = 0;
        }
        Instance.TheBoardGroupList.Activate(0.01f);
    }

    /// <summary>
    /// Asks for confirmation only while playing; MessageBoxRestartBoardReply handles the answer.
    /// </summary>
    public void ButtonRestartBoard()
    {
        if (TheBoard.BoardState == Board.BOARD_STATE.PLAYING)
        {
            TheMessageBoxBehaviour.Show(MessageBoxBehaviour.MSGBOX_TYPE.YES_NO, Globals.TextManager.GetText("RESTART BOARD MESSAGE", string.Empty), Globals.TextManager.GetText("Yes", string.Empty), Globals.TextManager.GetText("No", string.Empty), string.Empty, MessageBoxRestartBoardReply);
        }
    } 

    /// <summary>
    /// Rebuilds the current board from its file; with no current board, it sends the player to the
    /// board list scrolled to the top.
    /// </summary>
    public void ButtonRestart()
    {
        if (TheBoard != null && TheBoardList.CurrentBoardData != null)
        {
            TheBoard.CreateBoard(TheBoardList.CurrentBoardData.BoardFile, false);
        }
        else // Is Empty Board
        {
            Instance.TheBoardList.LastScrollbarIndex = 0;
            ButtonBoards();
        }
    }

    /// <summary>
    /// The ad check runs before the animation guard, so when typead4 is 2 it happens even on a
    /// press that is then ignored.
    /// </summary>
    public void ButtonNext()
    {
        if (OnlineOptions.typead4 == 2)
        {
            Instance.TheFinishedBehaviour.ShowAdIfAny();
        }

        // Ignored while tile-match animations are still running.
        if (TheBoard.ListAnimationTileMatch.Count > 0)
        {
            return;
        }
        
        // With no current board there is no next one, so the board list opens at the top instead.
        if (Instance.TheBoardList.CurrentBoardData == null)
        {
            Instance.TheBoardList.LastScrollbarIndex = 0;
            ButtonBoards();
        }
        else
        {
            TheBoardList.SelectNextBoard();
        }
    }
    
    /// <summary>
    /// On confirm, a board that used shuffle is rebuilt from its file through ButtonRestart, and
    /// one that did not uses the board's RestartBoard; either way the puzzle menu's Activate
    /// follows. Any other result does nothing.
    /// </summary>
    public void MessageBoxRestartBoardReply(MessageBoxBehaviour.MSGBOX_RESULT result)
    {
        if (result == MessageBoxBehaviour.MSGBOX_RESULT.CONFIRM)
        {
            if (TheBoard.HasUsedShuffle == true)
            {
                ButtonRestart();
            }
            else
            {
                TheBoard.RestartBoard();
            }
            Instance.ThePuzzleMenuBehaviour.Activate();
        }
    }

    /// <summary>
    /// Looks up the name through the options behaviour and selects the tileset there; a name it
    /// does not find is ignored without a message.
    /// </summary>
    public void LoadTileset(string tileset)
    {
        TilesetItem tilesetitem = TheOptionsBehaviour.FindTilesetItem(tileset);
        if (tilesetitem != null)
        {
            TheOptionsBehaviour.SelectedTileset(tilesetitem);
        }
    }

    /// <summary>
    /// Same lookup for backgrounds; Init runs on the found item before it is selected.
    /// </summary>
    public void LoadBackground(string background)
    {
        BackgroundItem backgrounditem = TheOptionsBehaviour.FindBackgroundItem(background);
        if (backgrounditem != null)
        {
            backgrounditem.Init();
            TheOptionsBehaviour.SelectedBackground(backgrounditem);
        }
    }

    /// <summary>
    /// Builds the path backgrounds/&lt;name&gt; Data/&lt;name&gt;; for example, the name wood loads
    /// backgrounds/wood Data/wood. Unused assets are unloaded afterwards so the old background's
    /// resources can be freed.
    /// </summary>
    public void LoadBackgroundFromResource(string background)
    {
        TheBackground = background;
        
        tk2dSpriteCollectionData SpriteCollectionData = Resources.Load("backgrounds/" + TheBackground + " Data/" + TheBackground, typeof(tk2dSpriteCollectionData)) as tk2dSpriteCollectionData;
        LoadBackgroundData(SpriteCollectionData);
        Resources.UnloadUnusedAssets();
    }

    /// <summary>
    /// Acts only when both a downloaded bundle and its item are held. It takes the sprite
    /// collection from the bundle's main asset, applies it, then releases the bundle and destroys
    /// the temporary instance. On an exception it logs, destroys the instance and releases the
    /// bundle.
    /// </summary>
    public void LoadBackgroundFromAssetBundle()
    {
        if (LoadingAssetBundleBackgroundItem != null && LoadingAssetBundleBackground != null)
        {
            // Read before the try block, because UnloadAssetBundleBackground clears the item.
            TheBackground = LoadingAssetBundleBackgroundItem.Background;
            GameObject instantiatedAsset = null;
            try
            {
                GameObject mainAsset = LoadingAssetBundleBackground.assetBundle.mainAsset as GameObject;
                instantiatedAsset = GameObject.Instantiate(mainAsset) as GameObject;
                tk2dSpriteCollectionData SpriteCollectionData = mainAsset.GetComponent<tk2dSpriteCollectionData>();
                if (SpriteCollectionData != null)
                {
                    LoadBackgroundData(SpriteCollectionData);
                }
                UnloadAssetBundleBackground();
                GameObject.Destroy(instantiatedAsset);
                Resources.UnloadUnusedAssets();                    
            }
            catch(System.Exception e)
            {
                Globals.Log("Error loading background: " + e.Message);
                GameObject.Destroy(instantiatedAsset);
                UnloadAssetBundleBackground();
            }
        }
    }

    /// <summary>
    /// Releases the bundle by key and clears all three fields; with the WWW field null,
    /// UpdateAssetBundle stops polling this download.
    /// </summary>
    public void UnloadAssetBundleBackground() 
    {
        AssetBundleManager.UnloadAssetBundle(LoadingAssetBundleBackgroundKey);

        LoadingAssetBundleBackgroundItem = null;
        LoadingAssetBundleBackground = null;
        LoadingAssetBundleBackgroundKey = string.Empty;
    }

    public void UnloadAssetBundleTileset()
    {
        AssetBundleManager.UnloadAssetBundle(LoadingAssetBundleTilesetKey);

        LoadingAssetBundleTilesetItem = null;
        LoadingAssetBundleTileset = null;
        LoadingAssetBundleTilesetKey = string.Empty;
    }

    /// <summary>
    /// TheBackground must be set first, since the sprite is looked up by that name; the scale is
    /// recomputed after every change.
    /// </summary>
    private void LoadBackgroundData(tk2dSpriteCollectionData SpriteCollectionData)
    {
        SpriteBackground.SetSprite(SpriteCollectionData, TheBackground);
        SetBackgroundScale();
    }

    /// <summary>
    /// Scales the sprite evenly so its width matches the screen width; for example, a screen width
    /// of 640 and a sprite width of 512 give 1.25 on all three axes, height included.
    /// </summary>
    public void SetBackgroundScale()
    {
        float scaleToFit = tk2dCameraGame.ScreenExtents.width / SpriteBackground.CurrentSprite.GetBounds().size.x;
        SpriteBackground.scale = new Vector3(scaleToFit, scaleToFit, scaleToFit);
    }

    /// <summary>
    /// Builds a new Tileset and fills its metrics from a table keyed by name, taking one value of
    /// each pair on the 4x platform and the other elsewhere. The name is lowercased first, so
    /// Classic matches classic. A name that is not listed leaves the new Tileset with only its ID
    /// set here.
    /// </summary>
    public void SetTileset(string tileset)
    {
        bool isPcBuild = Globals.IsPcBuild();
        bool is4xQuality = tk2dSystem.CurrentPlatform == Globals.TK2DSYSTEM_4X;

        TheTileset = new Tileset();
        TheTileset.ID = tileset.ToLower();
        switch (TheTileset.ID)
        {
            case "classic":
                {
                    TheTileset.TileWidth = is4xQuality ? 14.5f : 18.0f;
                    TheTileset.TileHeight = is4xQuality ? 21.5f : 27.0f;
                    TheTileset.TileLayerWidth = is4xQuality ? 3.0f : 4.0f;
                    TheTileset.TileLayerHeight = is4xQuality ? 3.5f : 5.0f;
                    TheTileset.NumTiles = 42;
                    TheTileset.UndoScale = is4xQuality ? 0.85f : 0.75f;
                    TheTileset.MatchOffset = is4xQuality ? 12.0f : 13.0f;
                    TheTileset.UndoListHeight = is4xQuality ? 42.0f : 44.0f;
                    TheTileset.ColliderSize = is4xQuality ? new Vector3(48.0f, 62.0f, 1f) : new Vector3(60.0f, 78.0f, 1f);
                    TheTileset.ColliderCenter = is4xQuality ? new Vector3(1, 0, 0) : new Vector3(1, 0, 0);
                    TheTileset.ColorDarken = new Color(0.5f, 0.5f, 0.5f, 1.0f);

                    if (isPcBuild)
                    {
                        // On PC builds the collider follows the tile size. For classic off the 4x
                        // platform it is 18 * 2 + 4 = 40 wide and 27 * 2.2 + 4 = 63.4 high,
                        // replacing 60 by 78.
                        TheTileset.ColliderSize = is4xQuality ? new Vector3(TheTileset.TileWidth * 2 + 4, TheTileset.TileHeight * 2 + 4, 1) : new Vector3(TheTileset.TileWidth * 2 + 4, TheTileset.TileHeight * 2.2f + 4, 1);
                        TheTileset.ColliderCenter = is4xQuality ? new Vector3(3, 1.5f, 0) : new Vector3(3, 0, 0);
                    }
                }
                break;
            case "classic2":
                {
                    TheTileset.TileWidth = is4xQuality ? 13.75f : 21.0f;
                    TheTileset.TileHeight = is4xQuality ? 17.0f : 26.0f;
                    // Both branches give 0, so this set has no layer width offset on any platform.
                    TheTileset.TileLayerWidth = is4xQuality ? 0 : 0;
                    TheTileset.TileLayerHeight = is4xQuality ? 3.5f : 6.0f;
                    TheTileset.NumTiles = 42;
                    TheTileset.UndoScale = is4xQuality ? 0.95f : 0.7f;
                    TheTileset.MatchOffset = is4xQuality ? 13.0f : 15.0f;
                    TheTileset.UndoListHeight = is4xQuality ? 38.0f : 44.0f;
                    TheTileset.ColliderSize = is4xQuality ? new Vector3(43.0f, 50.0f, 1f) : new Vector3(66.0f, 78.0f, 1f);
                    TheTileset.ColliderCenter = is4xQuality ? new Vector3(1, 0, 0) : new Vector3(1, 0, 0);
                    TheTileset.ColorDarken = new Color(0.5f, 0.5f, 0.5f, 1.0f);

                    if (isPcBuild)
                    {
                        // Example off the 4x platform: 21 * 2.1 + 4 = 48.1 wide and 26 * 2.2 + 4 =
                        // 61.2 high.
                        TheTileset.ColliderSize = is4xQuality ? new Vector3(TheTileset.TileWidth * 2.1f + 4, TheTileset.TileHeight * 2.2f + 4, 1) : new Vector3(TheTileset.TileWidth * 2.1f + 4, TheTileset.TileHeight * 2.2f + 4, 1);
                        TheTileset.ColliderCenter = is4xQuality ? new Vector3(1, 0.5f, 0) : new Vector3(1.5f, 1, 0);
                    }
                }
                break;
            case "classic3":
                {
                    TheTileset.TileWidth = is4xQuality ? 14.25f : 18.0f;
                    TheTileset.TileHeight = is4xQuality ? 21.5f : 26.0f;
                    TheTileset.TileLayerWidth = is4xQuality ? 3.0f : 4.0f;
                    TheTileset.TileLayerHeight = is4xQuality ? 3.5f : 5.0f;
                    TheTileset.NumTiles = 42;
                    TheTileset.UndoScale = is4xQuality ? 0.85f : 0.75f;
                    TheTileset.MatchOffset = is4xQuality ? 12.0f : 13.0f;
                    TheTileset.UndoListHeight = is4xQuality ? 42.0f : 44.0f;
                    TheTileset.ColliderSize = is4xQuality ? new Vector3(48.0f, 62.0f, 1f) : new Vector3(60.0f, 78.0f, 1f);
                    TheTileset.ColliderCenter = is4xQuality ? new Vector3(1, 0, 0) : new Vector3(1, 0, 0);
                    TheTileset.ColorDarken = new Color(0.5f, 0.5f, 0.5f, 1.0f);

                    if (isPcBuild)
                    {
                        TheTileset.ColliderSize = is4xQuality ? new Vector3(TheTileset.TileWidth * 2.1f + 3, TheTileset.TileHeight * 2 + 4, 1) : new Vector3(TheTileset.TileWidth * 2.1f + 4, TheTileset.TileHeight * 2 + 4, 1);
                        TheTileset.ColliderCenter = is4xQuality ? new Vector3(2, 0.5f, 0) : new Vector3(4, 0, 0);
                    }
                }
                break;
            case "classic4":
                {
                    // On the 4x platform, the tile size here is half the size used elsewhere:
                    // 10.25 against 20.5 and 14.0 against 28.0.
                    TheTileset.TileWidth = is4xQuality ? 10.25f : 20.5f;
                    TheTileset.TileHeight = is4xQuality ? 14.0f : 28.0f;
                    TheTileset.TileLayerWidth = is4xQuality ? 0 : 0;
                    TheTileset.TileLayerHeight = is4xQuality ? 4.5f : 9.0f;
                    TheTileset.NumTiles = 42;
                    TheTileset.UndoScale = is4xQuality ? 1.0f : 0.68f;
                    TheTileset.MatchOffset = is4xQuality ? 10.5f : 14.0f;
                    TheTileset.UndoListHeight = is4xQuality ? 35.0f : 45.0f;
                    TheTileset.ColliderSize = is4xQuality ? new Vector3(32.0f, 43.0f, 1f) : new Vector3(60.0f, 82.0f, 1f);
                    TheTileset.ColliderCenter = is4xQuality ? new Vector3(1, 0, 0) : new Vector3(1, 0, 0);
                    TheTileset.ColorDarken = new Color(0.5f, 0.5f, 0.5f, 1.0f);

                    if (isPcBuild)
                    {
                        TheTileset.ColliderSize = is4xQuality ? new Vector3(TheTileset.TileWidth * 2 + 4, TheTileset.TileHeight * 2.1f + 4, 1) : new Vector3(TheTileset.TileWidth * 2.15f + 4, TheTileset.TileHeight * 2.2f + 4, 1);
                        TheTileset.ColliderCenter = is4xQuality ? new Vector3(1, 0.5f, 0) : new Vector3(2, 2, 0);
                    }
                }
                break;
            // Every value here matches classic3, the PC collider included.
            case "classic5":
                {
                    TheTileset.TileWidth = is4xQuality ? 14.25f : 18.0f;
                    TheTileset.TileHeight = is4xQuality ? 21.5f : 26.0f;
                    TheTileset.TileLayerWidth = is4xQuality ? 3.0f : 4.0f;
                    TheTileset.TileLayerHeight = is4xQuality ? 3.5f : 5.0f;
                    TheTileset.NumTiles = 42;
                    TheTileset.UndoScale = is4xQuality ? 0.85f : 0.75f;
                    TheTileset.MatchOffset = is4xQuality ? 12.0f : 13.0f;
                    TheTileset.UndoListHeight = is4xQuality ? 42.0f : 44.0f;
                    TheTileset.ColliderSize = is4xQuality ? new Vector3(48.0f, 62.0f, 1f) : new Vector3(60.0f, 78.0f, 1f);
                    TheTileset.ColliderCenter = is4xQuality ? new Vector3(1, 0, 0) : new Vector3(1, 0, 0);
                    TheTileset.ColorDarken = new Color(0.5f, 0.5f, 0.5f, 1.0f);

                    if (isPcBuild)
                    {
                        TheTileset.ColliderSize = is4xQuality ? new Vector3(TheTileset.TileWidth * 2.1f + 3, TheTileset.TileHeight * 2 + 4, 1) : new Vector3(TheTileset.TileWidth * 2.1f + 4, TheTileset.TileHeight * 2 + 4, 1);
                        TheTileset.ColliderCenter = is4xQuality ? new Vector3(2, 0.5f, 0) : new Vector3(4, 0, 0);
                    }
                }
                break;
            case "flags":
                {
                    TheTileset.TileWidth = is4xQuality ? 13.5f : 17.5f;
                    TheTileset.TileHeight = is4xQuality ? 20.0f : 26.5f;
                    TheTileset.TileLayerWidth = is4xQuality ? 4.0f : 4.0f;
                    TheTileset.TileLayerHeight = is4xQuality ? 3.5f : 5.0f;
                    TheTileset.NumTiles = 42;
                    TheTileset.UndoScale = is4xQuality ? 0.9f : 0.75f;
                    TheTileset.MatchOffset = is4xQuality ? 12.0f : 13.0f;
                    TheTileset.UndoListHeight = is4xQuality ? 42.0f : 44.0f;
                    TheTileset.ColliderSize = is4xQuality ? new Vector3(45.0f, 59.0f, 1f) : new Vector3(60.0f, 78.0f, 1f);
                    TheTileset.ColliderCenter = is4xQuality ? new Vector3(1, 0, 0) : new Vector3(1, 0, 0);
                    // Darkens to 0.25 rather than the 0.5 used by most sets; only colors shares
                    // this value.
                    TheTileset.ColorDarken = new Color(0.25f, 0.25f, 0.25f, 1.0f);

                    if (isPcBuild)
                    {
                        TheTileset.ColliderSize = is4xQuality ? new Vector3(TheTileset.TileWidth * 2 + 4, TheTileset.TileHeight * 2 + 4, 1) : new Vector3(TheTileset.TileWidth * 2.1f + 4, TheTileset.TileHeight * 2.2f + 4, 1);
                        TheTileset.ColliderCenter = is4xQuality ? new Vector3(2.5f, 1, 0) : new Vector3(2, 0, 0);
                    }
                }
                break;
            case "alphabet":
                {
                    TheTileset.TileWidth = is4xQuality ? 14.5f : 18.0f;
                    TheTileset.TileHeight = is4xQuality ? 21.0f : 27.0f;
                    TheTileset.TileLayerWidth = is4xQuality ? 3.5f : 4.0f;
                    TheTileset.TileLayerHeight = is4xQuality ? 3.5f : 5.0f;
                    // The only set with 35 tiles; every other listed set has 42.
                    TheTileset.NumTiles = 35;
                    TheTileset.UndoScale = is4xQuality ? 0.85f : 0.75f;
                    TheTileset.MatchOffset = is4xQuality ? 12.0f : 13.0f;
                    TheTileset.UndoListHeight = is4xQuality ? 42.0f : 44.0f;
                    TheTileset.ColliderSize = is4xQuality ? new Vector3(48.0f, 62.0f, 1f) : new Vector3(60.0f, 78.0f, 1f);
                    TheTileset.ColliderCenter = is4xQuality ? new Vector3(1, 0, 0) : new Vector3(1, 0, 0);
                    TheTileset.ColorDarken = new Color(0.5f, 0.5f, 0.5f, 1.0f);

                    if (isPcBuild)
                    {
                        TheTileset.ColliderSize = is4xQuality ? new Vector3(TheTileset.TileWidth * 2.1f + 3, TheTileset.TileHeight * 2 + 4, 1) : new Vector3(TheTileset.TileWidth * 2.1f + 4, TheTileset.TileHeight * 2 + 4, 1);
                        TheTileset.ColliderCenter = is4xQuality ? new Vector3(2, 0.5f, 0) : new Vector3(4, 0, 0);
                    }
                }
                break;
            case "colors":
                {
                    TheTileset.TileWidth = is4xQuality ? 14.5f : 17.5f;
                    TheTileset.TileHeight = is4xQuality ? 16.0f : 19.0f;
                    TheTileset.TileLayerWidth = is4xQuality ? 3.0f : 4.0f;
                    TheTileset.TileLayerHeight = is4xQuality ? 4.0f : 5.0f;
                    TheTileset.NumTiles = 42;
                    TheTileset.UndoScale = is4xQuality ? 0.85f : 0.75f;
                    TheTileset.MatchOffset = is4xQuality ? 12.0f : 13.0f;
                    TheTileset.UndoListHeight = is4xQuality ? 32.0f : 34.0f;
                    // A shorter collider and undo list than the other sets, to match the shorter
                    // tile height of 16 or 19.
                    TheTileset.ColliderSize = is4xQuality ? new Vector3(50.0f, 48, 1f) : new Vector3(60.0f, 58, 1f);
                    TheTileset.ColliderCenter = is4xQuality ? new Vector3(1, 1, 0) : new Vector3(1, 1, 0);
                    TheTileset.ColorDarken = new Color(0.25f, 0.25f, 0.25f, 1.0f);

                    if (isPcBuild)
                    {
                        TheTileset.ColliderSize = is4xQuality ? new Vector3(TheTileset.TileWidth * 2 + 4, TheTileset.TileHeight * 2f + 4, 1) : new Vector3(TheTileset.TileWidth * 2 + 4, TheTileset.TileHeight * 2f + 4, 1);
                        TheTileset.ColliderCenter = is4xQuality ? new Vector3(3, 1, 0) : new Vector3(4, 1, 0);
                    }
                }
                break;
            case "images":
                {
                    TheTileset.TileWidth = is4xQuality ? 15.0f : 19.0f;
                    TheTileset.TileHeight = is4xQuality ? 22.0f : 28.0f;
                    TheTileset.TileLayerWidth = is4xQuality ? 3.0f : 4.0f;
                    TheTileset.TileLayerHeight = is4xQuality ? 3.5f : 5.0f;
                    TheTileset.NumTiles = 42;
                    TheTileset.UndoScale = is4xQuality ? 0.85f : 0.75f;
                    TheTileset.MatchOffset = is4xQuality ? 13.0f : 14.0f;
                    TheTileset.UndoListHeight = is4xQuality ? 43.0f : 46.0f;
                    TheTileset.ColliderSize = is4xQuality ? new Vector3(48.0f, 62.0f, 1f) : new Vector3(60.0f, 78.0f, 1f);
                    TheTileset.ColliderCenter = is4xQuality ? new Vector3(1, 0, 0) : new Vector3(1, 0, 0);
                    TheTileset.ColorDarken = new Color(0.5f, 0.5f, 0.5f, 1.0f);

                    if (isPcBuild)
                    {
                        TheTileset.ColliderSize = is4xQuality ? new Vector3(TheTileset.TileWidth * 2 + 4, TheTileset.TileHeight * 2 + 4, 1) : new Vector3(TheTileset.TileWidth * 2 + 4, TheTileset.TileHeight * 2.2f + 4, 1);
                        TheTileset.ColliderCenter = is4xQuality ? new Vector3(3, 1.5f, 0) : new Vector3(3, 0, 0);
                    }
                }
                break;
            // Every value here matches images, the PC collider included.
            case "classic6":
                {
                    TheTileset.TileWidth = is4xQuality ? 15.0f : 19.0f;
                    TheTileset.TileHeight = is4xQuality ? 22.0f : 28.0f;
                    TheTileset.TileLayerWidth = is4xQuality ? 3.0f : 4.0f;
                    TheTileset.TileLayerHeight = is4xQuality ? 3.5f : 5.0f;
                    TheTileset.NumTiles = 42;
                    TheTileset.UndoScale = is4xQuality ? 0.85f : 0.75f;
                    TheTileset.MatchOffset = is4xQuality ? 13.0f : 14.0f;
                    TheTileset.UndoListHeight = is4xQuality ? 43.0f : 46.0f;
                    TheTileset.ColliderSize = is4xQuality ? new Vector3(48.0f, 62.0f, 1f) : new Vector3(60.0f, 78.0f, 1f);
                    TheTileset.ColliderCenter = is4xQuality ? new Vector3(1, 0, 0) : new Vector3(1, 0, 0);
                    TheTileset.ColorDarken = new Color(0.5f, 0.5f, 0.5f, 1.0f);

                    if (isPcBuild)
                    {
                        TheTileset.ColliderSize = is4xQuality ? new Vector3(TheTileset.TileWidth * 2 + 4, TheTileset.TileHeight * 2 + 4, 1) : new Vector3(TheTileset.TileWidth * 2 + 4, TheTileset.TileHeight * 2.2f + 4, 1);
                        TheTileset.ColliderCenter = is4xQuality ? new Vector3(3, 1.5f, 0) : new Vector3(3, 0, 0);
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Null is ignored. An asset-bundle tileset takes its collection from the downloaded bundle
    /// held in the loading fields, and a resource tileset loads from tilesets/&lt;sc name&gt;
    /// Data/&lt;sc name&gt;. The metrics are then rebuilt, the collection is handed to the board,
    /// and the board's undo list, tile states and running game are updated.
    /// </summary>
    public void LoadTileset(TilesetItem tileset)
    {
        tk2dSpriteCollectionData SpriteCollectionData = null;
        if (tileset == null)
        {
            return;
        }

        if (tileset.IsAssetBundle == true)
        {
            if (LoadingAssetBundleTilesetItem != null && LoadingAssetBundleTileset != null)
            {
                try
                {
                    GameObject mainAsset = LoadingAssetBundleTileset.assetBundle.mainAsset as GameObject;
                    GameObject instantiatedAsset = GameObject.Instantiate(mainAsset) as GameObject;
                    SpriteCollectionData = mainAsset.GetComponent<tk2dSpriteCollectionData>();
                    // The bundle is released as soon as the collection has been taken from its
                    // main asset.
                    UnloadAssetBundleTileset();
                    GameObject.Destroy(instantiatedAsset);
                }
                catch (System.Exception ex)
                {
                    UnloadAssetBundleTileset();
                    NorvitiaExceptionHandler.Instance.CrashLog("Error Tileset 3 '" + tileset.Tileset + "': " + ex.Message, ex.StackTrace, string.Empty);
                    // On a bad bundle, the choice falls back to the default tileset and is reloaded
                    // through the string overload, which returns from here.
                    Globals.TheOptions.Tileset = Globals.OPTION_DEFAULT_TILESET;
                    LoadTileset(Globals.TheOptions.Tileset);
                    return;
                }
            }
        }
        else
        {
            SpriteCollectionData = Resources.Load("tilesets/" + tileset.TilesetScName + " Data/" + tileset.TilesetScName, typeof(tk2dSpriteCollectionData)) as tk2dSpriteCollectionData;
        }
        // Metrics are built before the collection is attached and passed to the board, so the undo
        // list and tile-state updates below use the new tileset.
        SetTileset(tileset.Tileset);
        TheTileset.SpriteCollectionData = SpriteCollectionData;
        TheBoard.SetTileset(TheTileset.SpriteCollectionData);
        Resources.UnloadUnusedAssets();
        // The undo list is refreshed only for a board in play, before the tile states update.
        if (TheBoard.BoardState == Board.BOARD_STATE.PLAYING)
        {
            TheBoard.UpdateUndoList();
        }
        TheBoard.UpdateTilesetStates();
        if (TheBoard.BoardState == Board.BOARD_STATE.PLAYING)
        {
            TheBoard.StartBoard(false);
        }
    }

    /// <summary>
    /// Runs only when the panel is not active. It places the panel at the small bottom hide
    /// position, activates it and slides it to x = 0, y = 0 over 1 second, keeping its z. It also
    /// opens the puzzle menu if hidden and shows the undo list.
    /// </summary>
    public void ShowPanelNoMoreMatches()
    {
        if (TransformPanelNoMoreMatches.gameObject.activeSelf == false)
        {
            TransformPanelNoMoreMatches.SetWithCurrentZ(POSITION_BOTTOM_SMALL_PANEL_HIDE);
            TransformPanelNoMoreMatches.gameObject.SetActive(true);
            Go.to(TransformPanelNoMoreMatches, 1.0f, new GoTweenConfig().localPosition(new Vector3(0, 0, TransformPanelNoMoreMatches.localPosition.z), false).setEaseType(GoEaseType.QuadOut));

            if (ThePuzzleMenuBehaviour.PanelState == NorvitiaPanel.PANEL_STATE.HIDING)
            {
                ThePuzzleMenuBehaviour.Activate();
            }

            ShowUndoList();
        }
    }

    /// <summary>
    /// Runs only when the panel is not active. It slides the panel down from the main hide position
    /// over 1 second, dims the screen, shows the finish details and stars, requests a banner ad and
    /// hides the time label.
    /// </summary>
    public void ShowPanelFinished(bool[] newStars)
    {
        if (TransformPanelFinished.gameObject.activeSelf == false)
        {
            TransformPanelFinished.SetWithCurrentZ(POSITION_MAIN_PANEL_HIDE);
            TransformPanelFinished.gameObject.SetActive(true);
            Go.to(TransformPanelFinished, 1.0f, new GoTweenConfig().localPosition(new Vector3(0, 0, TransformPanelFinished.localPosition.z), false).setEaseType(GoEaseType.QuadOut));

            FadeInBlack();

            TheFinishedBehaviour.Show(newStars);
            TheStarsBehaviour.Show(true);

            Globals.TheAdSystem.ShowBannerAd(true);

            TextTime.gameObject.SetActive(false);

            // The window moves up by 5 when a banner ad is showing and returns to 0 otherwise.
            if (Globals.TheAdSystem.isShowingBannerAd)
            {
                TransformPanelFinishedWindow.SetY(5.0f);
            }
            else
            {
                TransformPanelFinishedWindow.SetY(0.0f);
            }

            // The upsell appears only when standard boards are limited, KjoptIngenPakker is true,
            // and the number of completed boards is at least 12 and a multiple of nboards. With
            // nboards 2, counts of 12, 14 and 16 qualify and 13 does not; on WindowsUniversal
            // nboards is 1, so every count from 12 on qualifies.
            if (Globals.HasLimitedStandardBoards() == true && Instance.TheUpgradeBehaviour.KjoptIngenPakker() == true)
            {
                int nboards = NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.WindowsUniversal ? 1 : 2;

                if (Globals.TheGoalManager.NumCompletedBoards >= nboards && (Globals.TheGoalManager.NumCompletedBoards % nboards) == 0 && Globals.TheGoalManager.NumCompletedBoards >= 12)
                {
                    if (TheNorvitiaAdBanner != null)
                    {
                        if (TheNorvitiaAdBanner.IsReady == true)
                        {
                            // The banner panel is shown only once the banner reports that it is
                            // ready.
                            TransformPanelNorvitiaAdBanner.gameObject.SetActive(true);
                        }
                    }
                    
                    TransformPanelUpsell.SetWithCurrentZ(POSITION_BOTTOM_SMALL_PANEL_HIDE);
                    TransformPanelUpsell.gameObject.SetActive(true);
                    Go.to(TransformPanelUpsell, 1.0f, new GoTweenConfig().localPosition(new Vector3(0, 0, TransformPanelUpsell.localPosition.z), false).setEaseType(GoEaseType.QuadOut));
                }
            }
        }
    }

    /// <summary>
    /// Undoes ShowPanelFinished at once, without a slide. It deactivates the panel and parks it far
    /// off screen, fades the dimmer, hides the stars and banner ad, and restores the time label
    /// from the options. It hides the banner and upsell panels whether or not they were shown.
    /// </summary>
    public void HidePanelFinished()
    {
        TransformPanelFinished.gameObject.SetActive(false);
        TransformPanelFinished.SetWithCurrentZ(POSITION_COMPLETELY_HIDDEN);
        FadeOutBlack();

        TheStarsBehaviour.Hide();

        Globals.TheAdSystem.HideBannerAd();
        TextTime.gameObject.SetActive(Globals.TheOptions.ShowTime);

        TransformPanelNorvitiaAdBanner.gameObject.SetActive(false);
        TransformPanelUpsell.gameObject.SetActive(false);
        TransformPanelUpsell.SetWithCurrentZ(POSITION_COMPLETELY_HIDDEN);
    }

    /// <summary>
    /// Acts only when the panel is active. It slides the panel to the small bottom hide position
    /// over 0.5 seconds, and TweenCompletedHidePanelNoMoreMatches deactivates it when the slide
    /// ends. The undo list is hidden too when asked.
    /// </summary>
    public void HidePanelNoMoreMatches(bool hideUndoList)
    {
        if (TransformPanelNoMoreMatches.gameObject.activeSelf == true)
        {
            TransformPanelNoMoreMatches.gameObject.SetActive(true);
            Go.to(TransformPanelNoMoreMatches, 0.5f, new GoTweenConfig().localPosition(new Vector3(POSITION_BOTTOM_SMALL_PANEL_HIDE.x, POSITION_BOTTOM_SMALL_PANEL_HIDE.y, TransformPanelNoMoreMatches.localPosition.z), false).setEaseType(GoEaseType.QuadOut).onComplete(TweenCompletedHidePanelNoMoreMatches));

            if (hideUndoList == true)
            {
                HideUndoList();
            }
        }
    }

    public void TweenCompletedHidePanelNoMoreMatches(AbstractGoTween at)
    {
        TransformPanelNoMoreMatches.gameObject.SetActive(false);
    }

    /// <summary>
    /// Sets the dimmer to opaque at once, with no tween; a later FadeOutBlack fades it from there.
    /// </summary>
    public void MakeScreenBlack()
    {
        SpriteBlackBackground.color = new Color(0.0f, 0.0f, 0.0f, 1.0f);
        SpriteBlackBackground.gameObject.SetActive(true);
    }

    /// <summary>
    /// Starts fully transparent and tweens to half alpha over 1 second; the sprite stays active
    /// until FadeOutBlack's tween completes.
    /// </summary>
    public void FadeInBlack()
    {
        SpriteBlackBackground.color = new Color(0.0f, 0.0f, 0.0f, 0.0f);
        SpriteBlackBackground.gameObject.SetActive(true);
        Go.to(SpriteBlackBackground, 1, new GoTweenConfig().colorProp("color", new Color(0.0f, 0.0f, 0.0f, 0.5f), false));
    }

    /// <summary>
    /// Tweens from the current color to alpha 0 over 0.5 seconds, then TweenFadeOutBlackCompleted
    /// deactivates the sprite.
    /// </summary>
    public void FadeOutBlack()
    {
        Go.to(SpriteBlackBackground, 0.5f, new GoTweenConfig().colorProp("color", new Color(0.0f, 0.0f, 0.0f, 0.0f), false).onComplete(TweenFadeOutBlackCompleted));
    }

    /// <summary>
    /// Returns early when there is no overlay. A fade still running is first ended and destroyed,
    /// so the new fade restarts from opaque black. It waits 0.75 seconds and then fades for 1.5
    /// seconds, about 2.25 seconds in all, before the overlay is deactivated.
    /// </summary>
    public void FadeOutOverlayBlack()
    {
        if (SpriteOverlayBlackBackground == null)
        {
            return;
        }

        if (TweenFadeoutBlack != null)
        {
            TweenFadeoutBlack.complete();
            TweenFadeoutBlack.destroy();
            TweenFadeoutBlack = null;
        }
        SpriteOverlayBlackBackground.color = Color.black;
        TweenFadeoutBlack = Go.to(SpriteOverlayBlackBackground, 1.5f, new GoTweenConfig().colorProp("color", new Color(0.0f, 0.0f, 0.0f, 0.0f), false).setDelay(0.75f).onComplete(TweenFadeOutOverlayBlackCompleted));
    }

    public void TweenFadeOutBlackCompleted(AbstractGoTween tween)
    {
        SpriteBlackBackground.gameObject.SetActive(false);
    }

    public void TweenFadeOutOverlayBlackCompleted(AbstractGoTween tween)
    {
        SpriteOverlayBlackBackground.gameObject.SetActive(false);
    }

    /// <summary>
    /// Cancels any running slide, marks the list as shown at once, and slides it to local zero over
    /// 0.5 seconds.
    /// </summary>
    public void ShowUndoList()
    {
        if (TweenUndoList != null)
        {
            TweenUndoList.destroy();
            TweenUndoList = null;
        }
        IsShowingUndoList = true;
        TweenUndoList = Go.to(GoUndoList.transform, 0.5f, new GoTweenConfig().localPosition(Vector3.zero, false).setEaseType(GoEaseType.QuadOut));
    }

    /// <summary>
    /// While tile-match animations run, this returns at once and leaves the list and its flag
    /// unchanged; otherwise the list slides to UNDO_LIST_HIDDEN over 0.25 seconds.
    /// </summary>
    public void HideUndoList()
    {
        if (TheBoard.ListAnimationTileMatch.Count > 0)
        {
            return;
        }

        if (TweenUndoList != null)
        {
            TweenUndoList.destroy();
            TweenUndoList = null;
        }

        IsShowingUndoList = false;
        TweenUndoList = Go.to(GoUndoList.transform, 0.25f, new GoTweenConfig().localPosition(UNDO_LIST_HIDDEN, false).setEaseType(GoEaseType.QuadOut));
    }

    /// <summary>
    /// Takes the next source from the sound core, sets the clip and loop flag, and plays it. The
    /// source is returned so a caller can stop or change it, for example to end a looping clip.
    /// </summary>
    public AudioSource PlaySoundClip(AudioClip theSound, bool loop = false)
    {
        AudioSource audioSourceActive = TheSoundCore.GetNextAudioSource();
        audioSourceActive.clip = theSound;
        audioSourceActive.loop = loop;
        TheSoundCore.PlaySound(audioSourceActive);

        return audioSourceActive;
    }

    /// <summary>
    /// Wraps one string value under the key Parameter.
    /// </summary>
    public void AnalyticsLogEvent(string name, string parameter)
    {
        Dictionary<string, object> eventParameters = new Dictionary<string, object>();
        eventParameters.Add("Parameter", parameter);
        UnityAnalyticsLogEventWithParameters(name, eventParameters);
    }

    /// <summary>
    /// Results other than Ok are logged, and any exception is caught here, so an analytics failure
    /// does not reach the caller.
    /// </summary>
    public void UnityAnalyticsLogEventWithParameters(string eventName, Dictionary<string, object> eventParameters)
    {
        try
        {
            UnityEngine.Cloud.Analytics.AnalyticsResult analyticsResult = UnityEngine.Cloud.Analytics.UnityAnalytics.CustomEvent(eventName, eventParameters);
            if (analyticsResult != UnityEngine.Cloud.Analytics.AnalyticsResult.Ok)
            {
                Globals.Log("Unity Analytics Failed: " + analyticsResult);
            }
        }
        catch (Exception)
        {

        }
    }

    /// <summary>
    /// Rescales the game for the new resolution, then restarts LateStart in resize mode. Any run
    /// still in progress is stopped first by name, so two layout passes never overlap.
    /// </summary>
    public void ResizedWindow()
    {
        Globals.SetGameResolutionScale(CameraGame, tk2dCameraGame);
        StopCoroutine("LateStart");
        StartCoroutine("LateStart", false);
        Globals.Log("Resized window.");
    }

    /// <summary>
    /// Runs every frame: downloads are polled first, then keys, then window changes.
    /// </summary>
    void Update()
    {
        UpdateAssetBundle();
        UpdateKeys();
        UpdateResize();
    }

    private void UpdateResize()
    {
        // A full-screen switch settles first; any other change of size lays the screen out again.
        if (Screen.fullScreen != wasFullScreen)
        {
            // Stored at once, so one switch is handled only once. The size is also stored below in
            // the same frame, so the resize branch does not fire as well for this change.
            wasFullScreen = Screen.fullScreen;
            StartCoroutine(ThreadWaitFullscreen());
        }
        else if (Screen.width != lastScreenWidth || Screen.height != lastScreenHeight)
        {
            ResizedWindow();
        }
        // Stored every frame, whichever branch ran, so each size change triggers ResizedWindow
        // once.
        lastScreenWidth = Screen.width;
        lastScreenHeight = Screen.height;
    }

    /// <summary>
    /// After 0.75 seconds, sets a 1024 by 720 window when not full screen, or full screen at the
    /// last entry of Screen.resolutions, and then lays the screen out again.
    /// </summary>
    private IEnumerator ThreadWaitFullscreen()
    {
        yield return new WaitForSeconds(0.75f);
        if (Screen.fullScreen == false)
        {
            Screen.SetResolution(1024, 720, false);
        }
        else
        {
            Screen.SetResolution(Screen.resolutions[Screen.resolutions.Length - 1].width, Screen.resolutions[Screen.resolutions.Length - 1].height, true);
        }
        ResizedWindow();
    }

    /// <summary>
    /// Polls both downloads. An error logs, releases the bundle, clears the downloading flag and
    /// shows a failure popup outside portal builds. When a download is done, the success popup
    /// shows only if the flag was set, and the loaded item is passed to the options behaviour.
    /// </summary>
    public void UpdateAssetBundle()
    {
        // Background Asset Bundle
        if (LoadingAssetBundleBackground != null)
        {
            if (string.IsNullOrEmpty(LoadingAssetBundleBackground.error) == false)
            {
                Globals.Log("Error downloading background: " + LoadingAssetBundleBackground.error);

                UnloadAssetBundleBackground();

                IsDownloadingAssetBundleBackground = false;
                if (Globals.IsPortalBuild() == false)
                {
                    Instance.ThePopupMessageBehaviour.Show(Globals.TextManager.GetText("background failed", string.Empty), "cross");
                }
            }
            else if (LoadingAssetBundleBackground.isDone == true)
            {
                if (IsDownloadingAssetBundleBackground == true)
                {
                    IsDownloadingAssetBundleBackground = false;

                    if (Globals.IsPortalBuild() == false)
                    {
                        Instance.ThePopupMessageBehaviour.Show(Globals.TextManager.GetText("background finished", string.Empty), "check");
                    }
                }
                // Called on every frame in which the finished download is still held;
                // UnloadAssetBundleBackground clears the field and so ends these calls.
                Instance.TheOptionsBehaviour.SelectLoadedBackground(LoadingAssetBundleBackgroundItem);
            }
        }

        // Tileset Asset Bundle
        if (LoadingAssetBundleTileset != null)
        {
            if (string.IsNullOrEmpty(LoadingAssetBundleTileset.error) == false)
            {
                Globals.Log("Error downloading Tileset: " + LoadingAssetBundleTileset.error);

                UnloadAssetBundleTileset();

                IsDownloadingAssetBundleTileset = false;
                if (Globals.IsPortalBuild() == false)
                {
                    Instance.ThePopupMessageBehaviour.Show(Globals.TextManager.GetText("download failed", string.Empty), "cross");
                }
            }
            else if (LoadingAssetBundleTileset.isDone == true)
            {
                if (IsDownloadingAssetBundleTileset == true)
                {
                    IsDownloadingAssetBundleTileset = false;

                    if (Globals.IsPortalBuild() == false)
                    {
                        Instance.ThePopupMessageBehaviour.Show(Globals.TextManager.GetText("download finished", string.Empty), "check");
                    }
                }
                // Called on every frame in which the finished tileset download is still held;
                // UnloadAssetBundleTileset clears the field and so ends these calls.
                Instance.TheOptionsBehaviour.SelectLoadedTileset(LoadingAssetBundleTilesetItem);
            }
        }
    }
    
    /// <summary>
    /// Called through Invoke 5 seconds after an Escape press that counts toward quitting.
    /// </summary>
    private void InvokeResetExitTaps()
    {
        numBackExitTapped = 0;
    }

    /// <summary>
    /// Escape is handled by the first case that applies: the message box's back action, the board
    /// list returning to the group list, the open main panel, the game menu on PC, and otherwise a
    /// double press to quit. The Menu key opens the puzzle menu only when no tutorial is active,
    /// the touch message is off, and the puzzle menu button is active.
    /// </summary>
    private void UpdateKeys()
    {
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            if (TheMessageBoxBehaviour.IsActive)
            {
                TheMessageBoxBehaviour.ButtonBack();
            }
            else if (TheBoardList.IsActive)
            {
                // Escape from the board list goes back one level to the board group list.
                TheBoardGroupList.Activate();
            }
            else if(CurrentMainPanel != null)
            {
                // Kan ikke avslutte oppgradering ved bruk ekstra knapper (back)
                if (TheUpgradeBehaviour.IsActive == true && TheUpgradeBehaviour.isExiting == true && TheUpgradeBehaviour.isNag == true)
                {
                    // Ignore it
                }
                else
                {
                    // Escape calls Activate on the open main panel, unless the upgrade panel is
                    // active with both isExiting and isNag set.
                    CurrentMainPanel.Activate();
                }
            }
            // PC: Escape key brings back main menu
            else if (Globals.IsPcBuild() == true)
            {
                TheGameMenuBehaviour.Activate();
            }
            else
            {
                if (NorvitiaChartboostEvents.ShowingInterstitial == false)
                {
                    // Each press schedules a reset 5 seconds later. Example: two presses 2 seconds
                    // apart quit; a press after the reset starts again at a count of 1.
                    Invoke("InvokeResetExitTaps", 5f);

                    numBackExitTapped++;
                    if (numBackExitTapped >= 2)
                    {
                        Application.Quit();
                    }
                }
            }
        }

        if (Input.GetKeyUp(KeyCode.Menu))
        {
            if (TheTutorial.IsActive == false && TheTutorial.TutorialTouchMessage == false)
            {
                // The puzzle menu opens from the Menu key only while its on-screen button is
                // active in the hierarchy.
                if (GoButtonPuzzleMenu.activeInHierarchy == true)
                {
                    ThePuzzleMenuBehaviour.Activate();
                }
            }
        }
    }
}
