using System;

namespace Imagine.Mercury
{
    /// <summary>
    /// EventArguments passed to subscribers: the nav menu button that should go back to its
    /// previous state.
    /// </summary>
    public class NavMenuStateButtonRevertRequestedArgs : EventArgs
    {
        public NavMenuButtons Button;

        public NavMenuStateButtonRevertRequestedArgs(NavMenuButtons button)
        {
            this.Button = button;
        }
    }
}
