// Stand-in for FingerGestures' Gesture: where on the screen it happened, in pixels.
using UnityEngine;

public class Gesture
{
    public Vector2 Position;
}
