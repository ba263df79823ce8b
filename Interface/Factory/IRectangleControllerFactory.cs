/*
 * Creates engine-side rectangle controllers, either plain or drawable ones that take brush
 * strokes.
 */
using Imagine.Interface.Framework;
using Uniject.ActivityFramework;

namespace Imagine.Interface.Factory
{
    public interface IRectangleControllerFactory
    {
        IRectangleController Create();
        IRectangleDrawingController CreateDrawable();
    }
}
