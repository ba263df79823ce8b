/*
 * Carries the FlipType of a completed page flip to event handlers.
 */
using System;

namespace Imagine.Activities.Book
{
    public class FlipEventArgs : EventArgs
    {
        public FlipType Type { get; private set; }

        public FlipEventArgs(FlipType type)
        {
            Type = type;
        }
    }
}
