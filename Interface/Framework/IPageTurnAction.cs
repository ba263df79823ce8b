/*
 * Turns from the current page to the next in a given direction, optionally interrupting page
 * audio, and raises turning and turned events.
 */
using System;
using Imagine.Interface.Event;

namespace Imagine.Interface.Framework
{
    public interface IPageTurnAction
    {
        event EventHandler<PageTurnedEventArgs> PageTurned;
        event EventHandler<PageTurnedEventArgs> PageTurning;
        void TurnPage(PageTurnDirection turnDirection, IPage currentPage, IPage nextPage, bool interruptPageAudio);
    }
}
