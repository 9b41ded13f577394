/*
 * Slides a panel between a shown and a hidden position picked by its panel type, using a GoKit
 * tween. Subclasses override the virtual hooks to choose the transform, the type, the banner
 * behaviour and what happens on show and hide. Show and Hide record the panel in SceneMain's
 * CurrentBarPanel, CurrentExtraBarPanel or CurrentMainPanel slots, which all panels read and
 * write. That is how showing a main panel hides the previous one and hiding the bar panel hides
 * the main panel. PanelState flips as soon as a slide starts, while the object is deactivated only
 * when the hide slide ends.
 */
using UnityEngine;

/// <summary>
/// A panel that slides between its hidden and shown places. Activate toggles it. Only one main
/// panel shows at a time, and hiding the bar panel (the game menu) also hides the main panel on it.
/// </summary>
public class NorvitiaPanel : MonoBehaviour
{
    public enum PANEL_TYPE { BAR, EXTRA_BAR, MAIN }
    public enum PANEL_STATE { SHOWING, HIDING }

    public const float SLIDE_TIME = 0.5f;

    /// <summary>
    /// Set when a slide begins, not when it ends, so IsActive and Activate already see the new
    /// state during the slide.
    /// </summary>
    public PANEL_STATE PanelState = PANEL_STATE.HIDING;
    /// <summary>
    /// Held so that Slide can destroy a running slide before starting another; TweenShowFinished
    /// and TweenHideFinished reset it to null.
    /// </summary>
    private GoTween tweenSlide;

    public bool IsActive
    {
        get { return PanelState == PANEL_STATE.SHOWING; }
    }

    public virtual Transform GetPanelTransform() { return transform; }
    public virtual PANEL_TYPE GetPanelType() { return PANEL_TYPE.MAIN; }
    public virtual bool HasAds() { return true; }
    public virtual void OnShow() { }
    public virtual void OnShowFinished() { }
    public virtual void OnHide() { }

    /// <summary>
    /// An override that does not call this leaves the panel object active after it has slid out.
    /// </summary>
    public virtual void OnHideFinished()
    {
        GetPanelTransform().gameObject.SetActive(false);
    }

    /// <summary>
    /// Shows a hidden panel and hides a shown one; the slide starts after delay seconds (-1 for
    /// none).
    /// </summary>
    public void Activate(float delay = -1f)
    {
        // A second call during a slide reverses it, because PanelState has already changed.
        if (PanelState == PANEL_STATE.HIDING)
            Show(delay);
        else
            Hide(delay);
    }

    private Vector3 ShownPosition()
    {
        switch (GetPanelType())
        {
            case PANEL_TYPE.BAR: return SceneMain.POSITION_BAR_PANEL_SHOW;
            case PANEL_TYPE.EXTRA_BAR: return SceneMain.POSITION_EXTRA_BAR_PANEL_SHOW;
            default: return SceneMain.POSITION_MAIN_PANEL_SHOW;
        }
    }

    private Vector3 HiddenPosition()
    {
        switch (GetPanelType())
        {
            case PANEL_TYPE.BAR: return SceneMain.POSITION_BAR_PANEL_HIDE;
            case PANEL_TYPE.EXTRA_BAR: return SceneMain.POSITION_EXTRA_BAR_PANEL_HIDE;
            default: return SceneMain.POSITION_MAIN_PANEL_HIDE;
        }
    }

    private void Show(float delay)
    {
        SceneMain sceneMain = SceneMain.Instance;
        switch (GetPanelType())
        {
            case PANEL_TYPE.BAR:
                sceneMain.CurrentBarPanel = this;
                break;
            case PANEL_TYPE.EXTRA_BAR:
                sceneMain.CurrentExtraBarPanel = this;
                break;
            default:
                // The old main panel slides out with the same delay as this one slides in, so both
                // move at once.
                if (sceneMain.CurrentMainPanel != null && sceneMain.CurrentMainPanel != this)
                    sceneMain.CurrentMainPanel.Hide(delay);
                sceneMain.CurrentMainPanel = this;
                if (HasAds())
                    Globals.TheAdSystem.ShowBannerAd();
                else
                    Globals.TheAdSystem.HideBannerAd();
                break;
        }

        PanelState = PANEL_STATE.SHOWING;
        Transform panel = GetPanelTransform();
        // A show always starts from the hidden place, keeping the current z, even if the panel was
        // partway out; the object must be active before the tween can move it.
        panel.SetWithCurrentZ(HiddenPosition());
        panel.gameObject.SetActive(true);
        OnShow();
        Slide(ShownPosition(), delay, TweenShowFinished);
    }

    /// <summary>
    /// Hides the panel; closeBarPanel also closes the bar panel, back to the board.
    /// </summary>
    public void Hide(float delay = 0f, bool closeBarPanel = false)
    {
        SceneMain sceneMain = SceneMain.Instance;
        // Hiding a panel that is already hiding does nothing, but the closeBarPanel step below
        // still runs.
        if (PanelState == PANEL_STATE.SHOWING)
        {
            PanelState = PANEL_STATE.HIDING;
            // Hiding the bar closes the main panel on it; that panel's own Hide clears
            // CurrentMainPanel and hides the banner.
            if (sceneMain.CurrentBarPanel == this)
            {
                sceneMain.CurrentBarPanel = null;
                if (sceneMain.CurrentMainPanel != null)
                    sceneMain.CurrentMainPanel.Hide(delay);
            }
            if (sceneMain.CurrentExtraBarPanel == this)
                sceneMain.CurrentExtraBarPanel = null;
            if (sceneMain.CurrentMainPanel == this)
            {
                sceneMain.CurrentMainPanel = null;
                Globals.TheAdSystem.HideBannerAd();
            }
            OnHide();
            Slide(HiddenPosition(), delay, TweenHideFinished);
        }
        // If this is the main panel, CurrentMainPanel was cleared above, so the bar's Hide does
        // not call back into this panel.
        if (closeBarPanel && sceneMain.CurrentBarPanel != null)
            sceneMain.CurrentBarPanel.Hide(delay);
    }

    private void Slide(Vector3 position, float delay, System.Action<AbstractGoTween> onComplete)
    {
        if (tweenSlide != null)
            tweenSlide.destroy();
        Transform panel = GetPanelTransform();
        // Only x and y move, to an absolute position, over 0.5 s with QuadOut. A negative delay,
        // such as Activate's default of -1, is clamped to 0.
        tweenSlide = Go.to(panel, SLIDE_TIME, new GoTweenConfig().localPosition(new Vector3(position.x, position.y, panel.localPosition.z), false).setDelay(Mathf.Max(delay, 0.0f)).setEaseType(GoEaseType.QuadOut).onComplete(onComplete));
    }

    private void TweenShowFinished(AbstractGoTween tween)
    {
        tweenSlide = null;
        OnShowFinished();
    }

    private void TweenHideFinished(AbstractGoTween tween)
    {
        tweenSlide = null;
        OnHideFinished();
    }
}
