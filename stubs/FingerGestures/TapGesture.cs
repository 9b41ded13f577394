// Stand-in for FingerGestures' TapGesture, sent as the OnTap message.
public class TapGesture : Gesture
{
}
