using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The board groups: the free boards, then packs 1-3, each locked until it is bought. The boards
/// come from the "boards/boards" resource, a line per group: "name: board board ...".
/// </summary>
public class BoardGroupList : NorvitiaPanel
{
    public const int GROUP_FREE = 0;
    public const int NUM_GROUPS = 4;

    public List<BoardData> ListBoards = null;
    public int pack1BoardNum = 0;
    public int pack2BoardNum = 0;
    public int pack3BoardNum = 0;

    private List<tk2dTextMesh> listLabels = new List<tk2dTextMesh>();

    public override Transform GetPanelTransform() { return SceneMain.Instance.TransformPanelRightBoardsGroups; }
    public override PANEL_TYPE GetPanelType() { return PANEL_TYPE.MAIN; }

    private void Setup()
    {
        if (ListBoards != null)
            return;
        ListBoards = new List<BoardData>();
        TextAsset asset = Resources.Load("boards/boards", typeof(TextAsset)) as TextAsset;
        int group = 0;
        foreach (string line in asset.text.Split('\n'))
        {
            int split = line.IndexOf(':');
            if (split < 0)
                continue;
            foreach (string file in line.Substring(split + 1).Split(new char[] { ' ' }, System.StringSplitOptions.RemoveEmptyEntries))
            {
                BoardData data = new BoardData();
                data.BoardFile = file;
                data.Group = group;
                data.Number = ListBoards.Count + 1;
                string stars = Globals.TheSavegame.save.GetString("b." + file, "000", false);
                for (int i = 0; i < 3; i++)
                    data.CompletedStars[i] = (stars.Length > i && stars[i] == '1');
                ListBoards.Add(data);
            }
            group++;
        }
        pack1BoardNum = GetBoards(GROUP_FREE).Count;
        pack2BoardNum = pack1BoardNum + GetBoards(1).Count;
        pack3BoardNum = pack2BoardNum + GetBoards(2).Count;
    }

    public List<BoardData> GetBoards(int group)
    {
        Setup();
        return ListBoards.FindAll(b => b.Group == group);
    }

    public BoardData FindBoard(string boardFile)
    {
        Setup();
        return ListBoards.Find(b => b.BoardFile == boardFile);
    }

    public bool IsLocked(int group)
    {
        switch (group)
        {
            case 1: return !Globals.TheOptions.KulKar;
            case 2: return !Globals.TheOptions.KulKar2;
            case 3: return !Globals.TheOptions.KulKar3;
            default: return false;
        }
    }

    public void SaveStars(BoardData data)
    {
        Globals.TheSavegame.save.SetString("b." + data.BoardFile, (data.CompletedStars[0] ? "1" : "0") + (data.CompletedStars[1] ? "1" : "0") + (data.CompletedStars[2] ? "1" : "0"));
    }

    /// <summary>
    /// Clears the stars of every board and the stars total.
    /// </summary>
    public void ClearBoards()
    {
        Setup();
        foreach (BoardData data in ListBoards)
        {
            data.CompletedStars = new bool[3];
            Globals.TheSavegame.save.DeleteKey("b." + data.BoardFile);
        }
        Globals.TheOptions.StarsCount = 0;
        ForceSetup();
    }

    /// <summary>
    /// Reads the boards if not yet done (the pack numbers follow from them) and shows the lists
    /// again, after a pack unlock or a reset.
    /// </summary>
    public void ForceSetup()
    {
        Setup();
        if (IsActive)
            OnShow();
        if (SceneMain.Instance.TheBoardList.IsActive)
            SceneMain.Instance.TheBoardList.OnShow();
    }

    public override void OnShow()
    {
        Setup();
        for (int group = 0; group < NUM_GROUPS; group++)
        {
            if (listLabels.Count <= group)
                listLabels.Add(SceneMain.Instance.TheBoardList.CreateLabel(transform, "Group" + (group + 1), group));
            string name = group == GROUP_FREE ? Globals.TextManager.GetText("free boards", "") : Globals.TextManager.GetText("PACK NUMBER", "").Replace("#", "#" + group);
            List<BoardData> boards = GetBoards(group);
            string state = IsLocked(group) ? Globals.TextManager.GetText("locked", "") : boards.FindAll(b => b.CompletedStars[0]).Count + "/" + boards.Count;
            kTools.SetText(listLabels[group], (group + 1) + ". " + name + "  " + state);
        }
    }

    /// <summary>
    /// Opens the board list of a group (1 is the free boards); a locked pack opens the upgrade
    /// panel instead.
    /// </summary>
    public void ButtonGroup(int number)
    {
        int group = number - 1;
        if (IsLocked(group))
            SceneMain.Instance.TheGameMenuBehaviour.ButtonUpgrade();
        else
            SceneMain.Instance.TheBoardList.ShowGroup(group);
    }
}
