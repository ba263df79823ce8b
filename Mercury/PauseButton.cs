/*
 * On release, shows the pause screen, pauses everything registered with the pause manager and
 * raises PauseButtonPressed; the pause screen's Continue event unpauses them.
 */
using System;
using Imagine.Interface.Manager;
using UnityEngine;
using Zenject;
using QuaviTix.Extensions;
using Imagine.Mercury.Extensions;

namespace Imagine.Mercury
{
    public class PauseButton : MonoBehaviour, IPauseButton
    {
        [Inject]
        private IPauseScreen _pauseScreen;
        [Inject]
        private IPauseableManager _pauseableManager;

        public event Action PauseButtonPressed;

        public void Start()
        {
            _pauseScreen.ContinuePressed += ContinuePressed;
        }

        public void OnPress(bool isDown)
        {
            if(!isDown)
            {
                _pauseScreen.Show();
                // The screen is shown first, pausables are paused next, and listeners are raised
                // last.
                _pauseableManager.Pause();
                PauseButtonPressed.RaiseAction();
            }
        }

        void ContinuePressed (object sender, EventArgs e)
        {
            _pauseableManager.Unpause();
        }
    }
}
