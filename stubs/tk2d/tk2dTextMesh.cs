// Stand-in for 2D Toolkit's tk2dTextMesh: keeps its text, colour and maxChars; there is no mesh to
// commit to.
using UnityEngine;

public class tk2dTextMesh : MonoBehaviour
{
    public string text = string.Empty;
    public int maxChars = 255;
    public Color color = Color.white;

    public void Commit()
    {
    }

    /// <summary>Sets the colour and commits, so GoKit can tween it by name.</summary>
    public Color colorCommit
    {
        get { return color; }
        set { color = value; Commit(); }
    }
}
