// Stand-in for GoKit's GoTween: after its delay, moves each configured property of the target
// from its value at the start to the end value over the duration, with the config's ease; the
// end value is set exactly and onComplete is called once.
using System;
using System.Reflection;
using UnityEngine;

public class GoTween : AbstractGoTween
{
    public readonly object target;
    public readonly float duration;
    private readonly GoTweenConfig config;
    private float elapsed;
    private object[] startValues;

    public GoTween(object target, float duration, GoTweenConfig config)
    {
        this.target = target;
        this.duration = duration;
        this.config = config;
    }

    private bool TargetGone()
    {
        UnityEngine.Object unityObject = target as UnityEngine.Object;
        return target == null || (!ReferenceEquals(unityObject, null) && unityObject == null);
    }

    private PropertyInfo Property(int i)
    {
        return target.GetType().GetProperty(config.properties[i].name, BindingFlags.Public | BindingFlags.Instance);
    }

    internal void Advance(float deltaTime)
    {
        if (TargetGone())
        {
            destroy();
            return;
        }
        elapsed += deltaTime;
        float t = elapsed - config.delay;
        if (t < 0f)
            return;
        if (startValues == null)
            CaptureStart();
        if (t >= duration)
            complete();
        else
            Apply(Ease(config.easeType, t / duration));
    }

    private void CaptureStart()
    {
        startValues = new object[config.properties.Count];
        for (int i = 0; i < startValues.Length; i++)
        {
            PropertyInfo p = Property(i);
            startValues[i] = p == null ? null : p.GetValue(target);
        }
    }

    private void Apply(float k)
    {
        for (int i = 0; i < config.properties.Count; i++)
        {
            PropertyInfo p = Property(i);
            if (p == null || startValues == null || startValues[i] == null)
                continue;
            GoTweenConfig.TweenProperty prop = config.properties[i];
            object start = startValues[i];
            // Only Vector3 and Color properties move in this stub, and a property of any other
            // type keeps its value. GoKit also tweens float and other property types.
            if (start is Vector3)
            {
                Vector3 from = (Vector3)start;
                Vector3 to = prop.relative ? from + (Vector3)prop.end : (Vector3)prop.end;
                p.SetValue(target, k == 1f ? to : from + (to - from) * k);
            }
            else if (start is Color)
            {
                Color from = (Color)start;
                Color end = (Color)prop.end;
                Color to = prop.relative ? new Color(from.r + end.r, from.g + end.g, from.b + end.b, from.a + end.a) : end;
                p.SetValue(target, k == 1f ? to : Color.Lerp(from, to, k));
            }
        }
    }

    /// <summary>Jumps to the end values and calls onComplete.</summary>
    public override void complete()
    {
        if (state != GoTweenState.Running)
            return;
        if (!TargetGone())
        {
            if (startValues == null)
                CaptureStart();
            Apply(1f);
        }
        state = GoTweenState.Complete;
        if (config.onCompleteHandler != null)
            config.onCompleteHandler(this);
    }

    private static float Ease(GoEaseType ease, float t)
    {
        switch (ease)
        {
            case GoEaseType.QuadOut:
                return -t * (t - 2f);
            case GoEaseType.SineOut:
                return (float)Math.Sin(t * Math.PI / 2);
            case GoEaseType.BackInOut:
                float s = 1.70158f * 1.525f;
                t *= 2f;
                if (t < 1f)
                    return 0.5f * (t * t * ((s + 1f) * t - s));
                t -= 2f;
                return 0.5f * (t * t * ((s + 1f) * t + s) + 2f);
            default:
                return t;
        }
    }
}
