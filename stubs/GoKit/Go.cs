// Stand-in for GoKit's Go: runs the tweens each frame on a hidden object that outlives scene loads.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Go.to creates the hidden runner on first call; each Update advances running tweens, then drops
/// any no longer running.
/// </summary>
public class Go : MonoBehaviour
{
    private static Go instance;
    private readonly List<GoTween> tweens = new List<GoTween>();

    public static GoTween to(object target, float duration, GoTweenConfig config)
    {
        if (instance == null)
        {
            GameObject go = new GameObject("GoKit");
            DontDestroyOnLoad(go);
            instance = go.AddComponent<Go>();
        }
        GoTween tween = new GoTween(target, duration, config);
        instance.tweens.Add(tween);
        return tween;
    }

    void Update()
    {
        foreach (GoTween tween in tweens.ToArray())
        {
            if (tween.state == GoTweenState.Running)
                tween.Advance(Time.deltaTime);
        }
        tweens.RemoveAll(t => t.state != GoTweenState.Running);
    }
}
