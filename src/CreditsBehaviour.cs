using UnityEngine;

/// <summary>
/// The credits panel. Its text is the "credits" string of the current language.
/// </summary>
public class CreditsBehaviour : NorvitiaPanel
{
    public tk2dTextMesh LabelText;

    public override Transform GetPanelTransform() { return SceneMain.Instance.TransformPanelRightCredits; }
    public override PANEL_TYPE GetPanelType() { return PANEL_TYPE.MAIN; }

    public override void OnShow()
    {
        kTools.SetText(LabelText, Globals.TextManager.GetText("credits", ""));
    }
}
