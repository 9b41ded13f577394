// Stand-in for 2D Toolkit's tk2dSystem; the host sets the asset platform ("1x", "2x" or "4x").
public class tk2dSystem
{
    public static string CurrentPlatform = "1x";
}
