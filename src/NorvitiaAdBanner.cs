using UnityEngine;

/// <summary>
/// The house banner from the feed's [banner] section: "image=" and "link=" lines. It is ready
/// once its image has come, and a click opens the link.
/// </summary>
public class NorvitiaAdBanner : MonoBehaviour
{
    public NorvitiaDownloadTexture Image;
    public string Link = string.Empty;

    public bool IsReady
    {
        get { return Image.isDone; }
    }

    public void ProcessTextFile(string text)
    {
        foreach (string line in text.Split('\n'))
        {
            int split = line.IndexOf('=');
            if (split < 0)
                continue;
            string key = line.Substring(0, split).Trim().ToLower();
            string value = line.Substring(split + 1).Trim();
            if (key == "image")
                Image.url = value;
            else if (key == "link")
                Link = value;
        }
        if (!string.IsNullOrEmpty(Image.url))
            Image.DownloadTexture();
    }

    public void ButtonClickedAd()
    {
        if (!string.IsNullOrEmpty(Link))
            Application.OpenURL(Link);
    }
}
