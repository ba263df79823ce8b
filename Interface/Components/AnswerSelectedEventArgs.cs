using System;
using Imagine.Interface.Sprites;

namespace Imagine.Interface.Components
{
    /// <summary>
    /// An answer chosen in a multiple choice component, and its index among the answers. The
    /// answer itself may be null when only the index is known.
    /// </summary>
    public class AnswerSelectedEventArgs : EventArgs
    {
        public AnswerSelectedEventArgs(Answer answerSelected, int index)
        {
            AnswerSelected = answerSelected;
            Index = index;
        }

        public Answer AnswerSelected { get; private set; }

        public int Index { get; private set; }
    }
}
