// Stand-in for the LoopScrollRect base of the loop scroll package: fills its content with prefab cells for the items that fit its view.
using System;
using System.Collections.Generic;

namespace UnityEngine.UI
{
    /// <summary>
    /// Nothing here reacts to drag or scroll input: cells and content change only through
    /// RefillCells and RefreshCells, while the real LoopScrollRect also scrolls when the user
    /// drags.
    /// </summary>
    public abstract class LoopScrollRect : MonoBehaviour
    {
        public RectTransform content;
        public RectTransform viewport;
        public GameObject prefab;
        public int totalCount;
        public object[] objectsToFill;

        protected float contentSpacing;
        protected GridLayoutGroup m_GridLayout;
        protected float threshold;
        protected int directionSign;

        readonly List<RectTransform> _cells = new List<RectTransform>();
        int _start, _end, _perLine = 1;
        // Content top relative to the view top (grows as the content moves up) and content length.
        float _offset, _length;

        protected abstract float GetSize(RectTransform item);
        protected abstract float GetDimension(Vector2 vector);
        protected abstract Vector2 GetVector(float value);
        protected abstract bool UpdateItems(Bounds viewBounds, Bounds contentBounds);

        protected virtual void Awake()
        {
            m_GridLayout = content.GetComponent<GridLayoutGroup>();
            if (m_GridLayout != null)
            {
                contentSpacing = GetDimension(m_GridLayout.spacing);
                if (m_GridLayout.constraint != GridLayoutGroup.Constraint.Flexible)
                {
                    _perLine = Math.Max(1, m_GridLayout.constraintCount);
                }
            }
        }

        public void RefillCells(int offset = 0)
        {
            while (_cells.Count > 0) RemoveCell(_cells.Count - 1);
            offset = Math.Max(0, Math.Min(offset, totalCount));
            _start = _end = offset - offset % _perLine;
            _offset = _length = 0;
            Fill();
        }

        public void RefreshCells()
        {
            while (_cells.Count > 0 && _start + _cells.Count > totalCount)
            {
                RemoveCell(_cells.Count - 1);
                _end--;
            }
            for (int i = 0; i < _cells.Count; i++) SendData(_cells[i], _start + i);
            Fill();
        }

        void Fill()
        {
            float height = GetDimension((viewport != null ? viewport : (RectTransform)transform).sizeDelta);
            for (int i = 0; i < 1000 && UpdateItems(Box(-height, 0), Box(_offset - _length, _offset)); i++) { }
            // Cells are laid out along the content in item order, rows of _perLine.
            float y = 0;
            for (int i = 0; i < _cells.Count; i++)
            {
                RectTransform cell = _cells[i];
                cell.SetAsLastSibling();
                float x = m_GridLayout != null ? (i % _perLine) * (m_GridLayout.cellSize.x + m_GridLayout.spacing.x) : 0;
                cell.localPosition = new Vector3(x, y, 0);
                if (i % _perLine == _perLine - 1)
                {
                    y += directionSign * GetSize(cell);
                }
            }
            content.anchoredPosition = new Vector2(content.anchoredPosition.x, _offset);
            content.sizeDelta = new Vector2(content.sizeDelta.x, _length);
        }

        static Bounds Box(float min, float max)
        {
            return new Bounds(new Vector3(0, (min + max) / 2, 0), new Vector3(0, max - min, 0));
        }

        RectTransform NewCell(int index, int at)
        {
            GameObject cell = Instantiate(prefab, content);
            cell.SetActive(true);
            RectTransform rect = (RectTransform)cell.transform;
            _cells.Insert(at, rect);
            SendData(rect, index);
            return rect;
        }

        void SendData(RectTransform cell, int index)
        {
            cell.gameObject.SendMessage("ScrollCellIndex", index);
            if (objectsToFill != null && index < objectsToFill.Length)
            {
                cell.gameObject.SendMessage("ScrollCellContent", objectsToFill[index]);
            }
        }

        float RemoveCell(int at)
        {
            RectTransform cell = _cells[at];
            _cells.RemoveAt(at);
            cell.gameObject.SetActive(false);
            Destroy(cell.gameObject);
            return GetSize(cell);
        }

        protected float NewItemAtEnd()
        {
            float size = 0;
            for (int i = 0; i < _perLine && _end < totalCount; i++)
            {
                size = Math.Max(size, GetSize(NewCell(_end++, _cells.Count)));
            }
            _length += size;
            return size;
        }

        protected float DeleteItemAtEnd()
        {
            // The last row may be short.
            int count = Math.Min(_cells.Count, (_end - _start - 1) % _perLine + 1);
            float size = 0;
            for (int i = 0; i < count; i++, _end--)
            {
                size = Math.Max(size, RemoveCell(_cells.Count - 1));
            }
            _length -= size;
            return size;
        }

        protected float NewItemAtStart()
        {
            float size = 0;
            for (int i = 0; i < _perLine && _start > 0; i++)
            {
                size = Math.Max(size, GetSize(NewCell(--_start, 0)));
            }
            _length += size;
            _offset += size;
            return size;
        }

        protected float DeleteItemAtStart()
        {
            int count = Math.Min(_cells.Count, _perLine);
            float size = 0;
            for (int i = 0; i < count; i++, _start++)
            {
                size = Math.Max(size, RemoveCell(0));
            }
            _length -= size;
            _offset -= size;
            return size;
        }
    }
}
