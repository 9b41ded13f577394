// Stand-in for Prime31's AdMob events (no ad network here). A shown interstitial covers the app:
// it pauses it, and the app resumes when the ad closes by itself a few seconds later.
using System;
using UnityEngine;

namespace Prime31
{
    public static class AdMob
    {
        public static event Action receivedAdEvent;
        public static event Action<string> failedToReceiveAdEvent;
        public static event Action interstitialReceivedAdEvent;
        public static event Action<string> interstitialFailedToReceiveAdEvent;

        internal static bool interstitialLoaded;

        public static bool isInterstitalReady()
        {
            return interstitialLoaded;
        }

        public static void displayInterstital()
        {
            if (!interstitialLoaded)
                return;
            interstitialLoaded = false;
            Debug.Log("AdMob interstitial shown");
            Engine.After(0f, () => Engine.Pause(true));
            Engine.After(AdMobAndroid.AdSeconds, () => Engine.Pause(false));
        }

        internal static void AnswerInterstitial()
        {
            interstitialLoaded = !AdMobAndroid.NoFill;
            if (interstitialLoaded)
                interstitialReceivedAdEvent?.Invoke();
            else
                interstitialFailedToReceiveAdEvent?.Invoke("No fill");
        }

        internal static void AnswerBanner()
        {
            if (AdMobAndroid.NoFill)
                failedToReceiveAdEvent?.Invoke("No fill");
            else
                receivedAdEvent?.Invoke();
        }
    }
}
