// Stand-in for the LeanTween tweening library: eased tweens advanced each frame by an updater object that init creates.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Only seven ease types exist here; LeanTween's own enum has many more, such as easeInOutQuad.
/// </summary>
public enum LeanTweenType { linear, easeOutBack, easeInBack, easeOutBounce, easeOutQuad, easeInQuad, easeInSine }

public class LTDescr
{
    internal UnityEngine.Object target;
    internal bool hasTarget;
    internal Vector3 from, to;
    internal Action<Vector3> apply;
    internal float time, elapsed;
    internal LeanTweenType ease = LeanTweenType.linear;
    internal bool ignoreTimeScale;
    internal Action onComplete;
    internal Action<float> onUpdate;

    public LTDescr setEase(LeanTweenType ease) { this.ease = ease; return this; }
    public LTDescr setIgnoreTimeScale(bool ignore) { ignoreTimeScale = ignore; return this; }
    public LTDescr setOnComplete(Action onComplete) { this.onComplete = onComplete; return this; }
    public LTDescr setOnUpdate(Action<float> onUpdate) { this.onUpdate = onUpdate; return this; }

    internal static float Ease(LeanTweenType type, float t)
    {
        const float s = 1.70158f;
        switch (type)
        {
            case LeanTweenType.easeOutBack: t -= 1; return t * t * ((s + 1) * t + s) + 1;
            case LeanTweenType.easeInBack: return t * t * ((s + 1) * t - s);
            case LeanTweenType.easeOutQuad: return t * (2 - t);
            case LeanTweenType.easeInQuad: return t * t;
            case LeanTweenType.easeInSine: return 1 - (float)Math.Cos(t * Math.PI / 2);
            case LeanTweenType.easeOutBounce:
                if (t < 1 / 2.75f) return 7.5625f * t * t;
                if (t < 2 / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + 0.75f; }
                if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return 7.5625f * t * t + 0.9375f; }
                t -= 2.625f / 2.75f; return 7.5625f * t * t + 0.984375f;
            default: return t;
        }
    }

    /// <summary>
    /// Advances by one frame; returns true when the tween has ended.
    /// </summary>
    internal bool Step()
    {
        elapsed += ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
        bool done = elapsed >= time;
        float e = done ? 1 : Ease(ease, elapsed / time);
        Vector3 v = done ? to : new Vector3(from.x + (to.x - from.x) * e, from.y + (to.y - from.y) * e, from.z + (to.z - from.z) * e);
        if (apply != null) apply(v);
        if (onUpdate != null) onUpdate(v.x);
        return done;
    }
}

public static class LeanTween
{
    static readonly List<LTDescr> _tweens = new List<LTDescr>();
    static GameObject _updater;

    class Updater : MonoBehaviour
    {
        void Update()
        {
            foreach (LTDescr tween in _tweens.ToArray())
            {
                if (tween.hasTarget && tween.target == null)
                {
                    _tweens.Remove(tween);
                }
                else if (tween.Step())
                {
                    _tweens.Remove(tween);
                    if (tween.onComplete != null) tween.onComplete();
                }
            }
        }
    }

    public static void init()
    {
        if (_updater != null) return;
        // A new updater (first run, or after the old one was destroyed) starts with no tweens.
        _tweens.Clear();
        _updater = new GameObject("~LeanTween");
        _updater.AddComponent<Updater>();
        UnityEngine.Object.DontDestroyOnLoad(_updater);
    }

    static LTDescr Add(UnityEngine.Object target, float time, Vector3 from, Vector3 to, Action<Vector3> apply)
    {
        init();
        LTDescr tween = new LTDescr { target = target, hasTarget = target != null, time = time, from = from, to = to, apply = apply };
        _tweens.Add(tween);
        return tween;
    }

    static Vector3 X(float value) { return new Vector3(value, 0, 0); }

    static Action<Vector3> Alpha(Graphic graphic)
    {
        return v => { Color c = graphic.color; c.a = v.x; graphic.color = c; };
    }

    public static LTDescr alphaCanvas(CanvasGroup canvasGroup, float to, float time)
    {
        return Add(canvasGroup, time, X(canvasGroup.alpha), X(to), v => canvasGroup.alpha = v.x);
    }

    public static LTDescr alphaText(RectTransform rectTransform, float to, float time)
    {
        Text text = rectTransform.GetComponent<Text>();
        return Add(text, time, X(text.color.a), X(to), Alpha(text));
    }

    public static LTDescr alpha(RectTransform rectTransform, float to, float time)
    {
        Graphic graphic = rectTransform.GetComponent<Graphic>();
        return Add(graphic, time, X(graphic.color.a), X(to), Alpha(graphic));
    }

    public static LTDescr scale(GameObject gameObject, Vector3 to, float time)
    {
        return Add(gameObject, time, gameObject.transform.localScale, to, v => gameObject.transform.localScale = v);
    }

    public static LTDescr moveLocal(GameObject gameObject, Vector3 to, float time)
    {
        return Add(gameObject, time, gameObject.transform.localPosition, to, v => gameObject.transform.localPosition = v);
    }

    public static LTDescr value(float from, float to, float time)
    {
        return Add(null, time, X(from), X(to), null);
    }

    public static LTDescr delayedCall(float delay, Action callback)
    {
        return Add(null, delay, X(0), X(0), null).setOnComplete(callback);
    }
}
