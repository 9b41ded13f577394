// Stand-in for 2D Toolkit's tk2dSpriteCollectionData. The art is a blank placeholder: the
// collection is a text file of lines "<sprite name> <width> <height>" ('#' starts a comment).
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public class tk2dSpriteCollectionData : MonoBehaviour, ITextAsset
{
    public readonly List<tk2dSpriteDefinition> spriteDefinitions = new List<tk2dSpriteDefinition>();

    public tk2dSpriteDefinition GetSpriteDefinition(string spriteName)
    {
        foreach (tk2dSpriteDefinition def in spriteDefinitions)
        {
            if (def.name == spriteName)
                return def;
        }
        return null;
    }

    void ITextAsset.LoadText(string assetName, string text)
    {
        foreach (string raw in text.Split('\n'))
        {
            string line = raw.Trim();
            if (line.Length == 0 || line.StartsWith("#"))
                continue;
            string[] parts = line.Split(new[] { ' ', '\t' }, System.StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length >= 3)
                spriteDefinitions.Add(new tk2dSpriteDefinition(parts[0], float.Parse(parts[1], CultureInfo.InvariantCulture), float.Parse(parts[2], CultureInfo.InvariantCulture)));
        }
    }
}
