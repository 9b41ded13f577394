// Stand-in for 2D Toolkit's tk2dCameraResolutionOverride.
public class tk2dCameraResolutionOverride
{
    public enum AutoScaleMode { None, FitWidth, FitHeight, FitVisible, StretchToFit, ClosestMultipleOfTwo, PixelPerfect, Fill }

    public AutoScaleMode autoScaleMode = AutoScaleMode.None;
}
