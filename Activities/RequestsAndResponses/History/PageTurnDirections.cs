using System;

namespace Imagine.Activities.RequestsAndResponses.History
{
    /// <summary>
    /// Which ways a book's pages may be turned; Forward | Back allows both.
    /// </summary>
    [Flags]
    public enum PageTurnDirections
    {
        None = 0,
        Forward = 1,
        Back = 2
    }
}
