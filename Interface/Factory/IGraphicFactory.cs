/*
 * Creates graphic sprites from a media set: plain graphics, drawable graphics, clocks, counters,
 * pages and pointers, with the parent sprite optional wherever it is accepted.
 */
using Imagine.Interface.Framework;
using Imagine.Interface.Media;
using Imagine.Interface.Sprites;
using QuaviTix;

namespace Imagine.Interface.Factory
{
    public interface IGraphicFactory
    {
        /// <summary>
        /// The readable flag defaults to false.
        /// </summary>
        IGraphic Create(IMediaSet mediaSet, string mediaName, ISprite parent = null, bool readable=false);
        IDrawableGraphic CreateDrawable(IMediaSet mediaSet, string mediaName, bool invert, Point drawOffset, ISprite parent = null);
        /// <summary>
        /// By default the clock counts up, hides hours and uses z-index 5.
        /// </summary>
        IGraphicalClock CreateGraphicalClock(IMediaSet mediaSet, bool countUp = true, bool showHours = false, int zIndex = 5);
        /// <summary>
        /// By default the counter starts at 0 with a digit offset of 16 and no minimum digit count,
        /// is visible, and waits for download.
        /// </summary>
        IGraphicalCounter CreateGraphicalCounter(IMediaSet mediaSet, string mediaName, Point startLocation, int number = 0, int digitOffset = 16, int minimumNumberOfDigits = 0, bool visibility = true, bool waitForDownload = true);
        IPageSprite CreatePage(IMediaSet mediaSet, string mediaName, ISprite parent = null);
        IPointer CreatePointer(IMediaSet mediaSet, string mediaName, ISprite parent = null);
    }
}
