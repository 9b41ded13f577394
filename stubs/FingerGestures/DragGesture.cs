// Stand-in for FingerGestures' DragGesture, sent as the OnDrag message: the move since the last one.
using UnityEngine;

public class DragGesture : Gesture
{
    public Vector2 DeltaMove;
}
