using UnityEngine;

namespace Imagine.Mercury.Extensions
{
    public static class GameObjectExtensions
    {
        /// <summary>
        /// The receiver of the MonoBehaviourHook on gameObject, as T. Null when the object has no
        /// hook, the hook has no receiver, or the receiver is not a T (e.g. a collider that is not
        /// a placeable item).
        /// </summary>
        public static T GetHookReceiver<T>(this GameObject gameObject) where T : class
        {
            MonoBehaviourHook hook = gameObject.GetComponent<MonoBehaviourHook>();
            if (hook == null)
            {
                return null;
            }
            return hook.Receiver as T;
        }
    }
}
