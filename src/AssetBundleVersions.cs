using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Versions of the downloadable asset bundles, read once from the "assetbundleversions" resource:
/// lines of "key version", where the key is the bundle name with its platform suffix.
/// </summary>
public static class AssetBundleVersions
{
    private static Dictionary<string, AssetBundleVersionsItem> items = null;

    public static AssetBundleVersionsItem GetItem(string key)
    {
        if (items == null)
        {
            items = new Dictionary<string, AssetBundleVersionsItem>();
            TextAsset asset = Resources.Load("assetbundleversions", typeof(TextAsset)) as TextAsset;
            foreach (string line in asset.text.Split('\n'))
            {
                string[] parts = line.Trim().Split(' ');
                if (parts.Length == 2)
                {
                    AssetBundleVersionsItem item = new AssetBundleVersionsItem();
                    item.Version = Globals.TryParseInt(parts[1], 1);
                    items[parts[0]] = item;
                }
            }
        }
        AssetBundleVersionsItem found;
        return items.TryGetValue(key, out found) ? found : null;
    }
}
