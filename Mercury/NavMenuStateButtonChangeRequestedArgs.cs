using System;

namespace Imagine.Mercury
{
    /// <summary>
    /// EventArguments passed to subscribers: the nav menu button that should change and the state
    /// it should change to.
    /// </summary>
    public class NavMenuStateButtonChangeRequestedArgs : EventArgs
    {
        public NavMenuButtons Button;
        public ButtonState ButtonState;

        public NavMenuStateButtonChangeRequestedArgs(NavMenuButtons button, ButtonState buttonState)
        {
            this.Button = button;
            this.ButtonState = buttonState;
        }
    }
}
