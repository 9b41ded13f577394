// Stand-in for GoKit's GoTweenConfig: a fluent list of properties to tween, with ease, delay and
// completion handler.
using System;
using System.Collections.Generic;
using UnityEngine;

public class GoTweenConfig
{
    public struct TweenProperty
    {
        public string name;
        public object end;
        public bool relative;
    }

    internal readonly List<TweenProperty> properties = new List<TweenProperty>();
    internal GoEaseType easeType = GoEaseType.Linear;
    internal float delay;
    internal Action<AbstractGoTween> onCompleteHandler;

    private GoTweenConfig Add(string name, object end, bool isRelative)
    {
        properties.Add(new TweenProperty { name = name, end = end, relative = isRelative });
        return this;
    }

    public GoTweenConfig scale(Vector3 endValue, bool isRelative = false)
    {
        return Add("localScale", endValue, isRelative);
    }

    public GoTweenConfig localPosition(Vector3 endValue, bool isRelative = false)
    {
        return Add("localPosition", endValue, isRelative);
    }

    public GoTweenConfig colorProp(string propertyName, Color endValue, bool isRelative = false)
    {
        return Add(propertyName, endValue, isRelative);
    }

    public GoTweenConfig setEaseType(GoEaseType ease)
    {
        easeType = ease;
        return this;
    }

    public GoTweenConfig setDelay(float seconds)
    {
        delay = seconds;
        return this;
    }

    public GoTweenConfig onComplete(Action<AbstractGoTween> handler)
    {
        onCompleteHandler = handler;
        return this;
    }
}
