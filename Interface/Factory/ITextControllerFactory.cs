/*
 * Declares a parameterless creator for the engine-side text controller.
 */
using Imagine.Interface.Framework;

namespace Imagine.Interface.Factory
{
    public interface ITextControllerFactory
    {
        ITextController Create();
    }
}
