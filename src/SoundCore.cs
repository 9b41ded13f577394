using UnityEngine;

/// <summary>
/// The game's sound clips and a small pool of sources, played at the sound volume of the options.
/// </summary>
public class SoundCore : MonoBehaviour
{
    public const int NUM_SOURCES = 4;

    public AudioClip SoundGotStar;
    public AudioClip SoundStar;
    public AudioClip SoundTileMatch;

    private AudioSource[] sources;
    private int nextSource = 0;

    public AudioSource GetNextAudioSource()
    {
        if (sources == null)
        {
            sources = new AudioSource[NUM_SOURCES];
            for (int i = 0; i < NUM_SOURCES; i++)
                sources[i] = gameObject.AddComponent<AudioSource>();
        }
        AudioSource source = sources[nextSource];
        nextSource = (nextSource + 1) % NUM_SOURCES;
        return source;
    }

    public void PlaySound(AudioSource source)
    {
        source.volume = Globals.TheOptions.SoundVolume;
        source.Play();
    }
}
