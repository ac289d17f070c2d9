/*
 * Floating notification text that animates in, waits, animates out and then destroys its own game
 * object.
 */
using UnityEngine;
using UnityEngine.UI;

public class NotifyText : MonoBehaviour
{
    private const float TimeDestroy = 2;
    public Text txtText;
    public float showTime = 0.2f;
    public float delayTime = 0.2f;
    public float hideTime = 0.1f;
    public float hideTimeMove = 1f;
    public float topPosition = 100f;
    /// <summary>
    /// Scale and fade-in run side by side, and only the fade's callback drives the next step. With
    /// the default values, the moveUp path destroys the object after 0.2 + 0.2 + 1 + 2 = 3.4, while
    /// the other path takes 0.2 + 0.2 + 0.1 = 0.5.
    /// </summary>
    public void Show(string text, bool moveUp)
    {
        txtText.text = text;
        UI.TweenUtil.Scale(txtText.gameObject, Vector3.zero, Vector3.one, showTime, LeanTweenType.easeOutBack);
        UI.TweenUtil.AlphaText(txtText, 0, 1, showTime, LeanTweenType.easeOutQuad, () =>
        {
            UI.TweenUtil.Delay(delayTime, () =>
            {
                if (moveUp)
                {
                    UI.TweenUtil.AlphaText(txtText, 1, 0, hideTimeMove, LeanTweenType.easeInQuad);
                    // Starts from the local origin, whatever the text's current position, and
                    // rises by topPosition while it fades.
                    UI.TweenUtil.MoveLocal(txtText.gameObject, Vector3.zero, new Vector3(0, topPosition, 0), hideTimeMove, LeanTweenType.easeOutQuad, () =>
                    {
                        UI.TweenUtil.Delay(TimeDestroy, () =>
                        {
                            Destroy(this.gameObject);
                        });
                    });
                }
                else
                {
                    UI.TweenUtil.AlphaText(txtText, 1, 0, hideTime, LeanTweenType.easeInQuad, () =>
                    {
                        Destroy(this.gameObject);
                    });
                }
            });
        });
    }
}
