using UnityEngine;

public class NorvitiaMonoBehaviour : MonoBehaviour
{
    private Transform _trans;
    public Transform trans
    {
        // Caches the transform on first read; later reads return the stored reference.
        get { return _trans == null ? _trans = transform : _trans; }
    }

    // Overwrite this method to create your own behaviour when the game is paused.
    public virtual void OnGamePaused()
    {
    }

    // Overwrite this method to create your own behaviour when the game is unpaused.
    public virtual void OnGameUnpaused()
    {
    }
}
