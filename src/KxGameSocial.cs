/// <summary>
/// The platform's game-social service (Game Center, Google Play Games). Only whether the
/// platform has one is known here; the service itself is not part of this build.
/// </summary>
public class KxGameSocial
{
    private static KxGameSocial s_Instance = null;
    public static KxGameSocial Instance
    {
        get
        {
            if (s_Instance == null)
            {
                s_Instance = new KxGameSocial();
            }
            return s_Instance;
        }
    }

    public bool HasGameCenter()
    {
        return (NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.iOS ||
                NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.MacAppStore ||
                NorvitiaPlatform.platformType == NorvitiaPlatform.PlatformType.GooglePlay);
    }
}
