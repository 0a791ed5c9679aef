// Plain stand-in of Unity's event system: the host names the object clicked or dragged, and the handlers get the events.
using System;
using System.Linq;
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }
    public interface IDropHandler : IEventSystemHandler { void OnDrop(PointerEventData eventData); }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }

    public enum EventTriggerType { PointerDown, PointerUp, PointerClick, Drop }

    /// <summary>Plain stand-in of Unity's EventTrigger: a scene wires the pointer going down and up, and a drop, on the object to methods.</summary>
    public class EventTrigger : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IDropHandler
    {
        [Serializable]
        public class TriggerEvent : Events.UnityEvent<BaseEventData> { }

        [Serializable]
        public class Entry
        {
            public EventTriggerType eventID = EventTriggerType.PointerClick;
            public TriggerEvent callback = new TriggerEvent();
        }

        [SerializeField] private List<Entry> m_Delegates = new List<Entry>();

        public List<Entry> triggers { get { return m_Delegates; } }

        public void OnPointerDown(PointerEventData eventData) { Execute(EventTriggerType.PointerDown, eventData); }
        public void OnPointerUp(PointerEventData eventData) { Execute(EventTriggerType.PointerUp, eventData); }
        public void OnDrop(PointerEventData eventData) { Execute(EventTriggerType.Drop, eventData); }

        private void Execute(EventTriggerType id, BaseEventData eventData)
        {
            foreach (Entry entry in triggers)
            {
                if (entry.eventID == id && entry.callback != null)
                {
                    entry.callback.Invoke(eventData);
                }
            }
        }
    }

    public struct RaycastResult
    {
        public GameObject gameObject { get; set; }
    }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem) { }
    }

    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }

        public Vector2 position { get; set; }
        public GameObject pointerPress { get; set; }
        public GameObject pointerDrag { get; set; }
        public RaycastResult pointerCurrentRaycast { get; set; }
    }

    public class EventSystem : MonoBehaviour
    {
        /// <summary>The first live enabled event system.</summary>
        public static EventSystem current
        {
            get { return FindObjectsOfType<EventSystem>().FirstOrDefault(e => e.isActiveAndEnabled); }
        }

        /// <summary>True when the host's last pointer input said it was over UI.</summary>
        public bool IsPointerOverGameObject() { return Input.PointerOverUI; }

        /// <summary>
        /// Stand-in only: a pointer click on target, delivered to the IPointerClickHandler components of target or of
        /// its nearest parent that has one. False when target is inactive or nothing handles the click.
        /// </summary>
        public static bool Click(GameObject target)
        {
            PointerEventData data = Data(target);
            data.pointerPress = HandlerObject<IPointerClickHandler>(target);
            return Execute<IPointerClickHandler>(target, h => h.OnPointerClick(data));
        }

        /// <summary>Stand-in only: the pointer goes down on target (held until Release), as Click delivers it.</summary>
        public static bool Press(GameObject target)
        {
            return Execute<IPointerDownHandler>(target, h => h.OnPointerDown(Data(target)));
        }

        public static bool Release(GameObject target)
        {
            return Execute<IPointerUpHandler>(target, h => h.OnPointerUp(Data(target)));
        }

        /// <summary>
        /// Stand-in only: drags item onto dropTarget: OnBeginDrag and OnDrag on item, OnDrop on dropTarget, then OnEndDrag
        /// on item (each to the object's handlers or its nearest parent's). False when item is inactive or has no IDragHandler.
        /// </summary>
        public static bool Drag(GameObject item, GameObject dropTarget)
        {
            GameObject drag = HandlerObject<IDragHandler>(item);
            if (drag == null)
            {
                return false;
            }
            PointerEventData data = Data(item);
            data.pointerDrag = drag;
            data.pointerPress = HandlerObject<IPointerClickHandler>(item);
            Execute<IBeginDragHandler>(drag, h => h.OnBeginDrag(data));
            data.position = Data(dropTarget).position;
            data.pointerCurrentRaycast = new RaycastResult { gameObject = dropTarget };
            Execute<IDragHandler>(drag, h => h.OnDrag(data));
            Execute<IDropHandler>(dropTarget, h => h.OnDrop(data));
            Execute<IEndDragHandler>(drag, h => h.OnEndDrag(data));
            return true;
        }

        /// <summary>Event data at the object's screen point (its position, as on an overlay canvas).</summary>
        private static PointerEventData Data(GameObject at)
        {
            return new PointerEventData(current)
            {
                position = at != null ? (Vector2)at.transform.position : Vector2.zero,
                pointerCurrentRaycast = new RaycastResult { gameObject = at }
            };
        }

        private static List<T> Handlers<T>(GameObject go)
        {
            List<T> list = new List<T>();
            foreach (T h in go.GetComponents<T>())
            {
                if (h is Behaviour b && b.isActiveAndEnabled)
                {
                    list.Add(h);
                }
            }
            return list;
        }

        private static GameObject HandlerObject<T>(GameObject go)
        {
            if (go == null || !go.activeInHierarchy || Canvas.Hides(go))
            {
                return null;
            }
            for (Transform t = go.transform; t != null; t = t.parent)
            {
                if (Handlers<T>(t.gameObject).Count > 0)
                {
                    return t.gameObject;
                }
            }
            return null;
        }

        private static bool Execute<T>(GameObject go, Action<T> call)
        {
            GameObject handler = HandlerObject<T>(go);
            if (handler == null)
            {
                return false;
            }
            foreach (T h in Handlers<T>(handler))
            {
                call(h);
            }
            return true;
        }
    }
}
