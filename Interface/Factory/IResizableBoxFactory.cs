/*
 * Builds a resizable box from corner, edge and middle-fill graphics, in normal, highlight and gray
 * variants.
 */
using Imagine.Interface.Components;
using Imagine.Interface.Event;
using Imagine.Interface.Media;
using QuaviTix;

namespace Imagine.Interface.Factory
{
    public interface IResizableBoxFactory
    {
        /// <summary>
        /// Each piece is named in the media set. The highlight and gray sets repeat the corners and
        /// edges in the same order, from the top-left clockwise, and only the gray set has its own
        /// middle fill.
        /// </summary>
        IResizableBox Create( IMediaSet mediaSet, double width, double height, Point location, string topLeftCornerLine, string topLine, string topRightCornerLine, string rightLine, string bottomRightCornerLine, string bottomLine, string bottomLeftCornerLine, string leftLine, string middleFill, string topLeftCornerHi, string topHi, string topRightCornerHi, string rightHi, string bottomRightCornerHi, string bottomHi, string bottomLeftCornerHi, string leftHi, string topLeftCornerGray, string topGray, string topRightCornerGray, string rightGray, string bottomRightCornerGray, string bottomGray, string bottomLeftCornerGray, string leftGray, string middleFillGray);
        /// <summary>
        /// Needs no media names and returns through a wait event; the default size is 236 by 75.
        /// </summary>
        TaskWaitEvent<IResizableBox> Create(Point location, double width = 236, double height = 75);
    }
}
