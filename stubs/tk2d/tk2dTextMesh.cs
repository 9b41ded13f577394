// Stand-in for 2D Toolkit's tk2dTextMesh: keeps its text, colour and maxChars; the text is cut to
// maxChars when committed.
using UnityEngine;

public class tk2dTextMesh : MonoBehaviour
{
    public string text = string.Empty;
    public int maxChars = 255;
    public Color color = Color.white;

    /// <summary>The text as committed to the mesh.</summary>
    public string committedText { get; private set; } = string.Empty;

    public void Commit()
    {
        string t = text ?? string.Empty;
        committedText = t.Length > maxChars ? t.Substring(0, maxChars) : t;
    }

    /// <summary>Sets the colour and commits, so GoKit can tween it by name.</summary>
    public Color colorCommit
    {
        get { return color; }
        set { color = value; Commit(); }
    }
}
