// Stand-ins for Prime31's AdMob enums.
namespace Prime31
{
    public enum AdMobAndroidAd { phone, tablet, smartBanner }

    public enum AdMobAdPlacement { TopLeft, TopCenter, TopRight, Centered, BottomLeft, BottomCenter, BottomRight }
}
