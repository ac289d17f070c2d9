/*
 * Button that runs the normal click handling first and then, for Back buttons, calls
 * UIController.Back. After that it reports every click's type to OnClickAction.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ButtonExt : Button
{
    public enum ButtonType
    {
        Normal,
        Back
    }

    public ButtonType buttonType;

    /// <summary>
    /// Static, so one handler serves all ButtonExt instances.
    /// </summary>
    public static Action<ButtonType> OnClickAction { get; set; }

    public override void OnPointerClick(PointerEventData eventData)
    {
        base.OnPointerClick(eventData);
        if (buttonType == ButtonType.Back)
        {
            if (UIController.Instance != null)
                UIController.Instance.Back();
        }
        if (OnClickAction != null)
            OnClickAction(buttonType);
    }
}
