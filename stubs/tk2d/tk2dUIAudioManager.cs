// Stand-in for 2D Toolkit's tk2dUIAudioManager: the UI's audio source, made on first use.
using UnityEngine;

public class tk2dUIAudioManager : MonoBehaviour
{
    private static tk2dUIAudioManager instance;
    public AudioSource audioSrc;

    public static tk2dUIAudioManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType(typeof(tk2dUIAudioManager)) as tk2dUIAudioManager;
                if (instance == null)
                    instance = new GameObject("tk2dUIAudioManager").AddComponent<tk2dUIAudioManager>();
                if (instance.audioSrc == null)
                    instance.audioSrc = instance.gameObject.AddComponent<AudioSource>();
            }
            return instance;
        }
    }
}
