// Stand-in for 2D Toolkit's tk2dCameraResolutionOverride.
public class tk2dCameraResolutionOverride
{
    public enum AutoScaleMode { None, FitWidth, FitHeight, ClosestMultipleOfTwo }

    public AutoScaleMode autoScaleMode = AutoScaleMode.None;
}
