using UnityEngine;
using Xunit;

/// <summary>The rules the jobs rest on: ad network order, online options and texts.</summary>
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
        Assert.Equal("chartboost", ads.GetNextAdSystem(""));
        Assert.Equal("admob", ads.GetNextAdSystem("chartboost"));
        Assert.Equal("", ads.GetNextAdSystem("applovin"));
        Assert.Equal("", ads.GetNextAdSystem("notlisted"));

        OnlineOptions.interstitialsetup2 = "random,applovin";
        for (int i = 0; i < 10; i++)
            Assert.Equal("applovin", ads.GetRandomAdSystem());
    }

    [Fact]
    public void OnlineOptionsTakeKnownNamesWithoutRegardToCase()
    {
        OnlineOptions.ProcessText("showad1=0\r\nInterstitialSetup2 = applovin\ntypead4=two\nunknown=1\nnoequals\ncode=abc");
        Assert.Equal(0, OnlineOptions.showad1);
        Assert.Equal("applovin", OnlineOptions.interstitialsetup2);
        Assert.Equal(OnlineOptions.TYPE_ADVERTS_AD4.AFTER_COMPLETION, OnlineOptions.typead4);
        Assert.Equal("abc", OnlineOptions.code);
        Assert.Equal(1, OnlineOptions.showad2);
    }

    [Fact]
    public void TextManagerFindsKeysInAnyCaseAndFallsBackToEnglish()
    {
        Globals.GameLanguage = Globals.GAME_LANGUAGE_TYPE.LANGUAGE_GERMAN;
        TextManager texts = new TextManager();
        Assert.Equal("Deutsch", texts.GetText("languagename"));
        Assert.Equal("Yes", texts.GetText("YES"));
        Assert.Equal("fallback", texts.GetText("no such key", "fallback"));

        texts.ReplaceOnAll("Tap", "Click");
        Assert.StartsWith("Click Play", texts.GetText("tutorial touch"));
    }
}
