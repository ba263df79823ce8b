/*
 * Attaches a hook for a receiver; one overload also takes the target GameObject.
 */
using UnityEngine;

namespace Imagine.Mercury
{
    public interface IMonoBehaviourHookFactory
    {
        void Create(IMonoBehaviourHookReceiver controller);
        void Create(IMonoBehaviourHookReceiver controller, GameObject gameObject);
    }
}
