// Stand-in for UnityEngine.EventSystems: pointer data, drag handlers, an event trigger, and UIInput, the host's finger.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
    /// <summary>The scene's event system object (the host delivers the input here).</summary>
    public class EventSystem : MonoBehaviour
    {
    }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem)
        {
        }
    }

    public class PointerEventData : BaseEventData
    {
        public Vector2 position;
        public Vector2 delta;
        public Vector2 pressPosition;
        public int pointerId;
        /// <summary>The object receiving this drag's events.</summary>
        public GameObject pointerDrag;

        public PointerEventData(EventSystem eventSystem) : base(eventSystem)
        {
        }
    }

    public interface IEventSystemHandler
    {
    }

    public interface IBeginDragHandler : IEventSystemHandler
    {
        void OnBeginDrag(PointerEventData eventData);
    }

    public interface IDragHandler : IEventSystemHandler
    {
        void OnDrag(PointerEventData eventData);
    }

    public interface IEndDragHandler : IEventSystemHandler
    {
        void OnEndDrag(PointerEventData eventData);
    }

    public enum EventTriggerType { BeginDrag, Drag, EndDrag }

    /// <summary>Calls the entries wired for an event type when the host fires it, as a scene's EventTrigger does.</summary>
    public class EventTrigger : MonoBehaviour
    {
        [Serializable]
        public class TriggerEvent : UnityEvent<BaseEventData>
        {
        }

        [Serializable]
        public class Entry
        {
            public EventTriggerType eventID;
            public TriggerEvent callback = new TriggerEvent();
        }

        public List<Entry> triggers = new List<Entry>();

        /// <summary>Wires target.methodName to the event (an entry is added when there is none yet).</summary>
        public void AddPersistentListener(EventTriggerType eventID, Object target, string methodName, object argument = null)
        {
            Entry entry = triggers.Find(e => e.eventID == eventID);
            if (entry == null)
                triggers.Add(entry = new Entry { eventID = eventID });
            entry.callback.AddPersistentListener(target, methodName, argument);
        }

        public void Fire(EventTriggerType eventID, BaseEventData eventData)
        {
            foreach (Entry entry in triggers.ToArray())
                if (entry.eventID == eventID)
                    entry.callback.Invoke(eventData);
        }
    }

    /// <summary>
    /// The host's finger on the UI: clicks and drags delivered to components the way the event system
    /// does. Exceptions in handlers are logged and the input goes on.
    /// </summary>
    public static class UIInput
    {
        /// <summary>
        /// Clicks the Button on target (or its nearest parent with one): only when it is active in the
        /// hierarchy, enabled and interactable. True when onClick ran.
        /// </summary>
        public static bool Click(GameObject target)
        {
            Button button = null;
            for (Transform t = target != null ? target.transform : null; t != null && button == null; t = t.parent)
                button = t.GetComponent<Button>();
            if (button == null || !button.gameObject.activeInHierarchy || !button.enabled || !button.IsInteractable())
                return false;
            Run(() => button.onClick.Invoke());
            return true;
        }

        /// <summary>
        /// Starts a drag at position: the receiver is the nearest object from target up its parents with
        /// an enabled IDragHandler component or EventTrigger. Null when there is none.
        /// </summary>
        public static PointerEventData BeginDrag(GameObject target, Vector2 position, int pointerId = 0)
        {
            GameObject receiver = Receiver(target);
            if (receiver == null)
                return null;
            PointerEventData data = new PointerEventData(null)
            {
                position = position, pressPosition = position, pointerId = pointerId, pointerDrag = receiver
            };
            Send<IBeginDragHandler>(data, EventTriggerType.BeginDrag, h => h.OnBeginDrag(data));
            return data;
        }

        /// <summary>The nearest object from target up its parents that takes drags, or null.</summary>
        public static GameObject Receiver(GameObject target)
        {
            for (Transform t = target != null ? target.transform : null; t != null; t = t.parent)
                if (Handlers<IDragHandler>(t.gameObject).Count > 0 || Trigger(t.gameObject) != null)
                    return t.gameObject;
            return null;
        }

        public static void DragTo(PointerEventData data, Vector2 position)
        {
            data.delta = position - data.position;
            data.position = position;
            Send<IDragHandler>(data, EventTriggerType.Drag, h => h.OnDrag(data));
        }

        public static void EndDrag(PointerEventData data, Vector2 position)
        {
            data.delta = position - data.position;
            data.position = position;
            Send<IEndDragHandler>(data, EventTriggerType.EndDrag, h => h.OnEndDrag(data));
        }

        /// <summary>
        /// A whole drag from one screen point to another in steps: begin, steps moves, end. onStep, when
        /// given, runs before each of these with the finger's position (for the host to move the touch
        /// and run a frame). False when target has no drag receiver.
        /// </summary>
        public static bool Drag(GameObject target, Vector2 from, Vector2 to, int steps, Action<Vector2> onStep = null)
        {
            onStep?.Invoke(from);
            PointerEventData data = BeginDrag(target, from);
            if (data == null)
                return false;
            steps = Math.Max(1, steps);
            for (int i = 1; i <= steps; i++)
            {
                Vector2 p = from + (to - from) * ((float)i / steps);
                onStep?.Invoke(p);
                DragTo(data, p);
            }
            onStep?.Invoke(to);
            EndDrag(data, to);
            return true;
        }

        static List<T> Handlers<T>(GameObject go) where T : class
        {
            List<T> found = new List<T>();
            if (go == null || !go.activeInHierarchy)
                return found;
            foreach (Component c in go.GetComponents<Component>())
                if (c is T handler && (!(c is Behaviour b) || b.enabled))
                    found.Add(handler);
            return found;
        }

        static EventTrigger Trigger(GameObject go)
        {
            EventTrigger trigger = go != null && go.activeInHierarchy ? go.GetComponent<EventTrigger>() : null;
            return trigger != null && trigger.enabled ? trigger : null;
        }

        static void Send<T>(PointerEventData data, EventTriggerType type, Action<T> call) where T : class
        {
            foreach (T h in Handlers<T>(data.pointerDrag))
                Run(() => call(h));
            EventTrigger trigger = Trigger(data.pointerDrag);
            if (trigger != null)
                Run(() => trigger.Fire(type, data));
        }

        static void Run(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Debug.LogError(e.ToString());
            }
        }
    }
}
