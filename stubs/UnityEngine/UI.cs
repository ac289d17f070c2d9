// Stand-in for Unity's UI, event system and UnityEvent: plain components that hold their state; nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public sealed class CanvasGroup : Behaviour
    {
        public float alpha = 1;
    }
}

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;

        public RectTransform rectTransform { get { return transform as RectTransform; } }
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public class InputField : MonoBehaviour
    {
        public string text = "";
    }

    public class Button : MonoBehaviour, IPointerClickHandler
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent
        {
        }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();
        public bool interactable = true;

        /// <summary>
        /// eventData is ignored, so any click counts here, while Unity's Button reacts only to the
        /// left mouse button.
        /// </summary>
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (isActiveAndEnabled && interactable)
                onClick.Invoke();
        }
    }

    /// <summary>
    /// Nothing is resized here, while Unity's fitter sets the rect's size to its content's
    /// preferred size.
    /// </summary>
    public class ContentSizeFitter : MonoBehaviour
    {
    }

    /// <summary>
    /// Children are not arranged here, while Unity's grid places them in cells.
    /// </summary>
    public class GridLayoutGroup : MonoBehaviour
    {
        public enum Constraint
        {
            Flexible,
            FixedColumnCount,
            FixedRowCount
        }

        public Vector2 cellSize = new Vector2(100, 100);
        public Vector2 spacing;
        public Constraint constraint;
        public int constraintCount = 2;
    }

    public static class LayoutUtility
    {
        /// <summary>
        /// Returns the current height set on the rect, while Unity computes the preferred height
        /// from the layout components.
        /// </summary>
        public static float GetPreferredHeight(RectTransform rect) { return rect.sizeDelta.y; }
    }
}

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler
    {
    }

    public interface IPointerClickHandler : IEventSystemHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    public class PointerEventData
    {
        public PointerEventData(EventSystem eventSystem) { }
    }

    /// <summary>Engine.Click delivers clicks only while the current event system is active and enabled.</summary>
    public class EventSystem : MonoBehaviour
    {
        static readonly List<EventSystem> enabledSystems = new List<EventSystem>();

        /// <summary>As in Unity, the first enabled event system; a later one does not take over.</summary>
        public static EventSystem current
        {
            get { return enabledSystems.Count > 0 ? enabledSystems[0] : null; }
        }

        void OnEnable()
        {
            enabledSystems.Add(this);
        }

        void OnDisable()
        {
            enabledSystems.Remove(this);
        }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    [Serializable]
    public class PersistentCall
    {
        public Object target;
        public string methodName;
        public string argument;

        internal void Invoke()
        {
            if (target == null)
                return;
            var method = Engine.FindMethod(target.GetType(), methodName, argument == null ? 0 : 1);
            if (method == null)
            {
                Debug.LogError("No method " + methodName + " on " + target.GetType().Name);
                return;
            }
            var type = method.GetParameters().Select(p => p.ParameterType).FirstOrDefault();
            object[] args = type == null ? null : new[] { type.IsEnum ? Enum.Parse(type, argument) : Convert.ChangeType(argument, type) };
            Engine.Invoke(target, method, args);
        }
    }

    [Serializable]
    public abstract class UnityEventBase
    {
        [SerializeField] List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();

        internal void AddPersistentCall(PersistentCall call) { m_PersistentCalls.Add(call); }

        internal void InvokePersistent()
        {
            foreach (var call in m_PersistentCalls.ToArray())
                call.Invoke();
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        readonly List<UnityAction> _listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) { _listeners.Add(call); }

        public void RemoveListener(UnityAction call) { _listeners.Remove(call); }

        public void RemoveAllListeners() { _listeners.Clear(); }

        public void Invoke()
        {
            InvokePersistent();
            foreach (var listener in _listeners.ToArray())
                listener();
        }
    }
}
