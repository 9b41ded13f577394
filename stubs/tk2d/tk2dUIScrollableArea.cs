// Stand-in for 2D Toolkit's tk2dUIScrollableArea: keeps its lengths, scroll value and swipe state.
using UnityEngine;

public class tk2dUIScrollableArea : MonoBehaviour
{
    public static object ActiveSwipeList;

    public float ContentLength;
    public float VisibleAreaLength;
    public float Value;
    public bool isSwipeScrollingInProgress;
    public float swipeCurrVelocity;

    public void BackgroundButtonDown()
    {
        isSwipeScrollingInProgress = false;
    }

    public void BackgroundButtonRelease()
    {
        isSwipeScrollingInProgress = false;
    }
}
