/*
 * Plays the injected UI sound once per press, on release rather than on touch down, through NGUI's
 * OnPress(bool) message.
 */
using UnityEngine;
using Zenject;

namespace Imagine.Mercury
{
    public class UISoundTrigger : MonoBehaviour
    {
        [Inject] IUISoundSource _soundSource;

        public void OnPress(bool pressed)
        {
            if (!pressed)
            {
                _soundSource.PlaySound();
            }
        }
    }
}
