/*
 * Contract for getting a window controller, one per Create call.
 */
namespace Uniject
{
    public interface IWindowControllerFactory
    {
        IWindowController Create();
    }
}
