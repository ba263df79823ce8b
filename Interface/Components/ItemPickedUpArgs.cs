using System;

namespace Imagine.Interface.Components
{
    /// <summary>
    /// A draggable item picked up, by its index.
    /// </summary>
    public class ItemPickedUpArgs : EventArgs
    {
        public ItemPickedUpArgs(int itemIndex)
        {
            ItemIndex = itemIndex;
        }

        public int ItemIndex { get; private set; }
    }
}
