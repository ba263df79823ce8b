using System;
using Imagine.Interface.Manager;

namespace Imagine.Interface.Components
{
    /// <summary>
    /// A press on one choice of a selectable text: the press itself, plus the choice's phrase,
    /// its start index in the text, which occurrence of the phrase it is, and whether the choice
    /// is selected after the press.
    /// </summary>
    public class ChoicePressEventArgs : PressEventArgs
    {
        public string ChoicePressed { get; set; }

        public int ChoiceIndex { get; set; }

        public bool ChoiceSelected { get; set; }

        public int ChoiceOccurrence { get; set; }
    }
}
