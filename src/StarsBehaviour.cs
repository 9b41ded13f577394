using UnityEngine;

/// <summary>
/// Shows the stars total and the completed boards count beside the finished panel.
/// </summary>
public class StarsBehaviour : MonoBehaviour
{
    public tk2dTextMesh LabelStars;
    public tk2dTextMesh LabelCompleted;

    public void Show(bool show)
    {
        kTools.SetText(LabelStars, Globals.TextManager.GetText("stars total", "").Replace("#", Globals.TheOptions.StarsCount.ToString()));
        kTools.SetText(LabelCompleted, Globals.TextManager.GetText("completed boards", "").Replace("#", Globals.TheGoalManager.NumCompletedBoards.ToString()));
        SceneMain.Instance.TransformPanelStars.gameObject.SetActive(show);
    }

    public void Hide()
    {
        SceneMain.Instance.TransformPanelStars.gameObject.SetActive(false);
    }
}
