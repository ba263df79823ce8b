/*
 * The minimal placement contract: location and X and Y, read-only size, visibility and layer
 * order.
 */
using QuaviTix;

namespace Imagine.Interface.Sprites
{
    public interface IVisibleComponent
    {
        double Height { get; }
        Point Location { get; set; }
        bool Visible { get; set; }
        double Width { get; }
        double X { get; set; }
        double Y { get; set; }
        int ZIndex { get; set; }
    }
}
