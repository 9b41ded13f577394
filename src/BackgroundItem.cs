using UnityEngine;

/// <summary>
/// A background in the options list: built in, premium or downloaded as an asset bundle. A tap
/// selects it through OptionsBehaviour.
/// </summary>
public class BackgroundItem : MonoBehaviour
{
    public string Background = Globals.OPTION_DEFAULT_BACKGROUND;
    public bool IsAssetBundle = false;
    public bool IsPremium = false;
    public tk2dBaseSprite SpriteSelected;

    public void Init()
    {
        SpriteSelected.gameObject.SetActive(false);
    }

    public bool IsAssetBundleCached()
    {
        return AssetBundleManager.IsCached(Globals.GetAssetBundleUrl(Background, string.Empty));
    }

    public void ButtonSelect()
    {
        SceneMain.Instance.TheOptionsBehaviour.SelectedBackground(this);
    }
}
