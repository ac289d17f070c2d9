/*
 * Instantiates a prefab, taken from the prefab field or loaded from a Resources path, under a
 * parent, and gives the clone the prefab's local scale and position. The async variants run
 * Resources.LoadAsync in a coroutine on the given MonoBehaviour, then create the object and pass
 * it to the callback. The instance overloads use this object's transform as the parent.
 */
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Cần thiết khi ta muốn load 1 object qua code và gán 1 sự kiện có sẵn cho nó, ví dụ khi nhấn click thì gọi method xyz
/// </summary>
public class ObjectLoader : MonoBehaviour {
    public GameObject prefab;

    public GameObject Create()
    {
        return Create(prefab, transform);
    }

    public GameObject Create(string path)
    {
        var pre = Load(path);
        return Create(pre, transform);
    }

    public void CreateAsync(string path, Action<GameObject> callback)
    {
        CreateAsync(this, path, transform, callback);
    }

    public static GameObject Create(GameObject prefab, Transform parent)
    {
        var obj = Instantiate(prefab);
        // SetParent keeps the world position by default, which changes the local values, so the
        // next two lines set them back to the prefab's.
        obj.transform.SetParent(parent);
        obj.transform.localScale = prefab.transform.localScale;
        obj.transform.localPosition = prefab.transform.localPosition;
        return obj;
    }

    public static GameObject Create(string path, Transform parent)
    {
        var pre = Load(path);
        return Create(pre, parent);
    }

    private static IEnumerator _LoadAsync(string path, Action<GameObject> callback)
    {
        ResourceRequest request = Resources.LoadAsync(path);
        yield return request;
        // request.asset is null, or not a GameObject, when nothing at the path loads as one. The
        // callback then receives null.
        GameObject prefab = request.asset as GameObject;
        callback(prefab);
    }

    public static void LoadAsync(MonoBehaviour mono, string path, Action<GameObject> callback)
    {
        // The load runs as a coroutine on mono, so it stops if mono's GameObject is deactivated or
        // destroyed before it finishes.
        mono.StartCoroutine(_LoadAsync(path, callback));
    }

    public static GameObject Load(string path)
    {
        return Resources.Load<GameObject>(path);
    }

    public static void CreateAsync(MonoBehaviour mono, string path, Transform parent, Action<GameObject> callback)
    {
        LoadAsync(mono, path, (prefab) =>
        {
            var obj = Create(prefab, parent);
            callback(obj);
        });
    }
}
