// Stand-in for Prime31's AdMobAndroid (no ad network here): a request answers on a later frame
// with a loaded ad, or with a failure when NoFill is set. Off Android nothing answers.
using UnityEngine;

namespace Prime31
{
    public static class AdMobAndroid
    {
        /// <summary>Setting: this network has no ad to give.</summary>
        public static bool NoFill;
        internal const float AnswerSeconds = 1f;
        internal const float AdSeconds = 3f;

        public static bool isInitialized { get; private set; }

        public static void init(string publisherId)
        {
            isInitialized = (Application.platform == RuntimePlatform.Android);
        }

        public static void requestInterstital(string adUnitId)
        {
            if (Application.platform == RuntimePlatform.Android)
                Engine.After(AnswerSeconds, AdMob.AnswerInterstitial);
        }

        public static void createBanner(string adUnitId, AdMobAndroidAd type, AdMobAdPlacement placement)
        {
            Debug.Log("AdMob banner " + adUnitId + " at " + placement);
            if (Application.platform == RuntimePlatform.Android)
                Engine.After(AnswerSeconds, AdMob.AnswerBanner);
        }

        public static void hideBanner(bool shouldHide)
        {
        }
    }
}
