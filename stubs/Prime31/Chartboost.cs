// Stand-in for Prime31's Chartboost (no ad network here): a cached interstitial answers on a
// later frame, failed when NoFill is set; a shown one finishes by itself a few seconds later.
// Only the mobile players answer.
using System;
using UnityEngine;

namespace Prime31
{
    public static class Chartboost
    {
        /// <summary>Setting: this network has no ad to give.</summary>
        public static bool NoFill;

        public static event Action<string> didCacheInterstitialEvent;
        public static event Action<string, string> didFailToCacheInterstitialEvent;
        public static event Action<string, string> didFinishInterstitialEvent;
        public static event Action<string> didCacheMoreAppsEvent;
        public static event Action<string, string> didFailToCacheMoreAppsEvent;
        public static event Action<string, string> didFinishMoreAppsEvent;

        private static bool Mobile()
        {
            return Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer;
        }

        public static void cacheInterstitial(string location)
        {
            if (!Mobile())
                return;
            Engine.After(AdMobAndroid.AnswerSeconds, () =>
            {
                if (NoFill)
                    didFailToCacheInterstitialEvent?.Invoke(location, "No ad found");
                else
                    didCacheInterstitialEvent?.Invoke(location);
            });
        }

        public static void showInterstitial(string location)
        {
            Debug.Log("Chartboost interstitial shown at " + location);
            if (Mobile())
                Engine.After(AdMobAndroid.AdSeconds, () => didFinishInterstitialEvent?.Invoke(location, "closed"));
        }
    }
}
