// Stand-in for 2D Toolkit's tk2dSpriteDefinition: a sprite's name and size.
using UnityEngine;

public class tk2dSpriteDefinition
{
    public string name;
    public Vector3 size;

    public tk2dSpriteDefinition(string name, float width, float height)
    {
        this.name = name;
        size = new Vector3(width, height, 0f);
    }

    public Bounds GetBounds()
    {
        return new Bounds(Vector3.zero, size);
    }
}
