/// <summary>
/// The player's options and progress flags, saved by Savegame field by field.
/// </summary>
public class Options
{
    /// <summary>
    /// Savegame stores each public field under "o." plus its name, so renaming a field loses the
    /// saved value. Only bool, int, float and string fields are kept. The initial values here are
    /// what a missing key falls back to.
    /// </summary>
    public string Language = "default";
    public bool FirstLaunch = true;
    /// <summary>
    /// Computed each time an Options object is built, so it is today's date only until Load
    /// overwrites it with the saved value.
    /// </summary>
    public int InstallDate = Globals.GetTodaysDateAsInt();
    public string ShownUpdateMessage = string.Empty;

    public float MusicVolume = 1.0f;
    public float SoundVolume = 1.0f;
    public bool DarkenLockedTiles = true;
    public bool ShowTime = true;
    public bool ShowMatchesLeft = true;
    public bool SortOnStars = false;
    public bool QuickMatch = false;
    public bool Notifications = true;
    public bool UseGameSocial = false;

    public string Background = Globals.OPTION_DEFAULT_BACKGROUND;
    public string Tileset = Globals.OPTION_DEFAULT_TILESET;

    public bool KulKar = false;
    public bool KulKar2 = false;
    public bool KulKar3 = false;
    public string SortBoards = string.Empty;
    public string PromoCode = string.Empty;
    public int StarsCount = 0;

    public bool RateShow = true;
    public int RateAskCount = 0;
    public float LastShownFullscreenAd = 0.0f;
    public bool TutorialUndoShown = false;

    /// <summary>
    /// -1 means no reminder is stored for that slot.
    /// </summary>
    public int AndroidWeeklyNotificationId = -1;
    public int AndroidWeeklyNotificationId10 = -1;
    public int AndroidWeeklyNotificationId14 = -1;
}
