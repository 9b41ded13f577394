using UnityEngine;

/// <summary>
/// Loops the music at the music volume of the options.
/// </summary>
public class MusicPlayer : MonoBehaviour
{
    public AudioClip Music;
    public AudioSource MusicSource;

    void Start()
    {
        MusicSource.clip = Music;
        MusicSource.loop = true;
        UpdateVolume();
        MusicSource.Play();
    }

    public void UpdateVolume()
    {
        MusicSource.volume = Globals.TheOptions.MusicVolume;
    }
}
