// Stand-in for UnityEngine.AssetBundle: the downloaded bytes are a sprite collection's text, and
// mainAsset is a GameObject that holds that collection.
using System.Text;

namespace UnityEngine
{
    public class AssetBundle : Object
    {
        private readonly string text;
        private GameObject asset;

        internal AssetBundle(string name, byte[] bytes)
        {
            this.name = name;
            text = Encoding.UTF8.GetString(bytes);
        }

        public Object mainAsset
        {
            get
            {
                if (asset == null)
                {
                    Component c = (Component)Resources.MakeAsset(typeof(tk2dSpriteCollectionData), name, text);
                    asset = c.gameObject;
                }
                return asset;
            }
        }
    }
}
