// Stand-in for UnityEngine.AudioSource: keeps what is set (no sound device here).
namespace UnityEngine
{
    public class AudioSource : Component
    {
        public AudioClip clip;
        public bool loop;
        public float volume = 1f;

        public void Play()
        {
        }
    }
}
