/*
 * A popup that shows its first argument with a leading "+" until OK closes it.
 */
using UnityEngine.UI;

public class IncreaseCoinPopup : UI.Popup
{
    public Text txtAmount;

    public override void OnShow(params object[] data)
    {
        txtAmount.text = "+" + data[0];
    }

    public void OnOk()
    {
        Close();
    }
}
