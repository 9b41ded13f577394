using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The strings of the current language, from the "texts/&lt;language&gt;" resource: lines of
/// "KEY=text", with "\n" for a line break. Keys match without regard to case, and a key the
/// language lacks falls back to English.
/// </summary>
public class TextManager
{
    private Dictionary<string, string> texts;
    private Dictionary<string, string> english;

    public TextManager()
    {
        Refresh();
    }

    /// <summary>
    /// Reloads the strings for Globals.GameLanguage.
    /// </summary>
    public void Refresh()
    {
        english = Load("english");
        string language = Globals.GetLanguageString();
        texts = (language == "english") ? english : Load(language);
    }

    private static Dictionary<string, string> Load(string language)
    {
        Dictionary<string, string> result = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        TextAsset asset = Resources.Load("texts/" + language, typeof(TextAsset)) as TextAsset;
        foreach (string line in asset.text.Split('\n'))
        {
            int split = line.IndexOf('=');
            if (split > 0)
                result[line.Substring(0, split).Trim()] = line.Substring(split + 1).TrimEnd('\r').Replace("\\n", "\n");
        }
        return result;
    }

    public string GetText(string key, string defaultText = "")
    {
        string text;
        if (texts.TryGetValue(key, out text) || english.TryGetValue(key, out text))
            return text;
        return defaultText;
    }

    /// <summary>
    /// Replaces a word in every loaded string, English fallback included.
    /// </summary>
    public void ReplaceOnAll(string find, string replace)
    {
        foreach (Dictionary<string, string> table in new Dictionary<string, string>[] { texts, english })
        {
            foreach (string key in new List<string>(table.Keys))
                table[key] = table[key].Replace(find, replace);
        }
    }
}
