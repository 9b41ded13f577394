/*
 * Checks the rule-level parts directly, without launching the game: the ad network order read from
 * OnlineOptions.interstitialsetup2, parsing of online option text, TextManager lookup and
 * replacement, and the Board rules IsFree, MatchGroup and Deal. xUnit builds a new instance for
 * each test, so the constructor runs TestGame.Reset before every test, and the static options each
 * one changes start again from that reset.
 */
using System.Collections.Generic;
using Norvitia;
using UnityEngine;
using Xunit;

/// <summary>The rules play and ads rest on: ad network order, online options and texts.</summary>
public class RuleTests
{
    public RuleTests()
    {
        TestGame.Reset();
    }

    [Fact]
    public void AdSystemTakesTheNextSupportedNetworkInTheServerOrder()
    {
        NorvitiaAdSystem ads = new NorvitiaAdSystem();
        OnlineOptions.interstitialsetup2 = " Chartboost,unknown,admob,applovin ";
        // Names are trimmed and compared without case, and unknown names are skipped: an empty
        // current name gives the first entry, and after chartboost comes admob.
        Assert.Equal("chartboost", ads.GetNextAdSystem(""));
        Assert.Equal("admob", ads.GetNextAdSystem("chartboost"));
        // After the last name in the list, or after a name that is not listed, the result is
        // empty.
        Assert.Equal("", ads.GetNextAdSystem("applovin"));
        Assert.Equal("", ads.GetNextAdSystem("notlisted"));

        OnlineOptions.interstitialsetup2 = "random,applovin";
        // Random picks among the supported names after it, and only applovin is listed, so all ten
        // draws give applovin.
        for (int i = 0; i < 10; i++)
            Assert.Equal("applovin", ads.GetRandomAdSystem());
    }

    [Fact]
    public void OnlineOptionsTakeKnownNamesWithoutRegardToCase()
    {
        // Both CRLF and LF line ends are taken, spaces around = are trimmed, names match without
        // case, and unknown names or lines without = are ignored.
        OnlineOptions.ProcessText("showad1=0\r\nInterstitialSetup2 = applovin\ntypead4=two\nunknown=1\nnoequals\ncode=abc");
        Assert.Equal(0, OnlineOptions.showad1);
        Assert.Equal("applovin", OnlineOptions.interstitialsetup2);
        Assert.Equal(OnlineOptions.TYPE_ADVERTS_AD4.AFTER_COMPLETION, OnlineOptions.typead4);
        Assert.Equal("abc", OnlineOptions.code);
        // showad2 is not in the text, so it keeps its value of 1.
        Assert.Equal(1, OnlineOptions.showad2);
    }

    [Fact]
    public void TextManagerFindsKeysInAnyCaseAndFallsBackToEnglish()
    {
        Globals.GameLanguage = Globals.GAME_LANGUAGE_TYPE.LANGUAGE_GERMAN;
        TextManager texts = new TextManager();
        Assert.Equal("Deutsch", texts.GetText("languagename"));
        // The key matches without case, and the English text is returned.
        Assert.Equal("Yes", texts.GetText("YES"));
        // A missing key returns the default passed in.
        Assert.Equal("fallback", texts.GetText("no such key", "fallback"));

        texts.ReplaceOnAll("Tap", "Click");
        // ReplaceOnAll changes the stored texts themselves, so later lookups return the replaced
        // words.
        Assert.StartsWith("Click Play", texts.GetText("tutorial touch"));
    }

    private static Tile At(List<Tile> tiles, int x, int y, int z)
    {
        // The tile is made at the given grid position and added to the list that IsFree checks
        // against.
        Tile t = new GameObject("t").AddComponent<Tile>();
        t.X = x;
        t.Y = y;
        t.Z = z;
        tiles.Add(t);
        return t;
    }

    [Fact]
    public void ATileIsFreeWithNothingOnItAndOneSideOpen()
    {
        List<Tile> tiles = new List<Tile>();
        Tile left = At(tiles, 0, 0, 0), middle = At(tiles, 2, 0, 0), right = At(tiles, 4, 0, 0);
        Tile below = At(tiles, 2, 2, 0);
        Assert.True(Board.IsFree(left, tiles));
        // Tiles two units apart in the same row touch, so the middle tile is blocked on both
        // sides; removing one neighbour frees it.
        Assert.False(Board.IsFree(middle, tiles));
        Assert.True(Board.IsFree(below, tiles));
        right.IsRemoved = true;
        Assert.True(Board.IsFree(middle, tiles));
        // A tile one layer up and one unit across covers the tiles under it, so left and below are
        // no longer free.
        Tile top = At(tiles, 1, 1, 1);
        Assert.False(Board.IsFree(left, tiles));
        Assert.False(Board.IsFree(below, tiles));
        Assert.True(Board.IsFree(top, tiles));
    }

    [Fact]
    public void FlowersMatchFlowersAndSeasonsMatchSeasons()
    {
        // In the 42-face set, 34 to 37 form one group and 38 to 41 another; in the 35-face set, 27
        // and 30 share a group while 26 stands apart.
        Assert.Equal(Board.MatchGroup(34, 42), Board.MatchGroup(37, 42));
        Assert.Equal(Board.MatchGroup(38, 42), Board.MatchGroup(41, 42));
        Assert.NotEqual(Board.MatchGroup(37, 42), Board.MatchGroup(38, 42));
        Assert.NotEqual(Board.MatchGroup(5, 42), Board.MatchGroup(6, 42));
        Assert.NotEqual(Board.MatchGroup(26, 35), Board.MatchGroup(27, 35));
        Assert.Equal(Board.MatchGroup(27, 35), Board.MatchGroup(30, 35));
    }

    [Fact]
    public void ADealCanAlwaysBeFinished()
    {
        for (int seed = 1; seed <= 20; seed++)
        {
            Random.seed = seed;
            List<Tile> tiles = new List<Tile>();
            // Three layers of 6x4, 4x3 and 2x1 tiles, each offset by its layer, give 38 tiles, or
            // 19 pairs.
            int[,] layers = { { 6, 4 }, { 4, 3 }, { 2, 1 } };
            for (int z = 0; z < 3; z++)
                for (int col = 0; col < layers[z, 0]; col++)
                    for (int row = 0; row < layers[z, 1]; row++)
                        At(tiles, col * 2 + z, row * 2 + z, z);
            List<int[]> pairs = new List<int[]>();
            for (int i = 0; i < tiles.Count / 2; i++)
                pairs.Add(new[] { i, i });
            Assert.True(Board.Deal(tiles, pairs));
            // Each face is on one pair only, so taking any free pair keeps the board finishable.
            bool took = true;
            while (took)
            {
                took = false;
                List<Tile> free = tiles.FindAll(t => !t.IsRemoved && Board.IsFree(t, tiles));
                foreach (Tile t in free)
                {
                    Tile partner = free.Find(o => o != t && o.Kind == t.Kind);
                    if (partner != null)
                    {
                        t.IsRemoved = partner.IsRemoved = took = true;
                        break;
                    }
                }
            }
            Assert.True(tiles.TrueForAll(t => t.IsRemoved), "seed " + seed);
        }
    }
}
