/*
 * Shows the overlay screen and then starts the activity, either when the button is released or
 * when the habitat timers raise ForceLetsGo.
 */
using UnityEngine;
using Zenject;
using Imagine.Activities;

namespace Imagine.Mercury
{
    public class LetsGoButton : MonoBehaviour
    {
        [Inject]
        IHabitatTimers _habitatTimers;
        [Inject]
        Activity _activity;
        [Inject]
        OverlayScreen _overlayScreen;

        public void Start()
        {
            _habitatTimers.ForceLetsGo += LetsGo;
        }

        public void OnPress(bool isDown)
        {
            // Acts on release, not on press.
            if(!isDown)
            {
                LetsGo();
            }
        }

        void LetsGo()
        {
            _overlayScreen.Show();
            _activity.LetsGo();
        }
    }
}
