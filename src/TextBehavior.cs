using UnityEngine;

/// <summary>
/// Shows the text of Key in the current language on the text mesh of its object, and follows
/// language changes through Globals.ListLocalizeText.
/// </summary>
[RequireComponent(typeof(tk2dTextMesh))]
public class TextBehavior : MonoBehaviour
{
    public string Key = string.Empty;

    void Awake()
    {
        Globals.ListLocalizeText.Add(this);
        SetLocalizedText();
    }

    void OnDestroy()
    {
        Globals.ListLocalizeText.Remove(this);
    }

    public void SetLocalizedText()
    {
        tk2dTextMesh textMesh = GetComponent<tk2dTextMesh>();
        if (textMesh != null)
        {
            kTools.SetText(textMesh, Globals.TextManager.GetText(Key, Key));
        }
    }
}
