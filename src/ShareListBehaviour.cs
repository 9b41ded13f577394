using UnityEngine;

/// <summary>
/// The more-games panel. Its text is the "more games" string of the current language.
/// </summary>
public class ShareListBehaviour : NorvitiaPanel
{
    public tk2dTextMesh LabelText;

    public override Transform GetPanelTransform() { return SceneMain.Instance.TransformPanelRightShare; }
    public override PANEL_TYPE GetPanelType() { return PANEL_TYPE.MAIN; }

    public override void OnShow()
    {
        kTools.SetText(LabelText, Globals.TextManager.GetText("more games", ""));
    }
}
