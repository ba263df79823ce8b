/*
 * Handler signature for a drop onto an area, with the drag-and-drop source.
 */
using QuaviTix;

namespace Imagine.Activities.SolveIt.Utilities {
    public delegate void DropOnArea(ITextDragAndDrop sender, DropOnAreaArgs args);
}
