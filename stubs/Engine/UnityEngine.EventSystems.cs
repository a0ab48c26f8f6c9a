// Stand-in for UnityEngine.EventSystems: the live EventSystem and its selection, the event data
// classes and handler interfaces, and ExecuteEvents that calls a handler interface on every
// component of a GameObject. No input module: nothing reads the pointer. Written from the game's callers.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour
    {
    }

    public enum MoveDirection
    {
        Left,
        Up,
        Right,
        Down,
        None
    }

    public interface IEventSystemHandler { }
    public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }
    public interface ISelectHandler : IEventSystemHandler { void OnSelect(BaseEventData eventData); }
    public interface IDeselectHandler : IEventSystemHandler { void OnDeselect(BaseEventData eventData); }
    public interface IMoveHandler : IEventSystemHandler { void OnMove(AxisEventData eventData); }
    public interface ISubmitHandler : IEventSystemHandler { void OnSubmit(BaseEventData eventData); }

    public class BaseEventData
    {
        /// <summary>
        /// The event system passed in is dropped, so this data holds no reference to it or to its
        /// current selection, unlike Unity's BaseEventData.
        /// </summary>
        public BaseEventData(EventSystem eventSystem) { }
    }

    public class PointerEventData : BaseEventData
    {
        public Vector2 position;

        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
    }

    public class AxisEventData : BaseEventData
    {
        public MoveDirection moveDir = MoveDirection.None;

        public AxisEventData(EventSystem eventSystem) : base(eventSystem) { }
    }

    public class EventSystem : UIBehaviour
    {
        public static EventSystem current { get; set; }

        GameObject _selected;

        public GameObject currentSelectedGameObject
        {
            get { return _selected; }
        }

        protected virtual void OnEnable()
        {
            current = this;
        }

        protected virtual void OnDisable()
        {
            if (current == this)
                current = null;
        }

        public void SetSelectedGameObject(GameObject selected)
        {
            if (selected == _selected)
                return;
            var eventData = new BaseEventData(this);
            var old = _selected;
            _selected = selected;
            if (old != null)
                ExecuteEvents.Execute(old, eventData, ExecuteEvents.deselectHandler);
            if (selected != null)
                ExecuteEvents.Execute(selected, eventData, ExecuteEvents.selectHandler);
        }
    }

    public static class ExecuteEvents
    {
        public delegate void EventFunction<T1>(T1 handler, BaseEventData eventData);

        public static EventFunction<IMoveHandler> moveHandler
        {
            get { return (h, e) => h.OnMove((AxisEventData)e); }
        }

        public static EventFunction<ISelectHandler> selectHandler
        {
            get { return (h, e) => h.OnSelect(e); }
        }

        public static EventFunction<IDeselectHandler> deselectHandler
        {
            get { return (h, e) => h.OnDeselect(e); }
        }

        public static EventFunction<ISubmitHandler> submitHandler
        {
            get { return (h, e) => h.OnSubmit(e); }
        }

        public static EventFunction<IPointerClickHandler> pointerClickHandler
        {
            get { return (h, e) => h.OnPointerClick((PointerEventData)e); }
        }

        // Calls the function on every active, enabled component of target that implements T;
        // true when at least one was called.
        public static bool Execute<T>(GameObject target, BaseEventData eventData, EventFunction<T> functor) where T : IEventSystemHandler
        {
            if (target == null || !target.activeInHierarchy)
                return false;
            var handlers = new List<T>();
            foreach (var component in target.GetComponents<Component>())
            {
                if (!(component is T))
                    continue;
                var behaviour = component as Behaviour;
                if (behaviour != null && !behaviour.isActiveAndEnabled)
                    continue;
                handlers.Add((T)(object)component);
            }
            // A handler that throws ends this loop, and the exception reaches the caller. Unity's
            // Execute logs the exception and goes on to the remaining handlers.
            foreach (var handler in handlers)
                functor(handler, eventData);
            return handlers.Count > 0;
        }
    }
}
