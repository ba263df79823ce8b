/*
 * Declares a drag-and-drop set of items: drop locations as points, events for pick-up and answer
 * selection, switches for clicking and dragging on all items, and calls to lock or reset the
 * active item's location.
 */
using System.Collections.Generic;
using System;
using QuaviTix;

namespace Imagine.Interface.Components
{
    public interface IDragAndDrop
    {
        event EventHandler<AnswerSelectedArgs> OnAnswerSelectedHandler;
        event EventHandler<ItemPickedUpArgs> OnItemPickedUpHandler;
        List<Point> DroppableLocations { get; set; }
        void DisableClickingOnAllItems();
        void DisableDraggingOnAllItems();
        void EnableClickingOnAllItems();
        void EnableDraggingOnAllItems();
        int GetActiveSpriteIndex();
        void LockActiveItemsLocation();
        void ResetActiveItemLocation();
    }
}
