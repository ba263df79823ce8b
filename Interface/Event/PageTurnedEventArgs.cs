using System;

namespace Imagine.Interface.Event
{
    /// <summary>
    /// Raised when a book turns from one page to another.
    /// </summary>
    public class PageTurnedEventArgs : EventArgs
    {
        public PageTurnedEventArgs(int previousPage, int selectedPage)
        {
            PreviousPage = previousPage;
            SelectedPage = selectedPage;
        }

        public int PreviousPage { get; private set; }

        public int SelectedPage { get; private set; }
    }
}
