// Stand-in for FingerGestures' DragRecognizer: the host sends the gesture messages to its object.
using UnityEngine;

public class DragRecognizer : MonoBehaviour
{
}
