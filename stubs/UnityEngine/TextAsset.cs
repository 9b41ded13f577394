// Stand-in for UnityEngine.TextAsset.
namespace UnityEngine
{
    public class TextAsset : Object
    {
        public string text { get; private set; }

        public TextAsset(string name, string text)
        {
            this.name = name;
            this.text = text;
        }
    }
}
