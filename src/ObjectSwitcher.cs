/*
 * Shows only the listed objects whose name matches, hiding the rest. Start applies defaultName
 * when it is set.
 */
using System.Collections.Generic;
using UnityEngine;

public class ObjectSwitcher : MonoBehaviour
{
    public string defaultName;
    //Using for switching image, button,...
    public List<GameObject> listObject = new List<GameObject>();

    private void Start()
    {
        SwitchDefault();
    }

    public void Switch(string name)
    {
        foreach (var obj in listObject)
        {
            // Null entries are skipped. Several objects with the matching name all become active,
            // and a name that matches nothing hides them all.
            if (obj != null)
                obj.SetActive(obj.name == name);
        }
    }

    public void SwitchDefault()
    {
        if (!string.IsNullOrEmpty(defaultName))
        {
            Switch(defaultName);
        }
    }
}
