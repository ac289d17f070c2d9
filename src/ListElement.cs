/*
 * Serializable so Parent and Prefab can be set in the Inspector. Tracks the clones that Add makes
 * under Parent, and Delete both forgets and destroys them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class ListElement
{
    public GameObject Parent;
    public GameObject Prefab;

    private readonly List<GameObject> _list = new List<GameObject>();

    public int Count
    {
        get { return _list.Count; }
    }

    public GameObject Add()
    {
        var newObj = UIUtil.Clone(Prefab, Parent);
        _list.Add(newObj);
        return newObj;
    }

    public GameObject this[int index]
    {
        get { return _list[index]; }
        // The setter replaces the tracked object without destroying the old one.
        set { _list[index] = value; }
    }

    public void Delete(int index)
    {
        var obj = _list[index];
        _list.RemoveAt(index);
        GameObject.Destroy(obj);
    }

    public void DeleteAll()
    {
        // Deletes from the front until the list is empty, destroying every tracked object.
        while (_list.Count > 0)
            Delete(0);
    }
}
