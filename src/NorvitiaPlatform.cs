using UnityEngine;

/// <summary>
/// The platform this build is made for. The component in the load scene publishes itself, starts
/// the store and, where NorvitiaAdSystem names ad units, AdMob.
/// </summary>
public class NorvitiaPlatform : MonoBehaviour
{
    public enum PlatformType
    {
        Editor,
        PC,
        MacAppStore,
        Linux,
        CasualPortal,
        Web,
        Facebook,
        Kongregate,
        ChromeWebStore,
        iOS,
        GooglePlay,
        Amazon,
        Samsung,
        Nook,
        Blackberry,
        WindowsUniversal
    }

    public static PlatformType platformType = PlatformType.PC;

    void Awake()
    {
        Globals.ThePlatform = this;
        NorvitiaIapSystem.Instance.Setup(this);

        if (platformType == PlatformType.GooglePlay || platformType == PlatformType.Samsung || platformType == PlatformType.Amazon)
        {
            Prime31.AdMobAndroid.init("YOUR_ADMOB_PUBLISHER_ID");
        }
    }
}
