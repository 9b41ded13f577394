// Stand-in for UnityEngine.Texture2D, made from downloaded bytes (no renderer here).
namespace UnityEngine
{
    public class Texture2D : Texture
    {
        public readonly byte[] bytes;

        internal Texture2D(byte[] data)
        {
            bytes = data;
        }
    }
}
