using System;

namespace Imagine.Interface.Manager
{
    /// <summary>
    /// A word splitter's separator pressed or moved: the character index it splits at, and the
    /// press behind it.
    /// </summary>
    public class SeparatorMoveEventArgs : EventArgs
    {
        public SeparatorMoveEventArgs(int characterSplitIndex, PressEventArgs pressEventArgs)
        {
            CharacterSplitIndex = characterSplitIndex;
            PressEventArgs = pressEventArgs;
        }

        public int CharacterSplitIndex { get; private set; }

        public PressEventArgs PressEventArgs { get; private set; }
    }
}
