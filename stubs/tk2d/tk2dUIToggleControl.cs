// Stand-in for 2D Toolkit's tk2dUIToggleControl: a click flips IsOn and sends the toggle message
// to its target, as wired in the scene.
using UnityEngine;

public class tk2dUIToggleControl : MonoBehaviour
{
    public bool IsOn;
    public GameObject sendMessageTarget;
    public string SendMessageOnToggleMethodName = string.Empty;

    public void ButtonToggle()
    {
        IsOn = !IsOn;
        if (sendMessageTarget != null && SendMessageOnToggleMethodName.Length > 0)
            sendMessageTarget.SendMessage(SendMessageOnToggleMethodName, this);
    }
}
