// Stand-in for 2D Toolkit's tk2dUIScrollbar: Value from 0 to 1; OnScroll fires when it changes.
using System;
using UnityEngine;

public class tk2dUIScrollbar : MonoBehaviour
{
    public float WITHOUT_SCROLLBAR_FIXED_SCROLL_WHEEL_PERCENT = 0.1f;
    public event Action<tk2dUIScrollbar> OnScroll;
    private float value;

    public float Value
    {
        get { return value; }
        set
        {
            float v = Mathf.Clamp(value, 0f, 1f);
            if (v == this.value)
                return;
            this.value = v;
            if (OnScroll != null)
                OnScroll(this);
        }
    }
}
