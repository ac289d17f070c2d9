/*
 * Lazy singleton base: the first read of Instance creates a GameObject named after T, keeps it
 * across scene loads, and adds T to it.
 */
using UnityEngine;

public class AutoCreateInstance<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T _instance;
    public static T Instance
    {
        get
        {
            if (_instance == null)
            {
                GameObject obj = new GameObject(typeof(T).Name);
                DontDestroyOnLoad(obj);
                _instance = obj.AddComponent<T>();
            }
            return _instance;
        }
    }
}
