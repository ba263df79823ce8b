/*
 * Creates an IGameKeyboardController with no arguments.
 */
using Imagine.Interface.Framework;

namespace Imagine.Interface.Factory
{
    public interface IGameKeyboardControllerFactory
    {
        IGameKeyboardController Create();
    }
}
