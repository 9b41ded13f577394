/*
 * Wraps a Java helper reached through AndroidJavaObject for picking or taking a photo and reading
 * free disk space; each call does nothing, or returns -1, off Android.
 */
using UnityEngine;

public class NorvitiaAndroidPlugins : MonoBehaviour
{
    private static AndroidJavaObject _plugin;
    static NorvitiaAndroidPlugins()
    {
        // The helper instance is fetched only on Android, so _plugin stays null elsewhere and the
        // platform checks below keep it from being called.
        if (Application.platform != RuntimePlatform.Android)
            return;
        using (AndroidJavaClass pluginClass = new AndroidJavaClass("com.norvitia.android.plugins.photohelper.PhotoHelper"))
        {
            _plugin = pluginClass.CallStatic<AndroidJavaObject>("instance");
        }
    }

    public static void PromptForAlbumPhoto()
    {
        if (Application.platform != RuntimePlatform.Android)
            return;

        // Requested size is 1200 when Globals.Is4x is set, else 600.
        _plugin.Call("promptForPictureFromAlbum", Globals.Is4x ? 1200 : 600, "custom");
    }

    public static void PromptForCameraPhoto()
    {
        if (Application.platform != RuntimePlatform.Android)
            return;

        _plugin.Call("promptToTakePhoto", Globals.Is4x ? 1200 : 600, "custom");
    }

    public static long GetFreeDiskSpace()
    {
        if (Application.platform != RuntimePlatform.Android)
            return -1;
        return _plugin.Call<long>("getFreeDiskSpace");
    }
}
