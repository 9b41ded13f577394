// Stand-in for UnityEngine.AudioClip (no sound device here).
namespace UnityEngine
{
    public class AudioClip : Object
    {
    }
}
