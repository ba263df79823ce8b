/*
 * Declares a parameterless creator for keyboard controllers.
 */
namespace Imagine.Interface.Framework
{
    public interface IKeyboardControllerFactory
    {
        IKeyboardController Create();
    }
}
