/*
 * Creates UI prefabs on demand, caches one instance per type name, and drives screen switches,
 * popup show and hide tweens, elements, loading, floating notices and the Escape key. A counted
 * input lock disables the EventSystem while any popup transition, button pulse, screen action wait
 * or loading overlay is running. Showing a popup pushes its hide action onto a back stack; Escape
 * or a popup's Close pops the top entry, and an empty stack offers a quit confirmation.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UI;
using Screen = UI.Screen;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

using UniRx;

using Firebase.Analytics;

/// <summary>
/// Singleton that owns screens, popups, elements, the input lock, fades, loading and the back
/// stack. Only the first instance registers itself and survives scene loads; later copies are
/// destroyed.
/// </summary>
public class UIController : MonoBehaviour, IUIController
{
    static IUIController instance;

    public static IUIController Instance
    {
        get
        {
            return instance;
        }
    }

    /// <summary>
    /// Cache of created objects keyed by the type's short Name, so two types with the same name in
    /// different namespaces share one entry.
    /// </summary>
    Dictionary<string, GameObject> dict = new Dictionary<string, GameObject>();

    public EventSystem eventSystem;

    public GameObject screenParent;
    public GameObject elementParent;
    public GameObject popupParent;
    public GameObject commonPopupParent;

    public Image fadeLayer;
    public GameObject errorTextPrefab;
    public CanvasGroup loadingLayer;
    public GameObject loadingIcon;

    /// <summary>
    /// Counts nested Lock calls; the EventSystem is disabled while it is above zero.
    /// </summary>
    private int lockLevel = 0;

    //////////////////////////////////////////////////////////
    // BACK KEY
    //////////////////////////////////////////////////////////
    Stack<Action> backStack = new Stack<Action>();

    //////////////////////////////////////////////////////////
    // INIT
    //////////////////////////////////////////////////////////
    void Awake()
    {
        if (instance == null)
        {
            instance = this;
            GameObject.DontDestroyOnLoad(this.gameObject);
            this.Init();
        }
        else
        {
            GameObject.Destroy(this.gameObject);
        }
    }

    private void Init()
    {
        TweenUtil.Init();

        // Starts with the fade image fully opaque and reveals the first frame.
        this.FadeIn(null);

        // Preloaded under commonPopupParent; later ShowPopup calls find them in the cache and
        // reuse them there instead of creating them under popupParent.
        this.LoadPopup<ConfirmPopup>(commonPopupParent);
        this.LoadPopup<NotifyPopup>(commonPopupParent);
    }

    void Update()
    {
        // Escape is ignored while input is locked, because Lock disables the EventSystem.
        if (Input.GetKeyUp(KeyCode.Escape) && eventSystem.enabled)
        {
            this.Back();
        }

        if (loadingLayer.alpha > 0)
        {
            // Spins the loading icon at 600 degrees per second while the loading layer is at all
            // visible.
            loadingIcon.transform.Rotate(0, 0, -600f * Time.deltaTime);
        }
    }

    //////////////////////////////////////////////////////////
    // SCREEN
    //////////////////////////////////////////////////////////
    private Screen curScreen = null;

    public void SwitchScreen<T>(params object[] param) where T : Screen
    {
        Action switchMethod = () =>
        {
            this.SwitchScreenImmediate<T>(param);
        };

        // Switching from another screen takes a 0.4 s fade out, the swap, then a 0.4 s fade in;
        // the first screen is swapped in at once while the fade image clears.
        if (curScreen != null)
        {
            this.FadeOutFadeIn(switchMethod);
        }
        else
        {
            switchMethod();
            this.FadeIn(null);
        }
    }

    public void SwitchScreenImmediate<T>(params object[] param) where T : Screen
    {
        if (curScreen != null)
        {
            // The old screen gets OnHide before deactivation; the new one is activated before
            // OnShow so coroutines and tweens started there can run.
            curScreen.OnHide();
            curScreen.gameObject.SetActive(false);
        }

        Type type = typeof(T);
        GameObject obj = GetObject(type, screenParent);

        curScreen = obj.GetComponent<T>();
        curScreen.gameObject.SetActive(true);
        curScreen.OnShow(param);
    }

    public void LoadScreen<T>() where T : Screen
    {
        // Only creates and caches the screen, left inactive, so a later switch does not pay the
        // load cost.
        this.GetScreen<T>();
    }

    public T GetScreen<T>() where T : Screen
    {
        Type type = typeof(T);
        GameObject obj = GetObject(type, screenParent);
        return obj.GetComponent<T>();
    }

    public void SetMainScreenAction<T>(Action<Action> action) where T : Screen
    {
        // Creates the screen if needed; the action runs on that screen's next OnShow.
        this.GetScreen<T>().SetMainAction(action);
    }

    public void QueueAction<T>(Action<Action> action) where T : Screen
    {
        this.GetScreen<T>().QueueAction(action);
    }

    public Screen GetCurrentScreen()
    {
        return curScreen;
    }

    //////////////////////////////////////////////////////////
    // POPUP
    //////////////////////////////////////////////////////////
    public void ShowPopup<T>(params object[] data) where T : Popup
    {
        this.ShowPopup<T>(null, data);
    }

    public void ShowPopup<T>(Action onClose, params object[] data) where T : Popup
    {
        Type type = typeof(T);
        GameObject obj = GetObject(type, popupParent);

        // The popup sits inside a PopupHolder clone; activating the holder and moving it last in
        // its sibling order draws it above other popups.
        Transform holder = obj.transform.parent;
        holder.gameObject.SetActive(true);
        holder.SetAsLastSibling();

        T popup = obj.GetComponent<T>();
        popup.OnShow(data);

        Action showMethod = () =>
        {
            popup.OnShowFinish();
            Unlock();
        };

        // Input is locked during the show tween and unlocked in showMethod after OnShowFinish.
        Lock();
        TweenUtil.ShowPopup(popup, showMethod);

        Action hideMethod = () =>
        {
            Lock();
            TweenUtil.HidePopup(popup, () =>
            {
                holder.gameObject.SetActive(false);

                // After the hide tween the holder is deactivated, and unlocking, OnHide (which
                // runs the Popup.Close callback) and onClose wait one more frame.
                StartCoroutine(DelayOneFrame(() =>
                {
                    Unlock();

                    popup.OnHide();

                    if (onClose != null)
                    {
                        onClose();
                    }
                }));
            });
        };

        // Closing the popup calls Back, which pops whatever hide action is on top of the stack.
        this.backStack.Push(hideMethod);
        popup.OnClose = Back;
    }

    IEnumerator DelayOneFrame(Action onSuccess)
    {
        yield return null;
        if (onSuccess!=null)
        {
            onSuccess();
        }
    }

    public void LoadPopup<T>() where T : Popup
    {
        GetObject(typeof(T), popupParent);
    }

    private void LoadPopup<T>(GameObject parent) where T : Popup
    {
        GetObject(typeof(T), parent);
    }

    /// <summary>
    /// On a cache miss, clones the prefab from Resources under Screen/, Popup/ or Element/ plus the
    /// type name; e.g. ConfirmPopup loads Popup/ConfirmPopup inside a new PopupHolder. Screens and
    /// elements start inactive, popups start with their holder inactive, and each gets OnCreate
    /// once.
    /// </summary>
    private GameObject GetObject(Type type, GameObject parent)
    {
        string name = type.Name;

        GameObject obj = null;

        dict.TryGetValue(name, out obj);
        if (obj == null)
        {
            if (type.IsSubclassOf(typeof(Popup)))
            {
                GameObject popupHolder = UIUtil.Clone(typeof(PopupHolder).Name, parent);
                obj = UIUtil.Clone(GetPathPopup(name), popupHolder);
                popupHolder.SetActive(false);
            }
            else if (type.IsSubclassOf(typeof(Screen)))
            {
                obj = UIUtil.Clone(GetPathScreen(name), parent);
                obj.SetActive(false);
            }
            else if (type.IsSubclassOf(typeof(Element)))
            {
                obj = UIUtil.Clone(GetPathElement(name), parent);
                obj.SetActive(false);
            }

            obj.GetComponent<UIBase>().OnCreate();
            dict[name] = obj;
        }
        return obj;
    }

    private string GetPathScreen(string name)
    {
        return string.Format("Screen/{0}", name);
    }

    private string GetPathPopup(string name)
    {
        return string.Format("Popup/{0}", name);
    }

    private string GetPathElement(string name)
    {
        return string.Format("Element/{0}", name);
    }

    //////////////////////////////////////////////////////////
    // ELEMENT
    //////////////////////////////////////////////////////////
    public void ShowElement<T>(params object[] param) where T : Element
    {
        GameObject obj = GetObject(typeof(T), elementParent);
        obj.SetActive(true);

        obj.GetComponent<T>().OnShow(param);
    }

    public void HideElement<T>() where T : Element
    {
        GameObject obj = GetObject(typeof(T), elementParent);
        obj.SetActive(false);

        obj.GetComponent<T>().OnHide();
    }

    public void Confirm(string message, Action onYes, Action onNo)
    {
        // message, onYes and onNo all go to ConfirmPopup.OnShow as data; no close callback is set.
        this.ShowPopup<ConfirmPopup>(message, onYes, onNo);
    }

    public void Notify(string message, Action onClose)
    {
        // Both arguments bind to the params data, so onClose reaches NotifyPopup.OnShow rather
        // than the ShowPopup close callback.
        this.ShowPopup<NotifyPopup>(message, onClose);
    }

    //////////////////////////////////////////////////////////
    // LOCK UI
    //////////////////////////////////////////////////////////
    public void Lock()
    {
        // Example: two Locks raise the level to 2; the first Unlock leaves 1 and input stays off,
        // the second restores it.
        if (lockLevel == 0)
        {
            eventSystem.enabled = false;
        }

        lockLevel++;
    }

    public void Unlock()
    {
        if (lockLevel == 1)
        {
            eventSystem.enabled = true;
        }

        lockLevel--;
    }

    //////////////////////////////////////////////////////////
    // FADE
    //////////////////////////////////////////////////////////
    public void FadeIn(Action onSuccess)
    {
        fadeLayer.enabled = true;
        TweenUtil.AlphaImage(fadeLayer, 1, 0, 0.4f, LeanTweenType.linear, () =>
        {
            // The image is disabled once clear so it no longer blocks raycasts.
            fadeLayer.enabled = false;
            if (onSuccess != null)
            {
                onSuccess();
            }
        });
    }

    public void FadeOut(Action onSuccess)
    {
        fadeLayer.enabled = true;
        // Leaves the fade image enabled and opaque; FadeIn clears it.
        TweenUtil.AlphaImage(fadeLayer, 0, 1, 0.4f, LeanTweenType.linear, onSuccess);
    }

    public void FadeOutFadeIn(Action onSwitch)
    {
        this.FadeOut(() =>
        {
            onSwitch();
            this.FadeIn(null);
        });
    }

    //////////////////////////////////////////////////////////
    // BACK
    //////////////////////////////////////////////////////////
    public void Back()
    {
        if (backStack.Count > 0)
        {
            Action action = backStack.Pop();
            action();   
        }
        else
        {
            // With nothing to close, Escape asks before quitting; the confirm popup itself pushes
            // a hide action, so a second Escape closes it.
            this.Confirm(Service<Localize>.Instance.Get("QUIT_CONFIRM"), () =>
            {
                Application.Quit();
            }, null);
        }
    }

    //////////////////////////////////////////////////////////
    // NOTIFY
    //////////////////////////////////////////////////////////
    public void NotifyText(string text)
    {
        this.NotifyText(text, false);
    }

    public void NotifyTextUp(string text)
    {
        this.NotifyText(text, true);
    }

    private void NotifyText(string text, bool moveUp)
    {
        // Each call clones a new copy of the notice prefab as its sibling and shows it; the prefab
        // object itself is left as is.
        GameObject obj = UIUtil.Clone(errorTextPrefab, errorTextPrefab.transform.parent.gameObject);
        obj.GetComponent<NotifyText>().Show(text, moveUp);
        obj.SetActive(true);
    }

    //////////////////////////////////////////////////////////
    // LOADING
    //////////////////////////////////////////////////////////
    private int loadingLevel = 0;

    public void ShowLoading()
    {
        // Counted like the lock: only the first ShowLoading fades the layer in over 0.15 s and
        // only the last HideLoading fades it out, while each call also locks or unlocks input.
        if (loadingLevel == 0)
        {
            TweenUtil.AlphaCanvas(loadingLayer, 0, 1, 0.15f, LeanTweenType.linear, null);
        }

        loadingLevel++;

        this.Lock();
    }

    public void HideLoading()
    {
        if (loadingLevel == 1)
        {
            TweenUtil.AlphaCanvas(loadingLayer, 1, 0, 0.15f, LeanTweenType.linear, null);
        }

        loadingLevel--;

        this.Unlock();
    }
}
