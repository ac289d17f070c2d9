/*
 * Adds Execute extensions for Action and Action<T> that invoke the delegate only when it is
 * non-null, so a null delegate is a no-op instead of throwing.
 */
using UnityEngine;

namespace ActionExtension
{
    public static class Extension
    {
        public static void Execute(this System.Action action)
        {
            if (action != null)
            {
                action.Invoke();
            }
        }

        public static void Execute<T>(this System.Action<T> action, T data)
        {
            if (action != null)
            {
                action.Invoke(data);
            }
        }
    }

}
