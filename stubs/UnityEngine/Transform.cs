// Stand-in for Unity's Transform and RectTransform: a hierarchy with local position, rotation and scale.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        Transform _parent;
        readonly List<Transform> _children = new List<Transform>();

        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Transform parent
        {
            get { return _parent; }
            set { SetParent(value); }
        }

        public int childCount { get { return _children.Count; } }

        public Transform GetChild(int index) { return _children[index]; }

        public IEnumerator GetEnumerator() { return _children.ToArray().GetEnumerator(); }

        public Quaternion rotation
        {
            get { return _parent == null ? localRotation : _parent.rotation * localRotation; }
            set { localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value; }
        }

        public Vector3 lossyScale
        {
            get { return _parent == null ? localScale : Vector3.Scale(_parent.lossyScale, localScale); }
        }

        public Vector3 position
        {
            get { return _parent == null ? localPosition : _parent.TransformPoint(localPosition); }
            set { localPosition = _parent == null ? value : _parent.InverseTransformPoint(value); }
        }

        public Vector3 localEulerAngles
        {
            get { return localRotation.eulerAngles; }
            set { localRotation = Quaternion.Euler(value.x, value.y, value.z); }
        }

        public Vector3 eulerAngles
        {
            get { return rotation.eulerAngles; }
            set { rotation = Quaternion.Euler(value.x, value.y, value.z); }
        }

        public Vector3 TransformPoint(Vector3 point) { return position + rotation * Vector3.Scale(lossyScale, point); }

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            var local = Quaternion.Inverse(rotation) * (point - position);
            var scale = lossyScale;
            return new Vector3(local.x / scale.x, local.y / scale.y, local.z / scale.z);
        }

        public void SetParent(Transform newParent) { SetParent(newParent, true); }

        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            bool was = gameObject.activeInHierarchy;
            Vector3 worldPosition = position, worldScale = lossyScale;
            Quaternion worldRotation = rotation;
            SetParentQuiet(newParent);
            if (worldPositionStays)
            {
                position = worldPosition;
                rotation = worldRotation;
                var scale = newParent == null ? Vector3.one : newParent.lossyScale;
                localScale = new Vector3(worldScale.x / scale.x, worldScale.y / scale.y, worldScale.z / scale.z);
            }
            if (was != gameObject.activeInHierarchy)
                Engine.Propagate(gameObject, !was, true);
        }

        internal void SetParentQuiet(Transform newParent)
        {
            if (_parent != null)
                _parent._children.Remove(this);
            _parent = newParent;
            if (newParent != null)
                newParent._children.Add(this);
        }

        public Transform Find(string path)
        {
            Transform current = this;
            foreach (var part in path.Split('/'))
            {
                current = current._children.Find(c => c.name == part);
                if (current == null)
                    return null;
            }
            return current;
        }

        /// <summary>
        /// A root transform is left in place in this stub, while Unity moves a root object to the
        /// end of its scene's root objects.
        /// </summary>
        public void SetAsLastSibling()
        {
            if (_parent == null)
                return;
            _parent._children.Remove(this);
            _parent._children.Add(this);
        }

        public void Rotate(float xAngle, float yAngle, float zAngle)
        {
            localRotation = localRotation * Quaternion.Euler(xAngle, yAngle, zAngle);
        }

        /// <summary>
        /// The move is applied along world axes here, while Unity's Translate without a Space
        /// argument moves along the transform's own local axes.
        /// </summary>
        public void Translate(Vector3 translation) { position += translation; }
    }

    public sealed class RectTransform : Transform
    {
        public Vector2 anchorMin = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax = new Vector2(0.5f, 0.5f);
        /// <summary>
        /// These fields and sizeDelta are independent here, while Unity computes each of them from
        /// the others.
        /// </summary>
        public Vector2 offsetMin;
        public Vector2 offsetMax;
        public Vector2 pivot = new Vector2(0.5f, 0.5f);
        public Vector2 sizeDelta;

        public Vector2 anchoredPosition
        {
            // This is just localPosition here, with anchors and pivot ignored; in Unity
            // anchoredPosition is the pivot's position relative to the anchor reference point.
            get { return localPosition; }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }

        public Vector3 anchoredPosition3D
        {
            get { return localPosition; }
            set { localPosition = value; }
        }
    }
}
