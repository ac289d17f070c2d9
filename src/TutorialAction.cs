using System;
using System.Linq;
using UnityEngine;

/// <summary>
/// A tutorial runs once: its completion is stored under "Tutorial" + its type name.
/// </summary>
public abstract class TutorialAction : MonoBehaviour
{
    protected abstract void OnExecute();

    public bool IsCompleted
    {
        get { return PlayerSetting.GetBool("Tutorial" + GetType().Name); }
    }

    public void Execute()
    {
        if (!IsCompleted)
        {
            OnExecute();
        }
    }

    /// <summary>
    /// Waits for the event without locking (UpgradeTutorial starts on the home screen), then locks
    /// the UI while the new screen settles, so nothing is clicked before the step has run.
    /// </summary>
    protected void LockUntilEvent(string eventType, Action step)
    {
        EventNotifier.Instance.ListenOnce(eventType, () =>
        {
            UIController.Instance.Lock();
            UI.TweenUtil.Delay(0.25f, () =>
            {
                UIController.Instance.Unlock();
                step();
            });
        });
    }

    protected void OnEvent(string eventType, Action action)
    {
        EventNotifier.Instance.ListenOnce(eventType, action);
    }

    protected void OnEvent<T>(string eventType, Action<T> action)
    {
        EventNotifier.Instance.ListenOnce(eventType, action);
    }

    protected void ShowPointer(string objectName, Action<TutorialPointer> setup, Action onClick)
    {
        var button = FindObjectsOfType<UIButton>().First(x => x.name == objectName);
        ShowPointer(button.gameObject, button, setup, onClick);
    }

    /// <summary>
    /// The pointer stays until the button is clicked; the button's own handlers still run.
    /// </summary>
    protected void ShowPointer(GameObject target, UIButton button, Action<TutorialPointer> setup, Action onClick)
    {
        UIController.Instance.ShowElement<TutorialPointer>(target);
        if (setup != null)
        {
            setup(FindObjectOfType<TutorialPointer>());
        }

        var previous = button.OnClickAction;
        button.OnClickAction = () =>
        {
            button.OnClickAction = previous;
            if (previous != null)
            {
                previous();
            }

            UIController.Instance.HideElement<TutorialPointer>();
            onClick();
        };
    }

    protected void Complete(Action next)
    {
        PlayerSetting.SetBool("Tutorial" + GetType().Name, true);
        if (next != null)
        {
            next();
        }
    }
}
