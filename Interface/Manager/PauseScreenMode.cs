/*
 * Lists pause screen modes; values run from zero in declared order.
 */
using System;

namespace Imagine.Interface.Manager
{
    public enum PauseScreenMode
    {
        ErrorLogout,
        PauseScreen,
        PnPPlayPause,
        Pause,
        Main,
        StimulusPausedScreen,
        CancelButton,
    }
}
