using UnityEngine;

/// <summary>
/// Tile metrics of a tileset, set by SceneMain.SetTileset, and its sprites.
/// </summary>
public class Tileset
{
    public string ID = string.Empty;
    /// <summary>
    /// Width and height of half a tile, the step of the board grid.
    /// </summary>
    public float TileWidth = 19.0f;
    public float TileHeight = 28.0f;
    /// <summary>
    /// Shift of each layer, so upper layers show their depth.
    /// </summary>
    public float TileLayerWidth = 4.0f;
    public float TileLayerHeight = 5.0f;
    public int NumTiles = 42;
    public float UndoScale = 0.75f;
    public float MatchOffset = 14.0f;
    public float UndoListHeight = 46.0f;
    public Vector3 ColliderSize = new Vector3(60.0f, 78.0f, 1f);
    public Vector3 ColliderCenter = new Vector3(1, 0, 0);
    public Color ColorDarken = new Color(0.5f, 0.5f, 0.5f, 1.0f);
    public tk2dSpriteCollectionData SpriteCollectionData;
}
