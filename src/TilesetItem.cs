using UnityEngine;

/// <summary>
/// A tileset in the options list: Tileset is its id for the tile metrics, TilesetScName its sprite
/// collection. A tap selects it through OptionsBehaviour.
/// </summary>
public class TilesetItem : MonoBehaviour
{
    public string Tileset = Globals.OPTION_DEFAULT_TILESET;
    public string TilesetScName = string.Empty;
    public bool IsAssetBundle = false;
    public tk2dBaseSprite SpriteSelected;

    public bool IsAssetBundleCached()
    {
        return AssetBundleManager.IsCached(Globals.GetAssetBundleUrl(TilesetScName, string.Empty));
    }

    public void ButtonSelect()
    {
        SceneMain.Instance.TheOptionsBehaviour.SelectedTileset(this);
    }
}
