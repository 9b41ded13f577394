using UnityEngine;

/// <summary>
/// The in-game menu beside the board: hint and restart (SceneMain's buttons), undo and shuffle.
/// </summary>
public class PuzzleMenuBehaviour : NorvitiaPanel
{
    public override Transform GetPanelTransform() { return SceneMain.Instance.TransformPanelLeftPuzzleMenu; }
    public override PANEL_TYPE GetPanelType() { return PANEL_TYPE.EXTRA_BAR; }

    public void ButtonUndo()
    {
        SceneMain.Instance.TheBoard.Undo();
    }

    public void ButtonShuffle()
    {
        SceneMain.Instance.TheBoard.Shuffle();
    }
}
