/*
 * Null-tolerant helpers for calling delegates. Execute calls an Action or Action<T> only when it
 * is non-null. ExecuteOnce also clears the referenced field, so each assigned callback fires at
 * most once.
 */
using System;

public static class ActionUtil
{
    public static void Execute(this Action action)
    {
        if (action != null)
        {
            action();
        }
    }

    public static void Execute<T>(this Action<T> action, T data)
    {
        if (action != null)
        {
            action(data);
        }
    }

    public static void ExecuteOnce(ref Action action)
    {
        if (action != null)
        {
            Action oldAction = action;
            // The field is cleared before the call, so a new callback stored during oldAction
            // keeps its value.
            action = null;
            oldAction();
        }
    }

    public static void ExecuteOnce<T>(ref Action<T> action, T data)
    {
        if (action != null)
        {
            Action<T> oldAction = action;
            action = null;
            oldAction(data);
        }
    }
}
