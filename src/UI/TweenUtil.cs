/*
 * Wraps LeanTween calls for popups, fades and button pulses. Each helper first sets the start
 * value directly, then tweens to the end value with time scale ignored, so animations still play
 * when the game's time scale is zero, and calls the optional onSuccess when the tween completes.
 * ShowPopup and HidePopup pick a transition from the popup's transitionType, with hiding played as
 * the reverse of showing.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace UI
{
    public static class TweenUtil
    {
        static float ScalePopupTime = 0.3f;
        static float SmallPopupScale = 0.8f;
        static float MovePopupTime = 0.9f;
        static float MoveBottomUpPopupTime = 0.6f;
        /// <summary>
        /// Local offsets 500 units above and below the resting position at zero, from which moving
        /// popups enter and to which they leave.
        /// </summary>
        public static Vector3 TopHiddenPosition = new Vector3(0, 500, 0);
        public static Vector3 BottomHiddenPosition = new Vector3(0, -500, 0);

        /// <summary>
        /// Must run before any tween is started; UIController calls it first in its own Init.
        /// </summary>
        public static void Init()
        {
            LeanTween.init();
        }

        public static void ShowPopup(Popup popup, Action onSuccess)
        {
            switch (popup.transitionType)
            {
                // None gives no animation and calls onSuccess right away, within this call.
                case PopupTransitionType.None:
                    onSuccess();
                    break;
                case PopupTransitionType.Scale:
                    // Grows from 0.8 to full scale over 0.3 seconds; easeOutBack overshoots past 1
                    // before settling.
                    Scale(popup.gameObject, SmallPopupScale * Vector3.one, Vector3.one, ScalePopupTime, LeanTweenType.easeOutBack, onSuccess);
                    break;
                case PopupTransitionType.TopDownOutBounce:
                    // Drops in from 500 units above over 0.9 seconds with a bounce at the end.
                    MoveLocal(popup.gameObject, TopHiddenPosition, Vector3.zero, MovePopupTime, LeanTweenType.easeOutBounce, onSuccess);
                    break;
                case PopupTransitionType.BottomUp:
                    MoveLocal(popup.gameObject, BottomHiddenPosition, Vector3.zero, MoveBottomUpPopupTime, LeanTweenType.easeOutBack, onSuccess);
                    break;
            }
        }

        public static void HidePopup(Popup popup, Action onSuccess)
        {
            switch (popup.transitionType)
            {
                case PopupTransitionType.None:
                    onSuccess();
                    break;
                case PopupTransitionType.Scale:
                    // Reverse of showing: shrinks from 1 to 0.8 with easeInBack, which first moves
                    // slightly the other way.
                    Scale(popup.gameObject, Vector3.one, SmallPopupScale * Vector3.one, ScalePopupTime, LeanTweenType.easeInBack, onSuccess);
                    break;
                case PopupTransitionType.TopDownOutBounce:
                    // Leaves upward at a constant speed, with no bounce, over the same 0.9
                    // seconds.
                    MoveLocal(popup.gameObject, Vector3.zero, TopHiddenPosition, MovePopupTime, LeanTweenType.linear, onSuccess);
                    break;
                case PopupTransitionType.BottomUp:
                    MoveLocal(popup.gameObject, Vector3.zero, BottomHiddenPosition, MoveBottomUpPopupTime, LeanTweenType.easeInBack, onSuccess);
                    break;
            }
        }

        public static void AlphaCanvas(CanvasGroup canvasGroup, float from, float to, float time, LeanTweenType tweenType, Action onSuccess)
        {
            // The start alpha is applied immediately so the tween begins from `from`, whatever the
            // group's current alpha.
            canvasGroup.alpha = from;
            LeanTween.alphaCanvas(canvasGroup, to, time).setEase(tweenType).setIgnoreTimeScale(true).setOnComplete(() =>
            {
                if (onSuccess != null)
                {
                    onSuccess();
                }
            });
        }

        public static void AlphaText(Text text, float from, float to, float time, LeanTweenType tweenType, Action onSuccess = null)
        {
            // Only the alpha channel changes; the RGB of the text color is kept.
            SetAlpha(text, from);
            LeanTween.alphaText(text.rectTransform, to, time).setEase(tweenType).setIgnoreTimeScale(true).setOnComplete(() =>
            {
                if (onSuccess != null)
                {
                    onSuccess();
                }
            });
        }

        public static void Scale(GameObject obj, Vector3 from, Vector3 to, float time, LeanTweenType tweenType, Action onSuccess = null)
        {
            // Unlike ScaleButton, scale is reset to `from` before tweening.
            obj.transform.localScale = from;
            LeanTween.scale(obj, to, time).setEase(tweenType).setIgnoreTimeScale(true).setOnComplete(() =>
            {
                if (onSuccess != null)
                {
                    onSuccess();
                }
            });
        }

        public static void MoveLocal(GameObject obj, Vector3 from, Vector3 to, float time, LeanTweenType tweenType, Action onSuccess)
        {
            obj.transform.localPosition = from;
            LeanTween.moveLocal(obj, to, time).setEase(tweenType).setIgnoreTimeScale(true).setOnComplete(() =>
            {
                if (onSuccess != null)
                {
                    onSuccess();
                }
            });
        }

        public static void AlphaImage(Image image, float from, float to, float time, LeanTweenType tweenType, Action onSuccess)
        {
            SetAlpha(image, from);
            LeanTween.alpha(image.rectTransform, to, time).setEase(tweenType).setIgnoreTimeScale(true).setOnComplete(() =>
            {
                if (onSuccess != null)
                {
                    onSuccess();
                }
            });
        }

        public static void SetAlpha(Image image, float alpha)
        {
            // Color is a struct, so it is copied, edited and assigned back; setting image.color.a
            // directly would not compile.
            Color c = image.color;
            c.a = alpha;
            image.color = c;
        }

        public static void SetAlpha(Text text, float alpha)
        {
            Color c = text.color;
            c.a = alpha;
            text.color = c;
        }

        public static void Value(float from, float to, float time, LeanTweenType tweenType, Action<float> onUpdate, Action onSuccess = null)
        {
            // onUpdate gets the interpolated value on each tween update and must not be null.
            LeanTween.value(from, to, time).setEase(tweenType).setIgnoreTimeScale(true).setOnUpdate((float value) =>
            {
                onUpdate(value);
            }).setOnComplete(() =>
            {
                if (onSuccess != null)
                {
                    onSuccess();
                }
            });
        }

		public static void Delay(float delay, Action action)
		{
            // A null action is allowed; the delay still elapses and nothing runs. Ignoring time
            // scale means the wait counts real time.
            LeanTween.delayedCall(delay, () =>
            {
                if (action != null)
                {
                    action();
                }
            }).setIgnoreTimeScale(true);
		}

		public static void ScaleButton(GameObject obj, Vector3 originalScale, Vector3 targetScale, float time, Action onSuccess = null)
		{
			// Pulses from the current scale to targetScale, then back to originalScale, each leg
			// taking `time`; with UIButton's 0.09 seconds the pulse lasts 0.18 seconds. onSuccess
			// fires only after the return leg.
			LeanTween.scale(obj, targetScale, time).setEase(LeanTweenType.easeInSine).setIgnoreTimeScale(true).setOnComplete(() =>
			{
				LeanTween.scale(obj, originalScale, time).setEase(LeanTweenType.easeInSine).setIgnoreTimeScale(true).setOnComplete(onSuccess);
			});
        }
    }
}
