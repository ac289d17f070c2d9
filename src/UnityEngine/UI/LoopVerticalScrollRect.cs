/*
 * Vertical form of LoopScrollRect: it measures items along y and, each time UpdateItems runs, adds
 * or removes items at either end of the content as the view approaches or leaves its edges.
 * Unity's y axis points up, so min.y is the bottom, where the end items sit, and max.y is the top,
 * where the start items sit. The threshold keeps adding and deleting apart, so an item is not
 * removed just after being added.
 */
using UnityEngine;
namespace UnityEngine.UI
{
    [AddComponentMenu("UI/Loop Vertical Scroll Rect", 51)]
    [DisallowMultipleComponent]
    public class LoopVerticalScrollRect : LoopScrollRect
    {
        protected override float GetSize(RectTransform item)
        {
            // One slot is the spacing plus the grid cell height, or the item's preferred height
            // when there is no grid.
            float size = contentSpacing;
            if (m_GridLayout != null)
            {
                size += m_GridLayout.cellSize.y;
            }
            else
            {
                size += LayoutUtility.GetPreferredHeight(item);
            }

            return size;
        }

        protected override float GetDimension(Vector2 vector)
        {
            return vector.y;
        }

        protected override Vector2 GetVector(float value)
        {
            return new Vector2(0, value);
        }

        protected override void Awake()
        {
            base.Awake();

            directionSign = -1;

            GridLayoutGroup layout = content.GetComponent<GridLayoutGroup>();
            // Only FixedColumnCount grids are supported. Any other constraint logs an error, but
            // setup continues.
            if (layout != null && layout.constraint != GridLayoutGroup.Constraint.FixedColumnCount)
            {
                Debug.LogError("[LoopHorizontalScrollRect] unsupported GridLayoutGroup constraint");
            }
        }

        protected override bool UpdateItems(Bounds viewBounds, Bounds contentBounds)
        {
            bool changed = false;
            // The view's bottom is within 1 unit of the content's bottom, so one more item is
            // added at the end.
            if (viewBounds.min.y < contentBounds.min.y + 1)
            {
                float size = NewItemAtEnd();
                if (size > 0)
                {
                    // The threshold grows to 1.1 times the largest item added; a 100-unit item
                    // raises it to 110, so deletion waits until the view is more than one item
                    // away.
                    if (threshold < size) { threshold = size * 1.1f; }

                    changed = true;
                }
            }
            else if (viewBounds.min.y > contentBounds.min.y + threshold)
            {
                float size = DeleteItemAtEnd();
                if (size > 0)
                {
                    changed = true;
                }
            }

            if (viewBounds.max.y > contentBounds.max.y - 1)
            {
                float size = NewItemAtStart();
                if (size > 0)
                {
                    if (threshold < size) { threshold = size * 1.1f; }

                    changed = true;
                }
            }
            else if (viewBounds.max.y < contentBounds.max.y - threshold)
            {
                float size = DeleteItemAtStart();
                if (size > 0)
                {
                    changed = true;
                }
            }
            return changed;
        }
    }
}
