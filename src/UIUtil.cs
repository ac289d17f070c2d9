/*
 * Instantiates prefabs under a parent and copies the prefab's RectTransform layout onto the clone,
 * so it keeps its authored anchors, offsets, pivot, size, rotation and scale instead of values
 * adjusted during reparenting. Prefabs must have a RectTransform.
 */
using UnityEngine;
using UnityEngine.UI;

public static class UIUtil
{
	public static GameObject Clone(string path, GameObject parent)
	{
		// The path is relative to a Resources folder.
		GameObject prefab = Resources.Load<GameObject>(path);
        return Clone(prefab, parent);
	}

    public static GameObject Clone(GameObject prefab, GameObject parent)
    {
        RectTransform prefabRect = prefab.GetComponent<RectTransform>();

        GameObject obj = GameObject.Instantiate(prefab);
        RectTransform objRect = obj.GetComponent<RectTransform>();

        objRect.SetParent(parent.transform);
        objRect.localScale = prefabRect.localScale;
        objRect.localEulerAngles = prefabRect.localEulerAngles;
        objRect.anchoredPosition3D = prefabRect.anchoredPosition3D;
        objRect.anchorMax = prefabRect.anchorMax;
        objRect.anchorMin = prefabRect.anchorMin;
        objRect.offsetMax = prefabRect.offsetMax;
        objRect.offsetMin = prefabRect.offsetMin;
        objRect.pivot = prefabRect.pivot;
        objRect.sizeDelta = prefabRect.sizeDelta;

        return obj;
    }
}
