// Stand-ins for Prime31's AdMob enums.
namespace Prime31
{
    public enum AdMobAndroidAd { smartBanner }

    public enum AdMobAdPlacement { BottomCenter }
}
