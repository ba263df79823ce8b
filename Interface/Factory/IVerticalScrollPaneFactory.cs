/*
 * Creates a vertical scroll pane of a given width and height, with optional up, down, slider and
 * scroll-bar sprites.
 */
using Imagine.Interface.Components;
using Imagine.Interface.Sprites;
using QuaviTix;

namespace Imagine.Interface.Factory
{
    public interface IVerticalScrollPaneFactory
    {
        /// <summary>
        /// This overload also sets a mask color.
        /// </summary>
        IVerticalScrollPane Create(double w, double h, Color maskcol, ISprite up = null, ISprite down = null, ISprite slider = null, ISprite scrollBar = null, bool scaleSlider = false);
        IVerticalScrollPane Create(double w, double h, ISprite up = null, ISprite down = null, ISprite slider = null, ISprite scrollBar = null, bool scaleSlider = false);
    }
}
