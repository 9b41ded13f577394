using UnityEngine;

/// <summary>
/// A short notice with an icon ("progress", "check" or "cross"). It closes by itself after a few
/// seconds unless told to stay, and a staying "progress" icon spins until the next notice.
/// </summary>
public class PopupMessageBehaviour : MonoBehaviour
{
    public const float SHOW_TIME = 3.0f;

    public tk2dTextMesh LabelText;
    public tk2dBaseSprite SpriteIcon;
    private bool spinning = false;
    private float hideTime = -1.0f;

    public void Show(string text, string icon, bool stay = false, bool spin = false)
    {
        CancelHide();
        kTools.SetText(LabelText, text);
        SpriteIcon.SetSprite(icon);
        SpriteIcon.transform.localRotation = Quaternion.identity;
        spinning = spin;
        SceneMain.Instance.TransformPanelPopupMessage.gameObject.SetActive(true);
        if (!stay)
            hideTime = Time.time + SHOW_TIME;
    }

    private void CancelHide()
    {
        hideTime = -1.0f;
    }

    public void ButtonClose()
    {
        CancelHide();
        spinning = false;
        SceneMain.Instance.TransformPanelPopupMessage.gameObject.SetActive(false);
    }

    void Update()
    {
        if (spinning)
            SpriteIcon.transform.Rotate(-Vector3.forward * 360 * Time.deltaTime);
        if (hideTime >= 0.0f && Time.time >= hideTime)
            ButtonClose();
    }
}
