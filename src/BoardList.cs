using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The boards of one group with their stars; picking one deals it and play starts.
/// </summary>
public class BoardList : NorvitiaPanel
{
    public const float LABEL_HEIGHT = 40.0f;

    public BoardData CurrentBoardData = null;
    public int LastScrollbarIndex = 0;
    public int CurrentGroup = BoardGroupList.GROUP_FREE;

    private List<BoardData> listShown = new List<BoardData>();
    private List<tk2dTextMesh> listLabels = new List<tk2dTextMesh>();

    public override Transform GetPanelTransform() { return SceneMain.Instance.TransformPanelRightBoards; }
    public override PANEL_TYPE GetPanelType() { return PANEL_TYPE.MAIN; }

    public void ShowGroup(int group)
    {
        CurrentGroup = group;
        if (IsActive)
            OnShow();
        else
            Activate();
    }

    /// <summary>
    /// Fills the list; with SortOnStars the boards with the fewest stars come first.
    /// </summary>
    public override void OnShow()
    {
        listShown = SceneMain.Instance.TheBoardGroupList.GetBoards(CurrentGroup);
        if (Globals.TheOptions.SortOnStars)
        {
            listShown.Sort((a, b) => a.NumStars != b.NumStars ? a.NumStars.CompareTo(b.NumStars) : a.Number.CompareTo(b.Number));
        }
        for (int i = 0; i < listShown.Count; i++)
        {
            if (listLabels.Count <= i)
                listLabels.Add(CreateLabel(transform, "Board" + (i + 1), i));
            tk2dTextMesh label = listLabels[i];
            label.gameObject.SetActive(true);
            kTools.SetText(label, (i + 1) + ". " + Globals.TextManager.GetText("board", "").Replace("#", listShown[i].Number.ToString()) + "  " + new string('*', listShown[i].NumStars) + new string('-', 3 - listShown[i].NumStars));
        }
        for (int i = listShown.Count; i < listLabels.Count; i++)
            listLabels[i].gameObject.SetActive(false);
    }

    public tk2dTextMesh CreateLabel(Transform parent, string name, int row)
    {
        GameObject go = new GameObject(name);
        go.transform.parent = parent;
        go.transform.localPosition = new Vector3(0.0f, -row * LABEL_HEIGHT, 0.0f);
        return go.AddComponent<tk2dTextMesh>();
    }

    /// <summary>
    /// Picks the board in that row of the list (1 is the first).
    /// </summary>
    public void ButtonBoard(int row)
    {
        if (row >= 1 && row <= listShown.Count)
            SelectBoard(listShown[row - 1], false);
    }

    public void SelectBoard(BoardData data, bool startTutorial)
    {
        CurrentBoardData = data;
        LastScrollbarIndex = System.Math.Max(listShown.IndexOf(data), 0);
        if (SceneMain.Instance.TheGameMenuBehaviour.IsActive)
            SceneMain.Instance.TheGameMenuBehaviour.Activate();
        else if (IsActive)
            Activate();
        SceneMain.Instance.TransformPanelRightStartup.gameObject.SetActive(false);
        SceneMain.Instance.TheBoard.CreateBoard(data.BoardFile, startTutorial);
    }

    /// <summary>
    /// The next board by number; at the end of the boards or before a locked pack the board groups
    /// open instead.
    /// </summary>
    public void SelectNextBoard()
    {
        BoardGroupList groups = SceneMain.Instance.TheBoardGroupList;
        BoardData next = groups.ListBoards.Find(b => b.Number == CurrentBoardData.Number + 1);
        if (next == null || groups.IsLocked(next.Group))
        {
            SceneMain.Instance.HidePanelFinished();
            SceneMain.Instance.ButtonBoards();
            return;
        }
        CurrentGroup = next.Group;
        SelectBoard(next, false);
    }
}
