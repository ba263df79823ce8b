/*
 * Declares a surface for drawing colored lines of a given radius, with erase, undo, saving and
 * reverting undo points, visibility and resizing.
 */
using QuaviTix;
using UnityEngine;

namespace Imagine.Interface.Primitives
{
    public interface IDrawableSurface
    {
        bool Visible { get; set; }
        void Erase();
        void SaveUndoPoint();
        void RevertToLastUndoPoint();
        void Undo();
        bool DrawLine(Point start, Point end, float radius, Color32 color);
        void Dispose();
        void Resize(int width, int height);
    }
}
