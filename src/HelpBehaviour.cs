using UnityEngine;

/// <summary>
/// The help panel. Its text is the "help" string of the current language.
/// </summary>
public class HelpBehaviour : NorvitiaPanel
{
    public tk2dTextMesh LabelText;

    public override Transform GetPanelTransform() { return SceneMain.Instance.TransformPanelRightHelp; }
    public override PANEL_TYPE GetPanelType() { return PANEL_TYPE.MAIN; }

    public override void OnShow()
    {
        kTools.SetText(LabelText, Globals.TextManager.GetText("help", ""));
    }
}
