/*
 * Single-button popup that shows a message and hands its stored callback to Close when OK is
 * pressed.
 */
using UnityEngine.UI;
using System;

public class NotifyPopup : UI.Popup
{
    public Text txtMessage;
    private Action onOk;

    public override void OnShow(params object[] data)
    {
        txtMessage.text = (string)data[0];
        onOk = (Action)data[1];
    }

    public void OnOk()
    {
        Close(onOk);
    }
}
