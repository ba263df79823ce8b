using UnityEngine;

namespace Imagine.Mercury
{
    /// <summary>
    /// Connects a plain C# receiver to Unity's callbacks by putting a MonoBehaviourHook on a
    /// GameObject and handing it the receiver.
    /// </summary>
    public class MonoBehaviourHookFactory : IMonoBehaviourHookFactory
    {
        /// <summary>
        /// Makes a new, empty GameObject named after the receiver's type to carry the hook, for
        /// receivers that only need Update.
        /// </summary>
        public void Create(IMonoBehaviourHookReceiver controller)
        {
            Create(controller, new GameObject(controller.GetType().Name));
        }

        /// <summary>
        /// Adds a new hook to gameObject, so one object can carry several receivers (an item and
        /// its pulse effect). GetHookReceiver finds the first one added.
        /// </summary>
        public void Create(IMonoBehaviourHookReceiver controller, GameObject gameObject)
        {
            MonoBehaviourHook hook = gameObject.AddComponent<MonoBehaviourHook>();
            hook.Receiver = controller;
        }
    }
}
