/*
 * Tests drive the whole game through the TestGame helpers. Start resets every static and gives the
 * game a new temporary data folder. Restart relaunches on the same folder as a later launch, so
 * the game menu is already open. Run sends host command lines such as press, key, wait, pause,
 * resume and type. The asserts then read SceneMain, the options, playerprefs.txt and the collected
 * Logs. Test order and shared statics matter, which is why the assembly turns off parallel test
 * runs.
 */
using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;
using static TestGame;

/// <summary>The start, the menus, dialogs and options, and the saved state.</summary>
public class ShellTests
{
    [Fact]
    public void StartShowsTheTouchMessageFirstAndTheSavedChoicesLater()
    {
        // On a first launch with an empty data folder, the startup panel shows the touch prompt
        // and the game menu stays closed.
        Start();
        Assert.True(Main.TransformPanelRightStartup.gameObject.activeSelf);
        Assert.True(Main.TheStartupBehaviour.LabelTouch.gameObject.activeInHierarchy);
        Assert.False(Main.TheGameMenuBehaviour.IsActive);
        // Restart keeps Engine.DataPath but Reset clears every static, so these choices can reach
        // the next launch only through Save(true) writing them to disk.
        Globals.TheOptions.Background = "ScBackground-03";
        Globals.TheOptions.Tileset = "flags";
        Globals.TheOptions.Language = "german";
        Globals.TheSavegame.Save(true);

        // On the second launch the prompt is gone and the menu opens. The saved strings come back
        // as the background sprite, the tileset ID and the German language enum.
        Restart();
        Assert.True(Main.TransformPanelRightStartup.gameObject.activeSelf);
        Assert.False(Main.TheStartupBehaviour.LabelTouch.gameObject.activeInHierarchy);
        Assert.True(Main.TheGameMenuBehaviour.IsActive);
        Assert.Equal("ScBackground-03", Main.SpriteBackground.spriteName);
        Assert.Equal("flags", Main.TheTileset.ID);
        Assert.Equal(Globals.GAME_LANGUAGE_TYPE.LANGUAGE_GERMAN, Globals.GameLanguage);
        // NoExceptions scans Logs, which Reset wired to collect every engine log line as "type:
        // condition", for any line that begins with Exception.
        NoExceptions();
    }

    [Fact]
    public void ABoardInProgressIsSavedOnPauseAndRestoredAtTheNextStart()
    {
        Start();
        // Playing one pair leaves exactly one entry in the undo list, which the relaunch must
        // restore.
        Run("press TheStartupBehaviour ButtonPlay");
        PlayPairs(1);
        // Killed in the background after the pause, with no quit.
        Run("pause");
        // The path is read before Reset, because Reset points Engine.DataPath at a new folder. No
        // quit is sent, so the board must have been written by the pause alone.
        string data = Engine.DataPath;
        Reset();
        Host.Start(new[] { "--data", data });
        // A PLAYING board, one undo entry whose first tile stays hidden, board free-001 and a
        // skipped startup panel together show the game resumed mid-board.
        Assert.Equal(Board.BOARD_STATE.PLAYING, Main.TheBoard.BoardState);
        Assert.Single(Main.TheBoard.UndoList);
        Assert.False(Main.TheBoard.UndoList[0].TileA.gameObject.activeSelf);
        Assert.Equal("free-001", Main.TheBoardList.CurrentBoardData.BoardFile);
        Assert.False(Main.TransformPanelRightStartup.gameObject.activeSelf);
        NoExceptions();
    }

    [Fact]
    public void GameMenuOpensItsPanelsOneAtATimeAndTintsTheOpenOne()
    {
        Start();
        // Restart gives a second launch with the game menu already open, so its buttons can be
        // pressed without ButtonMenu first.
        Restart();
        GameMenuBehaviour menu = Main.TheGameMenuBehaviour;
        // Wait 1 lets the panel transition finish before its state is checked.
        Run("press TheGameMenuBehaviour ButtonOptions", "wait 1");
        Assert.True(Main.TheOptionsBehaviour.IsActive);
        Assert.Equal(GameMenuBehaviour.COLOR_ACTIVE, menu.SpriteButtonOptions.color);
        // Opening Goals closes Options completely, even in the hierarchy, and moves the active
        // tint to the Goals button.
        Run("press TheGameMenuBehaviour ButtonGoals", "wait 1");
        Assert.True(Main.TheGoalList.IsActive);
        Assert.False(Main.TheOptionsBehaviour.IsActive);
        Assert.False(Main.TheOptionsBehaviour.gameObject.activeInHierarchy);
        Assert.Equal(GameMenuBehaviour.COLOR_NOTACTIVE, menu.SpriteButtonOptions.color);
        Assert.Equal(GameMenuBehaviour.COLOR_ACTIVE, menu.SpriteButtonGoals.color);
        // Pressing the open panel's button again closes it and clears its tint.
        Run("press TheGameMenuBehaviour ButtonGoals");
        Assert.Equal(GameMenuBehaviour.COLOR_NOTACTIVE, menu.SpriteButtonGoals.color);
        // Close hides the menu together with the Upgrade panel it had just opened, leaving no
        // current main panel.
        Run("press TheGameMenuBehaviour ButtonUpgrade", "press TheGameMenuBehaviour ButtonClose", "wait 1");
        Assert.False(menu.IsActive);
        Assert.False(Main.TheUpgradeBehaviour.IsActive);
        Assert.Null(Main.CurrentMainPanel);
        Run("press SceneMain ButtonMenu", "wait 1", "press TheGameMenuBehaviour ButtonExit");
        Assert.False(Engine.Running);
    }

    [Fact]
    public void PuzzleMenuOpensFromItsButtonAndTheMenuKey()
    {
        Start();
        // Only Start is used here, so the menu is reached through ButtonMenu. A group and a board
        // are then opened so a board is on screen before the puzzle menu is used.
        Run("press SceneMain ButtonMenu", "wait 1", "press TheGameMenuBehaviour ButtonBoards", "wait 1", "press TheBoardGroupList ButtonGroup 1", "wait 1", "press TheBoardList ButtonBoard 1", "wait 1");
        Run("press SceneMain ButtonPuzzleMenu");
        Assert.True(Main.ThePuzzleMenuBehaviour.IsActive);
        // The Menu key toggles the puzzle menu, closing it and then opening it again.
        Run("key Menu");
        Assert.False(Main.ThePuzzleMenuBehaviour.IsActive);
        Run("key Menu");
        Assert.True(Main.ThePuzzleMenuBehaviour.IsActive);
    }

    [Fact]
    public void OptionsAreSavedAndAppliedWhenThePanelHides()
    {
        Start();
        Restart();
        Run("press TheGameMenuBehaviour ButtonOptions", "wait 1");
        // A PC build has the full-screen box and no game centre.
        Assert.NotNull(Main.TheOptionsBehaviour.GoCheckboxFullscreen);
        Assert.Null(Main.TheOptionsBehaviour.GoCheckboxGameCenter);
        // The asserts expect a music value of 0.04 to be stored and applied as 0.0, while a sound
        // value of 0.5 is kept as given.
        Run("press ScollBarMusic Value 0.04", "press ScollBarSound Value 0.5");
        Assert.Equal(0.0f, Globals.TheOptions.MusicVolume);
        Assert.Equal(0.0f, Main.TheMusicPlayer.MusicSource.volume);
        Assert.Equal(0.5f, Globals.TheOptions.SoundVolume);
        // The time text shows at once. The shadow labels and QuickMatch are checked only after the
        // second Options press hides the panel.
        Run("press ToggleTime ButtonToggle", "press ToggleMatchesLeft ButtonToggle", "press ToggleQuickMatch ButtonToggle");
        Assert.True(Main.TextTime.gameObject.activeSelf);
        Run("press TheGameMenuBehaviour ButtonOptions", "wait 1");
        Assert.False(Main.TextTimeShadow.gameObject.activeInHierarchy);
        Assert.False(Main.TextMatchesLeftShadow.gameObject.activeInHierarchy);
        Assert.True(Globals.TheOptions.QuickMatch);
        // Hiding the panel writes playerprefs.txt in the data folder as key, tab, value. The
        // expected "o.ShowTime\t0" means the time option was stored as 0.
        Assert.Contains("o.ShowTime\t0", File.ReadAllText(Path.Combine(Engine.DataPath, "playerprefs.txt")));
    }

    [Fact]
    public void LanguageAsksOnceThenStepsThroughTheRing()
    {
        Start();
        Restart();
        // The banner is pointed at the LANGUAGENAME key and shown, so the test can check that
        // visible text is redrawn when the language changes.
        Main.TextBehaviourUpsellBanner.Key = "LANGUAGENAME";
        Main.TransformPanelUpsell.gameObject.SetActive(true);
        // The first language press opens a confirmation box. Confirming moves to Suomi on the
        // button, the flag and the banner.
        Run("press TheGameMenuBehaviour ButtonOptions", "wait 1", "press TheOptionsBehaviour ButtonLanguage");
        Assert.True(Main.TheMessageBoxBehaviour.IsActive);
        Run("press TheMessageBoxBehaviour ButtonConfirm");
        Assert.Equal("Suomi", Main.TheOptionsBehaviour.LabelButtonLanguage.text);
        Assert.Equal("flag-finnish", Main.TheOptionsBehaviour.SpriteFlag.spriteName);
        Assert.Equal("Suomi", Main.TextBehaviourUpsellBanner.GetComponent<tk2dTextMesh>().text);
        // The second press changes language with no box, stepping on to French.
        Run("press TheOptionsBehaviour ButtonLanguage");
        Assert.False(Main.TheMessageBoxBehaviour.IsActive);
        Assert.Equal("french", Globals.TheOptions.Language);
        Assert.Equal("Français", Main.TheOptionsBehaviour.LabelButtonLanguage.text);
    }

    [Fact]
    public void ResetBoardsAsksThenClearsTheProgress()
    {
        Start();
        Restart();
        // The second board of group 0 gets its first star, which is saved, and StarsCount is set
        // to 1, so there is progress to clear.
        BoardData board = Main.TheBoardGroupList.GetBoards(0)[1];
        board.CompletedStars[0] = true;
        Main.TheBoardGroupList.SaveStars(board);
        Globals.TheOptions.StarsCount = 1;
        // Pressing Reset Boards alone changes nothing until the box is confirmed.
        Run("press TheGameMenuBehaviour ButtonOptions", "wait 1", "press TheOptionsBehaviour ButtonResetBoards");
        Assert.True(board.CompletedStars[0]);
        Run("press TheMessageBoxBehaviour ButtonConfirm");
        Assert.False(board.CompletedStars[0]);
        Assert.Equal(0, Globals.TheOptions.StarsCount);
        // After confirming, the star and the count are cleared, and no entry containing b.free-002
        // is left on disk.
        Assert.DoesNotContain("b.free-002", File.ReadAllText(Path.Combine(Engine.DataPath, "playerprefs.txt")));
    }

    [Fact]
    public void MessageBoxesHandTheReplyToTheCallback()
    {
        Start();
        MessageBoxBehaviour box = Main.TheMessageBoxBehaviour;
        // The nullable reply stays null until the callback runs, so each assert tells a CONFIRM or
        // CANCEL reply apart from no call at all.
        MessageBoxBehaviour.MSGBOX_RESULT? reply = null;
        // An OK box hides its Cancel button. Confirming passes CONFIRM and closes the box.
        box.Show(MessageBoxBehaviour.MSGBOX_TYPE.OK, "Hello", "OK", "", "", r => reply = r);
        Assert.False(box.GoButtonCancel.activeInHierarchy);
        Assert.Equal("Hello", box.LabelText.text);
        Run("press TheMessageBoxBehaviour ButtonConfirm");
        Assert.Equal(MessageBoxBehaviour.MSGBOX_RESULT.CONFIRM, reply);
        Assert.False(box.IsActive);

        // A YES_NO box shows Cancel, and pressing it passes CANCEL into the same reply variable.
        box.Show(MessageBoxBehaviour.MSGBOX_TYPE.YES_NO, "Sure?", "Yes", "No", "", r => reply = r);
        Assert.True(box.GoButtonCancel.activeInHierarchy);
        Run("press TheMessageBoxBehaviour ButtonCancel");
        Assert.Equal(MessageBoxBehaviour.MSGBOX_RESULT.CANCEL, reply);

        // The RATE box writes its own text; Later asks again after another round of boards.
        Globals.TheOptions.RateAskCount = NorvitiaNetwork.ASKRATE_COUNT;
        // The RATE box ignores the empty texts and null callback given here and fills its labels
        // from the rate message and later keys.
        box.Show(MessageBoxBehaviour.MSGBOX_TYPE.RATE, "", "", "", "", null);
        Assert.Equal(Globals.TextManager.GetText("rate message"), box.LabelText.text);
        Assert.Equal(Globals.TextManager.GetText("later"), box.LabelButtonCancel.text);
        // With RateAskCount first set to the ask count, Later puts it back to 0 and leaves
        // RateShow true.
        Run("press TheMessageBoxBehaviour ButtonCancel");
        Assert.Equal(0, Globals.TheOptions.RateAskCount);
        Assert.True(Globals.TheOptions.RateShow);
    }

    [Fact]
    public void BackClosesTheBoxTheListThePanelThenOpensTheMenuOnPc()
    {
        Start();
        Restart();
        MessageBoxBehaviour.MSGBOX_RESULT? reply = null;
        Main.TheMessageBoxBehaviour.Show(MessageBoxBehaviour.MSGBOX_TYPE.YES_NO, "?", "Yes", "No", "", r => reply = r);
        // Escape on an open YES_NO box answers CANCEL, as the Cancel button would.
        Run("key Escape");
        Assert.Equal(MessageBoxBehaviour.MSGBOX_RESULT.CANCEL, reply);
        // Escape inside a group's board list goes back to the group list only.
        Run("press TheGameMenuBehaviour ButtonBoards", "wait 1", "press TheBoardGroupList ButtonGroup 1", "wait 1", "key Escape", "wait 1");
        Assert.True(Main.TheBoardGroupList.IsActive);
        // The next Escape closes the group list and leaves the menu open. On a PC build each
        // further Escape toggles the menu closed, then open.
        Run("key Escape", "wait 1");
        Assert.Null(Main.CurrentMainPanel);
        Assert.True(Main.TheGameMenuBehaviour.IsActive);
        Run("key Escape", "wait 1");
        Assert.False(Main.TheGameMenuBehaviour.IsActive);
        Run("key Escape", "wait 1");
        Assert.True(Main.TheGameMenuBehaviour.IsActive);
    }

    [Fact]
    public void BackTwiceWithinFiveSecondsQuitsOnMobile()
    {
        Start("--platform", "GooglePlay", "--network", "none");
        // Presses 5.5 seconds apart do not quit. The third press, two seconds after the second,
        // falls within five seconds and stops the engine.
        Run("key Escape", "wait 5.5", "key Escape");
        Assert.True(Engine.Running);
        Run("wait 2", "key Escape");
        Assert.False(Engine.Running);
    }

    [Fact]
    public void CreditsHelpAndMoreGamesOpenFromOptions()
    {
        Start();
        Restart();
        // Each panel is reached by reopening Options. Opening Help closes Credits, and each label
        // matches its text-manager key.
        Run("press TheGameMenuBehaviour ButtonOptions", "wait 1", "press TheOptionsBehaviour ButtonCredits", "wait 1");
        Assert.True(Main.TheCreditsBehaviour.IsActive);
        Assert.Equal(Globals.TextManager.GetText("credits"), Main.TheCreditsBehaviour.LabelText.text);
        Run("press TheGameMenuBehaviour ButtonOptions", "wait 1", "press TheOptionsBehaviour ButtonHelp", "wait 1");
        Assert.True(Main.TheHelpBehaviour.IsActive);
        Assert.False(Main.TheCreditsBehaviour.IsActive);
        Run("press TheGameMenuBehaviour ButtonOptions", "wait 1", "press TheOptionsBehaviour ButtonMoreGames", "wait 1");
        Assert.Equal(Globals.TextManager.GetText("more games"), Main.TheShareListBehaviour.LabelText.text);
    }

    [Fact]
    public void GoalsShowTheCountersAgainstEachGoal()
    {
        Start();
        Restart();
        // The counters are set directly before Goals builds its text. Twelve boards mark the
        // 10-board goal Done! and show 12/25 for the next; twenty stars show 20/50.
        Globals.TheGoalManager.NumCompletedBoards = 12;
        Globals.TheOptions.StarsCount = 20;
        Run("press TheGameMenuBehaviour ButtonGoals", "wait 1");
        string goals = Main.TheGoalList.LabelGoals.text;
        Assert.Contains("Complete 10 boards: Done!", goals);
        Assert.Contains("Complete 25 boards: 12/25", goals);
        Assert.Contains("Collect 50 stars: 20/50", goals);
    }

    [Fact]
    public void UpgradeShowsPricesAndTheStoreAnswersUnpaid()
    {
        Start("--platform", "GooglePlay");
        // Only pack2 gets a test price, and the asserts expect pack1 to show $2.99.
        Unibill.Unibiller.SetTestItem("pack2", "€1,99", 0);
        Run("press SceneMain ButtonMenu", "wait 1", "press TheGameMenuBehaviour ButtonUpgrade", "wait 1");
        UpgradeBehaviour upgrade = Main.TheUpgradeBehaviour;
        Assert.Equal("Buy $2.99", upgrade.LabelPack1Button.text);
        Assert.Equal("Buy €1,99", upgrade.LabelPack2Button.text);
        // The store answers unpaid: the box says Purchase failed, the waiting panel is hidden and
        // KulKar stays false.
        Run("press TheUpgradeBehaviour ButtonBuyPack1");
        Assert.Equal("Purchase failed", Main.TheMessageBoxBehaviour.LabelText.text);
        Assert.False(upgrade.PanelWaiting.activeSelf);
        Assert.False(Globals.TheOptions.KulKar);
        Run("press TheMessageBoxBehaviour ButtonConfirm", "press TheUpgradeBehaviour ButtonRestore");
        Assert.Equal("No purchases to restore.", Main.TheMessageBoxBehaviour.LabelText.text);
        Run("press TheMessageBoxBehaviour ButtonConfirm", "press TheUpgradeBehaviour ButtonCheckOut");
        // The check-out target is seen only through the OpenURL log line, which ends with the
        // platform's query.
        Assert.True(Logged("OpenURL: http://www.puzzlehouse.example/" + Globals.GAMEID + "/?googleplay"));
        // The typed myapp answer is expected to be stored as the appoftheday code, with
        // HasPromoCode true.
        Run("press TheUpgradeBehaviour ButtonPromoCode", "type myapp");
        Assert.Equal("appoftheday", Globals.TheOptions.PromoCode);
        Assert.True(Globals.HasPromoCode());
        // Confirming the thanks box closes the upgrade panel. Once reopened, Continue closes it
        // too.
        Run("press TheMessageBoxBehaviour ButtonConfirm", "wait 1");
        Assert.False(upgrade.IsActive);
        Run("press TheGameMenuBehaviour ButtonUpgrade", "wait 1", "press TheUpgradeBehaviour ButtonContinue", "wait 1");
        Assert.False(upgrade.IsActive);
        NoExceptions();
    }

    [Fact]
    public void PromoCodeInOptionsUnlocksPackOneOnlyForTheOnlineCode()
    {
        Start();
        Restart();
        OnlineOptions.code = "Spring 24";
        Run("press TheGameMenuBehaviour ButtonOptions", "wait 1");
        // The promo-code button shows in Options because an online code has been set.
        Assert.True(Main.TheOptionsBehaviour.GoPromoCode.activeSelf);
        // Cancelling the prompt opens no box, while typing nothing gives the invalid-code message.
        Run("press TheOptionsBehaviour ButtonPromoCode", "cancel");
        Assert.False(Main.TheMessageBoxBehaviour.IsActive);
        Run("press TheOptionsBehaviour ButtonPromoCode", "type");
        Assert.Equal("Code invalid. Please check it.", Main.TheMessageBoxBehaviour.LabelText.text);
        // The asserts expect "Enter code: spring24" to match the online code "Spring 24", setting
        // KulKar and unlocking group 1.
        Run("press TheMessageBoxBehaviour ButtonConfirm", "press TheOptionsBehaviour ButtonPromoCode", "type Enter code: spring24");
        Assert.True(Globals.TheOptions.KulKar);
        Assert.StartsWith("Thanks!", Main.TheMessageBoxBehaviour.LabelText.text);
        Assert.False(Main.TheBoardGroupList.IsLocked(1));
    }

    [Fact]
    public void PauseBlacksOutOnMobileAndALongPauseShowsTheResumeAd()
    {
        Start("--platform", "GooglePlay");
        Run("wait 5");
        // On a mobile platform, pause shows the black overlay and resume hides it.
        Run("pause");
        Assert.True(Main.SpriteOverlayBlackBackground.gameObject.activeSelf);
        Run("resume");
        Assert.False(Main.SpriteOverlayBlackBackground.gameObject.activeSelf);

        Run("pause");
        // The session time, the last full-screen ad counter and the private lastCheckTime are
        // moved back. Reflection reaches the private field. With this, resume is expected to show
        // an ad tagged Pause and to check the feed.
        Globals.TheAdSystem.lastSessionTime = DateTime.Now.AddMinutes(-6);
        Globals.TheOptions.LastShownFullscreenAd -= 10;
        typeof(NorvitiaNetwork).GetField("lastCheckTime", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(NorvitiaNetwork.Instance, DateTime.Now.AddHours(-2));
        // Clearing Logs means Logged sees only lines written from this resume on.
        Logs.Clear();
        Run("resume");
        Assert.Equal("Pause", Globals.TheAdSystem.lastAdLocation);
        Assert.True(Logged("Checking Feed"));
        Assert.True(Main.SpriteOverlayBlackBackground.gameObject.activeSelf);
        // The overlay stays up until the interstitial is logged as shown within three seconds,
        // then hides.
        Run("wait 3");
        Assert.True(Logged("AdMob interstitial shown"));
        Assert.False(Main.SpriteOverlayBlackBackground.gameObject.activeSelf);
    }

    [Fact]
    public void TheFullScreenBoxResizesAndLaysTheScreenOutAgain()
    {
        Start();
        Restart();
        // On a PC build the toggle makes the screen full and 1920 wide. It recomputes the hidden
        // main-panel y to 1090 and logs the resize.
        Run("press TheGameMenuBehaviour ButtonOptions", "wait 1", "press ToggleFullscreen ButtonToggle", "wait 1");
        Assert.True(Screen.fullScreen);
        Assert.Equal(1920, Screen.width);
        Assert.Equal(1090.0f, SceneMain.POSITION_MAIN_PANEL_HIDE.y);
        Assert.True(Logged("Resized window."));
    }
}
