/*
 * Drives the options panel: it loads saved settings into sliders and toggles when shown, writes
 * them back and saves when hidden, and lets the player pick backgrounds, tilesets and the game
 * language. Awake removes rows that the platform or build does not support, then OnShow stacks the
 * remaining rows and sizes the scroll area to fit them. Backgrounds and tilesets that come from
 * asset bundles are checked against the cache and network state, and their download is started
 * through AssetBundleManager, with the item and key parked on SceneMain. Message box replies come
 * back through the callbacks, and some of those callbacks read items that were stored before the
 * box was shown. Update polls the on-screen keyboard that was opened for promo code entry.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class OptionsBehaviour : NorvitiaPanel
{
	/// <summary>
	/// Vertical spacing between stacked option rows in OnShow, and also the height given to each
	/// checkbox collider in UpdateUiElements.
	/// </summary>
	public const float ITEM_HEIGHT = 52f;
	
	public tk2dBaseSprite SpriteFlag;
	public tk2dUIScrollbar ScollBarMusic, ScollBarSound;
	public tk2dUIToggleControl ToggleShadows, ToggleTime;
	public tk2dTextMesh LabelButtonLanguage;
	public GameObject GoButtonCredits;
	public GameObject GoMoreGames;
	public GameObject GoDownloadHD;
	public GameObject GoPromoCode;
	
	public tk2dUIItem ItemCheckboxSortOnStars;
	public BoxCollider ColliderCheckboxSortOnStars;
	public tk2dUIItem ItemCheckboxQuickMatch;
	public BoxCollider ColliderCheckboxQuickMatch;
	public tk2dUIItem ItemCheckboxMatchesLeft;
	public BoxCollider ColliderCheckboxMatchesLeft;
	public tk2dUIItem ItemCheckboxTime;
	public BoxCollider ColliderCheckboxTime;
	public tk2dUIItem ItemCheckboxShadows;
	public BoxCollider ColliderCheckboxShadows;
	public tk2dUIItem ItemCheckboxNotifications;
	public BoxCollider ColliderCheckboxNotifications;
	public tk2dUIItem ItemCheckboxFullscreen;
	public BoxCollider ColliderCheckboxFullscreen;
	public GameObject GoCheckboxFullscreen;
	public tk2dUIItem ItemCheckboxGameCenter;
	public BoxCollider ColliderCheckboxGameCenter;
	public GameObject GoCheckboxGameCenter;
	
	
	public tk2dUIToggleControl ToggleFullscreen, ToggleSortOnStars, ToggleQuickMatch, ToggleMatchesLeft, ToggleNotifications, ToggleGameCenter;
	
	public tk2dUIScrollableArea ScrollableAreaBackground, ScrollableAreaTileset;
	
	public GameObject[] GoNonBuiltInBackgrounds;

	public tk2dUIScrollableArea ScrollableArea;
	public tk2dUIScrollbar Scrollbar;

	public BoxCollider ColliderSliderMusic, ColliderSliderSound;
	
	
	public BackgroundItem CurrentBackgroundItem;
	public TilesetItem CurrentTilesetItem;
	
	/// <summary>
	/// Hold the item chosen before a Yes/No box opens, because the reply callbacks receive only the
	/// result and must know what to download.
	/// </summary>
	public BackgroundItem AskBackgroundItem;
	public TilesetItem AskTilesetItem;
	
	/// <summary>
	/// Set after the first confirmed language change, so later presses of the language button cycle
	/// at once without asking again; it lasts only for the life of this component.
	/// </summary>
	bool askedChangeLanguage = false;
	
	/// <summary>
	/// Lookup tables for FindBackgroundItem and FindTilesetItem.
	/// </summary>
	public List<BackgroundItem> ListBackgroundItems;
	public List<TilesetItem> ListTilesetItems;
	/// <summary>
	/// Rows that OnShow lays out top to bottom; optional rows are removed here in Awake so the
	/// layout leaves no gaps.
	/// </summary>
	public List<Transform> ListSortItems;
	
	/// <summary>
	/// Once true, OnShow no longer starts the intro scroll animation.
	/// </summary>
	bool hasMovedScrollbars = false;
	
	int numSortItems = 0;
	
	/// <summary>
	/// Non-null only while a promo code prompt is open; Update polls it and clears it when input is
	/// done.
	/// </summary>
	TouchScreenKeyboard keyboard = null;
	
	public override Transform GetPanelTransform( ) { return SceneMain.Instance.TransformPanelRightOptions; }
	public override PANEL_TYPE GetPanelType( ) { return PANEL_TYPE.MAIN; }
	
	void Awake( )
	{
		// Each optional row is taken out of ListSortItems and detached from its parent before
		// Destroy, because Destroy is deferred to the end of the frame and the row would otherwise
		// still sit in the hierarchy.
		if (!Globals.IsStandalonePcBuild())
		{
			ListSortItems.Remove(GoCheckboxFullscreen.transform);
			GoCheckboxFullscreen.transform.parent = null;
			Destroy(GoCheckboxFullscreen);
			GoCheckboxFullscreen = null;
		}
		// The Game Center row is destroyed at once and left in any list it is in; OnShow's t !=
		// null test skips such entries, because Unity treats destroyed objects as null.
		if (!KxGameSocial.Instance.HasGameCenter())
		{
			DestroyImmediate(GoCheckboxGameCenter);
			GoCheckboxGameCenter = null;
		}
		
		if (Globals.IsPortalBuild())
		{
			ListSortItems.Remove(GoMoreGames.transform);
			GoMoreGames.transform.parent = null;
			Destroy(GoMoreGames);
			GoMoreGames = null;
		}
		
		// The HD download row stays only on HD devices that are not already 4x and not Linux.
		if (!Globals.IsHdDevice() || Globals.Is4x || Globals.IsLinux())
		{
			ListSortItems.Remove(GoDownloadHD.transform);
			GoDownloadHD.transform.parent = null;
			Destroy(GoDownloadHD);
			GoDownloadHD = null;
		}
		
		// On Linux the non-built-in backgrounds are removed and the background strip is shortened
		// to 475 to match.
		if (Globals.IsLinux())
		{
			ScrollableAreaBackground.ContentLength = 475;
			for(int i=0; i<GoNonBuiltInBackgrounds.Length; i++)
			{
				Destroy(GoNonBuiltInBackgrounds[i]);
				GoNonBuiltInBackgrounds[i] = null;
			}
		}
	}
	
	public override void OnShow( )
	{
		// Clears the shared swipe list so a swipe left over from another panel does not carry into
		// this one.
		tk2dUIScrollableArea.ActiveSwipeList = null;
		
		ScollBarMusic.Value = Globals.TheOptions.MusicVolume;
		ScollBarSound.Value = Globals.TheOptions.SoundVolume;
		ToggleShadows.IsOn = Globals.TheOptions.DarkenLockedTiles;
		ToggleTime.IsOn = Globals.TheOptions.ShowTime;
		ToggleSortOnStars.IsOn = Globals.TheOptions.SortOnStars;
		ToggleQuickMatch.IsOn = Globals.TheOptions.QuickMatch;
		ToggleMatchesLeft.IsOn = Globals.TheOptions.ShowMatchesLeft;
		ToggleNotifications.IsOn = Globals.TheOptions.Notifications;
		
		LabelButtonLanguage.text = Globals.TextManager.GetText("LANGUAGENAME");
		LabelButtonLanguage.Commit();
		
		if (GoCheckboxFullscreen != null)
			ToggleFullscreen.IsOn = Screen.fullScreen;
		
		if (GoCheckboxGameCenter != null)
			ToggleGameCenter.IsOn = Globals.TheOptions.UseGameSocial;
			
		
		// The online code counts as a live promo only if it is not empty, "0", "-1", "1" or "none"
		// after trimming; the promo button is shown only in that case.
		bool hasPromoCode = false;
				
		string trimmedCode = OnlineOptions.code.Trim();
		if (!string.IsNullOrEmpty(trimmedCode) && trimmedCode != "0" && trimmedCode != "-1" && trimmedCode != "1" && trimmedCode != "none")
		{
			hasPromoCode = true;
		}
		
		GoPromoCode.SetActive(hasPromoCode);
		
		// A background strip that is at neither 0 nor the intro's 0.5 has been scrolled by the
		// player, so the intro animation is switched off for good.
		if (ScrollableAreaBackground.Value != 0 && ScrollableAreaBackground.Value != 0.5f)
			hasMovedScrollbars = true;
		
		if (!hasMovedScrollbars)
		{
			// Stopping by name before starting keeps only one ThreadScrollIn running when the
			// panel is shown again quickly.
			StopCoroutine("ThreadScrollIn");
			StartCoroutine("ThreadScrollIn");
		}
		
		SpriteFlag.SetSprite("flag-"+Globals.TheOptions.Language);
		// Collider sizes run now and again 0.25 s later (and in OnShowFinished), so they are
		// refreshed more than once while the panel appears.
		UpdateUiElements();
		Invoke("UpdateUiElements", 0.25f);
		
		// Visible rows are placed from y = -188 downward in steps of ITEM_HEIGHT, so the first
		// three rows land at -188, -240 and -292; inactive or destroyed rows are skipped and leave
		// no gap.
		float y = -188;
		numSortItems = 0;
		for(int i=0; i<ListSortItems.Count; i++)
		{
			Transform t = ListSortItems[i];
			
			if (t != null && t.gameObject.activeSelf)
			{
				t.localPosition = new Vector3(0, y, 0);
				y -= ITEM_HEIGHT;
				
				numSortItems++;
			}
		}
		
		// Content length is a 260 header plus one row more than the visible count; with 5 rows
		// that is 260 + 6*52 = 572, and the wheel step becomes 25/572, about 0.044 of the range
		// per notch.
		ScrollableArea.ContentLength = 260 + (numSortItems+1)*ITEM_HEIGHT;
		ScrollableArea.VisibleAreaLength = SceneMain.Instance.tk2dCameraGame.ScreenExtents.height;
		Scrollbar.WITHOUT_SCROLLBAR_FIXED_SCROLL_WHEEL_PERCENT = 25 / ScrollableArea.ContentLength;
		Scrollbar.Value = 0;
	}
	public override void OnShowFinished( )
	{
		UpdateUiElements();
	}
	/// <summary>
	/// Copies every toggle back into the options, saves, and then applies side effects that depend
	/// on the new values.
	/// </summary>
	public override void OnHide( )
	{
		// The old shadow setting is read before it is overwritten, so the board's tileset states
		// are rebuilt only when that setting really changed.
		bool darkenLockedTiles = Globals.TheOptions.DarkenLockedTiles;
		
		Globals.TheOptions.DarkenLockedTiles = ToggleShadows.IsOn;
		Globals.TheOptions.ShowTime = ToggleTime.IsOn;
		Globals.TheOptions.SortOnStars = ToggleSortOnStars.IsOn;
		Globals.TheOptions.QuickMatch = ToggleQuickMatch.IsOn;
		Globals.TheOptions.ShowMatchesLeft = ToggleMatchesLeft.IsOn;
		Globals.TheOptions.Notifications = ToggleNotifications.IsOn;
		
		if (GoCheckboxGameCenter != null)
			Globals.TheOptions.UseGameSocial = ToggleGameCenter.IsOn;
		
		// Saves before the notification and board updates, so the settings are stored even if one
		// of those later calls fails.
		Globals.TheSavegame.Save(true);
		
		if (!Globals.TheOptions.Notifications)
		{
			Prime31.EtceteraAndroid.cancelAllNotifications();
		}
		
		if (darkenLockedTiles != Globals.TheOptions.DarkenLockedTiles)
			SceneMain.Instance.TheBoard.UpdateTilesetStates();
		
		SceneMain.Instance.TextTime.gameObject.SetActive(Globals.TheOptions.ShowTime);
		
		// The matches-left text is refreshed only while a board is in PLAYING state.
		if (SceneMain.Instance.TheBoard != null && SceneMain.Instance.TheBoard.BoardState == Board.BOARD_STATE.PLAYING)
			SceneMain.Instance.TheBoard.SetMatchesLeftText();
		
		SceneMain.Instance.TextMatchesLeft.gameObject.SetActive(Globals.TheOptions.ShowMatchesLeft);
	}
	/// <summary>
	/// Plays a short intro scroll: after 0.1 s each strip is set to a start value and handed a
	/// swipe in progress with a negative velocity between a press and a release, so it moves on as
	/// if flicked.
	/// </summary>
	IEnumerator ThreadScrollIn( )
	{
		yield return new WaitForSeconds(0.1f);

		ScrollableAreaBackground.Value = 0.5f;
		ScrollableAreaBackground.BackgroundButtonDown( );
		ScrollableAreaBackground.isSwipeScrollingInProgress = true;
		ScrollableAreaBackground.swipeCurrVelocity = -10;
		ScrollableAreaBackground.BackgroundButtonRelease( );
		
		ScrollableAreaTileset.Value = 1.0f;
		ScrollableAreaTileset.BackgroundButtonDown( );
		ScrollableAreaTileset.isSwipeScrollingInProgress = true;
		ScrollableAreaTileset.swipeCurrVelocity = -15;
		ScrollableAreaTileset.BackgroundButtonRelease( );
	}
	
	/// <summary>
	/// Scroll handlers are added on enable and removed on disable, so re-enabling the panel never
	/// stacks duplicate handlers.
	/// </summary>
	void OnEnable()
	{
		ScollBarMusic.OnScroll += MusicOnScroll;
		ScollBarSound.OnScroll += SoundOnScroll;
	}
	
	void OnDisable()
	{
		ScollBarMusic.OnScroll -= MusicOnScroll;
		ScollBarSound.OnScroll -= SoundOnScroll;
	}
	
	/// <summary>
	/// For each checkbox still present, the collider bounds are fitted to the item, then the
	/// collider is widened by 60 and its height is set to ITEM_HEIGHT so the whole row is tappable;
	/// rows destroyed in Awake are skipped by their null checks.
	/// </summary>
	void UpdateUiElements()
	{
		Globals.FixColliderBounds(ItemCheckboxTime);
		ColliderCheckboxTime.size = new Vector3(ColliderCheckboxTime.size.x+60, ITEM_HEIGHT, 0.02f);
		
		Globals.FixColliderBounds(ItemCheckboxShadows);
		ColliderCheckboxShadows.size = new Vector3(ColliderCheckboxShadows.size.x+60, ITEM_HEIGHT, 0.02f);
		
		Globals.FixColliderBounds(ItemCheckboxSortOnStars);
		ColliderCheckboxSortOnStars.size = new Vector3(ColliderCheckboxSortOnStars.size.x+60, ITEM_HEIGHT, 0.02f);
		
		Globals.FixColliderBounds(ItemCheckboxQuickMatch);
		ColliderCheckboxQuickMatch.size = new Vector3(ColliderCheckboxQuickMatch.size.x+60, ITEM_HEIGHT, 0.02f);
		
		Globals.FixColliderBounds(ItemCheckboxMatchesLeft);
		ColliderCheckboxMatchesLeft.size = new Vector3(ColliderCheckboxMatchesLeft.size.x+60, ITEM_HEIGHT, 0.02f);

		Globals.FixColliderBounds(ItemCheckboxNotifications);
		ColliderCheckboxNotifications.size = new Vector3(ColliderCheckboxNotifications.size.x+60, ITEM_HEIGHT, 0.02f);
		
		if (GoCheckboxFullscreen != null)
		{
			Globals.FixColliderBounds(ItemCheckboxFullscreen);
			ColliderCheckboxFullscreen.size = new Vector3(ColliderCheckboxFullscreen.size.x+60, ITEM_HEIGHT, 0.02f);
		}
		
		if (GoCheckboxGameCenter != null)
		{
			Globals.FixColliderBounds(ItemCheckboxGameCenter);
			ColliderCheckboxGameCenter.size = new Vector3(ColliderCheckboxGameCenter.size.x+60, ITEM_HEIGHT, 0.02f);
		}
		
		// Slider colliders get a fixed 240 by 40 size, whatever their content.
		ColliderSliderSound.size = new Vector3(240, 40, 0);
		ColliderSliderMusic.size = new Vector3(240, 40, 0);
	}
	
	/// <summary>
	/// Values below 0.05 are stored as 0, so the bottom of the slider means silence: 0.04 is stored
	/// as 0, while 0.05 is kept as 0.05.
	/// </summary>
	void MusicOnScroll( tk2dUIScrollbar scrollbar )
	{
		Globals.TheOptions.MusicVolume = ( scrollbar.Value >= 0.05f ? scrollbar.Value : 0.0f );
		
		SceneMain.Instance.TheMusicPlayer.UpdateVolume();
	}
	void SoundOnScroll( tk2dUIScrollbar scrollbar )
	{
		Globals.TheOptions.SoundVolume = ( scrollbar.Value >= 0.05f ? scrollbar.Value : 0.0f );
		
		// The UI audio source takes the slider's value as it is, while the stored option uses the
		// clamped value from the line above.
		tk2dUIAudioManager.Instance.audioSrc.volume = scrollbar.Value;
	}

	
	/// <summary>
	/// Case-insensitive linear search that returns the first match, or null when no item matches.
	/// </summary>
	public BackgroundItem FindBackgroundItem( string background )
	{
		for(int i=0; i<ListBackgroundItems.Count; i++)
		{
			BackgroundItem bgItem = ListBackgroundItems[i];
			
			if (bgItem.Background.ToLower() == background.ToLower())
				return bgItem;
		}
		return null;
	}
	public TilesetItem FindTilesetItem( string tileset )
	{
		for(int i=0; i<ListTilesetItems.Count; i++)
		{
			TilesetItem ts = ListTilesetItems[i];
			
			if (ts.Tileset.ToLower() == tileset.ToLower())
				return ts;
		}
		return null;
	}
	
	
	
	/// <summary>
	/// A tap on the current item only closes the menu. A premium item is refused while the upgrade
	/// check holds and no promo code is set. Items that are not asset bundles are applied at once.
	/// Bundle items start a download, and nothing here calls SelectLoadedBackground for them.
	/// </summary>
	public void SelectedBackground( BackgroundItem background )
	{
		if (CurrentBackgroundItem == background)
		{
			SceneMain.Instance.TheGameMenuBehaviour.ButtonClose();
			return;
		}
		
		if (background.IsPremium && SceneMain.Instance.TheUpgradeBehaviour.KjoptIngenPakker() && !Globals.HasPromoCode())
		{
			SceneMain.Instance.TheMessageBoxBehaviour.Show(MessageBoxBehaviour.MSGBOX_TYPE.OK,
															Globals.TextManager.GetText("background premium"),
															Globals.TextManager.GetText("OK"), string.Empty, string.Empty,
															MessageBoxBackgroundPremiumReply);
			return;
		}
		
		// A bundle that is not cached depends on the network: with no connection it shows a
		// message, on a local network or a portal build it downloads, and on a carrier network it
		// asks first.
		if (background.IsAssetBundle)
		{
			if (!background.IsAssetBundleCached())
			{
				if (!Globals.IsPortalBuild() && Application.internetReachability == NetworkReachability.NotReachable)
				{
					// No internet cannot download
					SceneMain.Instance.TheMessageBoxBehaviour.Show(MessageBoxBehaviour.MSGBOX_TYPE.OK,
																	Globals.TextManager.GetText("background no internet"),
																	Globals.TextManager.GetText("OK"), string.Empty, string.Empty);
				}
				else if (Globals.IsPortalBuild() || Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork)
				{
					// Can download use wifi
					SceneMain.Instance.IsDownloadingAssetBundleBackground = true;
					
					// we actually can't show the loading screen when videos are loading..
					if (!Globals.IsPortalBuild())
						SceneMain.Instance.ThePopupMessageBehaviour.Show(Globals.TextManager.GetText("background downloading"), "progress", true, true);
						
					StartDownloadingAssetBundleBackground( background );
					SceneMain.Instance.TheGameMenuBehaviour.ButtonClose();
				}
				else if (!Globals.IsPortalBuild() && Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork)
				{
					AskBackgroundItem = background;
					
					SceneMain.Instance.TheMessageBoxBehaviour.Show(MessageBoxBehaviour.MSGBOX_TYPE.YES_NO,
																	Globals.TextManager.GetText("background ask download"),
																	Globals.TextManager.GetText("Yes"), Globals.TextManager.GetText("No"), string.Empty,
																	MessageBoxBackgroundReply);
				}
			}
			else
			{
				// A cached bundle still goes through AssetBundleManager, so it is loaded through
				// the same SceneMain fields as a fresh download.
				StartDownloadingAssetBundleBackground( background );
			}
		}
		else
		{
			SelectLoadedBackground( background );
		}
	}
	/// <summary>
	/// Confirming the premium notice opens the upgrade screen.
	/// </summary>
	public void MessageBoxBackgroundPremiumReply( MessageBoxBehaviour.MSGBOX_RESULT result )
	{
		if (result == MessageBoxBehaviour.MSGBOX_RESULT.CONFIRM)
		{
			SceneMain.Instance.TheGameMenuBehaviour.ButtonUpgrade();
		}
	}
	/// <summary>
	/// Confirmed carrier download: runs the same steps as the local network branch, using the item
	/// stored in AskBackgroundItem.
	/// </summary>
	public void MessageBoxBackgroundReply( MessageBoxBehaviour.MSGBOX_RESULT result )
	{
		if (result == MessageBoxBehaviour.MSGBOX_RESULT.CONFIRM)
		{
			SceneMain.Instance.IsDownloadingAssetBundleBackground = true;
			SceneMain.Instance.ThePopupMessageBehaviour.Show(Globals.TextManager.GetText("background downloading"), "progress", true, true);
			
			StartDownloadingAssetBundleBackground( AskBackgroundItem );
			SceneMain.Instance.TheGameMenuBehaviour.ButtonClose();
		}
	}
	public void MessageBoxTilesetReply( MessageBoxBehaviour.MSGBOX_RESULT result )
	{
		if (result == MessageBoxBehaviour.MSGBOX_RESULT.CONFIRM)
		{
			SceneMain.Instance.ThePopupMessageBehaviour.Show(Globals.TextManager.GetText("downloading"), "progress", true, true);
			
			StartDownloadingAssetBundleTileset( AskTilesetItem );
			SceneMain.Instance.TheGameMenuBehaviour.ButtonClose();
		}
	}
	
	
	/// <summary>
	/// Builds the bundle URL with an empty suffix and records item, key and request on SceneMain,
	/// which holds one pending background load at a time.
	/// </summary>
	public void StartDownloadingAssetBundleBackground( BackgroundItem background )
	{
		// Using the same URL as the key lets the bundle later be found or unloaded under that
		// name.
		string fullNamePath = Globals.GetAssetBundleUrl(background.Background, string.Empty);
		
		SceneMain.Instance.LoadingAssetBundleBackgroundItem = background;
		SceneMain.Instance.LoadingAssetBundleBackgroundKey = fullNamePath;
		SceneMain.Instance.LoadingAssetBundleBackground = AssetBundleManager.GetAssetBundle(fullNamePath, true);
	}
	public void StartDownloadingAssetBundleTileset( TilesetItem tileset )
	{
		string fullNamePath = Globals.GetAssetBundleUrl(tileset.TilesetScName, string.Empty);
		
		SceneMain.Instance.LoadingAssetBundleTilesetItem = tileset;
		SceneMain.Instance.LoadingAssetBundleTilesetKey = fullNamePath;
		SceneMain.Instance.LoadingAssetBundleTileset = AssetBundleManager.GetAssetBundle(fullNamePath, true);
	}
	
	
	/// <summary>
	/// Moves the selection marker from the old item to the new one, stores the choice in the
	/// options, and loads the background from its bundle or from resources; the menu is closed only
	/// if it is showing.
	/// </summary>
	public void SelectLoadedBackground( BackgroundItem background )
	{
		if (CurrentBackgroundItem != null)
			CurrentBackgroundItem.SpriteSelected.gameObject.SetActive(false);
		
		CurrentBackgroundItem = background;
		CurrentBackgroundItem.SpriteSelected.gameObject.SetActive(true);
		
		Globals.TheOptions.Background = background.Background;
		
		if (background.IsAssetBundle)
			SceneMain.Instance.LoadBackgroundFromAssetBundle();
		else
			SceneMain.Instance.LoadBackgroundFromResource(background.Background);
		
		if (SceneMain.Instance.TheGameMenuBehaviour.PanelState == PANEL_STATE.SHOWING)
			SceneMain.Instance.TheGameMenuBehaviour.ButtonClose();
	}
	/// <summary>
	/// Same marker and option steps as for backgrounds. The first tileset load after startup also
	/// loads the board, and a board in INTRO state brings up the startup panel and the main menu
	/// button.
	/// </summary>
	public void SelectLoadedTileset( TilesetItem tileset )
	{
		if (CurrentTilesetItem != null)
			CurrentTilesetItem.SpriteSelected.gameObject.SetActive(false);
		
		CurrentTilesetItem = tileset;
		CurrentTilesetItem.SpriteSelected.gameObject.SetActive(true);

		Globals.TheOptions.Tileset = tileset.Tileset;
		
		SceneMain.Instance.LoadTileset( tileset );
		
		if (SceneMain.Instance.TheGameMenuBehaviour.PanelState == PANEL_STATE.SHOWING)
			SceneMain.Instance.TheGameMenuBehaviour.ButtonClose();
		
		// startupLoadTileset is set before the board work, so this block runs once per session
		// even if it is entered again.
		if (SceneMain.Instance.startupLoadTileset == false)
		{
			SceneMain.Instance.startupLoadTileset = true;
			
			if (SceneMain.Instance.TheTutorial.TutorialTouchMessage == false)
			{
				SceneMain.Instance.TheBoard.Load(false);
				if (SceneMain.Instance.TheBoard.BoardState == Board.BOARD_STATE.INTRO)
				{
					SceneMain.Instance.TheStartupBehaviour.Setup();
					SceneMain.Instance.TransformPanelRightStartup.gameObject.SetActive(true);
					SceneMain.Instance.TheGameMenuBehaviour.Activate(-1);
					SceneMain.Instance.GoButtonMenu.SetActive(true);
					SceneMain.Instance.GoButtonPuzzleMenu.SetActive(false);
				}
			}
		}
	}
	
	/// <summary>
	/// Mirrors SelectedBackground without a premium check or a carrier prompt: any connection other
	/// than none starts the download.
	/// </summary>
	public void SelectedTileset( TilesetItem tileset )
	{
		if (CurrentTilesetItem == tileset)
		{
			SceneMain.Instance.TheGameMenuBehaviour.ButtonClose();
			return;
		}
		
		if (tileset.IsAssetBundle)
		{
			if (!tileset.IsAssetBundleCached())
			{
				if (!Globals.IsPortalBuild() && Application.internetReachability == NetworkReachability.NotReachable)
				{
					// No internet cannot download
					SceneMain.Instance.TheMessageBoxBehaviour.Show(MessageBoxBehaviour.MSGBOX_TYPE.OK,
																	Globals.TextManager.GetText("download no internet"),
																	Globals.TextManager.GetText("OK"), string.Empty, string.Empty);
				}
				else
				{
					SceneMain.Instance.IsDownloadingAssetBundleTileset = true;
					
					// we actually can't show the loading screen when videos are loading..
					if (!Globals.IsPortalBuild())
						SceneMain.Instance.ThePopupMessageBehaviour.Show(Globals.TextManager.GetText("downloading"), "progress", true, true);
					
					StartDownloadingAssetBundleTileset( tileset );
					
					
					SceneMain.Instance.TheGameMenuBehaviour.ButtonClose();
				}
			}
			else
			{
				StartDownloadingAssetBundleTileset( tileset );
			}
		}
		else
		{
			SelectLoadedTileset( tileset );
		}
	}
	
	/// <summary>
	/// Plays the click sound and flips the window between fullscreen and windowed.
	/// </summary>
	public void CheckedFullscreen( )
	{
		ClickedCheckbox();
		Screen.fullScreen = !Screen.fullScreen;
	}
	
	public void ClickedCheckbox( )
	{
		SceneMain.Instance.PlaySoundClip(SceneMain.Instance.TheSoundCore.SoundTileMatch, false);
	}
	
	
	/// <summary>
	/// The first press asks for confirmation; once the change has been confirmed, each press cycles
	/// the language directly.
	/// </summary>
	public void ButtonLanguage( )
	{
		if (!askedChangeLanguage)
		{
			SceneMain.Instance.TheMessageBoxBehaviour.Show(MessageBoxBehaviour.MSGBOX_TYPE.YES_NO,
															Globals.TextManager.GetText("CHANGE LANGUAGE"),
															Globals.TextManager.GetText("Yes"), Globals.TextManager.GetText("No"), string.Empty,
															MessageBoxChangeLanguageReply);
		}
		else
		{
			ChangeLanguage();
		}
	}
	public void MessageBoxChangeLanguageReply( MessageBoxBehaviour.MSGBOX_RESULT result )
	{
		if (result == MessageBoxBehaviour.MSGBOX_RESULT.CONFIRM)
		{
			askedChangeLanguage = true;
			
			ChangeLanguage();
		}
	}
	
	/// <summary>
	/// Cycles through 15 languages in a fixed order, wrapping Swedish back to Chinese; a language
	/// not listed in the switch falls back to English.
	/// </summary>
	public void ChangeLanguage( )
	{
		Globals.GAME_LANGUAGE_TYPE newLanguage = Globals.GAME_LANGUAGE_TYPE.LANGUAGE_ENGLISH;
		switch(Globals.GameLanguage)
		{
			case Globals.GAME_LANGUAGE_TYPE.LANGUAGE_CHINESE:
				newLanguage = Globals.GAME_LANGUAGE_TYPE.LANGUAGE_DANISH;
				break;
			case Globals.GAME_LANGUAGE_TYPE.LANGUAGE_DANISH:
				newLanguage = Globals.GAME_LANGUAGE_TYPE.LANGUAGE_DUTCH;
				break;
			case Globals.GAME_LANGUAGE_TYPE.LANGUAGE_DUTCH:
				newLanguage = Globals.GAME_LANGUAGE_TYPE.LANGUAGE_ENGLISH;
				break;
			case Globals.GAME_LANGUAGE_TYPE.LANGUAGE_ENGLISH:
				newLanguage = Globals.GAME_LANGUAGE_TYPE.LANGUAGE_FINNISH;
				break;
			case Globals.GAME_LANGUAGE_TYPE.LANGUAGE_FINNISH:
				newLanguage = Globals.GAME_LANGUAGE_TYPE.LANGUAGE_FRENCH;
				break;
			case Globals.GAME_LANGUAGE_TYPE.LANGUAGE_FRENCH:
				newLanguage = Globals.GAME_LANGUAGE_TYPE.LANGUAGE_GERMAN;
				break;
			case Globals.GAME_LANGUAGE_TYPE.LANGUAGE_GERMAN:
				newLanguage = Globals.GAME_LANGUAGE_TYPE.LANGUAGE_ITALIAN;
				break;
			case Globals.GAME_LANGUAGE_TYPE.LANGUAGE_ITALIAN:
				newLanguage = Globals.GAME_LANGUAGE_TYPE.LANGUAGE_JAPANESE;
				break;
			case Globals.GAME_LANGUAGE_TYPE.LANGUAGE_JAPANESE:
				newLanguage = Globals.GAME_LANGUAGE_TYPE.LANGUAGE_KOREAN;
				break;
			case Globals.GAME_LANGUAGE_TYPE.LANGUAGE_KOREAN:
				newLanguage = Globals.GAME_LANGUAGE_TYPE.LANGUAGE_NORWEGIAN;
				break;
			case Globals.GAME_LANGUAGE_TYPE.LANGUAGE_NORWEGIAN:
				newLanguage = Globals.GAME_LANGUAGE_TYPE.LANGUAGE_BRAZIL_PORTUGUESE;
				break;
			case Globals.GAME_LANGUAGE_TYPE.LANGUAGE_BRAZIL_PORTUGUESE:
				newLanguage = Globals.GAME_LANGUAGE_TYPE.LANGUAGE_RUSSIAN;
				break;
			case Globals.GAME_LANGUAGE_TYPE.LANGUAGE_RUSSIAN:
				newLanguage = Globals.GAME_LANGUAGE_TYPE.LANGUAGE_AMERICAN_SPANISH;
				break;
			case Globals.GAME_LANGUAGE_TYPE.LANGUAGE_AMERICAN_SPANISH:
				newLanguage = Globals.GAME_LANGUAGE_TYPE.LANGUAGE_SWEDISH;
				break;
			case Globals.GAME_LANGUAGE_TYPE.LANGUAGE_SWEDISH:
				newLanguage = Globals.GAME_LANGUAGE_TYPE.LANGUAGE_CHINESE;
				break;
		}
		
		Globals.GameLanguage = newLanguage;
		// The options store the language string derived from GameLanguage, and that string also
		// names the flag sprite, as in "flag-" plus the string.
		Globals.TheOptions.Language = Globals.GetLanguageString();
		
		SpriteFlag.SetSprite("flag-"+Globals.TheOptions.Language);
		
		UpdateLanguage();
	}
		
	/// <summary>
	/// Order matters: the language is applied, then texts are reloaded and the PC text replaced,
	/// then labels and layout are refreshed, and collider sizes last because label widths change
	/// with the text.
	/// </summary>
	public void UpdateLanguage( )
	{
		Globals.SetGameLanguage();
		
		Globals.TextManager.Refresh();
		
		Globals.ReplacePcBuildText();
		
		LabelButtonLanguage.text = Globals.TextManager.GetText("LANGUAGENAME");
		LabelButtonLanguage.Commit();
		
		Globals.UpdateAllLocalizedText();
		SceneMain.Instance.ResizedWindow();
		UpdateUiElements();
	}
	
	private void ButtonCredits( )
	{
		SceneMain.Instance.TheCreditsBehaviour.Activate(-1);
	}
	
	private void ButtonBuy( )
	{
		SceneMain.Instance.TheUpgradeBehaviour.Activate(-1);
	}
	private void ButtonHelp( )
	{
		SceneMain.Instance.TheHelpBehaviour.Activate(-1);
	}
	private void ButtonMoreGames( )
	{
		SceneMain.Instance.TheShareListBehaviour.Activate(-1);
	}
		
	/// <summary>
	/// Local network downloads at once; a carrier network on a non-portal build asks first; no
	/// connection shows a notice.
	/// </summary>
	public void ButtonDownloadHD( )
	{
		if (Application.internetReachability == NetworkReachability.NotReachable)
		{
			SceneMain.Instance.TheMessageBoxBehaviour.Show(MessageBoxBehaviour.MSGBOX_TYPE.OK,
															Globals.TextManager.GetText("INTERNET UNAVAILABLE"),
															Globals.TextManager.GetText("OK"), string.Empty, string.Empty);
		}
		else if (Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork)
		{
			StartHdDownload();
		}
		else if (!Globals.IsPortalBuild() && Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork)
		{
			SceneMain.Instance.TheMessageBoxBehaviour.Show(MessageBoxBehaviour.MSGBOX_TYPE.YES_NO,
															Globals.TextManager.GetText("ASK DOWNLOAD HD"),
															Globals.TextManager.GetText("Yes"), Globals.TextManager.GetText("No"), string.Empty,
															MessageBoxDownloadHdReply);
		}
	}
	
	/// <summary>
	/// Clearing all boards happens only after the Yes/No box is confirmed, and the result is saved
	/// right away.
	/// </summary>
	public void ButtonResetBoards()
	{
		SceneMain.Instance.TheMessageBoxBehaviour.Show(MessageBoxBehaviour.MSGBOX_TYPE.YES_NO,
			Globals.TextManager.GetText("RESET BOARDS MESSAGE"), Globals.TextManager.GetText("Yes"), Globals.TextManager.GetText("No"), string.Empty,
			MessageBoxResetBoardsReply);
	}
	
	/// <summary>
	/// Opens the system keyboard with a prompt; Update reads the result when the keyboard reports
	/// done.
	/// </summary>
	void ButtonPromoCode( )
	{
		keyboard = TouchScreenKeyboard.Open("Enter code: ", TouchScreenKeyboardType.Default, false, false, false);
	}
	
	void StartHdDownload( )
	{
		StartCoroutine(ThreadHdDownload());
	}
	/// <summary>
	/// Downloads the HD ("4x") bundles of the current background and tileset, then reports.
	/// </summary>
	IEnumerator ThreadHdDownload( )
	{
		string backgroundUrl = Globals.GetAssetBundleUrl(Globals.TheOptions.Background, Globals.TK2DSYSTEM_4X);
		string tilesetUrl = Globals.GetAssetBundleUrl(CurrentTilesetItem.TilesetScName, Globals.TK2DSYSTEM_4X);
		WWW background = AssetBundleManager.GetAssetBundle(backgroundUrl, true);
		yield return background;
		WWW tileset = AssetBundleManager.GetAssetBundle(tilesetUrl, true);
		yield return tileset;
		// The bundles are used after the restart; a failed one is asked for again next time.
		AssetBundleManager.UnloadAssetBundle(backgroundUrl);
		AssetBundleManager.UnloadAssetBundle(tilesetUrl);
		// The first non-null error, background first, decides the outcome; both requests were
		// awaited, so both report.
		string error = background.error ?? tileset.error;
		if (error == null)
			OnHdDownloadCompleted();
		else
			OnHdDownloadError(error);
	}
	/// <summary>
	/// Logs the event and shows an OK box whose reply restarts the game.
	/// </summary>
	void OnHdDownloadCompleted( )
	{
		SceneMain.Instance.AnalyticsLogEvent ("Tapped - Finished Downloading HD", "Clicked");
		
		SceneMain.Instance.TheMessageBoxBehaviour.Show(MessageBoxBehaviour.MSGBOX_TYPE.OK,
														Globals.TextManager.GetText("FINISHED DOWNLOADING HD"),
														Globals.TextManager.GetText("OK"), string.Empty, string.Empty,
														MessageBoxHdReply);
	}
	void OnHdDownloadError( string error )
	{
		
		SceneMain.Instance.ThePopupMessageBehaviour.Show(Globals.TextManager.GetText("ERROR DOWNLOADING HD"), "cross", true, false);
	}
	public void MessageBoxDownloadHdReply( MessageBoxBehaviour.MSGBOX_RESULT result )
	{
		if (result == MessageBoxBehaviour.MSGBOX_RESULT.CONFIRM)
		{
			StartHdDownload();
		}
	}
	/// <summary>
	/// On confirm, blacks out the screen, resets the background to the default, and quits 0.1 s
	/// later so the black frame can draw before exit.
	/// </summary>
	public void MessageBoxHdReply( MessageBoxBehaviour.MSGBOX_RESULT result )
	{
		if (result == MessageBoxBehaviour.MSGBOX_RESULT.CONFIRM)
		{
			SceneMain.Instance.MakeScreenBlack();
			Globals.TheOptions.Background = Globals.OPTION_DEFAULT_BACKGROUND;
			Invoke("WaitAndQuit", 0.1f);
		}
	}
	public void MessageBoxResetBoardsReply( MessageBoxBehaviour.MSGBOX_RESULT result )
	{
		if (result == MessageBoxBehaviour.MSGBOX_RESULT.CONFIRM)
		{
			SceneMain.Instance.TheBoardGroupList.ClearBoards();
			Globals.TheSavegame.Save(true);
		}
	}
	void WaitAndQuit( )
	{
		Application.Quit();
	}
	
	/// <summary>
	/// Polls the promo keyboard each frame. Input is lowercased and stripped of spaces, and a
	/// leading "entercode:" left from the prompt is dropped, so "Enter code: AB 12" becomes "ab12".
	/// </summary>
	void Update( )
	{
		if (keyboard != null)
		{
		    if (keyboard.done)
		    {
		        string code = "";
		        if (keyboard != null)
		        {
		        	code = keyboard.text.ToLower().Replace(" ", string.Empty).Trim();
		        }
		        
		        string promptParsed = "entercode:";
		        if (code.StartsWith(promptParsed))
		        {
		        	code = code.Substring(promptParsed.Length);
		        }
		        
		        string onlineCodeParsed = OnlineOptions.code.ToLower().Replace(" ", string.Empty).Trim();
		        // A match with the normalized online code saves the code, unlocks "pack1" and
		        // shows the online message, or the built-in text when that message is empty.
		        if(!string.IsNullOrEmpty(onlineCodeParsed) && code == onlineCodeParsed)
		        {
		        	Globals.TheOptions.PromoCode = onlineCodeParsed;
					Globals.TheSavegame.Save(true);
					SceneMain.Instance.TheUpgradeBehaviour.UnlockPurchase ("pack1");
					
					string notification = "Thanks! New backgrounds and boards are now unlocked on the Boards list!";
					string trimmedMessage = OnlineOptions.codemessage.Trim();
					if (!string.IsNullOrEmpty(trimmedMessage))
					{
						notification = trimmedMessage;
					}
			        SceneMain.Instance.TheMessageBoxBehaviour.Show(MessageBoxBehaviour.MSGBOX_TYPE.OK, notification, Globals.TextManager.GetText("ok"),string.Empty, string.Empty);
			        SceneMain.Instance.PlaySoundClip(SceneMain.Instance.TheSoundCore.SoundStar,false);
		        }
		        else if(!keyboard.wasCanceled)
		        {
					SceneMain.Instance.TheMessageBoxBehaviour.Show(MessageBoxBehaviour.MSGBOX_TYPE.OK, "Code invalid. Please check it.", Globals.TextManager.GetText("ok"),string.Empty, string.Empty);
		        }
		        
		        // Cleared in every case once done, so the result is handled only once.
		        keyboard = null;
		    }
		}
	}
}
