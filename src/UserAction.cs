/*
 * Base for user actions: Execute stores a completion callback and runs the subclass's OnExecute,
 * which later reports through Success, Error or Confirm.
 */
using System;
using UnityEngine;

public abstract class UserAction
{
    protected abstract void OnExecute();
    private Action _onSuccess;

    /// <summary>
    /// Each call overwrites the stored callback, so a second Execute before the first reports
    /// replaces it.
    /// </summary>
    public void Execute(Action onSuccess = null)
    {
        _onSuccess = onSuccess;
        OnExecute();
    }
    protected void Success()
    {
        if (_onSuccess != null) _onSuccess();
    }
    protected void Success(string message)
    {
        UIController.Instance.Notify(message, _onSuccess);
    }
    /// <summary>
    /// Passes no callback, so the stored success callback never runs on this path.
    /// </summary>
    protected void Error(string message)
    {
        UIController.Instance.Notify(message, null);
    }
    protected void Error(Action action)
    {
        action();
    }
    protected void Confirm(string message, Action onYes)
    {
        UIController.Instance.Confirm(message, () =>
        {
            onYes();
        }, null);
    }
}
