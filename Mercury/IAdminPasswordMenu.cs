using System;

namespace Imagine.Mercury
{
    /// <summary>
    /// An interface for an Admin Password menu. It covers responses, user input, and closing events.
    /// </summary>
    public interface IAdminPasswordMenu
    {
        /// <summary>
        /// Each event is a parameterless Action, so handlers receive neither the password nor a
        /// reason.
        /// </summary>
        event Action AdminPasswordIncorrect;
        event Action AdminPasswordCorrect;
        event Action AdminPasswordMenuCloseTriggered;

        /// <summary>
        /// Method to receive admin password input from the Admin Password menu
        /// </summary>
        void Submit();
    }
}
