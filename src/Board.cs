/*
 * Runs one mahjong-style board, from layout and deal through play, undo, shuffle and finish to
 * save and restore. CreateBoard reads the layout into the tiles list, deals pairs so the board can
 * be cleared, records the dealt kinds and starts play. A tap goes through TileAt, IsFree and
 * Matches to Match, which records an undo entry, shrinks both tiles and then either finishes or
 * refreshes the board state. Tile indices in the tiles list stay fixed from BuildTiles onward, so
 * initialKinds and the saved lists rely on them. Which kinds match depends on the current
 * tileset's NumTiles, so SetTileset converts every kind when that count changes. Every step reads
 * shared state through SceneMain.Instance.
 */
using System;
using System.Collections.Generic;
using Norvitia;
using UnityEngine;

/// <summary>
/// The board in play. A layout resource places the tiles on a half-tile grid in layers; the deal
/// gives the faces so that the board can be finished. A tile is free when no tile lies on it and
/// its left or right side is open; two free tiles of one kind match, flowers with flowers and
/// seasons with seasons.
/// </summary>
public class Board : MonoBehaviour
{
    /// <summary>
    /// Tap, drag, pinch, undo and shuffle act only in PLAYING.
    /// </summary>
    public enum BOARD_STATE { INTRO, PLAYING, FINISHED }

    /// <summary>
    /// Length of the shrink tween on a match, and of the undo-list spring.
    /// </summary>
    public const float MATCH_TIME = 0.25f;
    /// <summary>
    /// Seconds before EndHint clears the hint colour.
    /// </summary>
    public const float HINT_TIME = 2.0f;
    /// <summary>
    /// The time star needs at most this many seconds per tile: 144 tiles allow 576 seconds.
    /// </summary>
    public const int STAR_SECONDS_PER_TILE = 4;
    /// <summary>
    /// Pinch zoom is clamped to this range.
    /// </summary>
    public const float ZOOM_MIN = 0.5f;
    public const float ZOOM_MAX = 2.0f;
    /// <summary>
    /// The number of random removal orders Deal tries before giving up.
    /// </summary>
    public const int DEAL_ATTEMPTS = 200;
    public static Color COLOR_SELECTED = new Color(1.0f, 0.8f, 0.4f, 1.0f);
    public static Color COLOR_HINT = new Color(0.5f, 1.0f, 0.5f, 1.0f);

    public BOARD_STATE BoardState = BOARD_STATE.INTRO;
    public string BoardFile = string.Empty;
    /// <summary>
    /// Oldest match first. Undo takes the last entry.
    /// </summary>
    public List<UndoMatch> UndoList = new List<UndoMatch>();
    /// <summary>
    /// Tiles whose shrink tween is still running. Undo and Shuffle wait until it is empty.
    /// </summary>
    public List<Tile> ListAnimationTileMatch = new List<Tile>();
    public float UndoListPositionStartY = 0.0f;
    public bool HasUsedShuffle = false;
    public bool HasUsedHint = false;
    /// <summary>
    /// Whole seconds of play at the moment the board was finished.
    /// </summary>
    public int LastSetTime = 0;
    /// <summary>
    /// Set in BuildTiles from the tile count.
    /// </summary>
    public int StarTime = 0;

    private List<Tile> tiles = new List<Tile>();
    /// <summary>
    /// The kind of each tile at the deal, by tile index. RestartBoard puts them back.
    /// </summary>
    private int[] initialKinds = new int[0];
    /// <summary>
    /// The kind count that the current kinds are expressed in, compared by SetTileset with the new
    /// tileset.
    /// </summary>
    private int numKinds = 0;
    private float playTime = 0.0f;
    /// <summary>
    /// The tile picked by the first tap of a pair, or null.
    /// </summary>
    private Tile selected = null;
    /// <summary>
    /// The tiles coloured by Hint until EndHint clears them.
    /// </summary>
    private List<Tile> hintTiles = new List<Tile>();
    private tk2dSpriteCollectionData spriteCollection = null;
    /// <summary>
    /// Created once by UpdateUndoList under GoUndoList.
    /// </summary>
    private Transform undoItems = null;

    private Tileset TheTileset
    {
        get { return SceneMain.Instance.TheTileset; }
    }

    #region Rules
    /// <summary>
    /// Flowers (the 4 faces before the last 4) match each other, as do seasons (the last 4);
    /// every other face matches only itself.
    /// </summary>
    public static int MatchGroup(int kind, int numKinds)
    {
        // With 42 kinds, kinds 38–41 give -2 and kinds 34–37 give -1, so any two of those four
        // match. Kinds 0–33 match only themselves.
        if (kind >= numKinds - 4)
            return -2;
        if (kind >= numKinds - 8)
            return -1;
        return kind;
    }

    /// <summary>
    /// A kind dealt under one set size in a set of another: flowers and seasons keep their places
    /// from the end, the other faces wrap round.
    /// </summary>
    public static int ConvertKind(int kind, int fromKinds, int toKinds)
    {
        // From 42 kinds to 36: kind 40 becomes 40 − 42 + 36 = 34, still among the last four, and
        // kind 33 becomes 33 % 28 = 5.
        return (MatchGroup(kind, fromKinds) < 0) ? kind - fromKinds + toKinds : kind % (toKinds - 8);
    }

    /// <summary>
    /// Positions are in half tiles, and a tile covers two steps each way. A tile less than two
    /// steps away on both axes overlaps this one and blocks it only if it lies on a higher layer. A
    /// same-layer tile exactly two steps left or right with rows overlapping closes that side. For
    /// example, neighbours at X − 2 and X + 2 on the same layer leave the tile locked. Removed
    /// tiles are ignored.
    /// </summary>
    public static bool IsFree(Tile tile, List<Tile> others)
    {
        bool left = false;
        bool right = false;
        foreach (Tile o in others)
        {
            if (o == tile || o.IsRemoved)
                continue;
            int dx = o.X - tile.X;
            int dy = o.Y - tile.Y;
            if (Math.Abs(dx) >= 2 || Math.Abs(dy) >= 2)
            {
                if (o.Z == tile.Z && Math.Abs(dy) < 2)
                {
                    left |= (dx == -2);
                    right |= (dx == 2);
                }
                continue;
            }
            if (o.Z > tile.Z)
                return false;
        }
        return !(left && right);
    }

    /// <summary>
    /// Gives the tiles the faces of the pairs so that they can be taken pair by pair: it takes
    /// random free pairs off the board until none is left, and the pairs go to the tiles in that
    /// order. False when no attempt empties the board.
    /// </summary>
    public static bool Deal(List<Tile> place, List<int[]> pairs)
    {
        // Each attempt clears all removal flags, then removes two random free tiles at a time and
        // records the order. An attempt succeeds only when every tile has been removed, so an odd
        // tile count always returns false. On false no Kind changes.
        for (int attempt = 0; attempt < DEAL_ATTEMPTS; attempt++)
        {
            foreach (Tile t in place)
                t.IsRemoved = false;
            List<Tile> order = new List<Tile>();
            while (order.Count < place.Count)
            {
                // Recomputed after every step, because removing tiles frees others.
                List<Tile> free = place.FindAll(t => !t.IsRemoved && IsFree(t, place));
                // Fewer than two free tiles is a dead end, and the attempt is abandoned.
                if (free.Count < 2)
                    break;
                for (int i = 0; i < 2; i++)
                {
                    Tile pick = free[UnityEngine.Random.Range(0, free.Count)];
                    free.Remove(pick);
                    pick.IsRemoved = true;
                    order.Add(pick);
                }
            }
            foreach (Tile t in place)
                t.IsRemoved = false;
            if (order.Count == place.Count)
            {
                for (int i = 0; i < order.Count; i++)
                    order[i].Kind = pairs[i / 2][i % 2];
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Pairs for a new board, drawn from a full set: two pairs of each face, and the flowers and
    /// seasons two by two.
    /// </summary>
    public static List<int[]> NewPairs(int count, int numKinds)
    {
        // With 42 kinds, faces 0–33 give 68 pairs and the loop below adds (34,35), (36,37),
        // (38,39) and (40,41), making 72 pairs for 144 tiles.
        List<int[]> set = new List<int[]>();
        for (int kind = 0; kind < numKinds - 8; kind++)
        {
            set.Add(new int[] { kind, kind });
            set.Add(new int[] { kind, kind });
        }
        for (int kind = numKinds - 8; kind < numKinds; kind += 2)
            set.Add(new int[] { kind, kind + 1 });
        Shuffle(set);
        List<int[]> pairs = new List<int[]>();
        // A count above the set size wraps round with i % set.Count and reuses pair arrays. A
        // smaller count takes the first shuffled pairs.
        for (int i = 0; i < count; i++)
            pairs.Add(set[i % set.Count]);
        return pairs;
    }

    private static void Shuffle<T>(List<T> list)
    {
        // Random.Range with integers excludes the upper bound, so i + 1 lets element i stay in
        // place.
        for (int i = list.Count - 1; i > 0; i--)
        {
            int j = UnityEngine.Random.Range(0, i + 1);
            T t = list[i];
            list[i] = list[j];
            list[j] = t;
        }
    }

    private bool Matches(Tile a, Tile b)
    {
        // A tile never matches itself. Groups are computed with the current tileset's count.
        return a != b && MatchGroup(a.Kind, TheTileset.NumTiles) == MatchGroup(b.Kind, TheTileset.NumTiles);
    }

    private List<Tile> FreeTiles()
    {
        return tiles.FindAll(t => !t.IsRemoved && IsFree(t, tiles));
    }

    /// <summary>
    /// A free pair that matches, or null.
    /// </summary>
    public Tile[] FindFreePair()
    {
        // Returns the first matching pair in tile-list order.
        List<Tile> free = FreeTiles();
        for (int i = 0; i < free.Count; i++)
            for (int j = i + 1; j < free.Count; j++)
                if (Matches(free[i], free[j]))
                    return new Tile[] { free[i], free[j] };
        return null;
    }
    #endregion

    #region Building
    /// <summary>
    /// Reads a layout resource: "layer dx dy" starts a layer shifted by dx, dy half tiles, and each
    /// 'X' in the rows after it is a tile.
    /// </summary>
    private void BuildTiles(string boardFile)
    {
        // Tiles from an earlier board are destroyed and the undo list is cleared before the new
        // layout is read.
        foreach (Tile t in tiles)
            Destroy(t.gameObject);
        tiles.Clear();
        ClearUndoList();
        BoardFile = boardFile;
        TextAsset asset = Resources.Load("boards/" + boardFile, typeof(TextAsset)) as TextAsset;
        // layer starts at -1, so lines before the first header are skipped, and each header raises
        // Z by one.
        int layer = -1, dx = 0, dy = 0, row = 0;
        foreach (string raw in asset.text.Split('\n'))
        {
            // Drops the carriage return of CRLF files so headers and columns are read correctly.
            string line = raw.TrimEnd('\r');
            if (line.StartsWith("layer"))
            {
                string[] parts = line.Split(' ');
                layer++;
                dx = int.Parse(parts[1]);
                dy = int.Parse(parts[2]);
                row = 0;
                continue;
            }
            // Comment lines do not count as rows.
            if (layer < 0 || line.StartsWith("#"))
                continue;
            for (int col = 0; col < line.Length; col++)
            {
                if (line[col] != 'X')
                    continue;
                GameObject go = new GameObject("Tile" + tiles.Count);
                go.transform.parent = transform;
                Tile tile = go.AddComponent<Tile>();
                tile.Sprite = go.AddComponent<tk2dSprite>();
                // Each character is two half steps: an 'X' in column 3 of row 2 on a layer with dx
                // 1 and dy 0 gets X 7 and Y 4. Any other non-comment line after a header, blank
                // ones included, still advances the row.
                tile.X = col * 2 + dx;
                tile.Y = row * 2 + dy;
                tile.Z = layer;
                tiles.Add(tile);
            }
            row++;
        }
        StarTime = tiles.Count * STAR_SECONDS_PER_TILE;
    }

    /// <summary>
    /// Deals a board from its layout and starts it; startTutorial also starts the tutorial.
    /// </summary>
    public void CreateBoard(string boardFile, bool startTutorial)
    {
        BuildTiles(boardFile);
        // The return value of Deal is not used here.
        Deal(tiles, NewPairs(tiles.Count / 2, TheTileset.NumTiles));
        // Snapshot by tile index, used by RestartBoard, SetTileset and Save.
        initialKinds = tiles.ConvertAll(t => t.Kind).ToArray();
        StartBoard(true);
        if (startTutorial)
            SceneMain.Instance.TheTutorial.StartTutorialMatchMessage();
    }

    public void RestartBoard()
    {
        // Clears the undo list, puts back the dealt kinds, and makes removed tiles visible again
        // at full size.
        ClearUndoList();
        for (int i = 0; i < tiles.Count; i++)
        {
            tiles[i].Kind = initialKinds[i];
            RestoreTile(tiles[i]);
        }
        StartBoard(true);
    }

    /// <summary>
    /// Lays the board out and plays it; restartClock starts time, hint and shuffle afresh.
    /// </summary>
    public void StartBoard(bool restartClock)
    {
        // ShowLoadedBoard passes false, so a restored board keeps its loaded time and its hint and
        // shuffle flags.
        if (restartClock)
        {
            playTime = 0.0f;
            HasUsedHint = false;
            HasUsedShuffle = false;
            transform.localPosition = Vector3.zero;
            transform.localScale = Vector3.one;
        }
        BoardState = BOARD_STATE.PLAYING;
        selected = null;
        SceneMain sceneMain = SceneMain.Instance;
        if (sceneMain.TransformPanelFinished.gameObject.activeSelf)
            sceneMain.HidePanelFinished();
        sceneMain.HidePanelNoMoreMatches(false);
        sceneMain.TransformPanelRightStartup.gameObject.SetActive(false);
        sceneMain.TheTutorial.TutorialTouchMessage = false;
        // The menu buttons are shown only while the tutorial is not running.
        if (!sceneMain.TheTutorial.IsActive)
        {
            sceneMain.GoButtonMenu.SetActive(true);
            sceneMain.GoButtonPuzzleMenu.SetActive(true);
        }
        // LayOut sets positions and sprites, the undo list is redrawn, and AfterMove sets colours
        // and the matches text.
        LayOut();
        UpdateUndoList();
        AfterMove();
    }

    private void LayOut()
    {
        // Guards the division by the tile count below.
        if (tiles.Count == 0)
            return;
        Tileset ts = TheTileset;
        float centerX = 0.0f, centerY = 0.0f;
        foreach (Tile t in tiles)
        {
            centerX += t.X;
            centerY += t.Y;
        }
        // The centre is the average grid position, so the board is centred on the object.
        centerX /= tiles.Count;
        centerY /= tiles.Count;
        foreach (Tile t in tiles)
        {
            // Grid steps scale by tile width and height, Y is flipped because rows count downward,
            // and each layer shifts by the layer offsets. z is -Z, so higher layers get lower z.
            t.transform.localPosition = new Vector3((t.X - centerX) * ts.TileWidth - t.Z * ts.TileLayerWidth, (centerY - t.Y) * ts.TileHeight + t.Z * ts.TileLayerHeight, -t.Z);
            t.Sprite.SetSprite(spriteCollection, SpriteName(t.Kind));
        }
    }

    public static string SpriteName(int kind)
    {
        // Kind 7 gives "tile-07". Kinds of 100 or more get three digits.
        return "tile-" + kind.ToString("00");
    }

    public void SetTileset(tk2dSpriteCollectionData collection)
    {
        spriteCollection = collection;
        int toKinds = TheTileset.NumTiles;
        // When the kind count changes, current and dealt kinds are converted so matches keep
        // working. Sprites are not changed until the next LayOut.
        if (numKinds != toKinds)
        {
            foreach (Tile t in tiles)
                t.Kind = ConvertKind(t.Kind, numKinds, toKinds);
            for (int i = 0; i < initialKinds.Length; i++)
                initialKinds[i] = ConvertKind(initialKinds[i], numKinds, toKinds);
            numKinds = toKinds;
        }
    }
    #endregion

    #region Play
    void Update()
    {
        if (BoardState == BOARD_STATE.PLAYING)
        {
            playTime += Time.deltaTime;
            // For example, 125.7 seconds shows as "02:05".
            SetText(SceneMain.Instance.TextTime, SceneMain.Instance.TextTimeShadow, string.Format("{0:00}:{1:00}", (int)playTime / 60, (int)playTime % 60));
        }
    }

    private static void SetText(tk2dTextMesh text, tk2dTextMesh shadow, string value)
    {
        kTools.SetText(text, value);
        kTools.SetText(shadow, value);
    }

    /// <summary>
    /// The number of free pairs that match.
    /// </summary>
    public int CountFreePairs()
    {
        // Counts free tiles per match group, then adds n·(n−1)/2 for each group. Three free tiles
        // of one face count as 3 possible pairs, even though only one of them can be taken.
        Dictionary<int, int> groups = new Dictionary<int, int>();
        foreach (Tile t in FreeTiles())
        {
            int group = MatchGroup(t.Kind, TheTileset.NumTiles);
            int count;
            groups.TryGetValue(group, out count);
            groups[group] = count + 1;
        }
        int pairs = 0;
        foreach (int count in groups.Values)
            pairs += count * (count - 1) / 2;
        return pairs;
    }

    public void SetMatchesLeftText()
    {
        // The "#" in the looked-up text is replaced by the count.
        SetText(SceneMain.Instance.TextMatchesLeft, SceneMain.Instance.TextMatchesLeftShadow, Globals.TextManager.GetText("matches left", "").Replace("#", CountFreePairs().ToString()));
    }

    /// <summary>
    /// Colours the tiles: selected, hinted, darkened when locked and the option is on, else white.
    /// </summary>
    public void UpdateTilesetStates()
    {
        // Checked in this order: selected, then hinted, then locked with the darken option on,
        // then white. Removed tiles are never darkened.
        Tileset ts = TheTileset;
        foreach (Tile t in tiles)
        {
            if (t == selected)
                t.Sprite.color = COLOR_SELECTED;
            else if (hintTiles.Contains(t))
                t.Sprite.color = COLOR_HINT;
            else if (Globals.TheOptions.DarkenLockedTiles && !t.IsRemoved && !IsFree(t, tiles))
                t.Sprite.color = ts.ColorDarken;
            else
                t.Sprite.color = Color.white;
        }
    }

    /// <summary>
    /// The topmost tile at a screen position, or null.
    /// </summary>
    public Tile TileAt(Vector2 screenPosition)
    {
        // The screen point is converted to world space through the game camera. A tile is hit
        // within TileWidth × scale horizontally and TileHeight × scale vertically of its centre.
        // Among overlapping hits the highest layer wins, and on a tie the later tile in the list
        // wins.
        Vector3 world = SceneMain.Instance.CameraGame.ScreenToWorldPoint(new Vector3(screenPosition.x, screenPosition.y, 0.0f));
        float scale = transform.localScale.x;
        Tile hit = null;
        foreach (Tile t in tiles)
        {
            if (t.IsRemoved)
                continue;
            Vector3 p = t.transform.position;
            if (Math.Abs(world.x - p.x) <= TheTileset.TileWidth * scale && Math.Abs(world.y - p.y) <= TheTileset.TileHeight * scale && (hit == null || t.Z >= hit.Z))
                hit = t;
        }
        return hit;
    }

    public void OnTap(TapGesture gesture)
    {
        // Taps are ignored while a main panel or the message box is open.
        if (BoardState != BOARD_STATE.PLAYING || SceneMain.Instance.CurrentMainPanel != null || SceneMain.Instance.TheMessageBoxBehaviour.IsActive)
            return;
        Tile tile = TileAt(gesture.Position);
        if (tile == null)
            return;
        // A locked tile does nothing, except that the tutorial shows its hint message if it has
        // not shown it yet.
        if (!IsFree(tile, tiles))
        {
            if (SceneMain.Instance.TheTutorial.IsActive && !SceneMain.Instance.TheTutorial.TutorialHintMessage)
                SceneMain.Instance.TheTutorial.ShowHintMessage();
            return;
        }
        // With nothing selected and the quick-match option on, a tile with exactly one free
        // partner is matched straight away. Otherwise it is selected as usual.
        if (selected == null && Globals.TheOptions.QuickMatch)
        {
            List<Tile> partners = FreeTiles().FindAll(t => Matches(tile, t));
            if (partners.Count == 1)
            {
                Match(tile, partners[0]);
                return;
            }
        }
        // Tapping the selected tile again deselects it. A free tile that does not match replaces
        // the selection.
        if (selected != null && Matches(selected, tile))
            Match(selected, tile);
        else
            selected = (selected == tile) ? null : tile;
        UpdateTilesetStates();
    }

    public void OnDrag(DragGesture gesture)
    {
        if (BoardState == BOARD_STATE.PLAYING)
            transform.localPosition += new Vector3(gesture.DeltaMove.x, gesture.DeltaMove.y, 0.0f);
    }

    public void OnPinch(PinchGesture gesture)
    {
        if (BoardState != BOARD_STATE.PLAYING)
            return;
        // Delta is a percentage: scale 1.0 with delta 20 gives 1.2, clamped to ZOOM_MIN and
        // ZOOM_MAX.
        float scale = Mathf.Clamp(transform.localScale.x * (1.0f + gesture.Delta / 100.0f), ZOOM_MIN, ZOOM_MAX);
        transform.localScale = new Vector3(scale, scale, 1.0f);
    }

    private void Match(Tile a, Tile b)
    {
        selected = null;
        EndHint();
        // The tiles are marked removed at once, so freeness checks change before the tween ends.
        a.IsRemoved = true;
        b.IsRemoved = true;
        UndoMatch undo = new UndoMatch();
        undo.TileA = a;
        undo.TileB = b;
        undo.IsFlying = true;
        undo.TimeMatched = playTime;
        UndoList.Add(undo);
        UpdateUndoList();
        foreach (Tile t in new Tile[] { a, b })
        {
            Tile tile = t;
            ListAnimationTileMatch.Add(tile);
            // Each tile shrinks to zero, then MatchAnimationDone hides it and updates the pair's
            // flying flag.
            Go.to(tile.transform, MATCH_TIME, new GoTweenConfig().scale(Vector3.zero, false).onComplete(at => MatchAnimationDone(tile, undo)));
        }
        SceneMain.Instance.PlaySoundClip(SceneMain.Instance.TheSoundCore.SoundTileMatch, false);

        Tutorial tutorial = SceneMain.Instance.TheTutorial;
        if (tutorial.IsActive)
        {
            if (tutorial.TutorialLastMessage)
                tutorial.LastMatch();
            else
                tutorial.Match();
        }

        // Finish runs when every tile is removed. Otherwise AfterMove checks for a dead end.
        if (tiles.TrueForAll(t => t.IsRemoved))
            Finish();
        else
            AfterMove();
    }

    private void MatchAnimationDone(Tile tile, UndoMatch undo)
    {
        ListAnimationTileMatch.Remove(tile);
        // The tile is hidden only if it is still marked removed when its tween ends.
        if (tile.IsRemoved)
            tile.gameObject.SetActive(false);
        // IsFlying stays true until both tiles of the pair have finished their tween.
        undo.IsFlying = ListAnimationTileMatch.Contains(undo.TileA) || ListAnimationTileMatch.Contains(undo.TileB);
    }

    /// <summary>
    /// Refreshes the texts and colours after a move; with no free pair left the no-more-matches
    /// panel comes up.
    /// </summary>
    private void AfterMove()
    {
        UpdateTilesetStates();
        SetMatchesLeftText();
        // With no matching free pair left, the no-more-matches panel is shown.
        if (BoardState == BOARD_STATE.PLAYING && FindFreePair() == null)
            SceneMain.Instance.ShowPanelNoMoreMatches();
    }

    private void RestoreTile(Tile tile)
    {
        tile.IsRemoved = false;
        tile.gameObject.SetActive(true);
        tile.transform.localScale = Vector3.one;
    }

    public void Undo()
    {
        // Not allowed while a match tween is running, which keeps the undo entry and the tile
        // visibility in step.
        if (BoardState != BOARD_STATE.PLAYING || UndoList.Count == 0 || ListAnimationTileMatch.Count > 0)
            return;
        UndoMatch undo = UndoList[UndoList.Count - 1];
        UndoList.RemoveAt(UndoList.Count - 1);
        // Each entry reaching Undo has had its list item created by UpdateUndoList.
        Destroy(undo.TransformUndoListItem.gameObject);
        // RestoreTile also resets the scale that the match tween shrank to zero.
        RestoreTile(undo.TileA);
        RestoreTile(undo.TileB);
        selected = null;
        if (SceneMain.Instance.TheTutorial.TutorialUndoMessage)
            SceneMain.Instance.TheTutorial.Undoed();
        SceneMain.Instance.HidePanelNoMoreMatches(false);
        AfterMove();
    }

    /// <summary>
    /// Marks a free matching pair for a moment; it costs the hint stars.
    /// </summary>
    public void Hint()
    {
        Tutorial tutorial = SceneMain.Instance.TheTutorial;
        if (tutorial.TutorialHintMessage)
        {
            tutorial.TutorialHintMessage = false;
            tutorial.GoTutorialHintMessage.SetActive(false);
        }
        Tile[] pair = FindFreePair();
        if (pair == null)
            return;
        // Using a hint rules out the second and third stars in Finish.
        HasUsedHint = true;
        hintTiles = new List<Tile>(pair);
        UpdateTilesetStates();
        // Cancels a pending EndHint, so a new hint stays for the full HINT_TIME.
        CancelInvoke();
        Invoke("EndHint", HINT_TIME);
    }

    private void EndHint()
    {
        hintTiles.Clear();
        UpdateTilesetStates();
    }

    /// <summary>
    /// Deals the faces left on the board again so that it can be finished.
    /// </summary>
    public void Shuffle()
    {
        if (BoardState != BOARD_STATE.PLAYING || ListAnimationTileMatch.Count > 0)
            return;
        List<Tile> left = tiles.FindAll(t => !t.IsRemoved);
        List<Tile> byGroup = new List<Tile>(left);
        // Sorting by match group puts matching kinds next to each other, so neighbours form the
        // pairs: groups −2, −2, −1, −1, 5, 5 give a season pair, a flower pair and a pair of face
        // 5.
        byGroup.Sort((a, b) => MatchGroup(a.Kind, TheTileset.NumTiles).CompareTo(MatchGroup(b.Kind, TheTileset.NumTiles)));
        List<int[]> pairs = new List<int[]>();
        for (int i = 0; i + 1 < byGroup.Count; i += 2)
            pairs.Add(new int[] { byGroup[i].Kind, byGroup[i + 1].Kind });
        Shuffle(pairs);
        // Only the tiles left are dealt again. Removed tiles are ignored by IsFree.
        Deal(left, pairs);
        HasUsedShuffle = true;
        selected = null;
        // The no-more-matches panel is hidden only if the new deal left a matching free pair.
        if (FindFreePair() != null)
            SceneMain.Instance.HidePanelNoMoreMatches(true);
        // LayOut refreshes the sprites for the new kinds.
        LayOut();
        AfterMove();
    }

    private void Finish()
    {
        SceneMain sceneMain = SceneMain.Instance;
        BoardState = BOARD_STATE.FINISHED;
        SetMatchesLeftText();
        LastSetTime = (int)playTime;
        // The first star is always earned. The second needs no hint and a time within StarTime.
        // The third needs no hint and no shuffle. For example, 144 tiles in 500 seconds with a
        // shuffle and no hint earn stars one and two.
        bool[] earned = { true, !HasUsedHint && LastSetTime <= StarTime, !HasUsedHint && !HasUsedShuffle };
        bool[] newStars = new bool[3];
        BoardData data = sceneMain.TheBoardList.CurrentBoardData;
        for (int i = 0; i < 3; i++)
        {
            // A star adds to StarsCount only if the stored board data does not have it yet. With
            // no data, every earned star counts as new.
            newStars[i] = earned[i] && (data == null || !data.CompletedStars[i]);
            if (newStars[i])
                Globals.TheOptions.StarsCount++;
            if (data != null && earned[i])
                data.CompletedStars[i] = true;
        }
        if (data != null)
            sceneMain.TheBoardGroupList.SaveStars(data);
        Globals.TheGoalManager.NumCompletedBoards++;
        sceneMain.TheTutorial.CloseTutorial();
        // The game is saved before the rating request, the ad and the finished panel.
        Globals.TheSavegame.Save(true, true);

        NorvitiaNetwork.Instance.AskRate(true);
        Globals.TheAdSystem.PrepareFinishedLevelAd();
        sceneMain.ShowPanelFinished(newStars);
    }
    #endregion

    #region Undo list
    private void ClearUndoList()
    {
        // Destroys the undo-list sprites and also forgets any match tweens in progress.
        foreach (UndoMatch undo in UndoList)
        {
            if (undo.TransformUndoListItem != null)
                Destroy(undo.TransformUndoListItem.gameObject);
        }
        UndoList.Clear();
        ListAnimationTileMatch.Clear();
    }

    /// <summary>
    /// Lays out the undo list, newest pair last, with the current tileset's sprites.
    /// </summary>
    public void UpdateUndoList()
    {
        if (undoItems == null)
        {
            undoItems = new GameObject("UndoItems").transform;
            undoItems.parent = SceneMain.Instance.GoUndoList.transform;
            undoItems.localPosition = new Vector3(0.0f, UndoListPositionStartY, 0.0f);
        }
        Tileset ts = TheTileset;
        for (int i = 0; i < UndoList.Count; i++)
        {
            UndoMatch undo = UndoList[i];
            if (undo.TransformUndoListItem == null)
            {
                GameObject go = new GameObject("UndoItem" + (i + 1));
                go.AddComponent<tk2dSprite>();
                undo.TransformUndoListItem = go.transform;
                go.transform.parent = undoItems;
            }
            // The newest entry sits at x 0 and older ones go left: with three entries the first is
            // at −4 × MatchOffset. The sprite shows the kind of TileA.
            undo.TransformUndoListItem.localPosition = new Vector3((i - UndoList.Count + 1) * ts.MatchOffset * 2.0f, 0.0f, 0.0f);
            undo.TransformUndoListItem.localScale = new Vector3(ts.UndoScale, ts.UndoScale, 1.0f);
            undo.TransformUndoListItem.GetComponent<tk2dSprite>().SetSprite(spriteCollection, SpriteName(undo.TileA.Kind));
        }
    }

    public void SpringUndoListTo(float y)
    {
        // Tweens the whole list container to the given local y.
        Go.to(undoItems, MATCH_TIME, new GoTweenConfig().localPosition(new Vector3(0.0f, y, 0.0f), false).setEaseType(GoEaseType.QuadOut));
    }
    #endregion

    #region Saved board
    /// <summary>
    /// Writes the board in progress to the "s.s." keys: its layout, the faces now and at the deal,
    /// the matches in order, time, hint and shuffle.
    /// </summary>
    public void Save(SaveStore save)
    {
        // When no board is in play only the state flag is written, and the other keys keep their
        // old values.
        bool inProgress = (BoardState == BOARD_STATE.PLAYING);
        save.SetBool("s.s.state", inProgress);
        if (!inProgress)
            return;
        List<int> matched = new List<int>();
        foreach (UndoMatch undo in UndoList)
        {
            // Matches are stored as tile indices, two per match, oldest first: "12,40,3,7" is two
            // matches.
            matched.Add(tiles.IndexOf(undo.TileA));
            matched.Add(tiles.IndexOf(undo.TileB));
        }
        save.SetString("s.s.board", BoardFile);
        save.SetString("s.s.kinds", string.Join(",", tiles.ConvertAll(t => t.Kind)));
        save.SetString("s.s.initial", string.Join(",", initialKinds));
        save.SetString("s.s.matched", string.Join(",", matched));
        save.SetFloat("s.s.time", playTime);
        save.SetBool("s.s.hint", HasUsedHint);
        save.SetBool("s.s.shuffle", HasUsedShuffle);
    }

    /// <summary>
    /// Restores the saved board in progress, if there is one; show also lays it out for play.
    /// </summary>
    public void Load(bool show)
    {
        SaveStore save = Globals.TheSavegame.save;
        if (!save.GetBool("s.s.state", false, false))
        {
            BoardState = BOARD_STATE.INTRO;
            return;
        }
        // The same layout file is rebuilt so that tile indices match the saved lists.
        BuildTiles(save.GetString("s.s.board", string.Empty, false));
        int[] kinds = Numbers(save.GetString("s.s.kinds", string.Empty, false));
        initialKinds = Numbers(save.GetString("s.s.initial", string.Empty, false));
        int[] matched = Numbers(save.GetString("s.s.matched", string.Empty, false));
        for (int i = 0; i < tiles.Count; i++)
            tiles[i].Kind = kinds[i];
        // Rebuilds the undo list oldest first. Matched tiles are hidden at once with no tween, and
        // their list items are created later by UpdateUndoList.
        for (int i = 0; i + 1 < matched.Length; i += 2)
        {
            UndoMatch undo = new UndoMatch();
            undo.TileA = tiles[matched[i]];
            undo.TileB = tiles[matched[i + 1]];
            foreach (Tile t in new Tile[] { undo.TileA, undo.TileB })
            {
                t.IsRemoved = true;
                t.gameObject.SetActive(false);
            }
            UndoList.Add(undo);
        }
        playTime = save.GetFloat("s.s.time", 0.0f, false);
        HasUsedHint = save.GetBool("s.s.hint", false, false);
        HasUsedShuffle = save.GetBool("s.s.shuffle", false, false);
        BoardState = BOARD_STATE.PLAYING;
        // The board data is looked up by layout file.
        SceneMain.Instance.TheBoardList.CurrentBoardData = SceneMain.Instance.TheBoardGroupList.FindBoard(BoardFile);
        if (show)
            ShowLoadedBoard();
    }

    private static int[] Numbers(string list)
    {
        // An empty string gives an empty array.
        return Array.ConvertAll(list.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries), int.Parse);
    }

    public void ShowLoadedBoard()
    {
        // false keeps the restored time and the hint and shuffle flags.
        StartBoard(false);
    }
    #endregion
}
