/*
 * Creates a drag-and-drop component from lists of drop locations, radii and scales, plus the item
 * sprites, a container sprite and a row count.
 */
using System.Collections.Generic;
using Imagine.Interface.Components;
using Imagine.Interface.Sprites;
using QuaviTix;

namespace Imagine.Interface.Factory
{
    public interface IDragAndDropFactory
    {
        IDragAndDrop Create(List<Point> droppableLocations, List<double> droppableAreaRadius, List<double> dropScales, List<ISprite> items, ISprite itemContainer, int numRows);
    }
}
