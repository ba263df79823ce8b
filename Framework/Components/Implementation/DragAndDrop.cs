/*
 * Lays out item sprites in a grid inside a container, shuffles which slot each item gets, and lets
 * the user drag one item at a time onto target points. The constructor wires each item's press
 * events, reparents the items into the container and records their sizes. A press on an item makes
 * it active, scaled by its drop scale. Releasing it within a target's radius snaps it to the
 * nearest such target and raises OnAnswerSelectedHandler with the item and target indices;
 * releasing it elsewhere returns it to its slot at its recorded size. Items, OriginalItemLocations
 * and DropScales are read by item index, and DroppableLocations and DroppableAreaRadius by target
 * index.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using QuaviTix;
using Imagine.Interface.Components;
using Imagine.Interface.Manager;
using Imagine.Interface.Sprites;

namespace Imagine.Framework.Components.Implementation
{
    class DragAndDrop : IDragAndDrop
    {
        /// <summary>
        /// Holds from press began to press end so a second press while an item is held does not
        /// change the active item.
        /// </summary>
        bool itemCurrentlyPickedUp = false;

        public DragAndDrop(List<Point> droppableLocations, List<double> droppableAreaRadius, List<double> dropScales, List<ISprite> items, ISprite itemContainer, int numRows)
        {
            ItemContainer = itemContainer;
            Items = items;
            DropScales = dropScales;
            OriginalItemSize = new List<Point>();
            foreach (var item in Items)
            {
                if (item != null)
                {
                    item.CenterRegPoint(false, true, false);
                    item.PressBegan += SetActiveSprite;
                    item.PressEnded += SpriteDropped;
                    if (itemContainer != null)
                        item.ChangeParentTo(itemContainer, false);
                    OriginalItemSize.Add(new Point(item.Width, item.Height));
                }
            }
            // Runs before the drop targets are assigned; a null item keeps its slot but is not
            // placed.
            CalculateItemLocations(numRows);
            // Targets and radii are parallel lists, read pairwise in SpriteDropped.
            DroppableLocations = droppableLocations;
            DroppableAreaRadius = droppableAreaRadius;

        }

        public event EventHandler<AnswerSelectedArgs> OnAnswerSelectedHandler;
        public event EventHandler<ItemPickedUpArgs> OnItemPickedUpHandler;

        private ISprite ItemContainer { get; set; }

        public int NumRows { get; private set; }
        
        private List<ISprite> Items { get; set; }
        private List<Point> OriginalItemLocations { get; set; }

        private ISprite ActiveSprite { get; set; }

        public List<Point> DroppableLocations { get; set; }
        public List<double> DropScales { get; set; }
        public List<Point> OriginalItemSize { get; set; }
        public List<double> DroppableAreaRadius { get; set; }

        public void EnableDraggingOnAllItems()
        {
            foreach (var item in Items)
            {
                if (item != null)
                    item.Dragging.IsEnabled = true;
            }
        }

        public void DisableDraggingOnAllItems()
        {
            foreach (var item in Items)
            {
                if (item != null)
                    item.Dragging.IsEnabled = false;
            }
        }

        public void EnableClickingOnAllItems()
        {
            foreach (var item in Items)
            {
                if (item != null)
                    item.Enable();
            }
        }

        public void DisableClickingOnAllItems()
        {
            foreach (var item in Items)
            {
                if (item != null)
                    item.Disable();
            }
        }


        /// <summary>
        /// Compares by reference and gives -1 when the active sprite is not in Items.
        /// </summary>
        public int GetActiveSpriteIndex()
        {
            for (int i = 0; i < Items.Count; i++)
            {
                if (Items[i] == ActiveSprite)
                {
                    return i;
                }
            }
            return -1;
        }

        public void ResetActiveItemLocation()
        {
            var index = GetActiveSpriteIndex();
            if (index >= 0)
            {
                // Puts the item back in its shuffled home slot at its unscaled size.
                ActiveSprite.Location = OriginalItemLocations[index];
                ActiveSprite.Width = OriginalItemSize[index].X;
                ActiveSprite.Height = OriginalItemSize[index].Y;
            }
        }

        public void LockActiveItemsLocation()
        {
            var index = GetActiveSpriteIndex();
            if (index >= 0)
            {
                Items[index].Disable();
                Items[index].Dragging.IsEnabled = false;
                // Nulling the entry keeps every other item's index stable; the sprite stays where
                // it is, but bulk enabling and relayout skip it and SetActiveSprite no longer
                // finds it in Items.
                Items[index] = null;
           }
        }


        public void UpdateContainer(ISprite container, int numRows) 
        {
            ItemContainer = container;
            CalculateItemLocations(numRows);
            NumRows = numRows;
        }

        private void CalculateItemLocations(int numRows)
        {
            OriginalItemLocations = new List<Point>();
            // Needs numRows above zero. For 7 items in 2 rows, Ceiling(3.5) gives 4 per row, and a
            // 400-wide container gives 8 of margin and columns 96 wide.
            int itemsPerRow = (int)Math.Ceiling((float)Items.Count / numRows);
            double containerWidth = ItemContainer.Width;
            double maxItemWidth = 0, maxItemHeight = 0;
            foreach (var item in Items)
            {
                if (item == null)
                    continue;
                maxItemWidth = maxItemWidth > item.Width ? maxItemWidth : item.Width;
                maxItemHeight = maxItemHeight > item.Height ? maxItemHeight : item.Height;
            }
            double spaceBetweenItems = containerWidth * 0.96 / itemsPerRow;
            double offset = (containerWidth * 0.02);
            for (int i = 0; i < Items.Count; i++)
            {
                // Each item sits at its column's centre: item 5 in that example is column 1, so x
                // = 8 + 96 + 48 = 152.
                double x = offset + ((i % itemsPerRow) * spaceBetweenItems) + (spaceBetweenItems * 0.5);
                // Rows step by the tallest item's height, the first row's centre being half of 90%
                // of the container height divided by the row count.
                double y = (i / itemsPerRow) * maxItemHeight + ItemContainer.Height * 0.9 / numRows * 0.5;
                var location = new Point(x, y);
                if (Items[i] != null)
                    Items[i].Location = location;
                // A slot is recorded even for a null item, so the slot list stays as long as
                // Items.
                OriginalItemLocations.Add(location);
            }
            Random rnd = new Random();
            // Each layout assigns the items a fresh random order of slots, and
            // OriginalItemLocations[i] becomes item i's home for resets and pick-ups.
            OriginalItemLocations = OriginalItemLocations.OrderBy(a => rnd.Next()).ToList();

            for (int i = 0; i < Items.Count; i++)
                if (Items[i] != null)
                    Items[i].Location = OriginalItemLocations[i];
        }
        private void SetActiveSprite(object sender, PressEventArgs args)
        {
            if (!itemCurrentlyPickedUp)
            {
                // Only the topmost sprite under the press counts, and only if it is still in
                // Items.
                if (Items.Contains(args.SpritesUnderPoint.TopSprite))
                {
                    itemCurrentlyPickedUp = true;
                    ActiveSprite = args.SpritesUnderPoint.TopSprite;
                    // Listeners are told before the item is moved and resized.
                    var pickedUpHandler = OnItemPickedUpHandler;
                    if (pickedUpHandler != null)
                        pickedUpHandler.Invoke(this, new ItemPickedUpArgs(GetActiveSpriteIndex()));
                    // Resize and move item
                    var index = GetActiveSpriteIndex();
                    // Snaps the item to its home slot and scales its recorded size, e.g. 100 by 50
                    // with scale 0.5 becomes 50 by 25.
                    ActiveSprite.Location = OriginalItemLocations[index];
                    ActiveSprite.Width = OriginalItemSize[index].X * DropScales[index];
                    ActiveSprite.Height = OriginalItemSize[index].Y * DropScales[index];
                    ActiveSprite.CenterRegPoint(false, true, false);
                }
            }
        }

        private void SpriteDropped(object sender, PressEventArgs args)
        {
            var dropLoc = args.Point;
            float distance = float.MaxValue;

            int matchedIndex = -1;

            for (int i = 0; i < DroppableLocations.Count; i++)
            {
                // The nearest target wins, but only when strictly inside its own radius; on equal
                // distance the earlier target is kept.
                float d = (float)DroppableLocations[i].DistanceFrom(dropLoc);
                if (d < distance && d < DroppableAreaRadius[i])
                {
                    matchedIndex = i;
                    distance = d;
                }
            }

            // If an item is dropped at a droppable location
            if (matchedIndex != -1)
            {
                // Move item to the drop location, relative to its container
                ActiveSprite.Location = DroppableLocations[matchedIndex];
                // Subtracts the container's position, taking targets to be in the container's
                // parent space and item locations to be relative to the container.
                ActiveSprite.Location = new Point(ActiveSprite.Location.X - ItemContainer.X, ActiveSprite.Location.Y - ItemContainer.Y);

                var answerSelectedHandler = OnAnswerSelectedHandler;
                if (answerSelectedHandler != null)
                    answerSelectedHandler.Invoke(this, new AnswerSelectedArgs(GetActiveSpriteIndex(), matchedIndex));
            }
            // Otherwise, reset the item to its original location
            else
            {
                ResetActiveItemLocation();
            }

            // Cleared on every press end, so the next press can pick up an item.
            itemCurrentlyPickedUp = false;
        }
    }
}
