/*
 * Drives whole boards through the game's UI helpers and checks the rules of play: dealing,
 * selecting and taking pairs, hints, undo, shuffle, restart, stars, next board, backgrounds,
 * tilesets and the tutorial. StartBoard launches twice and then opens board n of group 1, Tiles
 * collects the board's active Tile components, and DealStuckBoard rewrites free-001's faces into a
 * layout with a single takeable pair. Some tests edit Kind or IsRemoved directly and then call
 * Board.StartBoard(false) so the board picks up the edited tiles. The assertions read board state,
 * tile colours, the undo list, star data, saved prefs and which panels are active.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Norvitia;
using UnityEngine;
using Xunit;
using static TestGame;

/// <summary>Choosing and playing a board, and the rules of play.</summary>
public class PlayTests
{
    private static Board TheBoard
    {
        // The board is read again on each use, so it follows Main.TheBoard after a restart.
        get { return Main.TheBoard; }
    }

    private static List<Tile> Tiles()
    {
        // Unity's parameterless GetComponentsInChildren skips inactive objects, so tiles whose
        // GameObject has been switched off drop out of this list; a new list is built on each
        // call.
        return new List<Tile>(TheBoard.GetComponentsInChildren<Tile>());
    }

    /// <summary>A later launch with board n of the free group dealt.</summary>
    private static void StartBoard(int n, params string[] args)
    {
        // The first launch runs the tutorial (see TheFirstGameRunsTheTutorial), so the board is
        // opened on the second launch.
        Start(args);
        Restart(args);
        Run("press TheGameMenuBehaviour ButtonBoards", "wait 1", "press TheBoardGroupList ButtonGroup 1", "wait 1", "press TheBoardList ButtonBoard " + n, "wait 1");
    }

    [Fact]
    public void ChoosingABoardDealsItAndLockedPacksStayLocked()
    {
        StartBoard(2);
        Assert.Equal(Board.BOARD_STATE.PLAYING, TheBoard.BoardState);
        Assert.Equal("free-002", TheBoard.BoardFile);
        Assert.Equal(36, Tiles().Count);
        // No main panel stays open while a board is being played.
        Assert.Null(Main.CurrentMainPanel);
        Assert.True(Main.GoButtonPuzzleMenu.activeSelf);
        // Group 3 is a locked pack, so choosing it opens the upgrade panel instead of the board
        // list.
        Run("press SceneMain ButtonBoards", "wait 1", "press TheBoardGroupList ButtonGroup 3", "wait 1");
        Assert.True(Main.TheUpgradeBehaviour.IsActive);
        Assert.False(Main.TheBoardList.IsActive);
        NoExceptions();
    }

    [Fact]
    public void TapsSelectAFreeTileAndTakeAMatchingPairWhileLockedTilesDoNothing()
    {
        StartBoard(1);
        // A tile that IsFree rejects starts darkened, and tapping it leaves its colour unchanged.
        Tile locked = Tiles().Find(t => !Board.IsFree(t, Tiles()));
        Assert.Equal(Main.TheTileset.ColorDarken, locked.Sprite.color);
        Tap(locked);
        Assert.Equal(Main.TheTileset.ColorDarken, locked.Sprite.color);
        Tile[] pair = TheBoard.FindFreePair();
        Tap(pair[0]);
        Assert.Equal(Board.COLOR_SELECTED, pair[0].Sprite.color);
        Tap(pair[1]);
        // The wait lets the taken pair's removal finish before its objects are checked.
        Run("wait 1.1");
        Assert.False(pair[0].gameObject.activeSelf || pair[1].gameObject.activeSelf);
        Assert.Equal("00:02", Main.TextTime.text);
        // The matches-left label counts the free pairs on the board as it is after the removal.
        Assert.Equal("Matches left: " + TheBoard.CountFreePairs(), Main.TextMatchesLeft.text);
        NoExceptions();
    }

    [Fact]
    public void QuickMatchTakesTheOnlyPartnerAtOnceAndDarkeningCanBeOff()
    {
        StartBoard(1);
        Globals.TheOptions.QuickMatch = true;
        Globals.TheOptions.DarkenLockedTiles = false;
        // The option changes only take effect on the tiles once UpdateTilesetStates runs again.
        TheBoard.UpdateTilesetStates();
        Assert.True(Tiles().TrueForAll(t => t.Sprite.color == Color.white));
        Tile[] pair = TheBoard.FindFreePair();
        Tap(pair[0]);
        // With quick match on, one tap on a tile that has a single free partner takes both tiles.
        Assert.True(pair[0].IsRemoved && pair[1].IsRemoved);
    }

    [Fact]
    public void DragMovesAndPinchZoomsTheBoardWithinItsLimits()
    {
        StartBoard(1);
        // A drag starting at 500,400 that moves by 30,-20 shifts the board by exactly that offset.
        Run("drag 500 400 30 -20");
        Assert.True(TheBoard.transform.localPosition == new Vector3(30, -20, 0));
        // The first pinch gives a scale of 1.5; a further pinch would pass the cap, so the scale
        // stops at ZOOM_MAX.
        Run("pinch 50");
        Assert.Equal(1.5f, TheBoard.transform.localScale.x);
        Run("pinch 100");
        Assert.Equal(Board.ZOOM_MAX, TheBoard.transform.localScale.x);
        // A tap still finds the tile under the finger on the moved, zoomed board.
        Tile[] pair = TheBoard.FindFreePair();
        // Selection after the drag and zoom shows that taps are mapped through the board's current
        // position and scale.
        Tap(pair[0]);
        Assert.Equal(Board.COLOR_SELECTED, pair[0].Sprite.color);
    }

    [Fact]
    public void HintMarksAFreeMatchingPairForAMoment()
    {
        StartBoard(1);
        // The hint is reached through the puzzle menu, which closes again once the hint is given.
        Run("press SceneMain ButtonPuzzleMenu", "press SceneMain ButtonHint");
        List<Tile> hinted = Tiles().FindAll(t => t.Sprite.color == Board.COLOR_HINT);
        Assert.Equal(2, hinted.Count);
        Assert.True(Board.IsFree(hinted[0], Tiles()) && Board.IsFree(hinted[1], Tiles()));
        // Both hinted tiles fall in the same match group of the 42-face set, so they can be taken
        // together.
        Assert.Equal(Board.MatchGroup(hinted[0].Kind, 42), Board.MatchGroup(hinted[1].Kind, 42));
        Assert.True(TheBoard.HasUsedHint);
        Assert.False(Main.ThePuzzleMenuBehaviour.IsActive);
        // After the wait no tile keeps the hint colour.
        Run("wait 2.1");
        Assert.DoesNotContain(Tiles(), t => t.Sprite.color == Board.COLOR_HINT);
    }

    [Fact]
    public void UndoTakesBackTheLastMatch()
    {
        StartBoard(1);
        PlayPairs(2);
        // UndoList[1] holds the tiles of the second, later match.
        Tile[] last = { TheBoard.UndoList[1].TileA, TheBoard.UndoList[1].TileB };
        Run("press SceneMain ButtonPuzzleMenu", "press ThePuzzleMenuBehaviour ButtonUndo");
        Assert.Single(TheBoard.UndoList);
        // Undo brings the tiles back: the object is active again, neither tile is marked removed,
        // and the scale is back to one.
        Assert.True(last[0].gameObject.activeSelf && !last[0].IsRemoved && !last[1].IsRemoved);
        Assert.True(last[0].transform.localScale == Vector3.one);
        NoExceptions();
    }

    /// <summary>
    /// free-001 with only the top pair free to take, and then six free tiles that each pair with
    /// a covered tile.
    /// </summary>
    private static void DealStuckBoard()
    {
        // There is one face per tile of free-001 in Tiles() order, so the array must cover all 24
        // tiles; each face appears exactly twice, which makes 12 pairs.
        int[] kinds = { 1, 2, 3, 4, 5, 6, 7, 7, 8, 8, 9, 9, 1, 10, 10, 2, 3, 11, 4, 5, 11, 6, 0, 0 };
        List<Tile> tiles = Tiles();
        for (int i = 0; i < tiles.Count; i++)
            tiles[i].Kind = kinds[i];
        // Passing false makes the board take up the rewritten faces; the tests that use this
        // expect no pair left to take after one match.
        TheBoard.StartBoard(false);
    }

    [Fact]
    public void NoMoreMatchesOffersShuffleAndTheShuffledBoardCanBeFinished()
    {
        StartBoard(1);
        // Two tiles left, one on the other: no shuffle frees a pair, and the panel stays.
        List<Tile> tiles = Tiles();
        // Tile 16 is given tile 22's face and every other tile is removed, leaving just these two.
        tiles[16].Kind = tiles[22].Kind;
        tiles.FindAll(t => t != tiles[16] && t != tiles[22]).ForEach(t => t.IsRemoved = true);
        TheBoard.StartBoard(false);
        Run("wait 1", "press ThePuzzleMenuBehaviour ButtonShuffle", "wait 1");
        Assert.True(Main.TransformPanelNoMoreMatches.gameObject.activeSelf);
        // Restarting puts free-001 back as dealt before DealStuckBoard rewrites it.
        Run("press SceneMain ButtonRestartBoard", "press TheMessageBoxBehaviour ButtonConfirm", "wait 1");

        DealStuckBoard();
        PlayPairs(1);
        // With the one free pair taken, the board shows the no-more-matches panel and opens the
        // puzzle menu.
        Assert.True(Main.TransformPanelNoMoreMatches.gameObject.activeSelf);
        Assert.True(Main.ThePuzzleMenuBehaviour.IsActive);
        Assert.Null(TheBoard.FindFreePair());
        Run("press ThePuzzleMenuBehaviour ButtonShuffle", "wait 1");
        Assert.True(TheBoard.HasUsedShuffle);
        Assert.False(Main.TransformPanelNoMoreMatches.gameObject.activeSelf);
        // The shuffled board is finished by the remaining 11 of its 12 pairs.
        PlayPairs(11);
        Assert.Equal(Board.BOARD_STATE.FINISHED, TheBoard.BoardState);
    }

    [Fact]
    public void RestartAfterAYesPutsTheBoardBackAndAfterAShuffleDealsItAgain()
    {
        StartBoard(1);
        // The faces as dealt are kept so the restart can be compared against them.
        int[] dealt = Tiles().ConvertAll(t => t.Kind).ToArray();
        PlayPairs(2);
        // Cancelling the restart keeps both matches in the undo list.
        Run("press SceneMain ButtonRestartBoard", "press TheMessageBoxBehaviour ButtonCancel");
        Assert.Equal(2, TheBoard.UndoList.Count);
        Run("press SceneMain ButtonRestartBoard", "press TheMessageBoxBehaviour ButtonConfirm");
        Assert.Empty(TheBoard.UndoList);
        // A confirmed restart puts back the same faces in the same tile order and clears the undo
        // list.
        Assert.Equal(dealt, Tiles().ConvertAll(t => t.Kind).ToArray());
        Assert.True(Tiles().TrueForAll(t => !t.IsRemoved && t.gameObject.activeSelf));

        DealStuckBoard();
        PlayPairs(1);
        // After a shuffle, a restart deals the board again with all 24 tiles and clears the
        // shuffle flag.
        Run("press ThePuzzleMenuBehaviour ButtonShuffle", "press SceneMain ButtonRestartBoard", "press TheMessageBoxBehaviour ButtonConfirm", "wait 1");
        Assert.False(TheBoard.HasUsedShuffle);
        Assert.Equal(24, Tiles().Count);
        Assert.Empty(TheBoard.UndoList);
    }

    [Fact]
    public void FinishingShowsTheTimeAndRevealsTheStarsEarned()
    {
        StartBoard(1);
        PlayPairs(12);
        Assert.Equal(Board.BOARD_STATE.FINISHED, TheBoard.BoardState);
        Assert.True(Main.TransformPanelFinished.gameObject.activeSelf);
        // The matches-left text is the localized template with # replaced by the count, here 0.
        Assert.Equal(Globals.TextManager.GetText("matches left").Replace("#", "0"), Main.TextMatchesLeft.text);
        // The time is shown as minutes and seconds from LastSetTime, so 75 seconds reads "01:15".
        Assert.Equal(string.Format("{0:00}:{1:00}", TheBoard.LastSetTime / 60, TheBoard.LastSetTime % 60), Main.TheFinishedBehaviour.TextTime.text);
        // The stars are revealed over the wait, and the third ends up active and fully white.
        Run("wait 3");
        Assert.True(Main.TheFinishedBehaviour.StarCompleted3.gameObject.activeSelf);
        Assert.Equal(Color.white, Main.TheFinishedBehaviour.StarCompleted3.color);
        Assert.Equal("Stars: 3", Main.TheStarsBehaviour.LabelStars.text);
        Assert.Equal("Boards completed: 1", Main.TheStarsBehaviour.LabelCompleted.text);
        // The finished board's result is saved to playerprefs.txt under the key "b.free-001".
        Assert.Contains("b.free-001\t111", File.ReadAllText(Path.Combine(Engine.DataPath, "playerprefs.txt")));
        NoExceptions();
    }

    [Fact]
    public void StarsForNoHintAndNoShuffleAreEarnedOnlyOnce()
    {
        StartBoard(1);
        // Using a hint costs a star, so only the first star is earned on this run.
        Run("press SceneMain ButtonHint");
        PlayPairs(12);
        Assert.Equal(new[] { true, false, false }, Main.TheBoardList.CurrentBoardData.CompletedStars);
        Assert.Equal(1, Globals.TheOptions.StarsCount);
        Run("press SceneMain ButtonRestart", "wait 1");
        // The second run uses no hint but marks a shuffle, so the second star is added and the
        // third is not.
        TheBoard.HasUsedShuffle = true;
        PlayPairs(12);
        Assert.Equal(new[] { true, true, false }, Main.TheBoardList.CurrentBoardData.CompletedStars);
        // The total rises by one only, since the first star earned again is not counted twice.
        Assert.Equal(2, Globals.TheOptions.StarsCount);
    }

    [Fact]
    public void FinishingOnAStoreBuildAsksToRateAndShowsTheLevelCompleteAd()
    {
        StartBoard(1, "--platform", "GooglePlay");
        // One below the threshold, so finishing this board brings the rate prompt.
        Globals.TheOptions.RateAskCount = NorvitiaNetwork.ASKRATE_COUNT - 1;
        // Setting the last full-screen ad time to 0 makes the level-complete ad due.
        Globals.TheOptions.LastShownFullscreenAd = 0;
        PlayPairs(12);
        Assert.True(Globals.TheAdSystem.showFinishedLevelAd);
        Assert.Equal(NorvitiaAdSystem.AD_INTERSTITIAL_FINISHEDPUZZLE, Globals.TheAdSystem.lastAdLocation);
        Run("wait 4");
        Assert.True(Main.TheMessageBoxBehaviour.IsActive);
        Assert.Equal(Globals.TextManager.GetText("rate message"), Main.TheMessageBoxBehaviour.LabelText.text);
        Assert.True(Logged("AdMob interstitial shown"));
        // Once the ad has been shown, its flag is cleared.
        Assert.False(Globals.TheAdSystem.showFinishedLevelAd);
    }

    [Fact]
    public void LimitedPlatformsOfferTheUpsellAfterTwelveBoards()
    {
        StartBoard(1, "--platform", "Nook", "--network", "none");
        // The count is already past twelve before the finish, so finishing on Nook shows the
        // upsell panel.
        Globals.TheGoalManager.NumCompletedBoards = 13;
        PlayPairs(12);
        Assert.True(Main.TransformPanelUpsell.gameObject.activeSelf);
    }

    [Fact]
    public void NextDealsTheNextBoardAndAfterTheFreeBoardsOpensTheGroups()
    {
        StartBoard(4);
        // Board 4 takes 36 pairs, and it is the last free board, so Next opens the group list
        // instead of dealing another.
        PlayPairs(36);
        Run("press SceneMain ButtonNext", "wait 1");
        Assert.False(Main.TransformPanelFinished.gameObject.activeSelf);
        Assert.True(Main.TheBoardGroupList.IsActive);

        Run("press TheBoardGroupList ButtonGroup 1", "wait 1", "press TheBoardList ButtonBoard 1", "wait 1");
        PlayPairs(12);
        // From board 1, Next deals free-002 straight into play and closes the finished panel.
        Run("wait 0.5", "press SceneMain ButtonNext", "wait 1");
        Assert.Equal("free-002", TheBoard.BoardFile);
        Assert.Equal(Board.BOARD_STATE.PLAYING, TheBoard.BoardState);
        Assert.False(Main.TransformPanelFinished.gameObject.activeSelf);
    }

    [Fact]
    public void BackgroundsChangeAndPremiumOnesNeedAPack()
    {
        Start();
        Restart();
        Run("press TheGameMenuBehaviour ButtonOptions", "wait 1", "press Background-ScBackground-03 ButtonSelect", "wait 1");
        Assert.Equal("ScBackground-03", Main.SpriteBackground.spriteName);
        Assert.Equal("ScBackground-03", Globals.TheOptions.Background);
        Assert.False(Main.TheGameMenuBehaviour.IsActive);
        Run("press SceneMain ButtonMenu", "wait 1", "press TheGameMenuBehaviour ButtonOptions", "wait 1", "press Background-ScBackground-05 ButtonSelect");
        // A premium background without its pack asks first and keeps the current background.
        Assert.Equal(Globals.TextManager.GetText("background premium"), Main.TheMessageBoxBehaviour.LabelText.text);
        Assert.Equal("ScBackground-03", Main.SpriteBackground.spriteName);
        Run("press TheMessageBoxBehaviour ButtonConfirm", "wait 1");
        Assert.True(Main.TheUpgradeBehaviour.IsActive);
        // Once pack 2 is set, the same premium background is applied without asking.
        Globals.TheOptions.KulKar2 = true;
        Run("press TheGameMenuBehaviour ButtonOptions", "wait 1", "press Background-ScBackground-05 ButtonSelect");
        Assert.Equal("ScBackground-05", Main.SpriteBackground.spriteName);
    }

    [Fact]
    public void TilesetsChangeTheTileMetricsAndTheBoardFollows()
    {
        StartBoard(1);
        Tile tile = Tiles()[1];
        float x = tile.transform.localPosition.x;
        Run("press SceneMain ButtonMenu", "wait 1", "press TheGameMenuBehaviour ButtonOptions", "wait 1", "press Tileset-flags ButtonSelect", "wait 1");
        Assert.Equal("flags", Globals.TheOptions.Tileset);
        Assert.Equal(17.5f, Main.TheTileset.TileWidth);
        // Tile positions scale with the tile width: a tile at x moves to x times 17.5 over 19,
        // checked to three decimal places.
        Assert.Equal(x * 17.5f / 19.0f, tile.transform.localPosition.x, 3);
        Assert.Equal("ScTiles-flags", tile.Sprite.Collection.name);
        Assert.Equal(Board.BOARD_STATE.PLAYING, TheBoard.BoardState);

        // A board dealt on the 35 faces of the alphabet stays whole on a set of 42, and so does its restart.
        Run("press SceneMain ButtonMenu", "wait 1", "press TheGameMenuBehaviour ButtonOptions", "wait 1", "press Tileset-alphabet ButtonSelect", "wait 1");
        Run("press SceneMain ButtonMenu", "wait 1", "press TheGameMenuBehaviour ButtonBoards", "wait 1", "press TheBoardGroupList ButtonGroup 1", "wait 1", "press TheBoardList ButtonBoard 4", "wait 1");
        Run("press SceneMain ButtonMenu", "wait 1", "press TheGameMenuBehaviour ButtonOptions", "wait 1", "press Tileset-flags ButtonSelect", "wait 1");
        // Every match group in the 42-face set holds an even number of tiles, so all faces can
        // still be paired.
        Assert.All(Tiles().GroupBy(t => Board.MatchGroup(t.Kind, 42)), g => Assert.Equal(0, g.Count() % 2));
        Run("press SceneMain ButtonRestartBoard", "press TheMessageBoxBehaviour ButtonConfirm");
        Assert.All(Tiles().GroupBy(t => Board.MatchGroup(t.Kind, 42)), g => Assert.Equal(0, g.Count() % 2));
    }

    [Fact]
    public void TheFirstGameRunsTheTutorial()
    {
        Start();
        Run("press TheStartupBehaviour ButtonPlay");
        Tutorial tutorial = Main.TheTutorial;
        Assert.True(tutorial.IsActive);
        Assert.Equal(Globals.TextManager.GetText("tutorial match"), tutorial.LabelTutorialMessage.text);
        Assert.False(Main.GoButtonMenu.activeSelf);
        // Tapping a locked tile during the tutorial brings up its hint message.
        Tap(Tiles().Find(t => !Board.IsFree(t, Tiles())));
        Assert.True(tutorial.GoTutorialHintMessage.activeSelf);
        PlayPairs(2);
        Run("wait 1");
        Assert.Equal(Globals.TextManager.GetText("tutorial last"), tutorial.LabelTutorialMessage.text);
        // The tutorial ends after its third pair and hides both of its messages.
        PlayPairs(1);
        Run("wait 1");
        Assert.False(tutorial.IsActive);
        Assert.False(tutorial.GoTutorialMessage.activeSelf);
        Assert.False(tutorial.GoTutorialHintMessage.activeSelf);
        // The Menu key opens the puzzle menu once the tutorial is over.
        Run("key Menu");
        Assert.True(Main.ThePuzzleMenuBehaviour.IsActive);
        NoExceptions();
    }
}
