// Stand-in for the AppLovin plug-in (no ad network here): it answers by SendMessage
// "onAppLovinEventReceived" to the object registered by name, on a later frame. Only the mobile
// players answer.
using UnityEngine;

public static class AppLovin
{
    /// <summary>Setting: this network has no ad to give.</summary>
    public static bool NoFill;
    private static string listener = string.Empty;

    public static void SetUnityAdListener(string gameObjectName)
    {
        listener = gameObjectName;
    }

    private static void Answer(float delay, string ev)
    {
        if (Application.platform != RuntimePlatform.Android && Application.platform != RuntimePlatform.IPhonePlayer)
            return;
        Engine.After(delay, () =>
        {
            GameObject go = GameObject.Find(listener);
            if (go != null)
                go.SendMessage("onAppLovinEventReceived", ev);
        });
    }

    public static void PreloadInterstitial()
    {
        Answer(1f, NoFill ? "LOADFAILED" : "LOADEDINTER");
    }

    public static void ShowInterstitial()
    {
        Debug.Log("AppLovin interstitial shown");
        Answer(3f, "HIDDENINTER");
    }
}
