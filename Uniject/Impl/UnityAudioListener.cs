/*
 * Makes sure the wrapped game object carries an AudioListener, adding one only when none is
 * present, so repeated construction never stacks listeners.
 */
using Imagine.Interface.Primitives;
using UnityEngine;

namespace Uniject.Impl
{
    public class UnityAudioListener : ComponentBase, IAudioListener
    {
        public UnityAudioListener(GameObjectBase parent, GameObject gameObject) : base(parent)
        {
            AudioListener audioListenerComponent = gameObject.GetComponent<AudioListener>();
            if (null == audioListenerComponent)
            {
                gameObject.AddComponent<AudioListener>();
            }
        }

        public void noOp(){}
    }
}
