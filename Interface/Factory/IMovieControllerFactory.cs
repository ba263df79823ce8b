/*
 * Declares a parameterless creator for the engine-side movie controller.
 */
using Imagine.Interface.Framework;

namespace Imagine.Interface.Factory
{
    public interface IMovieControllerFactory
    {
        IMovieController Create();
    }
}
