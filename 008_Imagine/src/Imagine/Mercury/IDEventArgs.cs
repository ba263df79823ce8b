using System;

namespace Imagine.Mercury
{
    /// <summary>
    /// EventArguments passed to subscribers: an integer id (an item id or an enum value cast to
    /// int).
    /// </summary>
    public class IDEventArgs : EventArgs
    {
        public int ID;

        public IDEventArgs(int id)
        {
            this.ID = id;
        }
    }
}
