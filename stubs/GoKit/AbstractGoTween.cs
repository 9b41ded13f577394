// Stand-in for GoKit's AbstractGoTween.
public abstract class AbstractGoTween
{
    public GoTweenState state = GoTweenState.Running;

    public abstract void complete();

    public void destroy()
    {
        state = GoTweenState.Destroyed;
    }
}
