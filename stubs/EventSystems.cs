// Stand-in for Unity's EventSystems, written for this project; not the engine. Pointer gestures
// come from the host through Pointer, and reach handlers as Unity's event system delivers them.
using System;
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public class BaseEventData
    {
    }

    public class PointerEventData : BaseEventData
    {
        public enum InputButton
        {
            Left,
            Right
        }

        public InputButton button { get; set; }
    }

    public interface IEventSystemHandler
    {
    }

    public interface IPointerClickHandler : IEventSystemHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    public interface IPointerEnterHandler : IEventSystemHandler
    {
        void OnPointerEnter(PointerEventData eventData);
    }

    public interface IPointerExitHandler : IEventSystemHandler
    {
        void OnPointerExit(PointerEventData eventData);
    }

    public interface IPointerDownHandler : IEventSystemHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public interface IPointerUpHandler : IEventSystemHandler
    {
        void OnPointerUp(PointerEventData eventData);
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

    public interface IDropHandler : IEventSystemHandler
    {
        void OnDrop(PointerEventData eventData);
    }

    public interface ISelectHandler : IEventSystemHandler
    {
        void OnSelect(BaseEventData eventData);
    }

    public interface IDeselectHandler : IEventSystemHandler
    {
        void OnDeselect(BaseEventData eventData);
    }

    public enum EventTriggerType
    {
        PointerEnter,
        PointerExit,
        PointerClick
    }

    /// <summary>
    /// Callbacks wired in the inspector for pointer events, as Unity's EventTrigger holds them.
    /// </summary>
    public class EventTrigger : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerClickHandler
    {
        public class Entry
        {
            public EventTriggerType eventID;
            public Action<BaseEventData> callback;
        }

        public List<Entry> triggers = new List<Entry>();

        public void Add(EventTriggerType eventID, Action<BaseEventData> callback)
        {
            triggers.Add(new Entry { eventID = eventID, callback = callback });
        }

        private void Execute(EventTriggerType eventID, BaseEventData eventData)
        {
            foreach (Entry entry in triggers.ToArray())
            {
                if (entry.eventID == eventID)
                {
                    World.Guard(() => entry.callback(eventData));
                }
            }
        }

        public void OnPointerEnter(PointerEventData eventData) => Execute(EventTriggerType.PointerEnter, eventData);
        public void OnPointerExit(PointerEventData eventData) => Execute(EventTriggerType.PointerExit, eventData);
        public void OnPointerClick(PointerEventData eventData) => Execute(EventTriggerType.PointerClick, eventData);
    }

    /// <summary>
    /// Host calls: the pointer's gestures. Enter and exit reach every object entered or left up the
    /// hierarchy; the other events reach the first object up the hierarchy that handles them.
    /// </summary>
    public static class Pointer
    {
        public static GameObject Hovered { get; private set; }

        public static void Reset()
        {
            Hovered = null;
        }

        public static void Hover(GameObject target)
        {
            List<GameObject> left = Ancestors(Hovered);
            List<GameObject> entered = Ancestors(target);
            PointerEventData data = Data(PointerEventData.InputButton.Left, target);
            foreach (GameObject go in left)
            {
                if (!entered.Contains(go))
                {
                    Send<IPointerExitHandler>(go, h => h.OnPointerExit(data));
                }
            }
            Hovered = target;
            foreach (GameObject go in entered)
            {
                if (!left.Contains(go))
                {
                    Send<IPointerEnterHandler>(go, h => h.OnPointerEnter(data));
                }
            }
        }

        public static void Click(GameObject target, PointerEventData.InputButton button)
        {
            Hover(target);
            PointerEventData data = Data(button, target);
            Bubble<IPointerDownHandler>(target, h => h.OnPointerDown(data));
            Bubble<IPointerUpHandler>(target, h => h.OnPointerUp(data));
            Bubble<IPointerClickHandler>(target, h => h.OnPointerClick(data));
        }

        public static void Drag(GameObject from, GameObject to)
        {
            Hover(from);
            PointerEventData data = Data(PointerEventData.InputButton.Left, from);
            Bubble<IBeginDragHandler>(from, h => h.OnBeginDrag(data));
            Hover(to);
            Bubble<IDragHandler>(from, h => h.OnDrag(data));
            Bubble<IDropHandler>(to, h => h.OnDrop(data));
            Bubble<IEndDragHandler>(from, h => h.OnEndDrag(data));
        }

        private static PointerEventData Data(PointerEventData.InputButton button, GameObject target)
        {
            if (target != null)
            {
                Input.mousePosition = target.transform.position;
            }
            return new PointerEventData { button = button };
        }

        private static List<GameObject> Ancestors(GameObject go)
        {
            List<GameObject> list = new List<GameObject>();
            for (Transform t = go != null ? go.transform : null; t != null; t = t.parent)
            {
                list.Add(t.gameObject);
            }
            return list;
        }

        private static void Bubble<T>(GameObject target, Action<T> call)
        {
            for (Transform t = target.transform; t != null; t = t.parent)
            {
                if (Send(t.gameObject, call))
                {
                    return;
                }
            }
        }

        private static bool Send<T>(GameObject go, Action<T> call)
        {
            bool handled = false;
            if (go == null || !go.activeInHierarchy)
            {
                return false;
            }
            foreach (Component component in go.components.ToArray())
            {
                if (component is T handler && (!(component is Behaviour b) || b.isActiveAndEnabled))
                {
                    handled = true;
                    World.Guard(() => call(handler));
                }
            }
            return handled;
        }
    }
}
