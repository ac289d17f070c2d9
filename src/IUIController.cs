/*
 * The UI navigation contract. There is one current screen, switched by type with parameters, and
 * popups shown over it with an optional close callback. Elements are shown and hidden by type,
 * alongside confirm and notice dialogs, input locking, fades, back and loading.
 * SetMainScreenAction and QueueAction take a step that receives a continuation; PlayController
 * calls that continuation after starting play.
 */
using System;
using UI;
using Screen = UI.Screen;

public interface IUIController
{
    void SwitchScreen<T>(params object[] param) where T : Screen;
    void SwitchScreenImmediate<T>(params object[] param) where T : Screen;
    void LoadScreen<T>() where T : Screen;
    T GetScreen<T>() where T : Screen;
    void SetMainScreenAction<T>(Action<Action> action) where T : Screen;
    void QueueAction<T>(Action<Action> action) where T : Screen;
    Screen GetCurrentScreen();

    void ShowPopup<T>(params object[] data) where T : Popup;
    void ShowPopup<T>(Action onClose, params object[] data) where T : Popup;
    void LoadPopup<T>() where T : Popup;

    void ShowElement<T>(params object[] param) where T : Element;
    void HideElement<T>() where T : Element;

    void Confirm(string message, Action onYes, Action onNo);
    void Notify(string message, Action onClose = null);

    void Lock();
    void Unlock();

    void FadeIn(Action onSuccess);
    void FadeOut(Action onSuccess);
    void FadeOutFadeIn(Action onSwitch);

    void Back();

    void NotifyText(string text);
    void NotifyTextUp(string text);

    void ShowLoading();
    void HideLoading();
}
