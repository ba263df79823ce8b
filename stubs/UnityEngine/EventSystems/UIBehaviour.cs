// Stand-in for the game engine's UnityEngine.EventSystems.UIBehaviour: headless, written from the callers.
// The base of the interface components; the engine's messages reach these overridable methods.
namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
        protected virtual void Awake()
        {
        }

        protected virtual void OnEnable()
        {
        }

        protected virtual void OnDisable()
        {
        }

        internal bool IsActive()
        {
            return isActiveAndEnabled;
        }
    }
}
