/*
 * Lets the receiver of forwarded MonoBehaviour callbacks be read or replaced.
 */
namespace Imagine.Mercury
{
    public interface IMonoBehaviourHook
    {
        IMonoBehaviourHookReceiver Receiver { get; set; }
    }
}
