
/*
 * Creates overlay screen controllers through one parameterless method.
 */
namespace Imagine.Interface.Primitives
{
    public interface IOverlayScreenControllerFactory
    {
        IOverlayScreenController Create();
    }
}
