// Stand-in helper: an asset component that the Resources and AssetBundle stand-ins fill from text.
namespace UnityEngine
{
    internal interface ITextAsset
    {
        void LoadText(string name, string text);
    }
}
