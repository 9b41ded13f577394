using System;
using Norvitia;
using UnityEngine;
using Xunit;

/// <summary>The helpers a caller uses.</summary>
public class HelperTests
{
    public HelperTests()
    {
        TestGame.Reset();
    }

    [Fact]
    public void GlobalsBuildAssetBundleUrlsForThePlatform()
    {
        NorvitiaPlatform.platformType = NorvitiaPlatform.PlatformType.GooglePlay;
        tk2dSystem.CurrentPlatform = "2x";
        // With no platform argument the file name takes tk2dSystem.CurrentPlatform, so "2x"
        // appears in it, and GooglePlay selects the android folder.
        Assert.Equal(OnlineOptions.assetbundleurl + "assetbundles/android/v3/ScTiles-animals-2x-2.unity3d", Globals.GetAssetBundleUrl("ScTiles-animals"));
        NorvitiaPlatform.platformType = NorvitiaPlatform.PlatformType.iOS;
        // The explicit "4x" overrides the "2x" still set in CurrentPlatform, and iOS selects the
        // ios folder.
        Assert.Equal(OnlineOptions.assetbundleurl + "assetbundles/ios/v3/ScBackground-10-4x.unity3d", Globals.GetAssetBundleUrl("ScBackground-10", "4x"));
        NorvitiaPlatform.platformType = NorvitiaPlatform.PlatformType.CasualPortal;
        // CasualPortal selects the pc folder, and the base comes from
        // AssetBundleManager.GetPath(false) instead of the online bundle address.
        Assert.Equal(AssetBundleManager.GetPath(false) + "assetbundles/pc/v3/none-2x.unity3d", Globals.GetAssetBundleUrl("none"));
    }

    [Fact]
    public void GlobalsAnswerBundleIdentifierAndPlatformPredicates()
    {
        NorvitiaPlatform.platformType = NorvitiaPlatform.PlatformType.Kongregate;
        // Kongregate gets the web identifier built from GAMEID, counts as a PC build and has no
        // feed.
        Assert.Equal("com.norvitia.web." + Globals.GAMEID, Globals.GetBundleIdentifier());
        Assert.True(Globals.IsPcBuild());
        Assert.False(Globals.HasNorvitiaFeed());
        NorvitiaPlatform.platformType = NorvitiaPlatform.PlatformType.Samsung;
        // Samsung answers with ANDROIDID, is both a rate build and a code build, and is not a PC
        // build.
        Assert.Equal(Globals.ANDROIDID, Globals.GetBundleIdentifier());
        Assert.True(Globals.IsRateBuild() && Globals.HasNorvitiaCode());
        Assert.False(Globals.IsPcBuild());
    }

    [Fact]
    public void GlobalsResolveLanguageNamesBothWays()
    {
        Globals.TheOptions = new Options();
        Application.systemLanguage = SystemLanguage.Portuguese;
        // A Portuguese system language maps to the Brazilian variant, and that name is written
        // back into TheOptions.Language.
        Globals.SetGameLanguage();
        Assert.Equal(Globals.GAME_LANGUAGE_TYPE.LANGUAGE_BRAZIL_PORTUGUESE, Globals.GameLanguage);
        Assert.Equal("brazil_portuguese", Globals.TheOptions.Language);
        Assert.Equal("brazil_portuguese", Globals.GetLanguageString());

        // A stored name is kept even when the system language changes; an unknown one changes nothing.
        Application.systemLanguage = SystemLanguage.German;
        Globals.TheOptions.Language = "klingon";
        Globals.SetGameLanguage();
        Assert.Equal(Globals.GAME_LANGUAGE_TYPE.LANGUAGE_BRAZIL_PORTUGUESE, Globals.GameLanguage);

        // With "default" stored, the system language decides, and Unknown ends in English.
        Globals.TheOptions.Language = "default";
        Application.systemLanguage = SystemLanguage.Unknown;
        Globals.SetGameLanguage();
        Assert.Equal("english", Globals.GetLanguageString());
    }

    [Fact]
    public void GlobalsParseNamesNumbersDatesAndOsVersions()
    {
        // The result is the last non-empty segment after either kind of slash, so a trailing slash
        // is skipped and "//" gives an empty string.
        Assert.Equal("b.unity3d", Globals.ExtractWwwFilename("http://host/a/b.unity3d"));
        Assert.Equal("c.png", Globals.ExtractWwwFilename("a\\b/c.png/"));
        Assert.Equal(string.Empty, Globals.ExtractWwwFilename("//"));
        // Input that does not parse, or null, returns the fallback, so "1x" gives 5.
        Assert.Equal(12, Globals.TryParseInt("12", 0));
        Assert.Equal(5, Globals.TryParseInt("1x", 5));
        Assert.Equal(7.0f, Globals.TryParseFloat(null, 7.0f));
        DateTime now = DateTime.Now;
        // Today packed as year*10000 + month*100 + day; for example, month 3 and day 7 add 307.
        Assert.Equal(now.Year * 10000 + now.Month * 100 + now.Day, Globals.GetTodaysDateAsInt());
        // DateTime.Now is read twice and the helper returns a float, so the two values may differ
        // by up to a minute either way.
        Assert.InRange(Globals.GetDateTimeNowAsMinutes() - (float)(now - new DateTime(2014, 1, 1)).TotalMinutes, -1.0f, 1.0f);

        // The version is read from the operatingSystem string: 5.1 is not below 5 but is below 6.
        SystemInfo.operatingSystem = "iPhone OS 5.1";
        Assert.False(Globals.HasBelowIos5());
        Assert.True(Globals.HasBelowIos6());
        // 10.7.5 is below Mountain Lion's 10.8 but not below Lion's 10.7.
        SystemInfo.operatingSystem = "Mac OS X 10.7.5";
        Assert.True(Globals.HasBelowMountainLion());
        Assert.False(Globals.HasBelowLion());
    }

    /// <summary>
    /// Makes an object under parent, or a root object when parent is null, at a local position,
    /// with a mesh whose bounds are centred on its origin with the given size.
    /// </summary>
    private static MeshFilter MeshChild(Transform parent, Vector3 position, Vector3 size)
    {
        GameObject go = new GameObject("mesh");
        go.transform.parent = parent;
        go.transform.localPosition = position;
        MeshFilter filter = go.AddComponent<MeshFilter>();
        filter.sharedMesh = new Mesh { bounds = new Bounds(Vector3.zero, size) };
        return filter;
    }

    [Fact]
    public void GlobalsFitAColliderToTheRenderedBounds()
    {
        GameObject go = new GameObject("item");
        tk2dUIItem item = go.AddComponent<tk2dUIItem>();
        BoxCollider box = go.AddComponent<BoxCollider>();
        box.size = new Vector3(1, 1, 2);
        MeshChild(go.transform, Vector3.zero, new Vector3(10, 4, 0));
        // This object is not a child of item; it counts only because it is listed in
        // editorExtraBounds.
        Transform extra = MeshChild(null, new Vector3(20, 0, 0), new Vector3(2, 2, 0)).transform;
        item.editorExtraBounds = new Transform[] { extra };
        // A child with its own collider is a separate button and is left out.
        MeshChild(go.transform, new Vector3(-50, 0, 0), new Vector3(2, 2, 0)).gameObject.AddComponent<BoxCollider>();

        // Expected: the child mesh spans x -5..5 and y -2..2, and the extra one spans x 19..21.
        // Together x runs -5..21, giving width 26 and centre 8, while y stays 4 high around 0 and
        // the box keeps its z size of 2.
        Globals.FixColliderBounds(item);

        // == on Vector3 compares within a tolerance, so float rounding in the fit does not fail
        // the test.
        Assert.True(box.size == new Vector3(26, 4, 2));
        Assert.True(box.center == new Vector3(8, 0, 0));
    }

    [Fact]
    public void TweenSequencePlaysItsItemsInOrderThenCompletes()
    {
        Transform target = new GameObject("target").transform;
        int completed = 0;
        TweenSequence sequence = new TweenSequence(target, () => completed++);
        sequence.Add(0.2f, new GoTweenConfig().localPosition(new Vector3(5, 0, 0)));
        // A custom item with zero duration and a null config; the type and target set below decide
        // what it does.
        TweenItem jump = new TweenItem(0.0f, null);
        jump.tweenItemType = TweenItem.TWEENITEM_TYPE.LOCALPOSITION;
        jump.positionTarget = new Vector3(0, 7, 0);
        sequence.AddCustom(jump);
        TweenItem wait = new TweenItem(0.3f, null);
        wait.tweenItemType = TweenItem.TWEENITEM_TYPE.WAIT;
        sequence.AddCustom(wait);

        sequence.Play();
        // After 0.1 s of the 0.2 s move, x only has to lie strictly between start and end,
        // whatever curve the tween follows.
        Engine.Run(0.1f);
        Assert.InRange(target.localPosition.x, 0.1f, 4.9f);
        Assert.Equal(0, completed);
        // By 0.3 s the move has ended and the zero-length jump has set (0, 7, 0), but the 0.3 s
        // wait still holds back completion.
        Engine.Run(0.2f);
        Assert.True(target.localPosition == new Vector3(0, 7, 0));
        Assert.Equal(0, completed);
        // At 0.6 s the wait ends and the completion callback has run exactly once.
        Engine.Run(0.3f);
        Assert.Equal(1, completed);
    }

    [Fact]
    public void FpsLabelMeasuresTheFrameRate()
    {
        FpsLabel label = new GameObject("fps").AddComponent<FpsLabel>();
        Engine.Run(1.2f);
        Assert.InRange(label.theFrameRate, 1 / Engine.FrameTime - 0.5f, 1 / Engine.FrameTime + 0.5f);
        // The label shows one decimal, so "30.0" holds only while Engine.FrameTime is a thirtieth
        // of a second.
        Assert.Equal("30.0", label.sFPS);
    }

    [Fact]
    public void KToolsAndTransformExtensionsRoundPickAndPlace()
    {
        bool sawMax = false;
        // The upper bound 3 has to come up, so kTools.Random includes max, unlike Random.Range;
        // missing it in 200 draws by chance is very unlikely.
        for (int i = 0; i < 200; i++)
        {
            int r = kTools.Random(1, 3);
            Assert.InRange(r, 1, 3);
            sawMax |= (r == 3);
        }
        Assert.True(sawMax);
        // 1.6 gives 2, and -2.5 must give -2, not -3.
        Assert.True(kTools.RoundToIntVector3(new Vector3(1.4f, 1.6f, -2.5f)) == new Vector3(1, 2, -2));
        // Only w is checked here: 2.7 rounds to 3.
        Assert.Equal(3.0f, kTools.RoundToIntVector4(new Vector4(0, 0, 0, 2.7f)).w);

        Transform t = new GameObject("t").transform;
        t.localPosition = new Vector3(1, 2, 3);
        // SetX and SetY each replace one component of localPosition and keep the others, so z
        // stays 3.
        t.SetX(4);
        t.SetY(5);
        Assert.True(t.localPosition == new Vector3(4, 5, 3));
        t.SetWithCurrentZ(new Vector3(7, 8, 9));
        // SetZ overwrites whatever z SetWithCurrentZ left, so only the x and y from
        // SetWithCurrentZ are checked.
        t.SetZ(6);
        Assert.True(t.localPosition == new Vector3(7, 8, 6));
    }

    [Fact]
    public void AndroidPluginsReachTheDeviceOnlyOnAndroid()
    {
        // The plug-in binds to the device the first time it is used, on Android only.
        Application.platform = RuntimePlatform.Android;
        Globals.Is4x = true;
        NorvitiaAndroidPlugins.PromptForCameraPhoto();
        NorvitiaAndroidPlugins.GetFreeDiskSpace();
        // Calls lists every Java call in order: the instance() bind, then the two method calls
        // made on it.
        Assert.Equal(new[] { "com.norvitia.android.plugins.photohelper.PhotoHelper.instance()", "com.norvitia.android.plugins.photohelper.PhotoHelper.instance().promptToTakePhoto(1200, custom)", "com.norvitia.android.plugins.photohelper.PhotoHelper.instance().getFreeDiskSpace()" }, AndroidJavaObject.Calls);

        // Off Android no Java call is made: GetFreeDiskSpace returns -1 and the count stays at 3.
        Application.platform = RuntimePlatform.WindowsPlayer;
        Assert.Equal(-1, NorvitiaAndroidPlugins.GetFreeDiskSpace());
        NorvitiaAndroidPlugins.PromptForAlbumPhoto();
        Assert.Equal(3, AndroidJavaObject.Calls.Count);
    }
}
