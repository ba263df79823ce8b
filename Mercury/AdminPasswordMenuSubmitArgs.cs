using System;

namespace Imagine.Mercury
{
    /// <summary>
    /// EventArguments passed to subscribers: the password typed into the admin password menu.
    /// </summary>
    public class AdminPasswordMenuSubmitArgs : EventArgs
    {
        public string Password;

        public AdminPasswordMenuSubmitArgs(string password)
        {
            this.Password = password;
        }
    }
}
