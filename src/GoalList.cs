using UnityEngine;

/// <summary>
/// The goals panel: board and star goals, each with the player's count from the goal counters.
/// </summary>
public class GoalList : NorvitiaPanel
{
    public static readonly int[] BOARD_GOALS = { 1, 10, 25, 50, 100 };
    public static readonly int[] STAR_GOALS = { 10, 50, 150 };

    public tk2dTextMesh LabelGoals;

    public override Transform GetPanelTransform() { return SceneMain.Instance.TransformPanelRightGoals; }
    public override PANEL_TYPE GetPanelType() { return PANEL_TYPE.MAIN; }

    public override void OnShow()
    {
        string text = string.Empty;
        foreach (int goal in BOARD_GOALS)
            text += GoalLine("goal boards", goal, Globals.TheGoalManager.NumCompletedBoards);
        foreach (int goal in STAR_GOALS)
            text += GoalLine("goal stars", goal, Globals.TheOptions.StarsCount);
        kTools.SetText(LabelGoals, text.TrimEnd('\n'));
    }

    /// <summary>
    /// One goal, e.g. "Complete 10 boards: 3/10", or "done" once reached.
    /// </summary>
    private string GoalLine(string key, int goal, int count)
    {
        string progress = count >= goal ? Globals.TextManager.GetText("goal done", "") : count + "/" + goal;
        return Globals.TextManager.GetText(key, "").Replace("#", goal.ToString()) + ": " + progress + "\n";
    }
}
