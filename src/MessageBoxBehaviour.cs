using System;
using UnityEngine;

/// <summary>
/// The message box: OK, YES_NO and RATE boxes. A button closes the box and hands the reply to the
/// caller's callback; Back answers as "no".
/// </summary>
public class MessageBoxBehaviour : MonoBehaviour
{
    public enum MSGBOX_TYPE { OK, YES_NO, RATE }
    public enum MSGBOX_RESULT { CONFIRM, CANCEL }

    public tk2dTextMesh LabelText;
    public tk2dTextMesh LabelButtonConfirm;
    public tk2dTextMesh LabelButtonCancel;
    public GameObject GoButtonCancel;

    public bool IsActive = false;
    private MSGBOX_TYPE boxType;
    private Action<MSGBOX_RESULT> onReply;

    /// <summary>
    /// button3 is not shown: no box here has a third button.
    /// </summary>
    public void Show(MSGBOX_TYPE type, string text, string button1, string button2, string button3, Action<MSGBOX_RESULT> reply = null)
    {
        if (type == MSGBOX_TYPE.RATE)
        {
            text = Globals.TextManager.GetText("rate message", "");
            button1 = Globals.TextManager.GetText("rate now", "");
            button2 = Globals.TextManager.GetText("later", "");
        }
        boxType = type;
        onReply = reply;
        kTools.SetText(LabelText, text);
        kTools.SetText(LabelButtonConfirm, button1);
        kTools.SetText(LabelButtonCancel, button2);
        GoButtonCancel.SetActive(type != MSGBOX_TYPE.OK);

        IsActive = true;
        SceneMain.Instance.TransformPanelMessageBox.gameObject.SetActive(true);
    }

    public void ButtonConfirm()
    {
        if (boxType == MSGBOX_TYPE.RATE)
        {
            Globals.TheOptions.RateShow = false;
            Application.OpenURL(NorvitiaNetwork.Instance.GetUrlRateReview());
        }
        Close(MSGBOX_RESULT.CONFIRM);
    }

    public void ButtonCancel()
    {
        if (boxType == MSGBOX_TYPE.RATE)
        {
            // Asked again after another round of completed boards.
            Globals.TheOptions.RateAskCount = 0;
        }
        Close(MSGBOX_RESULT.CANCEL);
    }

    public void ButtonBack()
    {
        ButtonCancel();
    }

    /// <summary>
    /// The box is closed before the reply, so the callback may open the next box.
    /// </summary>
    private void Close(MSGBOX_RESULT result)
    {
        if (!IsActive)
            return;
        IsActive = false;
        SceneMain.Instance.TransformPanelMessageBox.gameObject.SetActive(false);
        Action<MSGBOX_RESULT> reply = onReply;
        onReply = null;
        if (reply != null)
            reply(result);
    }
}
