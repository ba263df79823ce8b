/*
 * Argument types for SolveIt events: two carry no data, one carries a drop location and the
 * dropped text, and one carries the selected sentence.
 */
using QuaviTix;
using System;

namespace Imagine.Activities.SolveIt.Utilities
{
    public class PopupRemovedArgs
    {
    }

    public class AnimationFinishedArgs
    {
    }

    public class DropOnAreaArgs
    {
        public Point Location { get; set; }
        public String TextDropped { get; set; }
    }

    public class SentenceSelectedArgs
    {
        public string Text { get; set; }
    }
}
