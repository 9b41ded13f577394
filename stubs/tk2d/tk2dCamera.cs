// Stand-in for 2D Toolkit's tk2dCamera: the visible world is the screen in pixels, centred on the
// origin.
using UnityEngine;

public class tk2dCamera : MonoBehaviour
{
    public tk2dCameraResolutionOverride[] resolutionOverride = { new tk2dCameraResolutionOverride() };

    public Rect ScreenExtents
    {
        get { return new Rect(-Screen.width / 2f, -Screen.height / 2f, Screen.width, Screen.height); }
    }
}
