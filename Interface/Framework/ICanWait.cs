/*
 * Exposes the current wait state of an object that callers can wait on.
 */
namespace Imagine.Interface.Framework
{
    public interface ICanWait
    {
        WaitState WaitState { get; }
    }
}
