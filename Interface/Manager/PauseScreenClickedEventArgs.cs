using System;
using Imagine.Interface.Sprites;

namespace Imagine.Interface.Manager
{
    /// <summary>
    /// A pause screen button pressed: the screen's mode at the time, and the audio the press plays.
    /// </summary>
    public class PauseScreenClickedEventArgs : EventArgs
    {
        public PauseScreenMode Mode { get; set; }

        public IAudio PressAudio { get; set; }
    }
}
