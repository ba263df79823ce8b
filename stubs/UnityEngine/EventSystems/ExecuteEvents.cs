// Stand-in for the game engine's ExecuteEvents (UnityEngine.EventSystems): written from the callers.
// An event goes to every enabled component of the object that handles it.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    /// <summary>
    /// Unity's ExecuteEvents also has ExecuteHierarchy, GetEventHandler and functors for drag,
    /// scroll, select, submit and the other handler interfaces; this stub offers only pointer down,
    /// up and click.
    /// </summary>
    public static class ExecuteEvents
    {
        public delegate void EventFunction<T1>(T1 handler, BaseEventData eventData);

        public static EventFunction<IPointerDownHandler> pointerDownHandler
        {
            get { return (handler, data) => handler.OnPointerDown((PointerEventData)data); }
        }

        public static EventFunction<IPointerUpHandler> pointerUpHandler
        {
            get { return (handler, data) => handler.OnPointerUp((PointerEventData)data); }
        }

        public static EventFunction<IPointerClickHandler> pointerClickHandler
        {
            get { return (handler, data) => handler.OnPointerClick((PointerEventData)data); }
        }

        private static List<T> Handlers<T>(GameObject target) where T : IEventSystemHandler
        {
            var found = new List<T>();
            if (target == null || !target.activeInHierarchy)
            {
                return found;
            }
            foreach (Component c in target.GetComponents<Component>())
            {
                if (!(c is T))
                {
                    continue;
                }
                Behaviour b = c as Behaviour;
                if (b != null && !b.isActiveAndEnabled)
                {
                    continue;
                }
                found.Add((T)(object)c);
            }
            return found;
        }

        /// <summary>True when some handler got the event.</summary>
        public static bool Execute<T>(GameObject target, BaseEventData eventData, EventFunction<T> functor) where T : IEventSystemHandler
        {
            List<T> handlers = Handlers<T>(target);
            foreach (T handler in handlers)
            {
                try
                {
                    functor(handler, eventData);
                }
                catch (System.Exception e)
                {
                    Debug.LogException(e);
                }
            }
            return handlers.Count > 0;
        }

        public static bool CanHandleEvent<T>(GameObject go) where T : IEventSystemHandler
        {
            return Handlers<T>(go).Count > 0;
        }
    }
}
