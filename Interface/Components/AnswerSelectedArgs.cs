using System;

namespace Imagine.Interface.Components
{
    /// <summary>
    /// A dragged item dropped on a drop location: the item's index and the location's index.
    /// </summary>
    public class AnswerSelectedArgs : EventArgs
    {
        public AnswerSelectedArgs(int itemIndex, int dropLocationIndex)
        {
            ItemIndex = itemIndex;
            DropLocationIndex = dropLocationIndex;
        }

        public int ItemIndex { get; private set; }

        public int DropLocationIndex { get; private set; }
    }
}
