/*
 * Pausing also freezes Unity's scaled time by setting timeScale to 0, and unpausing restores it to
 * 1.
 */
using UnityEngine;

namespace Imagine.Mercury
{
    public class TimeScalePauseManager : PauseableManager, IPauseable
    {
        public override void Pause()
        {
            base.Pause();
            Time.timeScale = 0;
        }

        public override void Unpause()
        {
            base.Unpause();
            Time.timeScale = 1;
        }
    }
}
