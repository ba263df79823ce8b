/*
 * Creates an IAnimationController with no arguments.
 */
using Imagine.Interface.Framework;

namespace Imagine.Interface.Factory
{
    public interface IAnimationControllerFactory
    {
        IAnimationController Create();
    }
}
