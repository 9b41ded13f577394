// Stand-in for UnityEngine.Texture2D, made from downloaded bytes; there is no renderer, so only
// the size a PNG header gives is read.
namespace UnityEngine
{
    public class Texture2D : Texture
    {
        public readonly byte[] bytes;

        internal Texture2D(byte[] data)
        {
            bytes = data;
            if (data.Length >= 24 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G')
            {
                width = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
                height = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
            }
        }
    }
}
