using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// Keeps one download per asset bundle URL in memory, and each downloaded bundle in a cache
/// folder on disk, so a cached bundle loads again without a download.
/// </summary>
public static class AssetBundleManager
{
    private static Dictionary<string, WWW> downloads = new Dictionary<string, WWW>();

    private static string CacheFile(string url)
    {
        return Path.Combine(Application.persistentDataPath, "bundles", Globals.ExtractWwwFilename(url));
    }

    /// <summary>
    /// The bundle at url, from memory, from the disk cache when useCache is set, or downloaded
    /// (and then cached when useCache is set).
    /// </summary>
    public static WWW GetAssetBundle(string url, bool useCache)
    {
        WWW www;
        if (downloads.TryGetValue(url, out www))
            return www;
        string file = CacheFile(url);
        if (useCache && File.Exists(file))
            www = new WWW("file://" + file);
        else
        {
            www = new WWW(url);
            if (useCache && www.error == null)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(file));
                File.WriteAllBytes(file, www.bytes);
            }
        }
        downloads[url] = www;
        return www;
    }

    public static bool IsCached(string url)
    {
        return File.Exists(CacheFile(url));
    }

    /// <summary>
    /// Drops the bundle from memory; the disk cache keeps it.
    /// </summary>
    public static void UnloadAssetBundle(string url)
    {
        downloads.Remove(url);
    }

    /// <summary>
    /// The local folder that portal builds load their bundles from, as a URL unless asPath.
    /// </summary>
    public static string GetPath(bool asPath)
    {
        string folder = System.AppContext.BaseDirectory.Replace('\\', '/');
        return asPath ? folder : "file://" + folder;
    }
}
