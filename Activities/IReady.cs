/*
 * Declares one read-only flag through which implementers report whether they are ready.
 */
namespace Imagine.Activities
{
    public interface IReady
    {
        bool IsReady { get; }
    }
}
