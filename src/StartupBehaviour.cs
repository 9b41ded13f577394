using UnityEngine;

/// <summary>
/// The startup panel. On the first launch it shows the tutorial's touch message, and Play starts
/// the first board with the tutorial; later Play opens the board groups.
/// </summary>
public class StartupBehaviour : MonoBehaviour
{
    public tk2dTextMesh LabelWelcome;
    public tk2dTextMesh LabelTouch;

    public void Setup()
    {
        kTools.SetText(LabelWelcome, Globals.TextManager.GetText("startup", ""));
        LabelTouch.gameObject.SetActive(false);
    }

    public void ShowTutorialMessage()
    {
        kTools.SetText(LabelTouch, Globals.TextManager.GetText("tutorial touch", ""));
        LabelTouch.gameObject.SetActive(true);
    }

    public void ButtonPlay()
    {
        SceneMain.Instance.TransformPanelRightStartup.gameObject.SetActive(false);
        if (SceneMain.Instance.TheTutorial.TutorialTouchMessage)
        {
            SceneMain.Instance.TheTutorial.TutorialTouchMessage = false;
            SceneMain.Instance.TheBoardList.SelectBoard(SceneMain.Instance.TheBoardGroupList.GetBoards(BoardGroupList.GROUP_FREE)[0], true);
        }
        else
        {
            SceneMain.Instance.ButtonBoards();
        }
    }
}
