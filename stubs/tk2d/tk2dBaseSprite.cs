// Stand-in for 2D Toolkit's tk2dBaseSprite: keeps its collection, sprite name, colour and scale
// (no renderer here).
using UnityEngine;

public class tk2dBaseSprite : MonoBehaviour
{
    public enum Anchor { LowerLeft, LowerCenter, LowerRight, MiddleLeft, MiddleCenter, MiddleRight, UpperLeft, UpperCenter, UpperRight }

    public tk2dSpriteCollectionData Collection;
    public string spriteName = string.Empty;

    public Color color { get; set; } = Color.white;
    public Vector3 scale { get; set; } = Vector3.one;

    /// <summary>Picks a sprite of the current collection by name; false when the collection lacks it.</summary>
    public bool SetSprite(string name)
    {
        spriteName = name;
        return Collection != null && Collection.GetSpriteDefinition(name) != null;
    }

    public bool SetSprite(tk2dSpriteCollectionData newCollection, string name)
    {
        Collection = newCollection;
        return SetSprite(name);
    }

    public tk2dSpriteDefinition CurrentSprite
    {
        get { return Collection.GetSpriteDefinition(spriteName); }
    }
}
