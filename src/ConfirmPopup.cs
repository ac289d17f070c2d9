/*
 * Popup that shows a message with yes and no buttons, and on each button hands the matching
 * callback to Close.
 */
using UnityEngine.UI;
using System;

public class ConfirmPopup : UI.Popup
{
    public Text txtMessage;
    private Action onYes;
    private Action onNo;

    /// <summary>
    /// The data must hold three items in this order: message text, yes callback, no callback.
    /// </summary>
    public override void OnShow(params object[] data)
    {
        txtMessage.text = (string)data[0];
        onYes = (Action)data[1];
        onNo = (Action)data[2];
    }
    public void OnYes()
    {
        Close(onYes);
    }

    public void OnNo()
    {
        Close(onNo);
    }
}
