/*
 * Declares one parameterless creator for each image-style controller: plain, drawable, page and
 * pointer.
 */
using Imagine.Interface.Framework;

namespace Imagine.Interface.Factory
{
    public interface IImageControllerFactory
    {
        IImageController Create();
        IImageDrawingController CreateDrawable();
        IPageController CreatePage();
        IPointerController CreatePointer();
    }
}
