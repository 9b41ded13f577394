// Stand-in for FingerGestures' PinchGesture, sent as the OnPinch message: the change in the gap
// between the fingers.
public class PinchGesture : Gesture
{
    public float Delta;
}
