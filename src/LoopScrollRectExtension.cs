/*
 * Copies a typed list into the scroll rect's object array and count. SetList then rebuilds the
 * cells from index 0, while RefreshList calls RefreshCells.
 */
using System.Collections.Generic;
using UnityEngine.UI;
/// <summary>
/// 方便传入List的扩展
/// </summary>
public static class LoopScrollRectExtension
{
    public static void SetList<T>(this LoopScrollRect scrollRect, List<T> list)
    {
        InitList(scrollRect, list);
        scrollRect.RefillCells(0);
    }
    public static void RefreshList<T>(this LoopScrollRect scrollRect, List<T> list)
    {
        InitList(scrollRect, list);
        scrollRect.RefreshCells();
    }
    private static void InitList<T>(LoopScrollRect scrollRect, List<T> list)
    {
        int count = list.Count;
        scrollRect.totalCount = count;
        // A new array on each call, so later changes to the list are not seen until one of these
        // methods runs again. Value-type items are boxed.
        scrollRect.objectsToFill = new object[count];
        for (var i = 0; i < count; i++)
        {
            scrollRect.objectsToFill[i] = list[i];
        }
    }
}
