/*
 * Declares a parameterless creator for the engine-side text area controller.
 */
using Imagine.Interface.Primitives;

namespace Imagine.Interface.Factory
{
    public interface ITextAreaControllerFactory
    {
        ITextAreaController Create();
    }
}
