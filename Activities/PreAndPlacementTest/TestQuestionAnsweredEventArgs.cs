using System;

namespace Imagine.Activities.PreAndPlacementTest
{
    /// <summary>
    /// The event args passed when a question is answered.
    /// </summary>
    internal class TestQuestionAnsweredEventArgs : EventArgs
    {
        /// <summary>
        /// The Current Page.
        /// </summary>
        public int CurrentPage { get; set; }
    }
}
