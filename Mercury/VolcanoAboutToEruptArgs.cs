/*
 * Event data holding one float, the time until eruption, fixed at construction.
 */
using System;


namespace Imagine.Mercury
{

    public class VolcanoAboutToEruptArgs : EventArgs
    {
        public float TimeUntilEruption;

        public VolcanoAboutToEruptArgs(float timeUntilEruption)
        {
            this.TimeUntilEruption = timeUntilEruption;
        }
    }
}
