using UnityEngine;

/// <summary>
/// The house interstitial from the feed's [interstitial] section: "image=" and "link=" lines.
/// It shows once its image has come; a click opens the link.
/// </summary>
public class NorvitiaAdInterstitial : MonoBehaviour
{
    public NorvitiaAdBanner Ad;
    private bool waitingForImage = false;

    public void ProcessTextFile(string text)
    {
        Ad.ProcessTextFile(text);
        waitingForImage = true;
    }

    void Update()
    {
        if (waitingForImage && Ad.IsReady)
        {
            waitingForImage = false;
            SceneMain.Instance.TransformPanelNorvitiaAdInterstitial.gameObject.SetActive(true);
        }
    }

    public void ButtonClickedAd()
    {
        Ad.ButtonClickedAd();
        ButtonClose();
    }

    public void ButtonClose()
    {
        SceneMain.Instance.TransformPanelNorvitiaAdInterstitial.gameObject.SetActive(false);
    }
}
