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
        SetLabel(LabelStars, Globals.TextManager.GetText("stars total", "").Replace("#", Globals.TheOptions.StarsCount.ToString()));
        SetLabel(LabelCompleted, Globals.TextManager.GetText("completed boards", "").Replace("#", Globals.TheGoalManager.NumCompletedBoards.ToString()));
        SceneMain.Instance.TransformPanelStars.gameObject.SetActive(show);
    }

    private void SetLabel(tk2dTextMesh label, string text)
    {
        label.text = text;
        label.maxChars = text.Length;
        label.Commit();
    }

    public void Hide()
    {
        SceneMain.Instance.TransformPanelStars.gameObject.SetActive(false);
    }
}
