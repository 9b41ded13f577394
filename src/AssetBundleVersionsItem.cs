/// <summary>
/// The version of one asset bundle.
/// </summary>
public class AssetBundleVersionsItem
{
    public int Version = 1;
}
