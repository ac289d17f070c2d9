/*
 * Click handler for UI objects that plays a short scale pulse, then invokes its callbacks one
 * frame later. The static _isProcessing flag and the controller's input lock together let only one
 * button click be handled at a time across all buttons.
 */
using UnityEngine;
using UnityEngine.Events;

using System;
using System.Collections;

using UI;
using UniRx;

[RequireComponent (typeof (RectTransform))]
[DisallowMultipleComponent]
[ExecuteInEditMode]
public class UIButton : MonoBehaviour, UnityEngine.EventSystems.IPointerClickHandler
{
	public enum ButtonTweenType { None, ScaleUp }
	public const float ScaleTime = 0.09f;

	public GameObject ScaleTarget;
    public GameObject DisableObject;
    /// <summary>
    /// While false, clicks are ignored and DisableObject, if set, is shown.
    /// </summary>
    public BoolReactiveProperty Interactable = new BoolReactiveProperty(true);
	public ButtonTweenType TweenType = ButtonTweenType.ScaleUp;
	public float ScaleUpFactor = 1.25f;
    public bool DisableSound;

	public UnityEvent OnClick;
    public Action OnClickAction;
    public static Action<UIButton> OnClickSound;

	private Vector3 _originalScale;
	/// <summary>
	/// Static, so it is shared by every UIButton instance.
	/// </summary>
	private static bool _isProcessing = false;

	//////////////////////////////////////////////////////////
	// METHODS
	/////////////////////////////////////////////////////////
	void Start()
	{
		// Cached before the first pulse so repeated clicks return to the rest scale, not a
		// mid-pulse scale.
		UpdateOriginalScale();
        Interactable.Subscribe(value => UpdateInteractable(value));
	}

	private GameObject GetScaleTarget()
	{
		return ScaleTarget != null ? ScaleTarget : gameObject;
	}

    private void UpdateInteractable(bool interactable)
    {
        if (DisableObject != null)
        {
            DisableObject.SetActive(!interactable);
        }
    }

	public void OnPointerClick (UnityEngine.EventSystems.PointerEventData eventData)
    {
        if (!Interactable.Value)
            return;

        if (_isProcessing)
            return;

        _isProcessing = true;

        if (OnClickSound != null && !DisableSound)
        {
            OnClickSound(this);
        }

        // Paired with the Unlock in ProcessOnClickCo after the pulse and one frame have passed.
        UIController.Instance.Lock();

        switch (TweenType)
        {
            case ButtonTweenType.None:
                ProcessOnClick();
                break;
            case ButtonTweenType.ScaleUp:
                UI.TweenUtil.ScaleButton(GetScaleTarget(), _originalScale, _originalScale * ScaleUpFactor, ScaleTime, ProcessOnClick);
                break;

            default:
                break;
        }
	}

    private void ProcessOnClick()
    {
        StartCoroutine(ProcessOnClickCo());
    }
	
    private IEnumerator ProcessOnClickCo()
    {
        // Handlers run one frame after the pulse ends, with input already unlocked and the flag
        // cleared, so a handler may itself start new locks or clicks.
        yield return null;
        UIController.Instance.Unlock();
        _isProcessing = false;

        if (OnClickAction != null)
        {
            OnClickAction();
        }

        if (OnClick != null)
        {
            OnClick.Invoke();
        }
	}

	/// <summary>
	/// Call again if the target's rest scale changes, otherwise the pulse returns to the old cached
	/// scale.
	/// </summary>
	public void UpdateOriginalScale()
	{
		_originalScale = GetScaleTarget().transform.localScale;
	}
}
