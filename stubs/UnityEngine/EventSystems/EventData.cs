// Stand-in for the game engine's event data types (UnityEngine.EventSystems): written from the callers.
namespace UnityEngine.EventSystems
{
    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem)
        {
        }
    }

    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem)
            : base(eventSystem)
        {
        }

        public Vector2 position { get; set; }
    }

    /// <summary>What a pointer is over.</summary>
    public struct RaycastResult
    {
        public GameObject gameObject { get; set; }
    }
}
