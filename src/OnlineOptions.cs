using System.Reflection;

/// <summary>
/// Server-tuned settings. The defaults hold until the feed's [options] section replaces them.
/// </summary>
public static class OnlineOptions
{
    /// <summary>
    /// When the level-complete ad shows: at once, after the star reveal, or on the Next button.
    /// </summary>
    public static class TYPE_ADVERTS_AD4
    {
        public const int IMMEDIATELY = 0;
        public const int AFTER_COMPLETION = 1;
        public const int ON_NEXT = 2;
    }

    public static int typead4 = TYPE_ADVERTS_AD4.AFTER_COMPLETION;
    public static int showad1 = 1;
    public static int showad2 = 1;
    public static int showad3 = 1;
    public static int showrating = 1;
    public static string interstitialsetup2 = "admob,chartboost,applovin";
    public static string feedurl = "http://www.gamestudio.example/feed/";
    public static string assetbundleurl = Globals.WEBSITE;
    public static string code = string.Empty;
    public static string codemessage = string.Empty;

    /// <summary>
    /// Reads "name=value" lines; a name matches a field above without regard to case, and
    /// unknown names or unparsable numbers are skipped.
    /// </summary>
    public static void ProcessText(string text)
    {
        foreach (string line in text.Replace("\r", string.Empty).Split('\n'))
        {
            int split = line.IndexOf('=');
            if (split <= 0)
                continue;
            FieldInfo field = typeof(OnlineOptions).GetField(line.Substring(0, split).Trim(), BindingFlags.Public | BindingFlags.Static | BindingFlags.IgnoreCase);
            string value = line.Substring(split + 1).Trim();
            if (field == null || field.IsLiteral)
                continue;
            if (field.FieldType == typeof(int))
                field.SetValue(null, Globals.TryParseInt(value, (int)field.GetValue(null)));
            else
                field.SetValue(null, value);
        }
    }
}
