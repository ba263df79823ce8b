/*
 * Creates an IGameKeyboardComponent with no arguments.
 */
using Imagine.Interface.Components;

namespace Imagine.Interface.Factory
{
    public interface IGameKeyboardComponentFactory
    {
        IGameKeyboardComponent Create();
    }
}
